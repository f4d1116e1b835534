using System;
using System.Data;
using MineRo.Login;
using MineRo.Utility;

namespace PelteZa.Classes
{
    /// <summary>
    /// One active AD_ReportItem of a report table. The flags hold the column's "Y"/"N" (or format
    /// type code) text, "" when not set.
    /// </summary>
    public class ReportItemVO
    {
        public string Name { get; set; }
        public string PrintText { get; set; }
        public string PrintNameTrl { get; set; }
        public int AD_Reference_ID { get; set; }
        public int SortNo { get; set; }
        public string IsOrderBy { get; set; }
        public string ShowAsHeader { get; set; }
        public string MoveToNextColumn { get; set; }
        public string DoNotRepeat { get; set; }
        public string FormatType { get; set; }
        public string IsSummarized { get; set; }
        public string IsCounted { get; set; }
        public string IsAveraged { get; set; }
        public string IsMinCalc { get; set; }
        public string IsMaxCalc { get; set; }
        public string IsVariance { get; set; }
        public string IsDeviationCalc { get; set; }

        /// <summary>
        /// Reads a row of the item query in ReportTableVO.
        /// </summary>
        public static ReportItemVO CreateItemVO(DataRow dr)
        {
            ReportItemVO vo = new ReportItemVO();
            vo.Name = Util.GetValueOfString(dr["Name"]);
            vo.PrintText = Util.GetValueOfString(dr["PrintText"]);
            vo.PrintNameTrl = Util.GetValueOfString(dr["PrintNameTrl"]);
            vo.AD_Reference_ID = Util.GetValueOfInt(dr["AD_Reference_ID"]);
            vo.SortNo = Util.GetValueOfInt(dr["SortNo"]);
            vo.IsOrderBy = Util.GetValueOfString(dr["IsOrderBy"]);
            vo.ShowAsHeader = Util.GetValueOfString(dr["ShowAsHeader"]);
            vo.MoveToNextColumn = Util.GetValueOfString(dr["MoveToNextColumn"]);
            vo.DoNotRepeat = Util.GetValueOfString(dr["DoNotRepeat"]);
            vo.FormatType = Util.GetValueOfString(dr["FormatType"]);
            vo.IsSummarized = Util.GetValueOfString(dr["IsSummarized"]);
            vo.IsCounted = Util.GetValueOfString(dr["IsCounted"]);
            vo.IsAveraged = Util.GetValueOfString(dr["IsAveraged"]);
            vo.IsMinCalc = Util.GetValueOfString(dr["IsMinCalc"]);
            vo.IsMaxCalc = Util.GetValueOfString(dr["IsMaxCalc"]);
            vo.IsVariance = Util.GetValueOfString(dr["IsVariance"]);
            vo.IsDeviationCalc = Util.GetValueOfString(dr["IsDeviationCalc"]);
            return vo;
        }

        /// <summary>
        /// The value as the composer displays it. The report data already carries display text for
        /// lookups and lists (the engine joins AD_Ref_List and the lookup tables), and the callers
        /// then pass the result through SetCulture, which turns "Y"/"N", dates and numbers into the
        /// language's text. So a value is handed on unchanged, with null and DBNull as "".
        /// </summary>
        public object GetValueDisplay(Language language, object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return "";
            }
            return value;
        }
    }
}
