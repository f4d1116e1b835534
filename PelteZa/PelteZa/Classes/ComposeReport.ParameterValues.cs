/*
 * Builds the display text for one restriction row of a report query: the row's name, operator and
 * value. It reads the row's fields from the query, or from the row's dummy restriction when both
 * name and operator are empty. A value that parses as a date and has at most two letters is
 * reformatted in the report culture, cut back to its date part and given native numerals. The out
 * flag reports whether this happened. For the range operator " >-< ", the upper bound is formatted
 * the same way and appended.
 */
#region Using Directivess
using System;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;

using MineRo.Utility;
using System.Data.SqlClient;

using System.Windows;
using System.Windows.Markup;
using MineRo.Classes;
using System.ServiceModel.Security;

#endregion

namespace PelteZa.Classes
{
    public partial class ComposeReport
    {

        /// <summary>
        /// function defines for set parameter
        /// </summary>
        /// <param name="query"></param> query object for retrieng information from info window
        /// <param name="r"></param> selected row index
        /// <param name="isDate"></param> flag for date checking
        /// <returns></returns> information string 
        private String SetParameterValues(MineRo.Classes.Query query, int r, out bool isDate)
        {
            // The initial value is never read; the variable only receives TryParse results.
            DateTime outdate = DateTime.Now;

            String infoName = query.GetInfoName(r);
            String infoOperator = query.GetInfoOperator(r);
            String infoDisplay = query.GetInfoDisplay(r);
            String infoDisplayTo = query.GetInfoDisplay_to(r);

            // Each non-empty part is trimmed and followed by a space, so name "Amount" and
            // operator " >-< " give "Amount >-< ". The result is empty only when both parts are
            // null or empty.
            String infoStr =
                     (string.IsNullOrEmpty(infoName) ? "" : infoName.Trim() + " ")
                     + (string.IsNullOrEmpty(infoOperator) ? "" : infoOperator.Trim() + " ");
            string infoDisplayStr = null;
            // fall back to the dummy restriction when no info is available
            if (string.IsNullOrEmpty(infoStr))
            {
                try
                {
                    // Any exception from the dummy lookup is swallowed, which leaves the row's own
                    // values in place. The dummy path joins name and operator with no space and
                    // does not replace infoDisplayTo.
                    MineRo.Classes.QueryRestriction dummy = query.GetDummyQuery(r);
                    if (dummy != null)
                    {
                        infoName = dummy.GetInfoName();
                        infoOperator = dummy.GetInfoOperator();
                        infoDisplay = dummy.InfoDisplay;
                        infoStr = infoName + infoOperator;
                    }
                }
                catch
                {
                }
            }
            isDate = false;
            // The two-letter limit still lets an AM/PM marker through, while text such as "Jan 5
            // 2020" (three letters) is kept verbatim even though it parses as a date.
            int textCount = System.Text.RegularExpressions.Regex.Matches(infoDisplay, "[a-zA-Z]").Count;
            // chcking info display is contain dates or not 
            if (DateTime.TryParse(infoDisplay, out outdate) && textCount <= 2)
            {
                // The value is formatted as given, with no shift to UTC, so a date keeps its day
                // whatever the server's offset.
                String culture = ctx.GetContext("#AD_Language");
                // A stored language such as "en_US" becomes "en-US" for GetCultureInfo, and a
                // non-empty Report_Lang overrides it.
                culture = culture.Replace("_", "-");
                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                {
                    culture = ctx.GetContext("Report_Lang").Replace("_", "-");
                }
                infoDisplayStr = outdate.ToString(System.Globalization.CultureInfo.GetCultureInfo(culture));
                // ToString uses the report culture, and the cut keeps everything before the first
                // "12:00:00", including the trailing space.
                if (infoDisplayStr.Contains("12:00:00"))
                {
                    infoDisplayStr = infoDisplayStr.Substring(0, infoDisplayStr.IndexOf("12:00:00"));
                }

                if (infoDisplayStr.Contains("00:00:00"))
                {
                    infoDisplayStr = infoDisplayStr.Substring(0, infoDisplayStr.IndexOf("00:00:00"));
                }
                isDate = true;
                // After conversion the text is cut at its first space, so only the first token is
                // kept, e.g. "5/3/2024 " becomes "5/3/2024".
                infoDisplayStr = NativeDigitConverter.ConvertToNativeNumerals(infoDisplayStr, ctx, null);
                if (infoDisplayStr.Contains(" "))
                {
                    infoDisplayStr = infoDisplayStr.Substring(0, infoDisplayStr.IndexOf(" "));
                }
            }
            else
            {
                // Non-date values are used exactly as read.
                infoDisplayStr = infoDisplay;

            }
            // check for <>
            // this logic is define for info parameter set between two value  -- 
            if (infoOperator != null && infoOperator.Equals(" >-< "))
            {
                textCount = System.Text.RegularExpressions.Regex.Matches(infoDisplayTo, "[a-zA-Z]").Count;
                if (DateTime.TryParse(infoDisplayTo, out outdate) && textCount <= 2)
                {
                    String infoDisplayStrTo = null;
                    String culture = ctx.GetContext("#AD_Language");
                    culture = culture.Replace("_", "-");
                    if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                    {
                        culture = ctx.GetContext("Report_Lang").Replace("_", "-");
                    }
                    infoDisplayStrTo = outdate.ToString(System.Globalization.CultureInfo.GetCultureInfo(culture));
                    if (infoDisplayStrTo.Contains("12:00:00"))
                    {
                        infoDisplayStrTo = infoDisplayStrTo.Substring(0, infoDisplayStrTo.IndexOf("12:00:00"));
                    }

                    if (infoDisplayStrTo.Contains("00:00:00"))
                    {
                        infoDisplayStrTo = infoDisplayStrTo.Substring(0, infoDisplayStrTo.IndexOf("00:00:00"));
                    }
                    isDate = true;
                    // Unlike the lower bound, this value is cut at the first space before the
                    // numeral conversion rather than after it.
                    Object dt = infoDisplayStrTo;

                    if (dt != null && dt.ToString().Contains(" "))
                    {
                        dt = dt.ToString().Substring(0, dt.ToString().IndexOf(" "));
                    }

                    infoDisplayStrTo = NativeDigitConverter.ConvertToNativeNumerals(dt, ctx, null);
                    // Two date bounds are joined with a spaced dash, e.g. "1/2/2024 - 1/31/2024".
                    infoDisplayStr = infoDisplayStr + " - " + infoDisplayStrTo;
                }
                else
                {
                    // A non-date upper bound is joined with a bare hyphen, e.g. "10-20", even when
                    // the lower bound was a date.
                    infoDisplayStr = infoDisplayStr + "-" + infoDisplayTo;
                }
            }
            // For example, "Amount >-< " plus "10-20" returns "Amount >-< 10-20".
            infoStr += infoDisplayStr;
            return infoStr;
        }

    }
}
