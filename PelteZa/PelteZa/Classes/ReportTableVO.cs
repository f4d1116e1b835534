using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MineRo.DataBase;
using MineRo.Utility;

namespace PelteZa.Classes
{
    /// <summary>
    /// One active AD_ReportTable of a report format with its active items in SortNo order.
    /// </summary>
    public class ReportTableVO
    {
        private List<ReportItemVO> lstItems = new List<ReportItemVO>();

        public string TableName { get; set; }

        /// <summary>
        /// AD_InvoiceFormat = 'Y': the last data row is stretched to fill the page.
        /// </summary>
        public bool InvoiceFormat { get; set; }

        /// <summary>
        /// dr is a row of the AD_ReportTable query in ComposeReport.LoadReportValues. Item print
        /// texts are translated into Report_Lang when set, otherwise into the context's language.
        /// </summary>
        public static ReportTableVO CreateTableVO(DataRow dr, Ctx ctx)
        {
            ReportTableVO vo = new ReportTableVO();
            vo.TableName = Util.GetValueOfString(dr["TableName"]);
            vo.InvoiceFormat = Util.GetValueOfString(dr["AD_InvoiceFormat"]) == "Y";

            string lang = ctx.GetAD_Language();
            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
            {
                lang = ctx.GetContext("Report_Lang");
            }
            // Items need not be bound to a column (group items are matched by name), so the column
            // join is an outer one and gives AD_Reference_ID 0 for them.
            string sql = @"SELECT it.Name, it.PrintText, trl.PrintText AS PrintNameTrl, co.AD_Reference_ID, it.SortNo,
                                  it.IsOrderBy, it.ShowAsHeader, it.MoveToNextColumn, it.DoNotRepeat, it.FormatType,
                                  it.IsSummarized, it.IsCounted, it.IsAveraged, it.IsMinCalc, it.IsMaxCalc, it.IsVariance, it.IsDeviationCalc
                             FROM AD_ReportItem it
                             LEFT OUTER JOIN AD_Column co ON co.AD_Column_ID = it.AD_Column_ID
                             LEFT OUTER JOIN AD_ReportItem_Trl trl ON trl.AD_ReportItem_ID = it.AD_ReportItem_ID AND trl.AD_Language = @AD_Language
                            WHERE it.AD_ReportTable_ID = @AD_ReportTable_ID AND it.IsActive = 'Y'
                            ORDER BY it.SortNo";
            SqlParameter[] param = new SqlParameter[]
            {
                new SqlParameter("@AD_Language", lang),
                new SqlParameter("@AD_ReportTable_ID", Util.GetValueOfInt(dr["AD_ReportTable_ID"]))
            };
            DataSet ds = DB.ExecuteDataset(sql, param);
            if (ds != null)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    vo.lstItems.Add(ReportItemVO.CreateItemVO(row));
                }
            }
            return vo;
        }

        public List<ReportItemVO> GetRepItems()
        {
            return lstItems;
        }
    }
}
