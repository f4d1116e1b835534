/*
 * Builds report data from a stored report format: GetReport takes the report ID, result DataSet,
 * context and ReportInfo, resets per-call state, then loads the format and its tables from the
 * database. It then runs GetBindings on a single-threaded apartment thread and waits for it before
 * returning the shared ReportData. LoadReportValues fills repVo plus the per-table group-by and
 * order-by lists, and LoadRelationSchema loads the table parent links. The "●" helpers pull a
 * token delimited by "●" out of template XAML text, and SetFunctionVariables flags which template
 * functions the XAML uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxveMex.DataContracts;
using System.Text;
using Telerik.Windows.Documents.Model;
using System.Web;
using Telerik.Windows.Controls;
using MineRo.ReportComposer;
using System.Threading;
using System.Linq;
using MineRo.Logging;
using System.Windows;
using Telerik.Windows.Documents.FormatProviders.Pdf;

namespace PelteZa.Classes
{
    public partial class ComposeReport
    {
        private int _reportID = 0;
        private DataSet dsResult = null;
        private ReportVO repVo = null;
        private ReportTableVO repTableVo = null;
        private DataSet relation = null;
        private List<string> keys = null;
        private byte[] result = null;
        private bool CanProceed = false;
        private MineRo.Utility.Ctx ctx = null;
        private bool native = false;
        private ReportData data = new ReportData();
        private Dictionary<string, DataSet> dctGroup = new Dictionary<string, DataSet>();
        private Dictionary<string, DataSet> dctOrder = new Dictionary<string, DataSet>();
        private VLogger log = VLogger.GetVLogger(typeof(ComposeReport).FullName);
        /// <summary>
        /// Reads and writes _isCalledBySerice; the property and the field are one value.
        /// </summary>
        public bool isArabicFromOutSide
        {
            get
            {
                return _isCalledBySerice;
            }
            set
            {
                _isCalledBySerice = value;
            }
        }
        private bool _isCalledBySerice = false;
        /// <summary>
        /// Stays null until GetReport stores the ReportInfo passed to it.
        /// </summary>
        private ReportInfo _pi = null;//Set parameter Values in function GetReport().
        public bool SaveALL { get; set; }
        public bool PrintAllPages { get; set; }
        public bool IsCsv { get; set; }
        public bool IsRTF { get; set; }


        TableRow trforincrease = null;
        bool canShowParameter = false;
        bool hasTotalPages = false;
        bool hasOrgLogo = false;
        bool hasDateTimeFunction = false;
        bool hasContextFunction = false;
        bool hasMsgEntry = false;
        private const int PAGE_SIZE = 1000;
        private const int CSV_PAGE_SIZE = 500;
        private string FILE_PATH = "";
        private int serno = 1;
        bool hasNestedTables = false;

        public ComposeReport()
        {

        }
        /// <summary>
        /// Reassigns the per-call fields first, so one instance can build several reports in turn.
        /// </summary>
        public ReportData GetReport(int report_ID, DataSet ds, MineRo.Utility.Ctx ctxDic, ReportInfo pi)
        {

            this._pi = pi;
            this._reportID = 0;
            this.dsResult = null;
            this.repVo = null;
            this.repTableVo = null;
            this.relation = null;
            this.keys = null;

            this._reportID = report_ID;
            this.dsResult = ds;

            this.ctx = ctxDic;

            if (ctx.GetContext("#PrintNativeDigits") == "Y")
            {
                native = true;
            }

            // Fresh dictionaries and ReportData, so group, order and result data never carry over
            // from an earlier call.
            dctGroup = new Dictionary<string, DataSet>();
            dctOrder = new Dictionary<string, DataSet>();
            data = new ReportData();

            // The format must load before the relations and before GetBindings runs, since both
            // later steps work from the same report ID and loaded state.
            LoadReportValues(ctx);
            LoadRelationSchema();
            // GetBindings runs on its own thread set to ApartmentState.STA, which WPF-based
            // Telerik document and control objects require; Join blocks the caller until it ends.
            Thread th = new Thread(GetBindings);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            th.Join();

            // Even after Join, the method polls every 10 ms and returns only once CanProceed is
            // true.
            while (!CanProceed)
            {
                Thread.Sleep(10);
            }
            return data;

        }


        /// <summary>
        /// Loads, for each active table of the format, its table name, parent table name, table ID
        /// and linking column name, sorted by parent name descending like the table query in
        /// LoadReportValues.
        /// </summary>
        private void LoadRelationSchema()
        {
            string sql = @"SELECT adt.tablename,adt1.tablename as PTableName,adt.AD_Table_ID, adc.columnname
                                FROM AD_ReportTable VR
                                JOIN AD_Table adt
                                ON vr.ad_table_id        =adt.AD_Table_ID
                                Left Outer JOIN AD_Table adt1 on adt1.AD_Table_ID=vr.AD_Table_id_1
                                Left OUTER JOIN AD_Column adc On adc.ad_column_id=vr.ad_column_id
                                WHERE vr.isActive='Y' AND vr.AD_ReportFormat_ID=" + this._reportID.ToString() + " Order BY  PTableName desc";
            relation = MineRo.DataBase.DB.ExecuteDataset(sql, null);
        }

        private void CheckParaVisibility()
        {
        }
        /// <summary>
        /// With no format row the method returns early and repVo stays null; with a format but no
        /// active tables, repVo is kept with no tables added.
        /// </summary>
        private void LoadReportValues(MineRo.Utility.Ctx ctx)
        {
            try
            {
                string sql = "Select * from AD_ReportFormat where AD_ReportFormat_ID=" + this._reportID.ToString();
                DataSet ds = MineRo.DataBase.DB.ExecuteDataset(sql, null);

                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    return;
                }
                this.repVo = new ReportVO();
                this.repVo.ReportID = MineRo.Utility.Util.GetValueOfInt(ds.Tables[0].Rows[0]["AD_ReportFormat_ID"]);
                this.repVo.HTML = MineRo.Utility.Util.GetValueOfString(ds.Tables[0].Rows[0]["AD_ReportTemplate"]);
                this.repVo.IsGridFormat = MineRo.Utility.Util.GetValueOfString(ds.Tables[0].Rows[0]["AD_ShowGridFormat"]);
                // AD_ShowParameter turns parameter display on only for the exact value "Y".
                this.canShowParameter = (MineRo.Utility.Util.GetValueOfString(ds.Tables[0].Rows[0]["AD_ShowParameter"]) == "Y" ? true : false);

                sql = @"SELECT RT.*,adt1.tablename as PTableName,adt.tablename,rt.AD_InvoiceFormat FROM AD_ReportTable  rt JOIN AD_TABLE adt ON rt.ad_table_id=adt.ad_table_id
                    Left Outer JOIN AD_Table adt1 on adt1.AD_Table_ID=rt.AD_table_id_1
                    WHERE rt.IsActive='Y' AND rt.AD_ReportFormat_ID=" + this.repVo.ReportID.ToString() + " Order BY  PTableName desc";
                DataSet dsTables = MineRo.DataBase.DB.ExecuteDataset(sql, null);
                if (dsTables == null || dsTables.Tables[0].Rows.Count == 0)
                {
                    return;
                }

                for (int i = 0; i < dsTables.Tables[0].Rows.Count; i++)
                {
                    DataSet dsGroup = null;
                    // Group-by items are read by their item Name, sorted by sortNo.
                    sql = @"SELECT it.Name as  columnname,it.sortNo
                               FROM AD_reportitem it
                            
                              WHERE it.AD_reporttable_id=" + dsTables.Tables[0].Rows[i]["AD_ReportTable_ID"]?.ToString() + @"
                            AND it.isGroupBy                ='Y'
                            AND it.IsActive                    ='Y' Order BY it.sortNo";
                    dsGroup = MineRo.DataBase.DB.ExecuteDataset(sql);

                    // Keyed by table name, so a second report table on the same database table
                    // replaces the first table's group list.
                    dctGroup[dsTables.Tables[0].Rows[i]["TABLENAME"].ToString()] = dsGroup;


                    // Order-by items are joined to AD_Column so the key holds the real column
                    // name, sorted by sortNo.
                    sql = @"SELECT co.columnname,it.sortNo
                               FROM AD_reportitem it
                            JOIN AD_Column co
                                 ON it.ad_column_id         = co.ad_column_id
                              WHERE it.AD_reporttable_id=" + dsTables.Tables[0].Rows[i]["AD_ReportTable_ID"]?.ToString() + @"
                            AND it.IsOrderBy                ='Y'
                            AND it.IsActive                    ='Y' Order BY it.sortNo";
                    DataSet dsOrder = null;
                    dsOrder = MineRo.DataBase.DB.ExecuteDataset(sql);
                    dctOrder[dsTables.Tables[0].Rows[i]["TABLENAME"].ToString()] = dsOrder;

                    // repTableVo is reassigned each pass, so after the loop it holds the last
                    // table; every table is also added to repVo.
                    this.repTableVo = ReportTableVO.CreateTableVO(dsTables.Tables[0].Rows[i],ctx);
                    this.repVo.AddTables(this.repTableVo);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and drops the format, so GetReport returns empty data instead
                // of a report built from part of it.
                log.Log(Level.SEVERE, ex.Message + "   Error in loading report format");
                this.repVo = null;
            }
        }

        #region Get Replace Methods
        /// <summary>
        /// Rebuilds one "●"-delimited token from XAML whose text may be split across several runs;
        /// only col is read.
        /// </summary>
        private string GetFullColumnName(string col, Telerik.Windows.Controls.RadRichTextBox rchTextBox, string strCopy)
        {

            StringBuilder builder = new StringBuilder();

            StringBuilder fulltext = new StringBuilder(col);

            #region "Text="
            // The part before the first "/>" is cleaned by turning quotes and backslashes into
            // spaces.
            if (col.Contains("/>"))
            {
                col = col.Substring(0, col.IndexOf("/>"));
                col = col.Replace('"', ' ').Replace(@"\", " ").Trim();
                builder.Append(col);
                if (!builder.ToString().StartsWith("●"))
                {
                    builder.Clear();
                    builder.Append("●").Append(col);
                }
                // Example: col "●Name● x\"/>" cleans to "●Name● x"; with two markers the leading
                // one is dropped, everything after the next one is cut to give "Name●", and
                // "●Name●" is returned.
                if (builder.ToString().Where(el => el == '●').Count() == 2)
                {
                    builder = builder.Remove(0, 1);
                    builder.Remove(builder.ToString().IndexOf("●") + 1, (builder.Length - (builder.ToString().IndexOf("●") + 1)));
                    return "●" + builder.ToString().Trim();

                }
                if (fulltext.ToString().StartsWith("●"))
                {
                    fulltext.Remove(0, 1);
                }
                // With a single marker, the full fragment is cut just after its closing "●" so the
                // loop below reads only the runs up to it.
                fulltext.Remove(fulltext.ToString().IndexOf("●") + 1, (fulltext.Length - (fulltext.ToString().IndexOf("●") + 1)));

                // Each pass drops everything up to "Text=" plus the opening quote (IndexOf + 6)
                // and appends that run's text; the last run, holding the closing "●", is appended
                // whole.
                while (fulltext.ToString().Contains("Text="))
                {
                    fulltext.Remove(0, fulltext.ToString().IndexOf("Text=") + 6);
                    if (fulltext.ToString().Contains("●") && !fulltext.ToString().Contains("Text="))
                    {
                        builder.Append(fulltext.ToString().Trim());
                    }
                    else
                    {
                        col = fulltext.ToString().Substring(0, fulltext.ToString().IndexOf("/>"));
                        col = col.Replace('"', ' ').Replace(@"\", " ").Trim();
                        builder.Append(col);
                    }
                }
            }
            else
            {
                // A fragment without "/>" is taken as it stands.
                builder.Append("●").Append(col);
            }
            // Drops the leading "●" and keeps text up to and including the next one, so
            // surrounding markup is cut away.
            builder = builder.Remove(0, 1);
            builder.Remove(builder.ToString().IndexOf("●") + 1, (builder.Length - (builder.ToString().IndexOf("●") + 1)));
            return "●" + builder.ToString().Trim();
            #endregion

        }
        /// <summary>
        /// Example: "●Qty●abc" loses its leading marker, is cut after the next one to "Qty●", and
        /// "●Qty●" is returned; with no second marker the result is just "●".
        /// </summary>
        private string ValueToBeReplaced(string col)
        {
            if (col.StartsWith("●"))
            {
                col = col.Remove(0, 1);
            }
            string val = col.Substring(0, col.IndexOf("●") + 1);
            val = "●" + val;
            return val;

        }
        /// <summary>
        /// The col argument is overwritten: the token is taken from strCopy itself, from its first
        /// "●" to the next.
        /// </summary>
        private void ReplaceValueIfNotInTable(string col, ref System.Text.StringBuilder strCopy)
        {
            col = strCopy.ToString().Substring(strCopy.ToString().IndexOf("●"));
            col = col.Remove(0, 1);
            col = col.Substring(0, col.IndexOf("●") + 1);
            // StringBuilder.Replace removes every occurrence of the token, not only the first, and
            // works on the same builder the caller passed.
            strCopy = strCopy.Replace("●" + col, "");
        }

        #endregion

        #region SetFunctionVariables
        /// <summary>
        /// Plain substring checks on the template XAML; each flag only turns on here, and a call
        /// never clears one set earlier.
        /// </summary>
        private void SetFunctionVariables(string xaml)
        {
            if (xaml.Contains("TOTALPAGES()"))
            {
                hasTotalPages = true;
            }
            if (xaml.Contains("ORGLOGO"))
            {
                hasOrgLogo = true;

            }
            if (xaml.Contains("NOW()") || xaml.Contains("TIME()") || xaml.Contains("TODAY()"))
            {
                hasDateTimeFunction = true;
            }
            // A "●" followed directly by "#" marks a token read from the context.
            if (xaml.Contains("●#"))
            {
                hasContextFunction = true;
            }
            if (xaml.Contains("GETMSG("))
            {
                hasMsgEntry = true;
            }
        }
        #endregion
    }
}
