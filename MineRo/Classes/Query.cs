/*
 * Collects SQL restrictions that GetWhereClause joins with AND, and keeps texts with each one for
 * showing it to a reader. Restrictions come from GetEqualQuery, from AddRestriction with raw SQL,
 * or from Get. Get reads a process instance's saved parameters, keeps those that name a column of
 * the target table, and turns each into one comparison. The index-based info methods read
 * restrictions in insertion order, which is also the order their SQL takes in the clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using MineRo.DataBase;
using MineRo.Model;
using MineRo.Utility;

namespace MineRo.Classes
{
    /// <summary>
    /// Restrictions joined with AND.
    /// </summary>
    public class Query
    {
        /// <summary>
        /// Insertion order is kept; both the where clause and the index-based accessors follow it.
        /// </summary>
        private readonly List<QueryRestriction> _restrictions = new List<QueryRestriction>();

        public Query()
        {
        }

        public static Query GetEqualQuery(string columnName, int value)
        {
            Query query = new Query();
            // For example, ("Col", 5) gives the SQL "Col=5", the info name "Col", the operator " =
            // " and the display "5".
            query._restrictions.Add(new QueryRestriction(columnName + "=" + value, columnName, " = ", value.ToString(), null));
            return query;
        }

        /// <summary>
        /// The restrictions given by the parameters of a process instance that are columns of tableName.
        /// </summary>
        public static Query Get(Ctx ctx, int AD_PInstance_ID, string tableName)
        {
            Query query = new Query();
            // Joins each instance parameter to its process parameter definition to get the display
            // name and the IsRange flag; ordering by SeqNo keeps the restrictions in parameter
            // order.
            string sql = "SELECT ip.ParameterName, ip.P_String, ip.P_String_To, ip.P_Number, ip.P_Number_To, ip.P_Date, ip.P_Date_To,"
                + " ip.Info, ip.Info_To, pp.Name, pp.IsRange FROM AD_PInstance_Para ip"
                + " INNER JOIN AD_PInstance i ON (ip.AD_PInstance_ID=i.AD_PInstance_ID)"
                + " INNER JOIN AD_Process_Para pp ON (pp.AD_Process_ID=i.AD_Process_ID AND pp.ColumnName=ip.ParameterName)"
                + " WHERE ip.AD_PInstance_ID=@pinstanceid ORDER BY ip.SeqNo";
            DataSet ds = DB.ExecuteDataset(sql, new SqlParameter[] { new SqlParameter("@pinstanceid", AD_PInstance_ID) });
            // A failed query yields an empty Query instead of an error, because ExecuteDataset
            // returns null on failure.
            if (ds == null)
                return query;
            MTable table = MTable.Get(ctx, tableName);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string parameterName = Util.GetValueOfString(dr["ParameterName"]);
                // Parameters that are not columns of tableName are skipped; each check is a
                // separate database lookup.
                if (table.GetColumn(parameterName) == null)
                    continue;
                string column = tableName + "." + parameterName;
                // The value pair comes from the first of the string, number and date column pairs
                // where either end is set; the later kinds are then not looked at.
                object from = dr["P_String"], to = dr["P_String_To"];
                if (from == DBNull.Value && to == DBNull.Value)
                {
                    from = dr["P_Number"];
                    to = dr["P_Number_To"];
                }
                if (from == DBNull.Value && to == DBNull.Value)
                {
                    from = dr["P_Date"];
                    to = dr["P_Date_To"];
                    // Date parameters compare on the day only: CAST drops the column's time, and
                    // ToSql renders a DateTime as a day literal.
                    column = "CAST(" + column + " AS DATE)";
                }
                // A parameter with no value at either end adds no restriction.
                if (from == DBNull.Value && to == DBNull.Value)
                    continue;
                string name = Util.GetValueOfString(dr["Name"]);
                string info = Util.GetValueOfString(dr["Info"]);
                string info_To = Util.GetValueOfString(dr["Info_To"]);
                // The cases run in this order: both ends give BETWEEN, only the upper end gives
                // <=, only the lower end of a range parameter gives >=, a string containing %
                // gives LIKE, and anything else gives =. For example, a non-range string 'A%' on
                // table T column C gives T.C LIKE 'A%'.
                if (from != DBNull.Value && to != DBNull.Value)
                    query._restrictions.Add(new QueryRestriction(column + " BETWEEN " + ToSql(from) + " AND " + ToSql(to),
                        name, " >-< ", Display(info, from), Display(info_To, to)));
                else if (to != DBNull.Value)
                    query._restrictions.Add(new QueryRestriction(column + " <= " + ToSql(to), name, " <= ", Display(info_To, to), null));
                else if ("Y".Equals(Util.GetValueOfString(dr["IsRange"])))
                    query._restrictions.Add(new QueryRestriction(column + " >= " + ToSql(from), name, " >= ", Display(info, from), null));
                else if (from is string && ((string)from).Contains("%"))
                    query._restrictions.Add(new QueryRestriction(column + " LIKE " + ToSql(from), name, " LIKE ", Display(info, from), null));
                else
                    query._restrictions.Add(new QueryRestriction(column + " = " + ToSql(from), name, " = ", Display(info, from), null));
            }
            return query;
        }

        /// <summary>
        /// Builds a literal: a DateTime becomes a date-only literal, a string is quoted with its
        /// quotes doubled, and anything else, such as a decimal, is written in the invariant
        /// culture, so the decimal separator is a dot.
        /// </summary>
        private static string ToSql(object value)
        {
            if (value is DateTime)
                return GlobalVariable.TO_DATE((DateTime)value, true);
            if (value is string)
                return GlobalVariable.TO_STRING((string)value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Display(string info, object value)
        {
            // The stored Info text is preferred; when it is empty, the raw value is used as text.
            return info.Length > 0 ? info : Convert.ToString(value);
        }

        /// <summary>
        /// A restriction given as SQL.
        /// </summary>
        public void AddRestriction(string whereClause)
        {
            // The clause is bracketed so that an OR inside it cannot bind to the restrictions next
            // to it once they are joined with AND; its info texts are empty.
            _restrictions.Add(new QueryRestriction("(" + whereClause + ")", "", "", "", null));
        }

        public string GetWhereClause()
        {
            List<string> sql = new List<string>();
            foreach (QueryRestriction restriction in _restrictions)
                sql.Add(restriction.GetSQL());
            // With no restrictions this returns an empty string.
            return string.Join(" AND ", sql);
        }

        public override string ToString()
        {
            return GetWhereClause();
        }

        public int GetRestrictionCount()
        {
            return _restrictions.Count;
        }

        public string GetInfoName(int index)
        {
            // The index is zero-based in insertion order; an index outside 0 to
            // GetRestrictionCount()-1 makes the list throw ArgumentOutOfRangeException.
            return _restrictions[index].GetInfoName();
        }

        public string GetInfoOperator(int index)
        {
            return _restrictions[index].GetInfoOperator();
        }

        public string GetInfoDisplay(int index)
        {
            return _restrictions[index].InfoDisplay;
        }

        public string GetInfoDisplay_to(int index)
        {
            return _restrictions[index].InfoDisplay_to;
        }

        public QueryRestriction GetDummyQuery(int index)
        {
            // Returns the stored restriction object itself at that index.
            return _restrictions[index];
        }
    }
}
