/*
 * Runs SQL against PostgreSQL through Npgsql, opening a new connection for each call from the
 * shared ConnectionInfo settings. SqlParameter arrays only carry names and values, which are
 * copied into Npgsql parameters. ExecuteDataset logs a failure and returns null, while
 * ExecuteReader and ExecuteScalar let the exception propagate. A reader keeps its connection open
 * until the caller closes the reader.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using MineRo.Logging;
using Npgsql;

namespace MineRo.DataBase
{
    /// <summary>
    /// PostgreSQL access through Npgsql; the connection comes from MineRo.ConnectionInfo.
    /// </summary>
    public static class DB
    {
        private static readonly VLogger log = VLogger.GetVLogger(typeof(DB).FullName);

        private static NpgsqlConnection GetConnection()
        {
            ConnectionInfo info = ConnectionInfo.Get();
            // The oracleConnectionString app setting is parsed only while no host is stored; once
            // a host is stored, later calls reuse the stored values.
            if (string.IsNullOrEmpty(info.Db_host))
                info.SetAttributes(ConfigurationManager.AppSettings["oracleConnectionString"]);
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
            builder.Host = info.Db_host;
            if (!string.IsNullOrEmpty(info.Db_port))
                builder.Port = int.Parse(info.Db_port);
            builder.Database = info.Db_name;
            builder.Username = info.Db_uid;
            builder.Password = info.Db_pwd;
            // The framework hands its own transactions on; an ambient System.Transactions one is not joined.
            builder.Enlist = false;
            return new NpgsqlConnection(builder.ConnectionString);
        }

        private static NpgsqlCommand GetCommand(string sql, SqlParameter[] param, NpgsqlConnection conn)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            if (param != null)
            {
                foreach (SqlParameter p in param)
                    cmd.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
            }
            return cmd;
        }

        public static IDataReader ExecuteReader(string sql)
        {
            return ExecuteReader(sql, null);
        }

        /// <summary>
        /// The reader closes its connection when it is closed.
        /// </summary>
        internal static IDataReader ExecuteReader(string sql, SqlParameter[] param)
        {
            NpgsqlConnection conn = GetConnection();
            try
            {
                conn.Open();
                // CloseConnection ties the connection's lifetime to the reader, because this
                // method cannot dispose the connection itself.
                return GetCommand(sql, param, conn).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // On failure the connection is closed here before rethrowing, because no reader
                // exists to close it.
                conn.Close();
                throw;
            }
        }

        public static DataSet ExecuteDataset(string sql)
        {
            return ExecuteDataset(sql, null);
        }

        /// <summary>
        /// Null when the query fails.
        /// </summary>
        public static DataSet ExecuteDataset(string sql, SqlParameter[] param)
        {
            try
            {
                using (NpgsqlConnection conn = GetConnection())
                {
                    DataSet ds = new DataSet();
                    // Fill opens and closes the connection itself, and the using block then
                    // disposes it.
                    new NpgsqlDataAdapter(GetCommand(sql, param, conn)).Fill(ds);
                    return ds;
                }
            }
            catch (Exception e)
            {
                // The message and the SQL go to the trace log; the caller sees only null.
                log.Severe(e.Message + " - " + sql);
                return null;
            }
        }

        /// <summary>
        /// Only the rows of page pageNumber (from 1) of pageSize rows.
        /// </summary>
        public static DataSet ExecuteDataset(string sql, SqlParameter[] param, object trx, int pageSize, int pageNumber)
        {
            // For example, pageSize 20 and pageNumber 3 give LIMIT 20 OFFSET 40. A pageNumber of 0
            // gives a negative offset, which PostgreSQL rejects, so the result is null.
            return ExecuteDataset(sql + " LIMIT " + pageSize + " OFFSET " + ((pageNumber - 1) * pageSize), param);
        }

        public static object ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, null, null);
        }

        public static object ExecuteScalar(string sql, SqlParameter[] param, object trx)
        {
            using (NpgsqlConnection conn = GetConnection())
            {
                conn.Open();
                // Returns the first column of the first row; the connection is disposed when the
                // method returns.
                return GetCommand(sql, param, conn).ExecuteScalar();
            }
        }

        /// <summary>
        /// A copy of the data set whose DateTime columns hold UTC values.
        /// </summary>
        public static DataSet SetUtcDateTime(DataSet ds)
        {
            if (ds == null)
                return null;
            // Clone copies only the schema, so DateTimeMode can still be changed on the empty
            // columns; once a table holds rows, that change is generally refused.
            DataSet utc = ds.Clone();
            for (int t = 0; t < ds.Tables.Count; t++)
            {
                foreach (DataColumn column in utc.Tables[t].Columns)
                {
                    if (column.DataType == typeof(DateTime))
                        column.DateTimeMode = DataSetDateTime.Utc;
                }
                foreach (DataRow row in ds.Tables[t].Rows)
                    utc.Tables[t].ImportRow(row);
            }
            return utc;
        }
    }
}
