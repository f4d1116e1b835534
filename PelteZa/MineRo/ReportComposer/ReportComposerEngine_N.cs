/*
 * Builds the data set behind a report from report-format metadata. Get chooses the report format,
 * preferring one tied to the record's document type over the process's own format, and passes it
 * to GetPrintDataInfo. GetPrintDataInfo reads the format's tables and runs GetData for each,
 * parents before children. GetData takes a select list from GetColumns, which also appends lookup
 * joins to the shared sqlFrom builder, then adds access, record and parent filters and the ORDER
 * BY from GetOrderBySql, runs the query, paged in grid format, and adds the result to dsMain. A
 * child table is limited either by an IN list of its parent's fetched values or by a subquery
 * fragment that the parent stored in sqlWhere under its own name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using MineRo.Model;
using MineRo.Logging;
using MineRo.DataBase;
using MineRo.Print;
using MineRo.Classes;
using MineRo.Utility;


namespace MineRo.ReportComposer
{
    /// <summary>
    /// Holds all state for one report build in instance fields; dsMain, relation, _tableIDs and
    /// sqlWhere are filled by Get and never cleared by it.
    /// </summary>
    class ReportComposerEngine_N
    {
        private Query m_query;
        /// <summary>
        /// Context read for the report language and for Query.Get; the constructor and Get both
        /// assign it.
        /// </summary>
        private Ctx m_ctx;
        /** Key Name */
        public const String KEY = "*";

        private PrintDataGroup _group = new PrintDataGroup();
        /// <summary>
        /// Alias for the next lookup join; GetColumns resets it to "A" per table and SynonymNext
        /// advances it after each lookup column, so aliases stay unique within one table's query.
        /// </summary>
        private String _synonym = "A";
        /// <summary>
        /// Language for TableDir and List lookups; a non-empty Report_Lang context value replaces
        /// the login language.
        /// </summary>
        Login.Language _language = null;

        private int _runningTotalLines = -1;

        /// <summary>
        /// Receives one DataTable per fetched report table, named after that table; a child reads
        /// its parent's rows from here by name.
        /// </summary>
        private DataSet dsMain = new DataSet();
        /// <summary>
        /// Maps each report table name to the PTableName read with it, which the code treats as
        /// empty for the main table.
        /// </summary>
        private Dictionary<String, String> relation = new Dictionary<String, String>();
        /// <summary>
        /// One AD_Table_ID per row of the report-table query, so index k lines up with keys[k] and
        /// row k as long as each table name appears only once.
        /// </summary>
        private List<int> _tableIDs = new List<int>();

        /// <summary>
        /// Per fetched table, a filter of the form " AND Child.&lt;table&gt;_ID IN
        /// (&lt;subquery&gt;)"; a child replaces "Child" with its own table name and appends it.
        /// </summary>
        private Dictionary<String, String> sqlWhere = new Dictionary<String, String>();

        /// <summary>
        /// Snapshot of relation's keys, taken so that the tables can be reached by index in the
        /// fetch loop.
        /// </summary>
        private List<String> keys = null;

        private int record_ID = 0;

        /// <summary>
        /// Name of the table GetData is fetching; it names the result table and is the prefix used
        /// in ORDER BY.
        /// </summary>
        private string tablename = "";

        /// <summary>
        /// Filled by Get from the process's report format query; when several rows come back, the
        /// values from the last row read remain.
        /// </summary>
        int AD_Table_ID = 0;
        string TableName = null;
        int NORRATIX_Report_ID = 0;
        int Client_ID = -1;

        /// <summary>
        /// Filter built for the main table in GetData and returned by GetQuery; it stays null until
        /// a table without a parent has been fetched.
        /// </summary>
        Query query = null;

        /// <summary>
        /// Context assigned in GetPrintDataInfo and used for role access, MTable lookups and SetPO.
        /// </summary>
        Ctx _ctx = null;

        /// <summary>
        /// Join clauses that GetColumns appends for lookup columns; GetData creates a new builder
        /// before calling GetColumns and appends its text after FROM.
        /// </summary>
        StringBuilder sqlFrom = new StringBuilder();

        MineRo.Model.PO _po = null;
        MineRo.Model.POInfo _poInfo = null;

        /// <summary>
        /// Returns the main table's filter from the last fetch, or null if Get has not reached a
        /// table without a parent.
        /// </summary>
        public Query GetQuery()
        {
            return query;
        }
        public ReportComposerEngine_N() { }
        /// <summary>
        /// Resolves the report language the same way Get does: the Report_Lang context value, when
        /// set, takes precedence over the login language.
        /// </summary>
        public ReportComposerEngine_N(Ctx ctx, MineRo.Classes.Query query)
        {
            m_ctx = ctx;
            _language = MineRo.Login.Language.GetLanguage(m_ctx.GetAD_Language());

            if (!string.IsNullOrEmpty(m_ctx.GetContext("Report_Lang")))
            {
                _language = MineRo.Login.Language.GetLanguage(m_ctx.GetContext("Report_Lang"));

            }
        }
        /// <summary>
        /// get data from database
        /// </summary>
        /// <param name="pi">ReportInfo</param>
        /// <returns>Dataset</returns>
        public DataSet Get(Ctx ctx, ReportInfo pi, out int totalRecords)
        {
            // Returns null with totalRecords 0 when neither the record's document type nor the
            // process supplies a report format; otherwise it returns the data set from
            // GetPrintDataInfo.
            m_ctx = ctx;
            _language = MineRo.Login.Language.GetLanguage(m_ctx.GetAD_Language());

            if (!string.IsNullOrEmpty(m_ctx.GetContext("Report_Lang")))
            {
                _language = MineRo.Login.Language.GetLanguage(m_ctx.GetContext("Report_Lang"));

            }

            int clientID = pi.GetAD_Client_ID().Value;

            bool IsGridFormat = false;
            int NORRATIX_DocReport_ID = 0;
            String sql = "";

            // Any failure in this lookup is swallowed, leaving NORRATIX_DocReport_ID at 0 so the
            // process's own format is used.
            try
            {
                string fetchDoc = ctx.GetContext("FetchingDocReport");
                // Only when FetchingDocReport is "N" does it look for a document-type column,
                // trying C_DocTypeTarget_ID first and C_DocType_ID when the table has no such
                // column.
                if (fetchDoc == "N")
                {
                    string DocTypeColumn = "C_DocTypeTarget_ID";
                    sql = "SELECT COUNT(*) FROM AD_Column WHERE AD_Table_ID=" + pi.GetTable_ID() + " AND ColumnName   ='C_DocTypeTarget_ID'";
                    int ColCount = Util.GetValueOfInt(DB.ExecuteScalar(sql));

                    if (ColCount < 1)
                    {
                        DocTypeColumn = "C_DocType_ID";
                        sql = "SELECT COUNT(*) FROM AD_Column WHERE AD_Table_ID=" + pi.GetTable_ID() + " AND ColumnName   ='C_DocType_ID'";
                        ColCount = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                    }

                    // ColCount is reused: first it is the column count, then the record's document
                    // type ID, e.g. a record whose doc type is 1000 leads to C_DocType 1000's
                    // AD_ReportFormat_ID.
                    if (ColCount > 0)
                    {
                        string Tablename = Util.GetValueOfString(DB.ExecuteScalar("SELECT TableName FROM AD_Table WHERE AD_Table_ID=" + pi.GetTable_ID()));
                        sql = "SELECT " + DocTypeColumn + " FROM " + Tablename + " WHERE " + Tablename + "_ID =" + pi.GetRecord_ID();
                        ColCount = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                        if (ColCount > 0)
                        {
                            sql = "SELECT AD_ReportFormat_ID FROM C_DocType WHERE C_DocType_ID=" + ColCount;
                            NORRATIX_DocReport_ID = Util.GetValueOfInt(DB.ExecuteScalar(sql));
                        }
                    }
                }

            }
            catch { }

            // Finds the process's report format and its main table, which is the report table with
            // no parent table (AD_table_id_1 null).
            sql = @"SELECT DISTINCT t.AD_Table_ID,
                              t.TableName,
                              rp.AD_reportFormat_id, rp.Name,rp.AD_ShowGridFormat
                            FROM AD_PInstance pi
                            INNER JOIN AD_Process p
                            ON (pi.AD_Process_ID=p.AD_Process_ID)
                            INNER JOIN AD_reportFormat rp
                            ON (p.AD_reportFormat_id=rp.AD_reportFormat_id)
                            Left Outer JOIN AD_ReportTable RPT
                            ON (RPT.AD_ReportFormat_ID=rp.AD_reportFormat_ID)
                            Left Outer JOIN AD_Table t
                            ON (RPT.AD_Table_ID      =t.AD_Table_ID)
                            WHERE rpt.AD_table_id_1 is null AND pi.AD_PInstance_ID='" + pi.GetAD_PInstance_ID() + "'";



            IDataReader idr = null;
            try
            {
                idr = DB.ExecuteReader(sql);
                while (idr.Read())
                {
                    AD_Table_ID = Util.GetValueOfInt(idr[0].ToString());
                    TableName = idr[1].ToString();
                    NORRATIX_Report_ID = Util.GetValueOfInt(idr[2].ToString());
                    Client_ID = clientID;
                    IsGridFormat = idr[4].ToString().Equals("Y");
                }
                idr.Close();
            }
            catch (Exception e)
            {
                if (idr != null)
                {
                    idr.Close();
                }
                log.Severe(e.ToString());
            }
            // A format found through the document type replaces the process's format.
            if (NORRATIX_DocReport_ID > 0)
            {
                NORRATIX_Report_ID = NORRATIX_DocReport_ID;
            }
            if (NORRATIX_Report_ID == 0)
            {
                totalRecords = 0; return null;
            }
            else
            {
                record_ID = pi.GetRecord_ID();
                return GetPrintDataInfo(ctx, pi, IsGridFormat, out totalRecords);
            }
        }

        /// <summary>
        /// Loads every active table of the report format and fetches each in turn into dsMain. Rows
        /// are ordered by parent table name, then AD_ReportTable_ID, and fetched in that order
        /// within each depth below the main table.
        /// </summary>
        private DataSet GetPrintDataInfo(Ctx ctx, ReportInfo pi, bool isGridFormat, out int totalRecords)
        {

            // A new join builder per build, although GetData replaces it again for each table.
            sqlFrom = new StringBuilder();
            _ctx = ctx;
            // Lists every active report table of the format with its parent table name, its link
            // column name (COLUMNNAME) and its AD_ReportTable_ID, which GetData and GetColumns use
            // per table.
            string Sql = @"SELECT adt.tablename,adt1.tablename as PTableName,adt.AD_Table_ID, adc.columnname,vr.AD_ReportTable_ID
                                FROM AD_ReportTable VR
                                JOIN AD_Table adt
                                ON vr.ad_table_id        =adt.AD_Table_ID
                                Left Outer JOIN AD_Table adt1 on adt1.AD_Table_ID=vr.AD_table_id_1
                                Left OUTER JOIN AD_Column adc On adc.ad_column_id=vr.ad_column_id
                                WHERE vr.isActive='Y' AND vr.AD_ReportFormat_ID=" + NORRATIX_Report_ID.ToString() + " Order BY adt1.tablename desc,  vr.AD_ReportTable_ID ";

            DataSet ds = DB.ExecuteDataset(Sql, null);
            // A table name that appears twice keeps only its last parent in relation, while
            // _tableIDs still gets one entry per row.
            for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
            {
                relation[ds.Tables[0].Rows[j]["TAbleName"].ToString()] = Util.GetValueOfString(ds.Tables[0].Rows[j]["PTableName"]);
                _tableIDs.Add(Util.GetValueOfInt(ds.Tables[0].Rows[j]["AD_Table_ID"]));
            }

            totalRecords = 0;
            keys = relation.Keys.ToList<String>();
            // A child's GetData reads dsMain.Tables[PTableName] and sqlWhere[PTableName], so its
            // parent must be fetched earlier in this loop: the tables go in order of their depth
            // below the main table, whatever their names. totalRecords is overwritten on each
            // pass and ends as the value from the last table.
            Func<string, int> depth = t => { int d = 0; for (string p = relation[t]; p != "" && relation.ContainsKey(p) && d < relation.Count; p = relation[p]) d++; return d; };
            // Example of the depth sort: main C_Order with parent empty has depth 0, C_OrderLine
            // with parent C_Order has depth 1, and a table whose parent is C_OrderLine has depth
            // 2. The walk stops at a parent missing from relation or after relation.Count steps,
            // and OrderBy is stable, so tables of equal depth keep the query's order.
            foreach (int k in Enumerable.Range(0, relation.Count).OrderBy(i => depth(keys[i])))
            {
                GetData(keys[k], relation[keys[k]], _tableIDs[k], ds.Tables[0].Rows[k], pi.GetPageNumber(), pi.GetPageSize(), isGridFormat, pi, out totalRecords, pi.PrintAllPages);
            }
            return dsMain;
        }

        /// <summary>
        /// get columns info
        /// </summary>
        /// <param name="reportTableID">reportID</param>
        /// <returns>string</returns>
        private String GetColumns(int reportTableID, String TableName, String linkColumnName, String pTableName, int AD_Table_ID)
        {
            // Builds a comma-separated select list for one report table from its active report
            // items, and for lookup columns appends the matching joins to sqlFrom. The string it
            // returns has at most one trailing comma removed.
            String sql =
                @"SELECT
                                  ac.ColumnName,ac.AD_Reference_ID,ac.IsMandatory,ac.AD_Reference_Value_ID,ac.IsParent,ac.ColumnSQL
                                FROM
                                  AD_reportitem VRI
                                JOIN AD_reporttable VRT
                                ON
                                  vri.AD_reporttable_id=vrt.AD_reporttable_id
                                JOIN AD_Column ac
                                ON
                                  ac.AD_Column_ID=vri.AD_Column_ID
                                WHERE vrt.IsActive='Y' AND VRI.IsActive='Y' AND
                                  vrt.AD_reportFormat_id=" + NORRATIX_Report_ID.ToString() + @"
                                  AND vrt.AD_reportTable_ID=" + reportTableID.ToString();
            IDataReader dr = null;
            StringBuilder sb = new StringBuilder();
            // Aliases only need to be unique within one table's query, because GetData starts a
            // new sqlFrom before each call.
            _synonym = "A";

            // This local language is used for Table and Search lookups, while _language is used
            // for TableDir and List lookups; both are derived in the same way.
            MineRo.Login.Language language = MineRo.Login.Language.GetLanguage(m_ctx.GetAD_Language());
            if (!string.IsNullOrEmpty(m_ctx.GetContext("Report_Lang")))
            {
                language = MineRo.Login.Language.GetLanguage(m_ctx.GetContext("Report_Lang"));

            }

            try
            {
                dr = MineRo.DataBase.DB.ExecuteReader(sql);
                while (dr.Read())
                {
                    // A column with ColumnSQL is skipped in every lookup branch, but in the plain
                    // branch it is still added as TableName.ColumnName.
                    object ColumnSQL = dr["ColumnSQL"];
                    String ColumnName = Util.GetValueOfString(dr["ColumnName"]);
                    //
                    bool mandatory = dr["IsMandatory"].Equals("Y");
                    // IsMandatory "Y" gives an INNER JOIN below and anything else a LEFT OUTER
                    // JOIN, so rows whose optional lookup column is empty are kept.
                    int AD_Reference_Value_ID = Util.GetValueOfInt(dr["AD_Reference_Value_ID"]);
                    bool isParent = dr["IsParent"].Equals("Y");

                    int AD_Reference_ID = Util.GetValueOfInt(dr["AD_Reference_ID"]);
                    //
                    if (ColumnName.Equals(pTableName + "_ID"))
                    {
                        // The parent-link column and ENROLL_ID are added as raw columns in
                        // addition to whatever the branches below add for them.
                        sb.Append(TableName).Append(".").Append(ColumnName).Append(",");
                    }
                    if (ColumnName.ToUpper().Equals("ENROLL_ID"))
                    {
                        sb.Append(TableName).Append(".").Append(ColumnName).Append(",");
                    }

                    // TableDir, parent and unreferenced Search columns get an embedded lookup
                    // subquery named after the column, plus the raw value under an alias; e.g.
                    // with _synonym "B" and C_BPartner_ID: "(lookup) AS C_BPartner_ID,
                    // C_Order.C_BPartner_ID AS BC_BPartner_ID".
                    if (isParent || AD_Reference_ID == FieldType.TableDir || ((AD_Reference_ID == FieldType.Search) && (AD_Reference_Value_ID == 0)))	// AD_Reference_Value_ID=mandatory
                    {
                        if (ColumnSQL.ToString().Length > 0)
                        {
                            continue;
                        }
                        String lookup = VLookUpFactory.GetLookup_TableDirEmbed(_language, ColumnName, TableName);
                        sb.Append("(").Append(lookup).Append(") AS ").Append(ColumnName).Append(",");

                        sb.Append(TableName).Append(".").Append(ColumnName).Append(" AS ").Append(_synonym).Append(ColumnName).Append(",");

                        SynonymNext();
                    }
                    else if (AD_Reference_ID == FieldType.Table			//	FieldValidation on AD_Val_Rule_ID
                        || (AD_Reference_ID == FieldType.Search && AD_Reference_Value_ID != 0))		//	 	Lookup
                    {
                        // Table and referenced Search columns join the referenced table under the
                        // current alias and select its display column, prefixed with Value and '-'
                        // when IsValueDisplayed.
                        if (ColumnSQL.ToString().Length > 0)
                        {
                            continue;
                        }
                        // Translated starts false, so IsTranslated is queried for every column
                        // that reaches this branch.
                        bool Translated = false;
                        TableReference tr = GetTableReference(AD_Reference_Value_ID);
                        String displayColumn = tr.DisplayColumn;
                        if (!Translated)
                        {
                            Translated = IsTranslated(tr.TableName);
                        }
                        // The translated path also selects <alias>.IsActive and joins <table>_Trl
                        // for the chosen language.
                        if (Translated && !MineRo.Utility.Env.IsBaseLanguage(language, TableName))
                        {
                            if (tr.IsValueDisplayed)
                                sb.Append(_synonym + "_Trl").Append(".Value||'-'||");
                            sb.Append(_synonym + "_Trl.").Append(displayColumn.ToString());
                            sb.Append(" AS ").Append(ColumnName);
                            sb.Append(",").Append(_synonym).Append(".IsActive,");
                            if (mandatory)
                                sqlFrom.Append(" INNER JOIN ");
                            else
                                sqlFrom.Append(" LEFT OUTER JOIN ");

                            // Example with alias "C", table M_Product and key M_Product_ID: " LEFT
                            // OUTER JOIN M_Product C ON (C_OrderLine.M_Product_ID=C.M_Product_ID)
                            // INNER JOIN M_Product_Trl C_Trl ON (C.M_Product_ID=C_Trl.M_Product_ID
                            // AND C_Trl.AD_Language='…')". The _Trl join uses <table>_ID, not
                            // KeyColumn.
                            sqlFrom.Append(tr.TableName).Append(" ").Append(_synonym)
                                .Append(" ON (").Append(TableName).Append(".").Append(ColumnName)
                                .Append("=").Append(_synonym).Append(".").Append(tr.KeyColumn).Append(")")
                                .Append(" INNER JOIN ")
                                .Append(tr.TableName).Append("_Trl").Append(" ").Append(_synonym).Append("_Trl")
                                .Append(" ON (")
                                .Append(_synonym).Append(".").Append(tr.TableName).Append("_ID").Append("=")
                                .Append(_synonym).Append("_Trl.").Append(tr.TableName).Append("_ID")
                                .Append(" AND ").Append(_synonym).Append("_Trl.AD_Language='")
                                .Append(language.GetAD_Language()).Append("')");
                        }
                        else
                        {
                            if (tr.IsValueDisplayed)
                                sb.Append(_synonym).Append(".Value||'-'||");
                            sb.Append(_synonym).Append(".").Append(displayColumn);
                            sb.Append(" AS ").Append(ColumnName).Append(",");
                            if (mandatory)
                                sqlFrom.Append(" INNER JOIN ");
                            else
                                sqlFrom.Append(" LEFT OUTER JOIN ");
                            sqlFrom.Append(tr.TableName).Append(" ").Append(_synonym)
                                .Append(" ON (").Append(TableName).Append(".").Append(ColumnName)
                                .Append("=").Append(_synonym).Append(".").Append(tr.KeyColumn).Append(")");
                        }
                        SynonymNext();
                    }
                    else if (AD_Reference_ID == FieldType.Location
                        || AD_Reference_ID == FieldType.Account
                        || AD_Reference_ID == FieldType.Locator
                        || AD_Reference_ID == FieldType.PAttribute)
                    {
                        // Location, Account, Locator and PAttribute columns join a fixed table and
                        // select one value column from it.
                        if (ColumnSQL.ToString().Length > 0)
                        {
                            continue;
                        }
                        String lookupTableName = "";
                        String lookupIDColumn = "";
                        String lookupValueColumn = "";

                        if (AD_Reference_ID == FieldType.Location)
                        {
                            lookupTableName = "C_Location";
                            lookupIDColumn = "C_Location_ID";
                            lookupValueColumn = "City||'.'";						//	two columns
                        }
                        else if (AD_Reference_ID == FieldType.Account)
                        {
                            lookupTableName = "C_ValidCombination";
                            lookupIDColumn = "C_ValidCombination_ID";
                            lookupValueColumn = "Combination";
                        }
                        else if (AD_Reference_ID == FieldType.Locator)
                        {
                            lookupTableName = "M_Locator";
                            lookupIDColumn = "M_Locator_ID";
                            lookupValueColumn = "Value";
                        }
                        else if (AD_Reference_ID == FieldType.PAttribute)
                        {
                            lookupTableName = "M_AttributeSetInstance";
                            lookupIDColumn = "M_AttributeSetInstance_ID";
                            lookupValueColumn = "Description";
                        }
                        else if (AD_Reference_ID == FieldType.AmtDimension)
                        {
                            lookupTableName = "C_DimAmt";
                            lookupIDColumn = "C_DimAmt_ID";
                            lookupValueColumn = "Amount";
                        }
                        //
                        sb.Append(_synonym).Append(".").Append(lookupValueColumn)
                            .Append(" AS ").Append(lookupIDColumn).Append(",");
                        // The display value is aliased with the lookup table's ID name, e.g. a
                        // Locator column comes back as M_Locator_ID holding the locator's Value;
                        // for Location, City is concatenated with '.'.
                        if (mandatory)
                            sqlFrom.Append(" INNER JOIN ");
                        else
                            sqlFrom.Append(" LEFT OUTER JOIN ");
                        // The join matches <alias>.<ColumnName> against the report table's column
                        // of the same name, so the lookup table must have a column named like the
                        // report column.
                        sqlFrom.Append(lookupTableName).Append(" ").Append(_synonym)
                            .Append(" ON ").Append(_synonym).Append(".").Append(ColumnName)
                            .Append(" = ").Append(TableName).Append(".").Append(ColumnName);
                        SynonymNext();
                    }
                    else if (AD_Reference_ID == FieldType.List || ((AD_Reference_ID == FieldType.Button) && (AD_Reference_Value_ID != 0)))		// 	List/YesNo
                    {
                        {
                            if (ColumnSQL.ToString().Length > 0)
                            {
                                continue;
                            }
                            // In the base language a List column joins AD_Ref_List on Value and
                            // AD_Reference_ID; otherwise it joins AD_Ref_List as X<alias> and then
                            // AD_Ref_List_Trl as <alias> for the language.
                            if (MineRo.Utility.Env.IsBaseLanguage(_language, "AD_Ref_List"))
                            {
                                sb.Append(_synonym).Append(".Name AS ").Append(ColumnName).Append(",");
                                if (mandatory)
                                    sqlFrom.Append(" INNER JOIN ");
                                else
                                    sqlFrom.Append(" LEFT OUTER JOIN ");
                                sqlFrom.Append("AD_Ref_List ").Append(_synonym)		//	optional
                                    .Append(" ON (").Append(TableName).Append(".")
                                    .Append(ColumnName).Append("=").Append(_synonym)
                                    .Append(".Value").Append(" AND ").Append(_synonym)
                                    .Append(".AD_Reference_ID=").Append(AD_Reference_Value_ID)
                                    .Append(")");
                            }
                            else
                            {
                                sb.Append(_synonym).Append(".Name AS ").Append(ColumnName).Append(" , ");
                                if (mandatory)
                                    sqlFrom.Append(" INNER JOIN ");
                                else
                                    sqlFrom.Append(" LEFT OUTER JOIN ");
                                // Example with alias "D": " AD_Ref_List XD ON (T.Col=XD.Value AND
                                // XD.AD_Reference_ID=n)" then " AD_Ref_List_Trl D ON
                                // (XD.AD_Ref_List_ID=D.AD_Ref_List_ID AND D.AD_Language='…')", and
                                // D.Name is selected.
                                sqlFrom.Append(" AD_Ref_List X").Append(_synonym)		//	optional
                                    .Append(" ON (").Append(TableName).Append(".")
                                    .Append(ColumnName).Append("=X").Append(_synonym)
                                    .Append(".Value").Append(" AND X").Append(_synonym)
                                    .Append(".AD_Reference_ID=").Append(AD_Reference_Value_ID)
                                    .Append(")");

                                if (mandatory)
                                    sqlFrom.Append(" INNER JOIN ");
                                else
                                    sqlFrom.Append(" LEFT OUTER JOIN ");

                                sqlFrom.Append(" AD_Ref_List_Trl ").Append(_synonym)
                                    .Append(" ON (X")
                                    .Append(_synonym)
                                    .Append(".AD_Ref_List_ID=")
                                    .Append(_synonym)
                                    .Append(".AD_Ref_List_ID")
                                    .Append(" AND ")
                                    .Append(_synonym)
                                    .Append(".AD_Language='")
                                    .Append(_language.GetAD_Language()).Append("')");
                            }
                            SynonymNext();
                        }
                    }
                    else
                    {
                        // Plain columns are added once; the text search on "Table.Column," skips a
                        // column that is already in the list, for example the parent link added
                        // above.
                        if (!sb.ToString().Contains(TableName + "." + ColumnName + ","))
                        {
                            sb.Append(TableName).Append(".").Append(ColumnName).Append(",");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Severe(e.ToString());
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr = null;
                }
            }
            // Adds TableName.TableName_ID when AD_Column has such a column; names are compared in
            // upper case. It is appended without a trailing comma, which is why the steps below
            // check how the list ends.
            sql = @"SELECT Count(*) FROM AD_Column adc JOIN  AD_Table adt ON adc.AD_Table_ID=adt.AD_Table_ID 
                        WHERE Upper(adt.TableName) ='" + TableName.ToUpper() + @"' AND Upper(adc.COLumnName)='" + TableName.ToUpper() + "_ID'";
            int chk = Util.GetValueOfInt(DB.ExecuteScalar(sql));
            if (chk > 0)
            {
                string pk = TableName + "." + TableName + "_ID";
                if (!sb.ToString().Contains(pk))
                {
                    sb.Append(pk);
                }
            }

            // Finds the link column of the report table whose parent table is this report table's
            // table; a child reads that column from this table's rows in dsMain, so it has to be
            // selected here. Only the first value returned is used.
            sql = @"SELECT ac.Columnname FROM AD_ReportTable art
                                JOIn AD_Column ac ON AC.AD_Column_ID=art.AD_Column_ID
                                WHERE 
                        AD_Table_ID_1=(Select AD_Table_ID from AD_ReportTable Where AD_ReportTable_ID=" + reportTableID.ToString() + ")";
            string childLinkColumn = Util.GetValueOfString(DB.ExecuteScalar(sql));
            if (!string.IsNullOrEmpty(childLinkColumn))
            {
                // Adds the column directly after a trailing comma, or with a leading comma
                // otherwise, and skips it when the list already contains it.
                if (sb.ToString().Trim().EndsWith(","))
                {
                    if (!sb.ToString().Contains(TableName + "." + childLinkColumn + ","))
                    {
                        sb.Append(TableName).Append(".").Append(childLinkColumn);
                    }
                }
                else
                {
                    if (!sb.ToString().Contains(TableName + "." + childLinkColumn))
                    {
                        sb.Append(",").Append(TableName).Append(".").Append(childLinkColumn);
                    }
                }
            }



            // Adds this table's own link column; unlike the child link above, it is added without
            // a duplicate check.
            if (linkColumnName.Length > 0)
            {
                if (sb.ToString().Trim().EndsWith(","))
                {
                    sb.Append(TableName).Append(".").Append(linkColumnName);
                }
                else
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",").Append(TableName).Append(".").Append(linkColumnName);
                    }
                    else
                    {
                        sb.Append(TableName).Append(".").Append(linkColumnName);
                    }
                }
            }





            // Removes only the last comma, so the string returned never ends in a separator.
            if (sb.ToString().Trim().EndsWith(","))
            {
                sb.Remove(sb.ToString().LastIndexOf(','), 1);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Fetches one report table into dsMain under its own name and stores in sqlWhere a filter
        /// its children can reuse. linkColumnName is the report table's configured column, or
        /// &lt;parent&gt;_ID when none is configured, or empty for the main table.
        /// </summary>
        private void GetData(String TableName, String PTableName, int AD_Table_ID, DataRow dr, int pageNumber, int Page_Size, bool isGridFormat,
            ReportInfo pi, out int totalRecords, bool printAllPages)
        {
            sqlFrom = new StringBuilder();
            string linkColumnName = string.Empty;
            if (Util.GetValueOfString(dr["COLUMNNAME"]).Length > 0)
            {
                linkColumnName = Util.GetValueOfString(dr["COLUMNNAME"]);

            }
            else
            {
                if (PTableName.Length > 0)
                {
                    linkColumnName = PTableName + "_ID";
                }
            }
            // The whole select list, lookup subqueries included, is lower-cased before the query
            // is built.
            String columns = GetColumns(Util.GetValueOfInt(dr["AD_ReportTable_ID"]), TableName, linkColumnName, PTableName, AD_Table_ID).ToLower();

            try
            {

                string query = string.Empty;


                // Only the main table outside grid format joins AD_OrgInfo, to add the
                // organization's Logo column.
                if (PTableName.Length > 0)
                {
                    query = "SELECT " + columns + " FROM " + TableName;
                }
                else
                {
                    if (isGridFormat)
                    {
                        query = "SELECT " + columns + " FROM " + TableName;
                    }
                    else
                    {
                        query = "SELECT " + columns + ",adi.Logo FROM " + TableName + "  JOIN AD_OrgInfo adi on " + TableName + ".AD_Org_ID=adi.AD_Org_ID ";
                    }
                }

                // pquery selects only the key column; it becomes the subquery that children are
                // filtered through.
                string pquery = "SELECT " + TableName + "." + TableName + "_ID FROM " + TableName;
                string countQuery = string.Empty;
                // A count query is built only in grid format; otherwise countQuery stays empty and
                // is never run.
                if (isGridFormat)
                {
                    if (PTableName.Length > 0)
                    {
                        countQuery = "SELECT Count(*) FROM " + TableName;
                    }
                    else
                    {
                        if (isGridFormat)
                        {
                            countQuery = "SELECT Count(*) FROM " + TableName;
                        }
                        else
                        {
                            countQuery = "SELECT  count(*) FROM " + TableName + "  JOIN AD_OrgInfo adi on " + TableName + ".AD_Org_ID=adi.AD_Org_ID";
                        }
                    }
                }
                string access = "";
                string paccess = "";

                // With role 0 and a client set, the access filter is built by hand from client
                // and, when set, organization; otherwise MRole.AddAccessSQL supplies it.
                if (_ctx.GetAD_Role_ID() == 0 && _ctx.GetAD_Client_ID() > 0)
                {
                    access = query + " WHERE " + TableName + ".AD_Client_ID=" + _ctx.GetAD_Client_ID();
                    paccess = pquery + " WHERE " + TableName + ". AD_Client_ID=" + _ctx.GetAD_Client_ID();
                    if (_ctx.GetAD_Org_ID() > 0)
                    {
                        access = access + " AND " + TableName + ".AD_Org_ID= " + _ctx.GetAD_Org_ID();
                        paccess = paccess + " AND " + TableName + ".AD_Org_ID= " + _ctx.GetAD_Org_ID();
                    }
                }
                else
                {
                    MineRo.Model.MRole role = new MineRo.Model.MRole(_ctx, _ctx.GetAD_Role_ID(), null);
                    role.SetAD_User_ID(_ctx.GetAD_User_ID());
                    access = role.AddAccessSQL(query, TableName,
                        true, false);
                    paccess = role.AddAccessSQL(pquery, TableName,
                        true, false);


                }
                // The joins go right after FROM; the access filter was built from the query
                // without joins, and only its condition part is reused below, so that condition
                // ends up after the joins.
                if (sqlFrom.Length > 0)
                {
                    query += sqlFrom?.ToString();
                    pquery += sqlFrom?.ToString();
                    countQuery += sqlFrom?.ToString();
                }

                // Keeps everything after the first upper-case "WHERE"; this match is
                // case-sensitive, so a lower-cased "where" inside the select list is not picked
                // up.
                access = access.Substring(access.IndexOf("WHERE") + 5);
                if (countQuery.ToUpper().Contains("WHERE"))
                {
                    query = query + " AND " + access;
                    pquery = pquery + " AND " + access;
                    countQuery = countQuery + " AND " + access;
                }
                else
                {
                    query = query + " WHERE " + access;
                    pquery = pquery + " WHERE " + access;
                    countQuery = countQuery + " WHERE " + access;
                }
                // The main table is limited by the single record ID, else by the RecIds list, else
                // by the process instance's Query; e.g. RecIds "101, x,205" becomes "C_Order_ID IN
                // (101,205)".
                if (PTableName.Length == 0)
                {
                    this.query = new Query();
                    if (pi.GetRecord_ID() != 0)
                        this.query = Query.GetEqualQuery(TableName + "_ID", pi.GetRecord_ID());
                    else if (!String.IsNullOrEmpty(pi.GetRecIds()))
                    {
                        this.query.AddRestriction(TableName + "_ID IN (" + GetIdList(pi.GetRecIds()) + ")");
                    }
                    else
                        this.query = Query.Get(m_ctx, pi.GetAD_PInstance_ID(), TableName);

                    // countQuery gets the record filter only in grid format, where it is run.
                    if (this.query.GetWhereClause().Length > 0)
                    {
                        query = query + " AND " + this.query?.ToString();
                        pquery = pquery + " AND " + this.query?.ToString();
                        if (isGridFormat)
                        {
                            countQuery = countQuery + " AND " + this.query?.ToString();
                        }
                    }
                }
                else
                {
                    // A child with a configured link column is limited to the parent's fetched
                    // values, quoted with single quotes doubled, e.g. parent rows 100 and 101 give
                    // " AND C_OrderLine.C_Order_ID IN ('100','101')". DataRow lookup by name
                    // ignores case, so the lower-cased parent columns are still found.
                    if (Util.GetValueOfString(dr["COLUMNNAME"]).Length > 0)
                    {
                        query = query + " AND " + TableName + "." + Util.GetValueOfString(dr["COLUMNNAME"]) + " IN (";
                        pquery = pquery + " AND " + TableName + "." + Util.GetValueOfString(dr["COLUMNNAME"]) + " IN (";
                        if (dr["COLUMNNAME"].ToString().EndsWith("_ID"))
                        {
                            for (int i = 0; i < dsMain.Tables[PTableName].Rows.Count; i++)
                            {
                                query = query + "'" + dsMain.Tables[PTableName].Rows[i][Util.GetValueOfString(dr["COLUMNNAME"])].ToString().Replace("'", "''") + "',";
                                pquery = pquery + "'" + dsMain.Tables[PTableName].Rows[i][Util.GetValueOfString(dr["COLUMNNAME"])].ToString().Replace("'", "''") + "',";
                            }
                        }
                        else
                        {
                            for (int i = 0; i < dsMain.Tables[PTableName].Rows.Count; i++)
                            {
                                query = query + "'" + dsMain.Tables[PTableName].Rows[i][Util.GetValueOfString(dr["COLUMNNAME"])].ToString().Replace("'", "''") + "',";
                                pquery = pquery + "'" + dsMain.Tables[PTableName].Rows[i][Util.GetValueOfString(dr["COLUMNNAME"])].ToString().Replace("'", "''") + "',";
                            }
                        }
                        // Drops the last comma of the list. If the parent has no rows, the list
                        // is NULL, which matches no row.
                        query = query.EndsWith(",") ? query.Substring(0, query.Length - 1) : query + "NULL";
                        query += ")";
                        pquery = pquery.EndsWith(",") ? pquery.Substring(0, pquery.Length - 1) : pquery + "NULL";
                        pquery += ")";

                        // The count query gets the same IN list, starting its own WHERE if it has
                        // none.
                        if (isGridFormat)
                        {
                            if (countQuery.ToUpper().Contains("WHERE"))
                            {
                                countQuery += " AND ";
                            }
                            else
                            {
                                countQuery += " WHERE ";
                            }
                            countQuery = countQuery + TableName + "." + Util.GetValueOfString(dr["COLUMNNAME"]) + " IN (";
                            for (int i = 0; i < dsMain.Tables[PTableName].Rows.Count; i++)
                            {
                                countQuery = countQuery + "'" + dsMain.Tables[PTableName].Rows[i][Util.GetValueOfString(dr["COLUMNNAME"])].ToString().Replace("'", "''") + "',";
                            }
                            countQuery = countQuery.EndsWith(",") ? countQuery.Substring(0, countQuery.Length - 1) : countQuery + "NULL";
                            countQuery += ")";
                        }
                    }
                    else
                    {
                        // Without a link column the parent's stored fragment is reused, e.g. " AND
                        // Child.C_Order_ID IN ( P)" becomes " AND C_OrderLine.C_Order_ID IN ( P)".
                        // A parent that has not been fetched has no entry, and the resulting
                        // exception lands in the catch below.
                        string parentFilter = sqlWhere[PTableName];
                        parentFilter = parentFilter.Replace("Child", TableName);
                        query += parentFilter;
                        if (isGridFormat)
                        {
                            countQuery += parentFilter;
                        }
                    }
                }

                // When the table has an AD_PInstance_ID column and the report has an instance, the
                // rows are limited to that instance; pquery does not get this filter.
                MTable table = MTable.Get(_ctx, TableName);
                MColumn column = table.GetColumn("AD_PInstance_ID");
                if (column != null && pi.GetAD_PInstance_ID() > 0)
                {
                    if (query.ToUpper().Contains(" WHERE "))
                    {
                        query = query + " AND  AD_PInstance_ID=" + pi.GetAD_PInstance_ID() + " ";
                        countQuery = countQuery + " AND  AD_PInstance_ID=" + pi.GetAD_PInstance_ID() + " ";
                    }
                    else
                    {
                        query = query + " WHERE AD_PInstance_ID=" + pi.GetAD_PInstance_ID() + " ";
                        countQuery = countQuery + " WHERE AD_PInstance_ID=" + pi.GetAD_PInstance_ID() + " ";
                    }
                }

                // Get ORDER BY Query
                tablename = TableName;
                // Appends an ORDER BY only when some report item of this table has IsOrderBy "Y"
                // and SortNo above 0.
                string orderByClause = GetOrderBySql(AD_Table_ID, tablename);
                query += orderByClause;
                DataSet tmpDs = null;

                // In grid format without PrintAllPages only one page is fetched and totalRecords
                // comes from countQuery; otherwise all rows are fetched and totalRecords is 0.
                if (isGridFormat && !printAllPages)
                {
                    tmpDs = DB.ExecuteDataset(query, null, null, Page_Size, pageNumber);
                    log.Severe(Page_Size.ToString());
                    log.Severe(pageNumber.ToString());

                    totalRecords = Util.GetValueOfInt(DB.ExecuteScalar(countQuery));
                }
                else
                {
                    tmpDs = DB.ExecuteDataset(query, null);
                    totalRecords = 0;
                }

                log.Info(query);
                log.Severe(query);
                if (tmpDs == null)
                {
                    log.Severe("DS NOT NULL");
                }

                // The result table is renamed to the report table's name, so that children can
                // find it in dsMain by that name.
                tmpDs = DB.SetUtcDateTime(tmpDs);
                tmpDs.Tables[0].TableName = tablename;


                // A DataTable can belong to only one DataSet, so a copy is added rather than the
                // table from tmpDs.
                DataTable dt = tmpDs.Tables[0].Copy();

                dsMain.Tables.Add(dt);

                // Children of the main table are filtered through pquery; deeper tables also carry
                // the parent's fragment, so a grandchild is limited through every level, e.g. "
                // AND Child.C_OrderLine_ID IN ( <pquery of C_OrderLine> AND C_OrderLine.C_Order_ID
                // IN ( P))".
                if (PTableName.Length == 0)
                {
                    sqlWhere[TableName] = " AND Child." + tablename + "_ID IN ( " + pquery + ")";
                }
                else
                {
                    sqlWhere[tablename] = " AND Child." + tablename + "_ID IN ( " + pquery + sqlWhere[PTableName].Replace("Child", tablename) + ")";
                }


            }
            catch (Exception e)
            {
                // On any failure the table is left out of dsMain and sqlWhere and totalRecords is
                // 0; its children's lookups of the parent entries then throw and end up here as
                // well.
                log.Severe(e.Message);
                totalRecords = 0;
            }
        }

        /// <summary>
        /// Splits on commas and keeps only the parts that parse as long, written back in canonical
        /// form, e.g. " 12, abc,7" gives "12,7"; if no part parses the result is empty.
        /// </summary>
        private static string GetIdList(string recIds)
        {
            List<string> ids = new List<string>();
            foreach (string part in recIds.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids);
        }

        /// <summary>
        /// Builds an ORDER BY from report items flagged IsOrderBy with SortNo above 0, in SortNo
        /// order, and returns "" when there are none. Items are matched by table and format, not by
        /// report table. Example: DocumentNo (1, ascending) and DateOrdered (2, descending) give "
        /// Order BY C_Order.DocumentNo , C_Order.DateOrdered DESC ".
        /// </summary>
        private string GetOrderBySql(int AD_TableID, string TableName)
        {
            String sql = @"SELECT Distinct adc.columnName, vri.sortno,vrt.AD_reportFormat_ID,vri.IsAscending,vri.IsOrderBy
                        FROM AD_ReportItem VRI
                        JOIN AD_Column adc
                        ON vri.ad_column_id=adc.ad_column_id
                        JOIN AD_ReportTable vrt ON
                        vri.AD_reporttable_id=vrt.AD_ReportTable_ID
                        WHERE vrt.AD_Table_ID=" + AD_TableID.ToString() + @" AND Vrt.AD_reportFormat_ID=" + NORRATIX_Report_ID.ToString()
                        + " ORDER BY SortNO ";
            DataSet ds = DB.ExecuteDataset(sql, null);
            if (ds == null || ds.Tables[0].Rows.Count < 1)
                return "";
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                if (Util.GetValueOfString(ds.Tables[0].Rows[i]["IsOrderBy"]).Equals("Y"))
                {
                    if (Util.GetValueOfInt(ds.Tables[0].Rows[i]["SORTNO"]) > 0)
                    {
                        if (s.Length > 0)
                        {
                            s.Append(" , ");
                        }
                        else
                        {
                            s.Append(" Order BY ");
                        }
                        s.Append(TableName).Append(".").Append(Util.GetValueOfString(ds.Tables[0].Rows[i]["COLUMNNAME"]));
                        if (!Util.GetValueOfString(ds.Tables[0].Rows[i]["ISASCENDING"]).Equals("Y"))
                        {
                            s.Append(" DESC ");
                        }
                    }
                }
            }
            return s.ToString();
        }

        /// <summary>
        /// For each column whose name contains "_ID", looks up the identifier column of the table
        /// named by the text before "_ID", reads its value for each row and stores it in a string
        /// column &lt;name&gt;_Text, creating that column on first use. totColumn is read once, so
        /// the new _Text columns are not visited.
        /// </summary>
        private void UpdateLookUP(DataSet ds, string tableName, string PtableName, int AD_Table_ID)
        {
            int totColumn = ds.Tables[0].Columns.Count;

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                for (int j = 0; j < totColumn; j++)
                {
                    if (ds.Tables[0].Columns[j].ColumnName.Contains("_ID"))
                    {
                        string sql = @"SELECT
                                              adc.ColumnName
                                            FROM
                                              AD_Table adt
                                            JOIN AD_Column adc
                                            ON
                                              adc.ad_table_id=adt.AD_Table_ID
                                              WHERE Upper(adt.TableName)='" + ds.Tables[0].Columns[j].ColumnName.Remove(ds.Tables[0].Columns[j].ColumnName.IndexOf("_ID")).ToUpper() + "' AND adc.isidentifier='Y'";
                        string colName = Util.GetValueOfString(DB.ExecuteScalar(sql));
                        string colValue = string.Empty;
                        if (colName.Length > 0)
                        {
                            // Two queries run per cell: one for the identifier column and one for
                            // its value.
                            sql = "select " + colName + " from " + ds.Tables[0].Columns[j].ColumnName.Remove(ds.Tables[0].Columns[j].ColumnName.IndexOf("_ID")) + " where " + ds.Tables[0].Columns[j].ColumnName + "=" + ds.Tables[0].Rows[i][j]?.ToString();
                            colValue = Util.GetValueOfString(DB.ExecuteScalar(sql));
                        }
                        if (ds.Tables[0].Columns.Contains(ds.Tables[0].Columns[j].ColumnName + "_Text"))
                        {
                            ds.Tables[0].Rows[i][ds.Tables[0].Columns[j].ColumnName + "_Text"] = colValue;
                        }
                        else
                        {
                            DataColumn dcColumn = new DataColumn();
                            dcColumn.DataType = typeof(String);
                            dcColumn.ColumnName = ds.Tables[0].Columns[j].ColumnName + "_Text";
                            ds.Tables[0].Columns.Add(dcColumn);
                            ds.Tables[0].Rows[i][ds.Tables[0].Columns[j].ColumnName + "_Text"] = colValue;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Stores the PO and loads its POInfo through _ctx, which GetPrintDataInfo assigns.
        /// </summary>
        public void SetPO(MineRo.Model.PO po)
        {
            _po = po;
            _poInfo = MineRo.Model.POInfo.GetPOInfo(_ctx, po.Get_Table_ID());
        }


        /// <summary>
        /// Reads the table, key column, display column and flags of an active table reference; if
        /// several rows match the last one wins, and with no row the fields keep their defaults.
        /// </summary>
        public TableReference GetTableReference(int AD_Reference_Value_ID)
        {
            TableReference tr = new TableReference();
            String sql = @"SELECT t.TableName, ck.ColumnName AS KeyColumn, cd.ColumnName AS DisplayColumn, rt.IsValueDisplayed, cd.IsTranslated FROM AD_Ref_Table rt INNER JOIN AD_Table t ON (rt.AD_Table_ID = t.AD_Table_ID) INNER JOIN AD_Column ck ON (rt.Column_Key_ID = ck.AD_Column_ID) INNER JOIN AD_Column cd ON (rt.Column_Display_ID = cd.AD_Column_ID) WHERE rt.AD_Reference_ID='" + AD_Reference_Value_ID + "' AND rt.IsActive = 'Y' AND t.IsActive = 'Y'";
            //
            IDataReader dr = null;
            try
            {
                dr = DB.ExecuteReader(sql);
                while (dr.Read())
                {
                    tr.TableName = dr[0].ToString();
                    tr.KeyColumn = dr[1].ToString();
                    tr.DisplayColumn = dr[2].ToString();
                    tr.IsValueDisplayed = "Y".Equals(dr[3].ToString());
                    tr.IsTranslated = "Y".Equals(dr[4].ToString());
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                if (dr != null)
                {
                    dr.Close();
                }
                log.Severe(ex.ToString());
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return tr;
        }	//	getTableReference

        /**
         *  Get next synonym if there is an overflog, choose AA, AA, - ZZ, ZZZ
         */
        private void SynonymNext()
        {
            // Advances the alias letter and repeats it to the current length: "Y" to "Z", "Z" to
            // "AA", "AA" to "BB", and "ZZ" to "AAA". Only repeated letters are produced, so "AB"
            // never occurs.
            int size = _synonym.Length;
            char first = _synonym[0];
            if (first == 'Z')
            {
                first = 'A';
                size++;
            }
            else first++;
            //
            _synonym = first.ToString();
            if (size == 1)
                return;
            _synonym += first.ToString();
            if (size == 2)
                return;
            _synonym += first.ToString();
        }	//	synonymNext

        /// <summary>
        /// Returns true when the table has at least one identifier column flagged as translated;
        /// the table name goes in as a parameter, and a DbException yields false.
        /// </summary>
        private static bool IsTranslated(String tableName)
        {
            bool translated = false;
            String sql = "SELECT count(*) FROM AD_Table t INNER JOIN AD_Column c ON (t.AD_Table_ID=c.AD_Table_ID) WHERE tableName=@tableName AND c.IsIdentifier='Y'  AND c.IsTranslated = 'Y' ";
            try
            {
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@tableName", tableName);
                int count = Util.GetValueOfInt(MineRo.DataBase.DB.ExecuteScalar(sql, param, null));
                translated = (0 != count);
                param = null;
            }
            catch (DbException)
            {
            }
            return translated;
        }	//	isTranslated

        /** Logger							*/
        static private VLogger log = VLogger.GetVLogger(typeof(ReportComposerEngine_N).FullName);
    }
}
