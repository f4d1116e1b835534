using System;
using System.Globalization;

namespace MineRo.DataBase
{
    public static class GlobalVariable
    {
        /// <summary>
        /// A PostgreSQL date (dayOnly) or timestamp literal; "NULL" for null.
        /// </summary>
        public static string TO_DATE(DateTime? date, bool dayOnly)
        {
            if (date == null)
                return "NULL";
            if (dayOnly)
                return "TO_DATE('" + date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "','YYYY-MM-DD')";
            return "TO_TIMESTAMP('" + date.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "','YYYY-MM-DD HH24:MI:SS')";
        }

        /// <summary>
        /// A quoted SQL string literal with quotes doubled; "NULL" for null.
        /// </summary>
        public static string TO_STRING(string text)
        {
            if (text == null)
                return "NULL";
            return "'" + text.Replace("'", "''") + "'";
        }
    }
}
