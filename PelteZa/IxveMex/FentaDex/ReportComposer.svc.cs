/*
 * Implements the report service: each call builds a Context from the caller's dictionary, switches
 * the thread's cultures to the report language, and runs a ReportFromatWrapper for the requested
 * process, table, record and page. ExecuteReport returns the wrapper's own ReportData, while
 * ExecuteReportFromClient serializes a DataSet to XML with its schema. Both put the previous
 * thread cultures back before returning.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.ServiceModel;
using System.ServiceModel.Activation;
using PelteZa.Classes;
using System.Threading;
using System.Globalization;
using MineRo.Classes;
using MineRo.Utility;
using System.IO;
using System.Data;
using IxveMex.DataContracts;

namespace IxveMex.FentaDex
{
    /// <summary>
    /// PerCall gives every request a fresh instance, and the class has no fields, so nothing
    /// carries over between calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
        ConcurrencyMode = ConcurrencyMode.Single)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ReportComposer : IReportComposer
    {
        /// <summary>
        /// Execute report
        /// </summary>
        /// <param name="ctxDic">A_Ctx</param>
        /// <param name="AD_Process_ID">AD_Process_ID</param>
        /// <param name="_Name">Name</param>
        /// <param name="AD_PInstance_ID">PInstance_ID</param>
        /// <param name="AD_Table_ID">Table_ID</param>
        /// <param name="Record_ID">Record_ID</param>
        /// <param name="pageNumber">Current Page</param>
        /// <param name="page_Size">Page Size</param>
        /// <returns></returns>
        public ReportData ExecuteReport(IDictionary<string, string> ctxDic, int AD_Process_ID, string _Name, int AD_PInstance_ID, int AD_Table_ID, int Record_ID, int pageNumber, int page_Size)
        {
            // Stays null if anything in the try block throws, because the catch discards the
            // exception and the method still returns this value.
            ReportData objReportData = null;

            Context ctx = new Context(ctxDic);
            // Turns language codes such as en_US into en-US, the hyphenated form that CultureInfo
            // names use.
            string lang = ctx.GetAD_Language().Replace("_", "-");
            string cultureInfo = lang;
            // A non-empty Report_Lang context value overrides the login language for the report.
            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
            {
                cultureInfo = ctx.GetContext("Report_Lang").Replace("_", "-");
            }
            // Saves the thread's cultures so that later work on the same thread does not inherit
            // the report culture.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureInfo);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureInfo);

            try{
                ReportFromatWrapper obj = new ReportFromatWrapper(ctx, _Name, AD_Process_ID, AD_Table_ID, Record_ID, pageNumber, page_Size, AD_PInstance_ID);
                // Init is called before GetReportData reads the result.
                obj.Init(false);
                objReportData = obj.GetReportData();

            }catch
            {

            }
            // Runs after the try/catch, so the cultures are restored whether or not the report
            // succeeded.
            Thread.CurrentThread.CurrentCulture = currentCulture;
            Thread.CurrentThread.CurrentUICulture = currentUICulture;
            return objReportData;
        }

        /// <summary>
        /// Execute Report
        /// </summary>
        /// <param name="ctxDic">A_Ctx</param>
        /// <param name="AD_Process_ID">AD_Process_ID</param>
        /// <param name="_Name">Name</param>
        /// <param name="AD_PInstance_ID">PInstance_ID</param>
        /// <param name="AD_Table_ID">Table_ID</param>
        /// <param name="Record_ID">Record_ID</param>
        /// <param name="pageNumber">Current Page</param>
        /// <param name="page_Size">Page Size</param>
        /// <returns></returns>
        public ReportData ExecuteReportFromClient(IDictionary<string, string> ctxDic, int AD_Process_ID, string _Name, int AD_PInstance_ID, int AD_Table_ID, int Record_ID, int pageNumber, int page_Size)
        {
            // If an exception occurs after this object is created, the partly filled ReportData is
            // still returned; before that point, null is returned.
            ReportData objReportData = null;

            Context ctx = new Context(ctxDic);
            string lang = ctx.GetAD_Language().Replace("_", "-");
            string cultureInfo = lang;
            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
            {
                cultureInfo = ctx.GetContext("Report_Lang").Replace("_", "-");
            }
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureInfo);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureInfo);

            try
            {
                ReportFromatWrapper obj = new ReportFromatWrapper(ctx, _Name, AD_Process_ID, AD_Table_ID, Record_ID, pageNumber, page_Size, AD_PInstance_ID);
                int totalRecord = 0;
                // Inits returns the report rows as a DataSet and reports the total record count
                // through totalRecord.
                DataSet ds = obj.Inits( false, out totalRecord);
                objReportData = new ReportData();
                StringWriter strw = new StringWriter();
                // WriteSchema embeds the XSD, so the receiver can rebuild the DataSet with its
                // column types through ReadXml.
                ds.WriteXml(strw, XmlWriteMode.WriteSchema);
                objReportData.Data = strw.ToString();
                objReportData.TotalRecords = totalRecord;
                // Clearing the DataSet here does not affect Data, which already holds the XML
                // string.
                ds.Clear();

            }
            catch
            {

            }
            Thread.CurrentThread.CurrentCulture = currentCulture;
            Thread.CurrentThread.CurrentUICulture = currentUICulture;
            return objReportData;
        }
    }
}
