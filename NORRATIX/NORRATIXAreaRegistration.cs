using System.Web.Mvc;

namespace NORRATIX
{
    public class NORRATIXAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "NORRATIX";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Controller lookup is limited to NORRATIX.Controllers so same-named controllers
            // elsewhere don't clash; action defaults to Index.
            context.MapRoute(
                "NORRATIX_default",
                "NORRATIX/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] { "NORRATIX.Controllers" }
            );
        }
    }
}
