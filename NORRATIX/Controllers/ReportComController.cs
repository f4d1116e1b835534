/*
 * Two MVC actions run a report for the session's context under the user's language culture and
 * return a JSON-encoded string giving the resulting file's location. Each action reads a Ctx from
 * the session and switches the thread's culture and UI culture. It then builds a
 * ReportFromatWrapper, calls Init(false), sets IsCsv, fetches the report data and restores the
 * saved cultures. Any exception in the report steps is swallowed, so the caller gets an empty or
 * null path instead of an error.
 */
using System;
using System.Web;
using System.Web.Mvc;
using MineRo.Utility;
using Newtonsoft.Json;

namespace NORRATIX.Controllers
{
    public class ReportComController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult ExecuteReport(int AD_Process_ID, string Name, int AD_PInstance_ID,
            int AD_Table_ID, int Record_ID, int pageNumber, int page_Size, bool printAllPages)
        {
            IxveMex.DataContracts.ReportData reportData = null;
            string exportPath = "";
            // The action needs a Ctx under session key "ctx"; without one, the GetAD_Language call
            // below throws before the culture is switched.
            Ctx ctx = HttpContext.Session["ctx"] as MineRo.Utility.Ctx;
            //Change the culture info for the share link purpose
            string lang = ctx.GetAD_Language().Replace("_", "-");
            // The caller's cultures are saved so they can be restored afterwards; lang turns an
            // AD_Language such as "en_US" into "en-US" for CultureInfo.
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo uci = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(lang);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
            try
            {

                PelteZa.Classes.ReportFromatWrapper reportManager = new PelteZa.Classes.ReportFromatWrapper(ctx
                                                                , Name, AD_Process_ID, AD_Table_ID, Record_ID, pageNumber, page_Size, AD_PInstance_ID);
                // if printpreview handeling..
                reportManager.PrintAllPages = printAllPages;
                reportManager.Init(false);
                reportManager.IsCsv = true;

                reportData = reportManager.GetReportData();

                byte[] fileData = reportData.Stream;
                // fileData is passed by ref, so GetReportFilePath may replace the array; only the
                // returned path reaches the client.
                exportPath = reportManager.GetReportFilePath(true, ref fileData);

            }
            catch { }
            // Because the catch swallows everything, these restores run whether or not the report
            // steps threw.
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = uci;
            // The path is serialized to a JSON string and then serialized again by Json, so
            // "a.csv" reaches the client as "\"a.csv\"". Without JsonRequestBehavior.AllowGet,
            // Json rejects GET requests.
            return Json(JsonConvert.SerializeObject(exportPath));
        }


        /// <summary>
        /// Same flow as ExecuteReport, except that PrintAllPages is not set and no export file path
        /// is requested; the client receives the report data's own FilePath.
        /// </summary>
        public ActionResult ExecuteReportforCsv(int AD_Process_ID, string _Name, int AD_PInstance_ID,
            int AD_Table_ID, int Record_ID, int pageNumber, int page_Size, bool saveAll)
        {
            IxveMex.DataContracts.ReportData reportData = null;

            Ctx ctx = HttpContext.Session["ctx"] as MineRo.Utility.Ctx;
            //Change the culture info for the share link purpose
            string lang = ctx.GetAD_Language().Replace("_", "-");
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo uci = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(lang);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
            try
            {
                PelteZa.Classes.ReportFromatWrapper reportManager = null;
                // saveAll picks the constructor overload with an extra true argument; otherwise
                // the same eight arguments are passed.
                if (saveAll)
                {
                    reportManager = new PelteZa.Classes.ReportFromatWrapper(ctx
                                                                , _Name, AD_Process_ID, AD_Table_ID, Record_ID, pageNumber, page_Size, AD_PInstance_ID, true);
                }
                else
                {
                    reportManager = new PelteZa.Classes.ReportFromatWrapper(ctx
                                                                  , _Name, AD_Process_ID, AD_Table_ID, Record_ID, pageNumber, page_Size, AD_PInstance_ID);
                }
                // if printpreview handeling..
                reportManager.Init(false);
                reportManager.IsCsv = true;
                reportData = reportManager.GetReportData();
            }
            catch { }
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = uci;
            // Clears the context from Env.GetContext() after the cultures are restored;
            // ExecuteReport has no such step.
            Env.GetContext().Clear();

            // If reportData is null, for example after a swallowed exception, the client receives
            // the serialized null, the string "null".
            return Json(JsonConvert.SerializeObject(reportData != null ? reportData.FilePath : null));
        }


    }
}
