// The example host: the part of the shell web application that loads the areas and the report service.
// Session_Start is a sign-in stand-in: it builds the signed-in context from the appSettings keys that start with "#".
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Http.WebHost;
using System.Web.Mvc;
using System.Web.SessionState;
using System.Web.Routing;
using MineRo.Utility;

namespace Host
{
    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            MineRo.ConnectionInfo.Get().SetAttributes(ConfigurationManager.AppSettings["oracleConnectionString"]);
            RouteTable.Routes.IgnoreRoute("{resource}.svc/{*pathInfo}");
            RouteTable.Routes.MapHttpRoute("Reports", "api/reports/{action}/{id}",
                new { controller = "Reports", id = RouteParameter.Optional }).RouteHandler = new SessionRouteHandler();
            GlobalConfiguration.Configuration.Services.Replace(typeof(IHttpControllerTypeResolver), new ApiControllerTypes());
            AreaRegistration.RegisterAllAreas();
        }

        protected void Session_Start()
        {
            Ctx ctx = new Ctx();
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                if (key.StartsWith("#"))
                    ctx.SetContext(key, ConfigurationManager.AppSettings[key]);
            }
            Session["ctx"] = ctx;
        }

        /// <summary>
        /// The report service reads the signed-in context from the session, as the pages do.
        /// </summary>
        private class SessionRouteHandler : IRouteHandler
        {
            public IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                return new SessionControllerHandler(requestContext.RouteData);
            }
        }

        private class SessionControllerHandler : HttpControllerHandler, IRequiresSessionState
        {
            public SessionControllerHandler(RouteData routeData) : base(routeData)
            {
            }
        }

        /// <summary>
        /// Web API would look for controllers in the types of every loaded assembly, and FentaDex's composer types derive
        /// from WPF types that Mono lacks, so the host names its one API controller.
        /// </summary>
        private class ApiControllerTypes : IHttpControllerTypeResolver
        {
            public ICollection<Type> GetControllerTypes(IAssembliesResolver assembliesResolver)
            {
                return new Type[] { typeof(RALBEVIO.Controllers.ReportsController) };
            }
        }
    }
}
