/*
 * Wraps a table name and checks through the AD_Column dictionary whether the table has a given
 * column. Get does no database work; each GetColumn call runs one lookup that ignores case and
 * returns an empty MColumn when the column is found.
 */
using System.Data.SqlClient;
using MineRo.DataBase;
using MineRo.Utility;

namespace MineRo.Model
{
    public class MTable
    {
        private string _tableName;

        public static MTable Get(Ctx ctx, string tableName)
        {
            return new MTable { _tableName = tableName };
        }

        /// <summary>
        /// The column of that name, null when the table has none.
        /// </summary>
        public MColumn GetColumn(string columnName)
        {
            SqlParameter[] param = new SqlParameter[] { new SqlParameter("@tablename", _tableName), new SqlParameter("@columnname", columnName) };
            int AD_Column_ID = Util.GetValueOfInt(DB.ExecuteScalar("SELECT c.AD_Column_ID FROM AD_Column c INNER JOIN AD_Table t ON (c.AD_Table_ID=t.AD_Table_ID)"
                + " WHERE UPPER(t.TableName)=UPPER(@tablename) AND UPPER(c.ColumnName)=UPPER(@columnname)", param, null));
            // A result read as 0 is treated as no such column.
            return AD_Column_ID == 0 ? null : new MColumn();
        }
    }
}
