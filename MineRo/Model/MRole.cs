/*
 * Loads a role's client and organization access from the database and rewrites SQL so that only
 * rows within that access are returned. The constructor reads AD_Role and the active
 * AD_Role_OrgAccess rows. AddAccessSQL then adds the access condition to the query's WHERE, ahead
 * of any top-level ORDER BY. It finds those keywords with a small scanner that ignores text inside
 * brackets and quotes.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MineRo.DataBase;
using MineRo.Utility;

namespace MineRo.Model
{
    /// <summary>
    /// A role with the client and organizations whose rows it may see.
    /// </summary>
    public class MRole
    {
        private int _AD_Client_ID;
        private bool _isAccessAllOrgs;
        private readonly List<int> _orgIDs = new List<int>();
        private int _AD_User_ID;

        public MRole(Ctx ctx, int AD_Role_ID, object trx)
        {
            SqlParameter[] param = new SqlParameter[] { new SqlParameter("@roleid", AD_Role_ID) };
            DataSet ds = DB.ExecuteDataset("SELECT AD_Client_ID, IsAccessAllOrgs FROM AD_Role WHERE AD_Role_ID=@roleid", param);
            // An unknown role or a failed query leaves client 0 and no access to all
            // organizations.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                _AD_Client_ID = Util.GetValueOfInt(ds.Tables[0].Rows[0]["AD_Client_ID"]);
                _isAccessAllOrgs = "Y".Equals(Util.GetValueOfString(ds.Tables[0].Rows[0]["IsAccessAllOrgs"]));
            }
            ds = DB.ExecuteDataset("SELECT AD_Org_ID FROM AD_Role_OrgAccess WHERE AD_Role_ID=@roleid AND IsActive='Y'", param);
            if (ds != null)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                    _orgIDs.Add(Util.GetValueOfInt(row["AD_Org_ID"]));
            }
        }

        public static MRole Get(Ctx ctx, int AD_Role_ID)
        {
            return new MRole(ctx, AD_Role_ID, null);
        }

        public void SetAD_User_ID(int AD_User_ID)
        {
            _AD_User_ID = AD_User_ID;
        }

        /// <summary>
        /// The sql with a WHERE (AND when it has one) limiting tableName's rows to the role's client
        /// and organizations, placed before a closing ORDER BY.
        /// </summary>
        public string AddAccessSQL(string sql, string tableName, bool fullyQualified, bool rw)
        {
            string prefix = fullyQualified ? tableName + "." : "";
            StringBuilder access = new StringBuilder();
            // For example, client 11 with organizations 0 and 11 gives AD_Client_ID=11 AND
            // AD_Org_ID IN (0,11).
            access.Append(prefix).Append("AD_Client_ID=").Append(_AD_Client_ID);
            if (!_isAccessAllOrgs)
            {
                access.Append(" AND ");
                if (_orgIDs.Count == 0)
                    access.Append("1=0");
                else
                    access.Append(prefix).Append("AD_Org_ID IN (").Append(string.Join(",", _orgIDs)).Append(")");
            }
            // Only top-level keywords count, so a WHERE inside a subquery does not cause the
            // condition to be joined with AND.
            int where = FindKeyword(sql, "WHERE");
            int orderBy = FindKeyword(sql, "ORDER BY");
            string main = orderBy < 0 ? sql : sql.Substring(0, orderBy).TrimEnd();
            string tail = orderBy < 0 ? "" : " " + sql.Substring(orderBy);
            // For example, "SELECT * FROM T ORDER BY Name" becomes "SELECT * FROM T WHERE
            // AD_Client_ID=11 ORDER BY Name"; when a WHERE already exists, the condition is
            // appended after it with AND.
            return main + (where < 0 ? " WHERE " : " AND ") + access + tail;
        }

        /// <summary>
        /// Position of a keyword outside brackets and quotes, -1 when there is none.
        /// </summary>
        private static int FindKeyword(string sql, string keyword)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                // Each quote flips the quoted state, so a doubled quote inside a literal flips it
                // twice and leaves it unchanged.
                if (c == '\'')
                    quoted = !quoted;
                else if (quoted)
                    continue;
                else if (c == '(')
                    depth++;
                else if (c == ')')
                    depth--;
                else if (depth == 0 && (i == 0 || char.IsWhiteSpace(sql[i - 1]) || sql[i - 1] == ')')
                    && string.Compare(sql, i, keyword, 0, keyword.Length, true) == 0
                    && (i + keyword.Length == sql.Length || !char.IsLetterOrDigit(sql[i + keyword.Length])))
                    return i;
            }
            return -1;
        }
    }
}
