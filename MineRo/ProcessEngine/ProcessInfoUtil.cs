/*
 * Loads a process instance's saved parameters from AD_PInstance_Para into a ProcessInfo, one
 * ProcessInfoParameter per row in SeqNo order. For each end of a range, the first of the string,
 * number and date columns that is not null is taken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MineRo.DataBase;
using MineRo.Utility;

namespace MineRo.ProcessEngine
{
    public static class ProcessInfoUtil
    {
        /// <summary>
        /// Sets the parameters of the process instance from AD_PInstance_Para, in SeqNo order.
        /// </summary>
        public static void SetParameterFromDB(ProcessInfo pi)
        {
            string sql = "SELECT ParameterName, P_String, P_String_To, P_Number, P_Number_To, P_Date, P_Date_To, Info, Info_To"
                + " FROM AD_PInstance_Para WHERE AD_PInstance_ID=@pinstanceid ORDER BY SeqNo";
            List<ProcessInfoParameter> list = new List<ProcessInfoParameter>();
            DataSet ds = DB.ExecuteDataset(sql, new SqlParameter[] { new SqlParameter("@pinstanceid", pi.GetAD_PInstance_ID()) });
            if (ds != null)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // The start and the end are chosen independently, so a row with only P_String
                    // and P_Number_To set gives a string start and a number end.
                    list.Add(new ProcessInfoParameter(Util.GetValueOfString(dr["ParameterName"]),
                        FirstSet(dr["P_String"], dr["P_Number"], dr["P_Date"]), FirstSet(dr["P_String_To"], dr["P_Number_To"], dr["P_Date_To"]),
                        Util.GetValueOfString(dr["Info"]), Util.GetValueOfString(dr["Info_To"])));
                }
            }
            // Even when the query fails, an empty array is set, so GetParameter returns an empty
            // array rather than null.
            pi.SetParameter(list.ToArray());
        }

        /// <summary>
        /// For example, (DBNull, 5, DBNull) returns 5, and all DBNull values return null, so
        /// database nulls become plain nulls.
        /// </summary>
        private static object FirstSet(params object[] values)
        {
            foreach (object value in values)
            {
                if (value != DBNull.Value)
                    return value;
            }
            return null;
        }
    }
}
