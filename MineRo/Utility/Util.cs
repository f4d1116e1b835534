/*
 * Turns loosely typed values, such as database results, into int or string, reading null, DBNull
 * and empty values as 0 or "" instead of failing.
 */
using System;

namespace MineRo.Utility
{
    public static class Util
    {
        /// <summary>
        /// Null, DBNull and "" give 0.
        /// </summary>
        public static int GetValueOfInt(object value)
        {
            if (value == null || value == DBNull.Value || value.ToString() == "")
                return 0;
            // Any other text must be a whole number or Convert throws; a decimal 3.5 rounds to
            // even and gives 4.
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Null and DBNull give "".
        /// </summary>
        public static string GetValueOfString(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            return value.ToString();
        }
    }
}
