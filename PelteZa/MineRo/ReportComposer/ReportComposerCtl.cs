/*
 * Runs a report for a process instance. It reads the active process row joined to the instance,
 * copies the title, class name and process id into the report info, and collects the report-format
 * id and print flags. When the context value "FetchingDocReport" is "N", a report format set on
 * the document type of the reported record replaces the process format. For report processes, the
 * format row decides between the financial report controller and ReportComposerCtl_N. The standard
 * path also stores its query in a field that GetQuery returns after Process.
 */
using System;
using MineRo.DataBase;
using MineRo.ProcessEngine;
using MineRo.Classes;
using MineRo.SqlExec;
using System.Data;
using MineRo.Utility;
using System.Data.SqlClient;

namespace MineRo.ReportComposer
{
    /// <summary>
    /// This class describes about report composer 
    /// </summary>
    public class ReportComposerCtl
    {
        /// <summary>
        /// _pi and _ctx are reassigned at the start of every Process call and read later by
        /// TranslateSummary.
        /// </summary>
        ReportInfo _pi = null;
        Ctx _ctx = null;
        /// <summary>
        /// Assigned only on the standard report path, so after a financial report it still holds
        /// the previous call's query, or null.
        /// </summary>
        Query query = null;

        public ReportComposerCtl()
        {

        }

        /// <summary>
        /// This method describes about getting query for report.
        /// </summary>
        /// <returns></returns>
        public Query GetQuery()
        {
            return query;
        }

