/*
 * Serves Telerik reports for a process instance, both in an on-screen viewer and as a PDF
 * download. LoadView builds a key of the form "instance_table_role" along with the viewer's
 * service and template URLs. GeneratePdf passes such a key to generateRep, which reads the process
 * definition and loads the main and sub-report XML files. It then builds the main query, with a
 * WHERE clause from GenerateSqlQuery and the role's access SQL, and binds the results as data
 * sources. The instance fields carry state between these calls within one request, and sqlParams
 * collects the values bound to the main query.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Web.Hosting;
using System.Web.Mvc;
using MineRo.Utility;
using MineRo.Classes;
using MineRo.DataBase;
using MineRo.Model;
using Telerik.Reporting;
using System.Text;
using MineRo.ProcessEngine;
using System.Linq;

namespace RALBEVIO.Controllers
{
    public class TelerikReportController : Controller
    {
        // GET: TelerikReport
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Load Report on screen 
        /// </summary>
        /// <param name="pInstanceID"></param>
        /// <param name="AD_Table_ID"></param>
        /// <param name="windowNo"></param>
        /// <returns></returns>
        public ActionResult LoadView(int pInstanceID, int AD_Table_ID, int windowNo)
        {
            // The session context must be present, since it is dereferenced; its role ID becomes
            // the third part of the key, e.g. instance 1001, table 259 and role 102 give
            // "1001_259_102".
            MineRo.Utility.Ctx ctx = Session["ctx"] as MineRo.Utility.Ctx;

            ViewBag.instance = pInstanceID + "_" + AD_Table_ID + "_" + ctx.GetAD_Role_ID();

            ViewBag.windowNo = windowNo;
            string url = (Request.UrlReferrer ?? new Uri(Request.Url, Url.Content("~/"))).AbsoluteUri;
            if (url.EndsWith("/"))
            {
                ViewBag.apireport = url + "api/reports";
                ViewBag.templatePath = url + "Areas/RALBEVIO/ReportViewer/templates/telerikReportViewerTemplate.html";
            }
            else
            {
                ViewBag.apireport = url + "/api/reports";
                ViewBag.templatePath = url + "/Areas/RALBEVIO/ReportViewer/templates/telerikReportViewerTemplate.html";
            } return View();
        }

        /// <summary>
        /// Set by GeneratePdf to the physical TempDownload folder.
        /// </summary>
        public string FILE_PATH = "";
        /// <summary>
        /// These fields are filled by generateRep from the process row; reportName later holds only
        /// the first ';' entry.
        /// </summary>
        private int AD_Process_ID = 0;
        private string reportName = "";
        private string imageField = "";
        private string imagePathField = "";
        private Boolean isIncludeImage = false;
        private System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> sqlParams = new System.Collections.Generic.List<System.Data.SqlClient.SqlParameter>();

        /// <summary>
        /// Method Generate PDF
        /// </summary>
        /// <param name="pInstanceID"></param>
        /// <returns></returns>
        public ActionResult GeneratePdf(string pInstanceID)
        {
            // The report arrives with its data already bound, so it is rendered with an empty
            // parameter table.
            Telerik.Reporting.Processing.ReportProcessor reportProcessor = new Telerik.Reporting.Processing.ReportProcessor();

            var parameterValues = new System.Collections.Hashtable();
            Telerik.Reporting.Report rep = generateRep(pInstanceID);
            var instanceReportSource = new Telerik.Reporting.InstanceReportSource();
            instanceReportSource.ReportDocument = rep;
            Telerik.Reporting.Processing.RenderingResult result = reportProcessor.RenderReport("PDF", instanceReportSource, parameterValues);
            string fileName = result.DocumentName + "." + result.Extension;
            // The folder sits under the application's physical path and is created on first use.
            FILE_PATH = HostingEnvironment.ApplicationPhysicalPath + "TempDownload";
            bool exists = System.IO.Directory.Exists(FILE_PATH);
            if (!exists)
                System.IO.Directory.CreateDirectory(FILE_PATH);
            // The file name carries the current time in milliseconds, e.g. temp_123456.pdf.
            string path = FILE_PATH + @"\temp_" + CommonFunctions.CurrentTimeMillis() + ".pdf";
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
            }
            // The physical prefix is cut off, so the client receives a path that starts at
            // "TempDownload\" and is relative to the application root; it is JSON-encoded once
            // here and once more by Json.
            path = path.Substring(path.IndexOf(@"TempDownload"));

            return Json(Newtonsoft.Json.JsonConvert.SerializeObject(path), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Method generate Telerik report
        /// </summary>
        /// <param name="report">Instance ID_TABLE ID_ROLE ID</param>
        /// <returns></returns>
        private Report generateRep(string report)
        {
            //get report by using param id
            var sStringArr = report.Split('_');
            // The key needs at least two '_' parts: part 0 is the process instance ID and part 1
            // the table ID; the role part is not read here, because the role comes from the
            // session further down.
            report = sStringArr[0];
            int tableID = Convert.ToInt32(sStringArr[1]);
            MineRo.ProcessEngine.ProcessInfo _pi = new ProcessInfo();
            _pi.SetAD_PInstance_ID(Util.GetValueOfInt(report));
            //report path and other parameter
            string basePath = System.IO.Path.Combine(HostingEnvironment.ApplicationPhysicalPath, "CReports\\TelerikReports");
            string sqlQuery = "";
            // The dr[n] indexes below depend on this column order.
            string _sql = "SELECT p.AD_Process_ID, p.ReportPath,p.SqlQuery,p.IncludeImage,p.ImageField,p.ImagePathField,pi.Record_ID  FROM AD_PInstance pi INNER JOIN AD_Process p ON (pi.AD_Process_ID=p.AD_Process_ID) WHERE pi.AD_PInstance_ID='" + Util.GetValueOfInt(report) + "' ";
            IDataReader dr = null;
            try
            {
                dr = DB.ExecuteReader(_sql);
                // Only the first row is used; if there is none, the fields keep their current
                // values.
                if (dr.Read())
                {
                    AD_Process_ID = Util.GetValueOfInt(dr[0].ToString());
                    _pi.SetAD_Process_ID(AD_Process_ID);
                    reportName = dr[1].ToString();
                    sqlQuery = dr[2].ToString();
                    imageField = Util.GetValueOfString(dr[4].ToString());
                    imagePathField = dr[5].ToString();
                    // The IncludeImage column counts as true only for "Y".
                    isIncludeImage = "Y".Equals(dr[3].ToString());
                    _pi.SetRecord_ID(Util.GetValueOfInt(dr[6].ToString()));
                    _pi.SetTable_ID(tableID);
                }
                dr.Close();
            }
            catch
            {
            }
            finally
            {
                if (dr != null)
                    dr.Close();
            }

            Report initialReport = null;
            if (String.IsNullOrEmpty(basePath))
            {
                throw new MissingFieldException("TelerikReportPathNotSet");
            }

            // ReportPath may list several files separated by ';': the first is the main report and
            // the rest are sub-reports in order. An entry without ':' is taken relative to
            // CReports\TelerikReports, so "Main.trdx;Lines.trdx" becomes basePath\Main.trdx and
            // basePath\Lines.trdx, while an entry containing ':' is used as written.
            var subReps = reportName.Split(';');
            string[] subRepsPath = new string[subReps.Length];
            if (subReps.Length > 0)
            {
                for (int r = 0; r < subReps.Length; r++)
                {
                    if (subReps[r].IndexOf(":") < 0) subRepsPath[r] = basePath + @"\" + subReps[r];
                    else subRepsPath[r] = subReps[r];
                }
            }
            reportName = subReps[0];
            //report path
            report = subRepsPath[0];
            if (subRepsPath != null && subRepsPath.Length > 0)
            {
                // SqlQuery is split on ';' the same way: entry 0 feeds the main report, and entry
                // n feeds the sub-report whose path is at index n.
                var mainSqlQueries = sqlQuery.Split(';');
                sqlQuery = mainSqlQueries[0];
                // Create Parent Report.
                initialReport = DeserializeReport(report);

                sqlQuery = GenerateSqlQuery(sqlQuery, _pi);

                Ctx ctx = new Ctx();
                Ctx sessionCtx = Session["ctx"] as Ctx;
                // The role is looked up with a fresh context and the session's role ID.
                MRole role = MRole.Get(ctx, sessionCtx.GetAD_Role_ID());
                // The table name is the first word after the first whole-word "from" followed by
                // whitespace, with +5 skipping "from" and one space, e.g. "SELECT * FROM C_Order o
                // WHERE …" gives "C_Order".
                String mTable = sqlQuery.Substring(System.Text.RegularExpressions.Regex.Match(sqlQuery, @"\bfrom\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Index + 5);
                //Get MAster Query Table Name by using substring
                mTable = mTable.Split(' ')[0];
                //Taking one object of Role to check permission
                //Permission will be checked at Run Time
                sqlQuery = role.AddAccessSQL(sqlQuery, mTable, true, true);
                //Fill Parent Dataset by using SQL
                initialReport.DataSource = DB.ExecuteDataset(sqlQuery, sqlParams.ToArray());
                // Get all Sub reports.
                var subReports = initialReport.Items.Find(typeof(Telerik.Reporting.SubReport), true);
                // Find If Sub Reports Exists.
                if (subReports != null && subReports.Length > 0)
                {
                    // Index 0 belongs to the main report, so the SubReport items, in the order
                    // Find returns them, take path and query entries 1, 2, …; there must be at
                    // least that many entries, or the indexing throws.
                    int index = 1;
                    foreach (var item in subReports)
                    {
                        Telerik.Reporting.SubReport subreport = item as Telerik.Reporting.SubReport;
                        var subReport = DeserializeReport(subRepsPath[index]);
                        // Sub-report queries run as written, with no WHERE clause, access SQL or
                        // bound values.
                        subReport.DataSource = DB.ExecuteDataset(mainSqlQueries[index]);
                        subreport.ReportSource = subReport;
                        index++;
                    }
                }
            }

            return initialReport;
        }

        /// <summary>
        /// Deserialize Any Report Xml File.
        /// </summary>
        /// <param name="reports">Report File Path.</param>
        /// <returns>Report DeSerilaized.</returns>
        private Report DeserializeReport(string reports)
        {
            // The argument is a file path passed to XmlReader.Create, and the cast throws if the
            // XML does not deserialize into a Report.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            Report result = null;

            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(reports, settings))
            {
                Telerik.Reporting.XmlSerialization.ReportXmlSerializer xmlSerializer = new Telerik.Reporting.XmlSerialization.ReportXmlSerializer();
                result = (Telerik.Reporting.Report)xmlSerializer.Deserialize(reader);
            }
            return result;
        }


        /// <summary>
        /// Get Connection String and Genrate Connection Attribute for Each SQL Database
        /// </summary>
        /// <returns></returns>
        private string GetConnectionString()
        {
            // Reads the oracleConnectionString app setting and rebuilds it as "Data
            // Source=host:port/name;User ID=…;Password=…", e.g. host db1, port 1521 and name ORCL
            // give "Data Source=db1:1521/ORCL;…".
            MineRo.ConnectionInfo ci = MineRo.ConnectionInfo.Get();
            ci.SetAttributes(System.Configuration.ConfigurationManager.AppSettings["oracleConnectionString"]);
            StringBuilder connectionString = new StringBuilder();
            connectionString.Append("Data Source=")
                .Append(ci.Db_host).Append(":")
                .Append(ci.Db_port).Append(@"/")
                .Append(ci.Db_name).Append(";")
                .Append("User ID=")
                .Append(ci.Db_uid).Append(";")
                .Append("Password=")
                .Append(ci.Db_pwd);
            return connectionString.ToString();
        }

        /// <summary>
        /// Genrate SQL Query
        /// </summary>
        /// <param name="SqlQuery"></param>
        /// <param name="_pi"></param>
        /// <returns></returns>
        private string GenerateSqlQuery(string SqlQuery, ProcessInfo _pi)
        {
            //modify query for parameter
            var sqlArr = SqlQuery.Split(';');
            // Only the first ';' segment is extended and returned.
            try
            {


                string sqlQuery = sqlArr[0];
                // " WHERE " is 7 characters, so a length above 7 further down means at least one
                // condition was added; the clause is appended directly, so the query must not
                // already contain a WHERE.
                StringBuilder whereClause = new StringBuilder(" WHERE ");
                // Record mode is used when both IDs are positive: table C_Order with record 1000
                // gives " WHERE C_Order.C_Order_ID = 1000"; otherwise the filters come from the
                // process parameters.
                if (_pi.GetRecord_ID() > 0 && _pi.GetTable_ID() > 0)
                {
                    var _tableName = (DB.ExecuteScalar(@"SELECT TableName FROM AD_Table WHERE AD_TABLE_ID =" +
                                                                   _pi.GetTable_ID())).ToString();
                    whereClause.Append(_tableName).Append(@".").Append(_tableName).Append("_ID = ")
                        .Append(_pi.GetRecord_ID());
                }
                else
                {
                    // This loads the instance's saved parameter values into _pi before they are
                    // read.
                    ProcessInfoUtil.SetParameterFromDB(_pi);
                    ProcessInfoParameter[] iParams = _pi.GetParameter();
                    if (iParams.Count() > 0)
                    {
                        // The reference metadata of each process parameter is used by
                        // CreateParameterName to qualify the column with its table.
                        String paramQuery = @"SELECT ad_reference_id,
                                                      ad_reference_value_id,
                                                      ColumnName
                                                    FROM ad_process_para
                                                    WHERE ad_process_id=" + _pi.GetAD_Process_ID();
                        DataSet dsPara = DB.ExecuteDataset(paramQuery);
                        int count = 0;
                        for (int i = 0; i <= iParams.Count() - 1; i++)
                        {

                            String infoFrom = iParams[i].GetInfo();
                            String infoTo = iParams[i].GetInfo_To();
                            // Parameters with neither a from nor a to value, or with "NULL" as the
                            // from value, add no condition; count decides when " AND " is needed.
                            if ((String.IsNullOrEmpty(infoFrom) && String.IsNullOrEmpty(infoTo)) || infoFrom == @"NULL") continue;
                            if (count > 0) whereClause.Append(" AND ");
                            String parameterName = iParams[i].GetParameterName();
                            DataRow[] dRows = dsPara.Tables[0].Select("ColumnName='" + parameterName + "'");
                            if (dRows.Length > 0)
                            {
                                parameterName = CreateParameterName(dRows[0], parameterName);
                            }
                            Object queryValue = iParams[i].GetParameter();
                            Object queryValue_To = iParams[i].GetParameter_To();
                            // The upper bound is one day after the To date, or after the From date
                            // if To is empty, so the whole last day is included: days D to E give
                            // BETWEEN D AND E+1.
                            if (queryValue is DateTime)
                            {
                                whereClause.Append(parameterName).Append(" BETWEEN ")
                                    .Append(GlobalVariable.TO_DATE((DateTime?)queryValue, true));
                                if (queryValue_To != null && queryValue_To.ToString() != String.Empty) whereClause.Append(" AND ").Append(GlobalVariable.TO_DATE(((DateTime)queryValue_To).AddDays(1), true));
                                else whereClause.Append(" AND ").Append(GlobalVariable.TO_DATE(((DateTime)queryValue).AddDays(1), true));
                            }
                            else
                            {
                                //append for multiple selection
                                if (queryValue != null && queryValue.ToString().Contains(','))
                                {
                                    whereClause.Append(parameterName).Append(" IN (");
                                    string[] values = queryValue.ToString().Split(',');
                                    for (int v = 0; v < values.Length; v++)
                                    {
                                        decimal number;
                                        whereClause.Append(v > 0 ? ",@p" : "@p").Append(sqlParams.Count);
                                        sqlParams.Add(new System.Data.SqlClient.SqlParameter("@p" + sqlParams.Count, decimal.TryParse(values[v], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number) ? (object)number : values[v].Trim()));
                                    }
                                    whereClause.Append(")");
                                }
                                else
                                {
                                    // Single values are compared case-insensitively by applying
                                    // Upper on both sides.
                                    whereClause.Append("Upper(").Append(parameterName).Append(")")
                                        .Append(" = Upper(").Append(GlobalVariable.TO_STRING(queryValue.ToString()) + ")");
                                }

                            }
                            count++;
                        }

                    }
                }
                if (whereClause.Length > 7)
                    sqlQuery += whereClause.ToString();

                // The query is written back into slot 0, which is the value returned.
                sqlArr[0] = sqlQuery;
            }
            catch (Exception e)
            {

                throw e;
            }
            return sqlArr[0];
        }


        /// <summary>
        /// Generate Parameter Name
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colmnName"></param>
        /// <returns></returns>
        private string CreateParameterName(DataRow dr, string colmnName)
        {
            // Qualifies a parameter column with a table name. For TableDir, or Search with no
            // reference value, the table is the column name up to "_ID", so "C_BPartner_ID" gives
            // "C_BPartner.C_BPartner_ID"; that column name must contain "_ID". For Table, or
            // Search with a reference value, the table comes from the active AD_Ref_Table entry.
            // Any other reference leaves the name unqualified.
            int refId = Util.GetValueOfInt(dr["AD_Reference_ID"]);
            int refValId = Util.GetValueOfInt(dr["AD_Reference_Value_ID"]);


            if (refId == MineRo.Classes.FieldType.TableDir || (refId == MineRo.Classes.FieldType.Search && refValId == 0))
            {
                string columnTableName = dr["ColumnName"].ToString();
                columnTableName = columnTableName.Substring(0, columnTableName.IndexOf("_ID"));
                return columnTableName + "." + colmnName;
            }
            else if (refId == MineRo.Classes.FieldType.Table || (refId == MineRo.Classes.FieldType.Search && refValId > 0))
            {
                String refTable = "SELECT t.TableName  FROM AD_Ref_Table rt INNER JOIN AD_Table t ON (rt.AD_Table_ID = t.AD_Table_ID) WHERE rt.AD_Reference_ID='"
                                      + refValId + "' AND rt.IsActive = 'Y' AND t.IsActive = 'Y'";
                String refrenceTableName = Util.GetValueOfString(DB.ExecuteScalar(refTable));
                return refrenceTableName + "." + colmnName;

            }
            else
            {
                return colmnName;
            }
        }

    }

}
