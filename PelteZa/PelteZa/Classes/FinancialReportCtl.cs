using System.Data;
using System.Data.SqlClient;
using MineRo.DataBase;
using MineRo.ReportComposer;
using MineRo.Utility;

namespace PelteZa.Classes
{
    /// <summary>
    /// Data of a report format marked IsFinancialReport: the rows the financial report left in T_Report for the
    /// process instance, in the order of its report lines, under the name of the format's main table.
    /// </summary>
    public class FinancialReportCtl
    {
        private int _AD_PInstance_ID = 0;
        private int _AD_ReportFormat_ID = 0;
        private int _PA_Report_ID = 0;

        public FinancialReportCtl(int AD_PInstance_ID, int AD_ReportFormat_ID, int PA_Report_ID)
        {
            _AD_PInstance_ID = AD_PInstance_ID;
            _AD_ReportFormat_ID = AD_ReportFormat_ID;
            _PA_Report_ID = PA_Report_ID;
        }

        public DataSet GetPrintDataInfo(Ctx ctx, ReportInfo pi, bool isDirectPrint, out int totalRecords)
        {
            string tableName = Util.GetValueOfString(DB.ExecuteScalar("SELECT t.TableName FROM AD_ReportTable rt INNER JOIN AD_Table t ON (rt.AD_Table_ID=t.AD_Table_ID)"
                + " WHERE rt.AD_Table_ID_1 IS NULL AND rt.AD_ReportFormat_ID=@reportformatid",
                new SqlParameter[] { new SqlParameter("@reportformatid", _AD_ReportFormat_ID) }, null));

            SqlParameter[] param = new SqlParameter[2];
            param[0] = new SqlParameter("@pinstanceid", _AD_PInstance_ID);
            param[1] = new SqlParameter("@reportid", _PA_Report_ID);
            DataSet ds = DB.ExecuteDataset("SELECT r.* FROM T_Report r INNER JOIN PA_ReportLine l ON (r.PA_ReportLine_ID=l.PA_ReportLine_ID)"
                + " WHERE r.AD_PInstance_ID=@pinstanceid AND l.PA_Report_ID=@reportid ORDER BY l.SeqNo, l.PA_ReportLine_ID", param);
            ds.Tables[0].TableName = tableName;
            totalRecords = ds.Tables[0].Rows.Count;
            return ds;
        }
    }
}