        public DataSet Process(ReportInfo pi, Ctx ctx, out int totalRecords)
        {
            _ctx = ctx;
            _pi = pi;

            // Without a positive instance id there is nothing to look up, so the call ends with no
            // data and a zero count.
            if (_pi.GetAD_PInstance_ID() < 1)
            {
                totalRecords = 0;
                return null;
            }

            string procedureName = "";
            int AD_ReportFormat_ID = 0;
            int AD_Workflow_ID = 0;
            bool IsReport = false;
            bool IsDirectPrint = false;
            //	Get Info
            String sql = "SELECT p.Name, p.procedureName,p.Classname, p.AD_Process_ID, p.IsReport,p.IsDirectPrint,p.AD_ReportFormat_ID,p.AD_Workflow_ID, CASE WHEN COALESCE(p.Statistic_Count,0)=0 THEN 0 ELSE p.Statistic_Seconds/p.Statistic_Count END, p.IsServerProcess FROM AD_Process p"
                + " INNER JOIN AD_PInstance i ON (p.AD_Process_ID=i.AD_Process_ID) "
                + "WHERE p.IsActive='Y' AND i.AD_PInstance_ID=@pinstanceid";
            IDataReader idr = null;
            try
            {
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@pinstanceid", _pi.GetAD_PInstance_ID());
                idr = ExecuteQuery.ExecuteReader(sql, param);

                // With several rows the last one's values win. With none, the defaults stay,
                // IsReport remains false, and Process returns null.
                while (idr.Read())
                {
                    _pi.SetTitle(idr[0].ToString());     //	Name
                    procedureName = idr[1].ToString();   //	Procedure Name
                    _pi.SetClassName(idr[2].ToString());        //	Class Name
                    _pi.SetAD_Process_ID(Util.GetValueOfInt(idr[3].ToString()));			//	Process
                    if ("Y".Equals(idr[4].ToString()))     //IsReport
                    {
                        IsReport = true;
                    }
                    IsDirectPrint = "Y".Equals(idr[5].ToString());     //IsDirectPrint
                    // A database null turns into an empty string through ToString, so it is mapped
                    // to 0 before parsing.
                    AD_ReportFormat_ID = idr[6].ToString() == "" ? 0 : Util.GetValueOfInt(idr[6].ToString());
                    AD_Workflow_ID = idr[7].ToString() == "" ? 0 : Util.GetValueOfInt(idr[7].ToString());
                }
                idr.Close();
                // get report format frpm doc tye of document if base doctype has report format
                try
                {
                    // Any failure in this document-type lookup is swallowed, and the process
                    // format is kept.
                    string fetchDoc = ctx.GetContext("FetchingDocReport");
                    if (fetchDoc == "N")
                    {
                        string DocTypeColumn = "C_DocTypeTarget_ID";
                        // Looks for a C_DocTypeTarget_ID column on the reported table first, and
                        // falls back to C_DocType_ID only when that column is absent.
                        sql = "SELECT COUNT(*) FROM AD_Column WHERE AD_Table_ID=" + pi.GetTable_ID().ToString() + " AND ColumnName   ='C_DocTypeTarget_ID'";
                        int cou = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                        if (cou < 1)
                        {
                            DocTypeColumn = "C_DocType_ID";
                            sql = "SELECT COUNT(*) FROM AD_Column WHERE AD_Table_ID=" + pi.GetTable_ID().ToString() + " AND ColumnName   ='C_DocType_ID'";
                            cou = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                        }
                        if (cou > 0)
                        {
                            string tName = Util.GetValueOfString(DB.ExecuteScalar("SELECT TableName FROM AD_Table WHERE AD_Table_ID=" + pi.GetTable_ID().ToString()));
                            // The key column is the table name plus "_ID". For table C_Order and
                            // record 5, this reads the chosen column WHERE C_Order_ID = 5.
                            sql = "SELECT " + DocTypeColumn + " FROM " + tName + " WHERE " + tName + "_ID =" + pi.GetRecord_ID().ToString();
                            cou = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                            if (cou > 0)
                            {
                                sql = "SELECT AD_ReportFormat_ID FROM C_DocType WHERE C_DocType_ID=" + cou.ToString();
                                int BaseReportFormat_ID = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                                // Only a positive format on the document type overrides the one
                                // from the process.
                                if (BaseReportFormat_ID > 0)
                                {
                                    AD_ReportFormat_ID = BaseReportFormat_ID;
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            catch (Exception e)
            {
                if (idr != null)
                {
                    idr.Close();
                }
                // The failure is recorded in the summary instead of being thrown, and processing
                // continues with whatever values were read before it.
                _pi.SetSummary(Msg.GetMsg(_ctx, "ProcessNoProcedure") + " " + e.Message, true);
                TranslateSummary();
            }
            // Stored even after a failed lookup, in which case it may still be 0.
            _pi.SetAD_ReportFormat_ID(AD_ReportFormat_ID);

            if (procedureName == null)
                procedureName = "";

            //	What do we do?
            if (IsReport)
            {
                var retVal = new DataSet();
                //To devices Financial Report on the basis of client setup
                DataSet ds = null;
                totalRecords = 0;
                try
                {
                    ds = DB.ExecuteDataset("SELECT IsFinancialReport, PA_Report_ID FROM AD_ReportFormat WHERE AD_ReportFormat_ID=" + AD_ReportFormat_ID);
                }
                catch (Exception) { ds = null; }

                // A format row with IsFinancialReport "Y" goes to the financial controller
                // together with its PA_Report_ID. A row with any other value clears ds, so the
                // standard path runs.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["IsFinancialReport"].ToString() == "Y")
                    {
                        PelteZa.Classes.FinancialReportCtl frCtl
                            = new PelteZa.Classes.FinancialReportCtl(_pi.GetAD_PInstance_ID(), AD_ReportFormat_ID, Convert.ToInt32(ds.Tables[0].Rows[0]["PA_Report_ID"]));
                        retVal = frCtl.GetPrintDataInfo(_ctx, _pi, IsDirectPrint, out totalRecords);
                    }
                    else ds = null;
                }
                // If the format query returns no rows, ds stays non-null. The empty retVal is then
                // returned with a zero count, and the standard engine is not run.
                if (ds == null)
                {
                    // Besides the data and the count, this call fills the query field that
                    // GetQuery exposes.
                    retVal = ReportComposerCtl_N.Start(_ctx, _pi, IsDirectPrint, out totalRecords, out query);

                    TranslateSummary();
                }
                else
                {
                    // The financial report path keeps the count it returned.
                    return retVal;
                }
                return retVal;
            }
            totalRecords = 0;
            return null;
        }

        /// <summary>
        /// Translates only when the summary contains "@". It uses Env.GetContext() instead of the
        /// _ctx passed to Process.
        /// </summary>
        private void TranslateSummary()
        {
            string tmpStr = _pi.GetSummary();
            if (tmpStr != null && tmpStr.IndexOf("@") != -1)
                _pi.SetSummary(Msg.ParseTranslation(Env.GetContext(), tmpStr));
        }
    }
}
