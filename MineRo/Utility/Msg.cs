/*
 * Looks up message texts by key, from AD_Message for the base language and from AD_Message_Trl
 * joined to it otherwise, and builds text from them. ParseTranslation swaps each @Key@ through
 * GetMsg. GetAmtInWords spells an amount in English from the word arrays below: IntegerInWords
 * splits the whole part into groups of three digits, and HundredsInWords turns each group into
 * hundreds, tens and ones.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using MineRo.DataBase;
using MineRo.Login;

namespace MineRo.Utility
{
    public static class Msg
    {
        /// <summary>
        /// Words for 0 to 19; HundredsInWords takes any remainder below 20 straight from here.
        /// </summary>
        private static readonly string[] _ones = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine",
            "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
        /// <summary>
        /// Indexed by the tens digit; slots 0 and 1 stay empty because values below 20 never reach
        /// this table.
        /// </summary>
        private static readonly string[] _tens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
        /// <summary>
        /// Indexed by the position of a three-digit group counted from the right, so index 2 adds "
        /// Million".
        /// </summary>
        private static readonly string[] _scales = { "", " Thousand", " Million", " Billion", " Trillion", " Quadrillion", " Quintillion" };

        public static string GetMsg(Ctx ctx, string key)
        {
            return GetMsg(ctx.GetAD_Language(), key);
        }

        /// <summary>
        /// The message text of key in that language; the key itself when there is none.
        /// </summary>
        public static string GetMsg(string adLanguage, string key)
        {
            SqlParameter[] param = new SqlParameter[] { new SqlParameter("@key", key), new SqlParameter("@language", adLanguage ?? "") };
            // The base-language check decides whether the untranslated text or the translation for
            // adLanguage is read.
            string sql = Env.IsBaseLanguage(Language.GetLanguage(adLanguage), "AD_Message")
                ? "SELECT MsgText FROM AD_Message WHERE Value=@key AND IsActive='Y'"
                : "SELECT t.MsgText FROM AD_Message_Trl t INNER JOIN AD_Message m ON (m.AD_Message_ID=t.AD_Message_ID) WHERE m.Value=@key AND t.AD_Language=@language";
            string text = Util.GetValueOfString(DB.ExecuteScalar(sql, param, null));
            return text.Length > 0 ? text : key;
        }

        /// <summary>
        /// Each @Key@ in text replaced by its message.
        /// </summary>
        public static string ParseTranslation(Ctx ctx, string text)
        {
            StringBuilder result = new StringBuilder();
            int start = text.IndexOf('@');
            while (start >= 0)
            {
                // Each pass keeps the text before the opening @, adds the message of the key
                // between the two @ signs, and goes on after the closing one. For "@A@ and @B" the
                // result is A's message followed by " and @B", because an unpaired @ ends the loop
                // and is kept as text.
                int end = text.IndexOf('@', start + 1);
                if (end < 0)
                    break;
                result.Append(text.Substring(0, start)).Append(GetMsg(ctx, text.Substring(start + 1, end - start - 1)));
                text = text.Substring(end + 1);
                start = text.IndexOf('@');
            }
            return result.Append(text).ToString();
        }

        /// <summary>
        /// The amount in English words, e.g. "1,234.5" gives "One Thousand Two Hundred Thirty Four and 50/100".
        /// </summary>
        public static string GetAmtInWords(Language language, string amount)
        {
            decimal value;
            // The current culture is tried first, then the invariant one; text that neither
            // culture parses is returned unchanged.
            if (!decimal.TryParse(amount, NumberStyles.Number, CultureInfo.CurrentCulture, out value)
                && !decimal.TryParse(amount, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                return amount;
            StringBuilder words = new StringBuilder();
            if (value < 0)
            {
                words.Append("Minus ");
                value = -value;
            }
            decimal whole = decimal.Truncate(value);
            words.Append(IntegerInWords((ulong)whole));
            // For -7.05 the sign was already written as "Minus ", the whole part is 7 and the
            // cents are 5, shown as "05/100". decimal.Round rounds halves to even, and a zero
            // fraction adds no "and" part.
            int cents = (int)decimal.Round((value - whole) * 100);
            if (cents > 0)
                words.Append(" and ").Append(cents.ToString("00")).Append("/100");
            return words.ToString();
        }

        private static string IntegerInWords(ulong number)
        {
            if (number == 0)
                return _ones[0];
            string words = "";
            // Groups are read from the lowest. Each non-zero group goes in front of the words so
            // far with its scale, and zero groups are skipped: 2,000,015 gives "Two Million
            // Fifteen".
            for (int scale = 0; number > 0; scale++, number /= 1000)
            {
                int group = (int)(number % 1000);
                if (group > 0)
                    words = HundredsInWords(group) + _scales[scale] + (words.Length > 0 ? " " + words : "");
            }
            return words;
        }

        private static string HundredsInWords(int number)
        {
            // number is one group from 0 to 999: 305 gives "Three Hundred Five" and 40 gives
            // "Forty".
            string words = number >= 100 ? _ones[number / 100] + " Hundred" : "";
            number %= 100;
            if (number == 0)
                return words;
            if (words.Length > 0)
                words += " ";
            if (number < 20)
                return words + _ones[number];
            return words + _tens[number / 10] + (number % 10 > 0 ? " " + _ones[number % 10] : "");
        }
    }
}
