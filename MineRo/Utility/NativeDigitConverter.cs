using System;
using System.Globalization;
using System.Text;

namespace MineRo.Utility
{
    /// <summary>
    /// Replaces the digits 0-9 of a value by the native digits of a culture.
    /// </summary>
    public static class NativeDigitConverter
    {
        /// <summary>
        /// Converts when the context's #PrintNativeDigits is "Y", with the culture of the report language.
        /// </summary>
        public static string ConvertToNativeNumerals(object value, Ctx ctx, CultureInfo culture = null)
        {
            if (ctx.GetContext("#PrintNativeDigits") != "Y")
                return Convert.ToString(value);
            if (culture == null)
            {
                string lang = ctx.GetContext("Report_Lang");
                if (string.IsNullOrEmpty(lang))
                    lang = ctx.GetAD_Language();
                culture = new CultureInfo(lang.Replace("_", "-"));
            }
            return Replace(Convert.ToString(value), culture);
        }

        /// <summary>
        /// Converts when convert is true, with the current culture.
        /// </summary>
        public static string ConvertToNativeNumerals(object value, bool convert, CultureInfo culture = null)
        {
            if (!convert)
                return Convert.ToString(value);
            return Replace(Convert.ToString(value), culture ?? CultureInfo.CurrentCulture);
        }

        public static string ConvertToNativeNumerals(string value)
        {
            return Replace(value, CultureInfo.CurrentCulture);
        }

        private static string Replace(string value, CultureInfo culture)
        {
            if (value == null)
                return null;
            string[] digits = culture.NumberFormat.NativeDigits;
            StringBuilder result = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c >= '0' && c <= '9')
                    result.Append(digits[c - '0']);
                else
                    result.Append(c);
            }
            return result.ToString();
        }
    }
}
