/*
 * Passes the SQL text and its parameters straight to DB.ExecuteReader and returns that reader.
 */
using System.Data;
using System.Data.SqlClient;
using MineRo.DataBase;

namespace MineRo.SqlExec
{
    public static class ExecuteQuery
    {
        public static IDataReader ExecuteReader(string sql, SqlParameter[] param)
        {
            return DB.ExecuteReader(sql, param);
        }
    }
}
