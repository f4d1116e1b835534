/*
 * Serves report requests for an HTML5 report viewer through a Web API controller whose shared
 * configuration sends every report name to MyResolver. The resolver reads the process instance and
 * its process definition from the database, then loads the stored report definition files. It
 * builds the main query by appending a WHERE clause from the record or the process parameters,
 * then the role's access filter. Subreports found in the main report take the remaining file paths
 * and queries in order. The result is handed back to the viewer as an in-memory instance source.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Http;
using Telerik.Reporting;
using Telerik.Reporting.Cache;
using Telerik.Reporting.Cache.File;
using Telerik.Reporting.Services;
using Telerik.Reporting.Services.Engine;
using Telerik.Reporting.Services.WebApi;

namespace RALBEVIO.Controllers
{
    public class ReportsController : ReportsControllerBase
    {
        /// <summary>
        /// Built once by the static constructor and shared by every controller instance, so all
        /// requests use the same storage and resolver objects.
        /// </summary>
        private static ReportServiceConfiguration configurationInstance;

        /// <summary>
        /// Runs once before the first controller is created; FileStorage is created with its
        /// default settings.
        /// </summary>
        static ReportsController()
        {
            //http://docs.telerik.com/reporting/walkthrough-configuring-report-viewer-backend-services
            ReportsController.configurationInstance = new ReportServiceConfiguration
            {
                HostAppId = "Html5App",
                Storage = new FileStorage(),
                ReportResolver = new MyResolver()
            };
        }

        public ReportsController()
        {
            // Set this only if you have not done it in Application_Start
            this.ReportServiceConfiguration = ReportsController.configurationInstance;
        }
    }


    public class MyResolver : IReportResolver
    {
        /// <summary>
        /// The report string must hold two parts joined by an underscore, the process instance ID
        /// and then a table ID, so "1001_259" gives instance 1001 and table 259; without an
        /// underscore, reading inst[1] throws.
        /// </summary>
        public Telerik.Reporting.ReportSource Resolve(string report)
        {
            int AD_Process_ID = 0; string reportPath = ""; string imagePathField = ""; string imageField = "";
            bool includeImage = false;
            string[] inst = report.Split('_');
            report = inst[0];
            int TableId = Convert.ToInt32(inst[1]);
            MineRo.ProcessEngine.ProcessInfo pi = new MineRo.ProcessEngine.ProcessInfo();
            pi.SetAD_PInstance_ID(MineRo.Utility.Util.GetValueOfInt(report));
            // Report paths without a colon are resolved against this folder under the application
            // root.
            string basePath = System.IO.Path.Combine(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath, @"CReports\TelerikReports");

            string query = "";
            // Columns are read by position below, so their order here must match: 0 process ID, 1
            // report paths, 2 queries, 3 image flag, 4 and 5 image fields, 6 record ID.
            string sql = "SELECT p.AD_Process_ID, p.ReportPath,p.SqlQuery,p.IncludeImage,p.ImageField,p.ImagePathField,pi.Record_ID  FROM AD_PInstance pi INNER JOIN AD_Process p ON (pi.AD_Process_ID=p.AD_Process_ID) WHERE pi.AD_PInstance_ID='" + MineRo.Utility.Util.GetValueOfInt(report) + "' ";

            IDataReader idr = null;
            try
            {
                idr = MineRo.DataBase.DB.ExecuteReader(sql);
                // Only the first row is used; if there is none, or reading fails and the catch
                // takes over, reportPath stays empty and no report file is found later.
                if (idr.Read())
                {
                    AD_Process_ID = MineRo.Utility.Util.GetValueOfInt(idr[0].ToString());
                    pi.SetAD_Process_ID(AD_Process_ID);
                    reportPath = idr[1].ToString();
                    query = idr[2].ToString();
                    imageField = MineRo.Utility.Util.GetValueOfString(idr[4].ToString());
                    imagePathField = idr[5].ToString();
                    // Only the exact value "Y" counts as true.
                    includeImage = "Y".Equals(idr[3].ToString());
                    pi.SetRecord_ID(MineRo.Utility.Util.GetValueOfInt(idr[6].ToString()));
                    // The table ID comes from the request string, not from the database row; with
                    // the record ID it decides whether GenerateSqlQuery filters on a single
                    // record.
                    pi.SetTable_ID(TableId);
                }
                idr.Close();
            }
            catch
            {
                if (idr != null)
                {
                    idr.Close();
                }
            }
            finally { if (idr != null) idr.Close(); }

            //ReportPath file name report file path
            Report mReport = null;
            var httpContext = System.Web.HttpContext.Current;
            var session = httpContext.Session;
            if (string.IsNullOrEmpty(basePath))
            {
                throw new MissingFieldException("TelerikReportPathNotSet");
            }

            // ReportPath holds file names separated by semicolons: the first is the main report
            // and each later one feeds a subreport. An entry containing a colon, such as a drive
            // letter, is used as is, and any other is placed under basePath.
            string[] arrPath = reportPath.Split(';');
            string[] RptPath = new string[arrPath.Length];
            if (arrPath.Length > 0)
            {
                for (int i = 0; i < arrPath.Length; i++)
                {
                    if (arrPath[i].IndexOf(":") >= 0) RptPath[i] = arrPath[i]; else RptPath[i] = basePath + @"\" + arrPath[i];
                }
            }
            reportPath = arrPath[0];
            report = RptPath[0];
            // When the main file does not exist, mReport stays null and the viewer receives a
            // source with no report document.
            if (RptPath != null && RptPath.Length > 0 && System.IO.File.Exists(RptPath[0]))
            {
                // SqlQuery is split the same way, so arrSql[0] is the main query and arrSql[n]
                // belongs to the subreport loaded from RptPath[n].
                string[] arrSql = query.Split(';');
                sql = arrSql[0];

                mReport = DeserializeReport(report);
                sql = GenerateSqlQuery(sql, pi);

                MineRo.Utility.Ctx ctx = new MineRo.Utility.Ctx();
                // The role ID comes from the Ctx stored in the session under "ctx", while a fresh
                // Ctx is passed to MRole.Get.
                MineRo.Model.MRole role = MineRo.Model.MRole.Get(ctx, ((MineRo.Utility.Ctx)session["ctx"]).GetAD_Role_ID());

                // Takes the first word after the first "from" followed by whitespace,
                // case-insensitively; the offset 5 skips the four letters and one whitespace
                // character, so "SELECT * FROM C_Order o" yields C_Order.
                string tableName = sql.Substring(System.Text.RegularExpressions.Regex.Match(sql, @"\bfrom\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Index + 5);
                tableName = tableName.Split(' ')[0];

                // The access filter is added after GenerateSqlQuery has appended its WHERE clause,
                // keyed on the table name found above.
                sql = role.AddAccessSQL(sql, tableName, true, true);
                mReport.DataSource = MineRo.DataBase.DB.ExecuteDataset(sql);
                // Subreports are found recursively and paired by position with the second and
                // later paths and queries, so there must be one extra path and one extra query for
                // each subreport found, or the indexing throws.
                Telerik.Reporting.ReportItemBase[] matches = mReport.Items.Find(typeof(SubReport), true);
                if (matches != null && matches.Length > 0)
                {
                    int count = 1;
                    foreach (Telerik.Reporting.ReportItemBase item in matches)
                    {
                        Telerik.Reporting.SubReport subreport = item as Telerik.Reporting.SubReport;
                        Report mSubReport = DeserializeReport(RptPath[count]);
                        // Subreport queries run as stored, with no record or parameter clause
                        // appended.
                        mSubReport.DataSource = MineRo.DataBase.DB.ExecuteDataset(arrSql[count]);
                        subreport.ReportSource = mSubReport;
                        count++;
                    }
                }
            }
            InstanceReportSource ins = new InstanceReportSource();
            ins.ReportDocument = mReport;

            return ins;
        }



        /// <summary>
        /// Reads the report definition XML directly from the given file path, ignoring whitespace,
        /// and casts the result to Report; the reader is disposed when done.
        /// </summary>
        public Report DeserializeReport(string reports)
        {
            Report mReport = null;
            var s = new System.Xml.XmlReaderSettings();
            s.IgnoreWhitespace = true;
            using (var sr = System.Xml.XmlReader.Create(reports, s))
            {
                var xmlSerializer = new Telerik.Reporting.XmlSerialization.ReportXmlSerializer();
                mReport = (Report)xmlSerializer.Deserialize(sr);
            }
            return mReport;
        }

        /// <summary>
        /// Parses the "oracleConnectionString" setting into ConnectionInfo and rebuilds it in the
        /// form "Data Source=host:port/name;User ID=...;Password=...".
        /// </summary>
        private string GetConnectionString()
        {
            MineRo.ConnectionInfo.Get().SetAttributes(System.Configuration.ConfigurationManager.AppSettings["oracleConnectionString"]);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Data Source=").Append(MineRo.ConnectionInfo.Get().Db_host)
                    .Append(":").Append(MineRo.ConnectionInfo.Get().Db_port).Append("/")
                    .Append(MineRo.ConnectionInfo.Get().Db_name).Append(";")
                    .Append("User ID=").Append(MineRo.ConnectionInfo.Get().Db_uid).Append(";")
                    .Append("Password=").Append(MineRo.ConnectionInfo.Get().Db_pwd);
            return sb.ToString();
        }

        /**
         * Create Sql Query For Process Info
         * For Process Info Parameters With Value
         */
        private string GenerateSqlQuery(string SqlQuery, MineRo.ProcessEngine.ProcessInfo _pi)
        {
            string[] StrArr;
            // Only the first semicolon-separated statement is kept and returned.
            StrArr = SqlQuery.Split(';');
            try
            {
                //------- GET WHERE CLAUSE
                string sqlQuery = StrArr[0];
                // The clause starts as the seven characters " WHERE ", which is why the final
                // length check treats anything longer as holding a condition.
                StringBuilder whereClause = new StringBuilder(" WHERE ");

                // A specific record takes priority over process parameters: table C_Order with
                // record 1000 gives " WHERE C_Order.C_Order_ID = 1000", so the key column must be
                // named after its table.
                if (_pi.GetRecord_ID() > 0 && _pi.GetTable_ID() > 0)
                {
                    string tablename = MineRo.DataBase.DB.ExecuteScalar("SELECT TableName FROM AD_Table WHERE AD_TABLE_ID =" + _pi.GetTable_ID()).ToString();
                    whereClause.Append(tablename).Append(".")
                    .Append(tablename).Append("_ID = ").Append(_pi.GetRecord_ID());
                }
                else
                {
                    // Otherwise the parameter values saved for this instance are loaded, and each
                    // filled one adds a condition; count tracks how many were added so only later
                    // ones are joined with AND.
                    MineRo.ProcessEngine.ProcessInfoUtil.SetParameterFromDB(_pi);
                    MineRo.ProcessEngine.ProcessInfoParameter[] parameters = _pi.GetParameter();
                    if (parameters.Count() > 0)
                    {
                        String sqlcoloumn = @"SELECT ad_reference_id,
                                                      ad_reference_value_id,
                                                      ColumnName
                                                    FROM ad_process_para
                                                    WHERE ad_process_id=" + _pi.GetAD_Process_ID();
                        DataSet ds = MineRo.DataBase.DB.ExecuteDataset(sqlcoloumn);
                        int count = 0;
                        for (int i = 0; i <= parameters.Count() - 1; i++)
                        {
                            String _info = parameters[i].GetInfo();
                            String _info_to = parameters[i].GetInfo_To();

                            // Parameters with neither a from nor a to value, or with the literal
                            // info "NULL", add no condition.
                            if ((String.IsNullOrEmpty(_info) && String.IsNullOrEmpty(_info_to)) || _info == "NULL")
                            {
                                //no data
                                continue;
                            }

                            //Data Present
                            if (count > 0)
                                whereClause.Append(" AND ");

                            string parameterName = parameters[i].GetParameterName();
                            // The parameter's definition row is matched by column name, and when
                            // found the name may get a table prefix.
                            DataRow[] dr = ds.Tables[0].Select("ColumnName='" + parameterName + "'");
                            if (dr.Length > 0)
                            {
                                parameterName = CreateParameterName(dr[0], parameterName);
                            }

                            //Get Data From Query
                            var par = parameters[i].GetParameter();
                            var par_to = parameters[i].GetParameter_To();
                            //Date Data
                            if (par is DateTime)
                            {
                                // The upper bound is the day after the last date, so the whole
                                // last day is covered: from D to E gives BETWEEN D AND E+1, and
                                // with no to value the range is D to D+1.
                                whereClause.Append(parameterName).Append(" BETWEEN ").Append(MineRo.DataBase.GlobalVariable.TO_DATE((DateTime?)par, true));
                                if (par_to != null && par_to.ToString() != string.Empty)
                                    whereClause.Append(" AND ").Append(MineRo.DataBase.GlobalVariable.TO_DATE(((DateTime?)par_to).Value.AddDays(1), true));
                                else
                                    whereClause.Append(" AND ").Append(MineRo.DataBase.GlobalVariable.TO_DATE(((DateTime?)par).Value.AddDays(1), true));
                            }
                            else //Direct
                            {
                                // A comma in the value turns the condition into an IN list built
                                // by CreateInList.
                                if (par != null && par.ToString().Contains(','))
                                {
                                    whereClause.Append(parameterName).Append(" IN (").Append(CreateInList(par.ToString())).Append(")");
                                }
                                else
                                {
                                    // Single values compare case-insensitively by wrapping both
                                    // sides in Upper().
                                    whereClause.Append("Upper(").Append(parameterName).Append(")").Append(" = Upper(").Append(MineRo.DataBase.GlobalVariable.TO_STRING(par.ToString()) + ")");
                                }
                            }

                            count++; //increase counter
                        }
                    }
                }
                // The clause is appended only when a condition was added, so the stored query must
                // end where a WHERE clause can follow.
                if (whereClause.Length > 7)
                    sqlQuery += whereClause.ToString();


                StrArr[0] = sqlQuery;
            }
            catch (Exception ex)
            {
                // Errors are rethrown to Resolve, which does not catch them.
                throw ex;
            }

            return StrArr[0];
        }


        /// <summary>
        /// Create the literal list for an IN clause from comma separated values
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string CreateInList(string values)
        {
            StringBuilder list = new StringBuilder();
            // Each item is trimmed; items that parse as a plain decimal in the invariant culture
            // are written bare and others go through TO_STRING, so "10, -2.50, A1" gives 10, -2.50
            // and the TO_STRING form of A1.
            foreach (string part in values.Split(','))
            {
                string value = part.Trim();
                if (list.Length > 0)
                    list.Append(",");
                decimal number;
                if (decimal.TryParse(value, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out number))
                    list.Append(number.ToString(System.Globalization.CultureInfo.InvariantCulture));
                else
                    list.Append(MineRo.DataBase.GlobalVariable.TO_STRING(value));
            }
            return list.ToString();
        }

        /// <summary>
        /// Create Paramater Name For Table[alias]
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colmnName"></param>
        /// <returns></returns>
        private string CreateParameterName(DataRow dr, string colmnName)
        {
            int refId = MineRo.Utility.Util.GetValueOfInt(dr["AD_Reference_ID"]);
            int refValId = MineRo.Utility.Util.GetValueOfInt(dr["AD_Reference_Value_ID"]);
            // TableDir, or Search with no reference value, takes the table name from the column
            // name up to its first "_ID", so C_BPartner_ID becomes C_BPartner.C_BPartner_ID; a
            // column name without "_ID" makes Substring throw.
            if (refId == MineRo.Classes.FieldType.TableDir || (refId == MineRo.Classes.FieldType.Search && refValId == 0))
            {
                string paraName = dr["ColumnName"].ToString();
                paraName = paraName.Substring(0, paraName.IndexOf("_ID"));
                return paraName + "." + colmnName;
            }
            else if (refId == MineRo.Classes.FieldType.Table || (refId == MineRo.Classes.FieldType.Search && refValId > 0))
            {
                // Table, or Search with a reference value, looks up the active table registered
                // for that reference and uses its name as the prefix.
                string getTableName = "SELECT t.TableName  FROM AD_Ref_Table rt INNER JOIN AD_Table t ON (rt.AD_Table_ID = t.AD_Table_ID) WHERE rt.AD_Reference_ID='" + refValId + "' AND rt.IsActive = 'Y' AND t.IsActive = 'Y'";

                string paraName = MineRo.Utility.Util.GetValueOfString(MineRo.DataBase.DB.ExecuteScalar(getTableName));
                return paraName + "." + colmnName;
            }
            else
            {
                // Any other reference type leaves the column name unqualified.
                return colmnName;
            }
        }
    }
}
