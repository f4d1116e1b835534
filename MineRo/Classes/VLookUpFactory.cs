using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MineRo.DataBase;
using MineRo.Login;
using MineRo.Utility;

namespace MineRo.Classes
{
    public static class VLookUpFactory
    {
        /// <summary>
        /// SQL text (for a select list) giving the identifier columns of the row that
        /// baseTable.columnName points to in the table named by columnName without "_ID";
        /// translated identifiers come from that table's _Trl row outside the base language (the language
        /// is compared without case, as a caller lower-cases the select list).
        /// Without identifier columns it is the column itself.
        /// </summary>
        public static string GetLookup_TableDirEmbed(Language language, string columnName, string baseTable)
        {
            string tableName = columnName.EndsWith("_ID") ? columnName.Substring(0, columnName.Length - 3) : columnName;
            SqlParameter[] param = new SqlParameter[] { new SqlParameter("@tablename", tableName) };
            DataSet ds = DB.ExecuteDataset("SELECT c.ColumnName, c.IsTranslated FROM AD_Column c INNER JOIN AD_Table t ON (c.AD_Table_ID=t.AD_Table_ID)"
                + " WHERE UPPER(t.TableName)=UPPER(@tablename) AND c.IsIdentifier='Y' ORDER BY c.SeqNo", param);
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return baseTable + "." + columnName;
            bool translate = !Env.IsBaseLanguage(language, tableName);
            bool joinTrl = false;
            List<string> columns = new List<string>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string column = Util.GetValueOfString(row["ColumnName"]);
                if (translate && "Y".Equals(Util.GetValueOfString(row["IsTranslated"])))
                {
                    columns.Add("COALESCE(trl." + column + ",lkp." + column + ")");
                    joinTrl = true;
                }
                else
                    columns.Add("lkp." + column);
            }
            string sql = "SELECT " + (columns.Count == 1 ? columns[0] : "CONCAT_WS('_'," + string.Join(",", columns) + ")")
                + " FROM " + tableName + " lkp";
            if (joinTrl)
                sql += " LEFT OUTER JOIN " + tableName + "_Trl trl ON (trl." + columnName + "=lkp." + columnName
                    + " AND UPPER(trl.AD_Language)=UPPER(" + GlobalVariable.TO_STRING(language.GetAD_Language()) + "))";
            return sql + " WHERE lkp." + columnName + "=" + baseTable + "." + columnName;
        }
    }
}
