/*
 * Registers the RALBEVIO MVC area: it maps a default route to that area's controllers, then builds
 * the style and script bundles for the Kendo UI and the Telerik report viewer and hands both to
 * ModuleBundles under the module name "RALBEVIO".
 */
using System.Web.Mvc;
using System.Web.Optimization;
using MineRo;

namespace RALBEVIO
{
    public class RALBEVIOAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "RALBEVIO";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Restricting the route to the RALBEVIO.Controllers namespace keeps controllers with
            // the same name elsewhere from matching; the action defaults to Index and id is
            // optional.
            context.MapRoute(
                "RALBEVIO_default",
                "RALBEVIO/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new string[] { "RALBEVIO.Controllers" }
            );
            

            var styleBundle = new StyleBundle("~/Areas/RALBEVIO/Contents/RALBEVIOStyle");
            styleBundle.Include(
                       "~/Areas/RALBEVIO/Contents/kendo.common.min.css",
                       "~/Areas/RALBEVIO/Contents/kendo.silver.min.css",
                       "~/Areas/RALBEVIO/Contents/kendo.rtl.min.css"
                   );
            // These three viewer stylesheets are taken from the VATR area's folder rather than
            // this area's.
            styleBundle.Include("~/Areas/VATR/ReportViewer/styles/kendo.blueopal.min.css");
            styleBundle.Include("~/Areas/VATR/ReportViewer/styles/kendo.common.min.css");
            styleBundle.Include("~/Areas/VATR/ReportViewer/styles/telerikReportViewer.css");
            var jsRALBEVIOBundle = new ScriptBundle("~/Areas/RALBEVIO/Scripts/RalbeVio");
            jsRALBEVIOBundle.Include(
                "~/Areas/RALBEVIO/Scripts/kendo.all.min.js",
                "~/Areas/RALBEVIO/Scripts/kendo.timezones.min.js",
                "~/Areas/RALBEVIO/Scripts/kendo.culture.en-US.min.js",
                 "~/Areas/RALBEVIO/ReportViewer/js/telerikReportViewer-10.0.16.204.min.js",
                "~/Areas/RALBEVIO/Scripts/supportingfile.min.js"
                );

            // Both bundles are passed the module name and the value 10, whose meaning is defined
            // by ModuleBundles.
            ModuleBundles.RegisterScriptBundle(jsRALBEVIOBundle, "RALBEVIO", 10);
            ModuleBundles.RegisterStyleBundle(styleBundle, "RALBEVIO", 10);
        }
    }
}
