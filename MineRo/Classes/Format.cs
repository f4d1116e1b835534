using System;
using System.Globalization;

namespace MineRo.Classes
{
    /// <summary>
    /// A number format of the current culture.
    /// </summary>
    public class Format
    {
        private readonly string _pattern;

        internal Format(string pattern)
        {
            _pattern = pattern;
        }

        /// <summary>
        /// The number formatted; a value that is no number comes back as text.
        /// </summary>
        public string GetFormatedValue(object value)
        {
            decimal number;
            TypeCode type = Convert.GetTypeCode(value);
            if (type >= TypeCode.SByte && type <= TypeCode.Decimal)
                return Convert.ToDecimal(value).ToString(_pattern, CultureInfo.CurrentCulture);
            if (decimal.TryParse(Convert.ToString(value), NumberStyles.Number, CultureInfo.CurrentCulture, out number))
                return number.ToString(_pattern, CultureInfo.CurrentCulture);
            return Convert.ToString(value);
        }
    }
}
