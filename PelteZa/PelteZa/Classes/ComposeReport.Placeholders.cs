/*
 * Rewrites a Telerik rich-text report document before it is shown, turning embedded placeholders
 * into localized text and values. RenameHeaders puts translated print names into a table's header
 * row, SetMsgEntry resolves GETMSG(...) message keys, SetDateTimes fills NOW(), TIME() and
 * TODAY(), and SetValuesFromContext fills "●#Table.Column●" markers from the database row whose ID
 * is held in the context. Several methods take strColName by ref and strip each placeholder they
 * resolve from it, so the string keeps the placeholders still pending. The language comes from the
 * "Report_Lang" context entry when it is set, otherwise from "#AD_Language" or the session
 * language, and all methods share the ctx, native and _pi fields. SetCulture and AddBoolTypeImages
 * format single values, and AddParameters puts a table of query restrictions at the top of the
 * document.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml.XPath;
using MineRo.ReportComposer;
using MineRo.Utility;
using Telerik.Windows.Documents.Layout;
using System.Windows;
using System.Windows.Resources;
using System.Linq;
using MineRo.Classes;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using System.Windows.Media;
using System.ServiceModel;
using MineRo.DataBase;
using System.ServiceModel.Channels;

namespace PelteZa.Classes
{
    public partial class ComposeReport
    {
        /**	*	This Function will Rename the heading row of  the reports dependet on Lang
        **/
        void RenameHeaders(RadRichTextBox rchTextBox, int totalCells, Table table, ReportTableVO CurTable, ref string strColName, List<ReportItemVO> itemsVo)
        {
            //check if value is at parent tab only
            bool checkParentItemOnly = true;

            // Walks the header cells one by one; a failure in any cell is swallowed by the catch
            // below, so that cell keeps its blanked spans and the loop goes on to the next cell.
            for (int i = 0; i < totalCells; i++)
            {
                try
                {
                    string ValuetoReplace = string.Empty;
                    // The first row may hold fewer cells than totalCells, so the loop stops at the
                    // first missing index instead of throwing.
                    if (!(table.Rows.ElementAt(0).Cells.Count > i))
                    { break; }
                    string columnName = string.Empty;
                    // The header text can be split over several spans; the loop joins their
                    // trimmed texts into columnName, keeps the first non-empty untrimmed text in
                    // textval, and blanks each span. Example: spans "●Orders." and "Qty●" give
                    // columnName "●Orders.Qty●" and textval "●Orders.".
                    List<Span> listspans =
                      table.Rows.ElementAt(0)
                          .Cells.ElementAt(i)
                          .EnumerateChildrenOfType<Span>().ToList();
                    string textval = string.Empty;
                    for (int j = 0; j < listspans.Count; j++)
                    {
                        columnName += listspans[j].Text.Trim();
                        if (textval.Length == 0){
                            if (listspans[j].Text.Length > 0){
                                textval = listspans[j].Text;
                            }
                        }
                        listspans[j].Text = " ";
                    }

                    // One new span replaces the old ones; it copies colour, size, family and style
                    // from the first span and is always bold.
                    Span span1 = new Span();
                    for (int j = 0; j < listspans.Count; j++)
                    {
                        if (j == 0){
                            span1.FontWeight = FontWeights.Bold;
                            span1.ForeColor = listspans[j].ForeColor;
                            span1.FontSize = listspans[j].FontSize;
                            span1.FontFamily = listspans[j].FontFamily;
                            span1.FontStyle = listspans[j].FontStyle;
                        }
                        table.Rows.ElementAt(0)
                          .Cells.ElementAt(i)
                          .EnumerateChildrenOfType<Span>().ToList().Remove(listspans[j]);
                    }

                    // A "●" still present in strColName means placeholders remain to be resolved,
                    // so the column name is treated as a field reference; otherwise the first span
                    // text is used as a literal label.
                    if (strColName.Contains("●"))
                    {
                        // Get Full column Name and save it in strCol Name
                        string str = strColName.Substring(strColName.IndexOf("●"));
                        str = str.Remove(0, 1);
                        // get full colname
                        str = GetFullColumnName(str, rchTextBox, strColName);

                        if (columnName.Contains("●"))
                        {
                            // Only columns qualified with the current table's name get a label
                            // here; a marker for another table leaves the cell with its blanked
                            // spans.
                            if (columnName.Trim().Contains(CurTable.TableName.Trim() + "."))
                            {
                                try
                                {
                                    // get if there is any Text togather with column name 
                                    String strheadtext = strColName.Substring(strColName.IndexOf(textval));
                                    strheadtext = strheadtext.Remove(0, strheadtext.IndexOf("●") + 1);
                                    // Gives the strHeadText to Replace
                                    ValuetoReplace = ValueToBeReplaced(strheadtext);
                                }
                                catch
                                {
                                }

                                // Reduces the marker to the bare column name. Example:
                                // "●Orders.Qty(10)●" becomes "Qty(10)●", then "Qty(10)", and after
                                // the "(" check "Qty".
                                columnName = columnName.Substring(columnName.IndexOf(".") + 1);
                                columnName = columnName.Substring(0, columnName.IndexOf("●"));
                                if (columnName.Contains("(")){
                                    columnName = columnName.Substring(0, columnName.IndexOf("("));
                                }

                                // Matches the report item by name, ignoring case; with no match
                                // reportItem is null, the next access throws, and the outer catch
                                // skips the cell.
                                ReportItemVO reportItem = itemsVo.Where
                                (el => el.Name.Equals(columnName.Trim(), StringComparison.OrdinalIgnoreCase))
                                    .FirstOrDefault();

                                // use for printing
                                string reportItemtrl = string.Empty;
                                // A set "Report_Lang" prefers the translated print name; the base
                                // language always uses PrintText; any other language prefers the
                                // translation. Both translated cases fall back to PrintText when
                                // the translation is empty.
                                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                                {
                                    if (!string.IsNullOrEmpty(reportItem.PrintNameTrl))
                                    {
                                        reportItemtrl = reportItem.PrintNameTrl;
                                    }
                                    else {
                                        reportItemtrl = reportItem.PrintText;
                                    }
                                }
                                else if (Env.IsBaseLanguage(ctx, "AD_ReportItem"))
                                {
                                    reportItemtrl = reportItem.PrintText;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(reportItem.PrintNameTrl))
                                    {
                                        reportItemtrl = reportItem.PrintNameTrl;
                                    }
                                    else
                                    {
                                        reportItemtrl = reportItem.PrintText;
                                    }
                                }

                                // Items of format type "V" get a blank header. Any other item
                                // clears checkParentItemOnly, which records that at least one
                                // header cell got a visible label.
                                if (reportItem.FormatType.Equals("V")){
                                    span1.Text = " ";
                                }
                                else{
                                    if (checkParentItemOnly){
                                        checkParentItemOnly = false;
                                    }
                                    span1.Text = reportItemtrl;
                                }

                                ((table.Rows.ElementAt(0).Cells.ElementAt(i).Children.ElementAt(0) as Paragraph).Inlines).Add(span1);

                                // Removes the resolved header text from the pending placeholder
                                // string so later passes do not see it again.
                                if (!string.IsNullOrEmpty(ValuetoReplace))
                                {
                                    strColName = strColName.Replace(ValuetoReplace, "");
                                }
                            }
                        }
                        else
                        {
                            // Handles plain header text when other placeholders are pending: an
                            // empty name becomes a single space so the span is not empty, and any
                            // "(…)" suffix is cut off.
                            if (string.IsNullOrEmpty(columnName))
                            {
                                columnName = " ";
                            }

                            if (columnName.Contains("(")){
                                columnName = columnName.Substring(0, columnName.IndexOf("("));
                            }
                            // "SRNO" is the only plain header that is translated, through the
                            // message table of the report language or of the session.
                            if (columnName.ToUpper().Equals("SRNO")){
                                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang"))){
                                    columnName = Msg.GetMsg(ctx.GetContext("Report_Lang"), columnName);
                                }
                                else{
                                    columnName = Msg.GetMsg(ctx, columnName);
                                }
                            }
                            span1.Text = columnName;
                            ((table.Rows.ElementAt(0).Cells.ElementAt(i).Children.ElementAt(0) as Paragraph).Inlines).Add(span1);
                        }
                    }
                    else
                    {
                        // With no placeholders pending, only a label containing SRNO and "(" is
                        // changed. Example: in "SRNO(5)" the "(" is at 4 and the ")" at 6, so 3
                        // characters are removed, leaving "SRNO", which is then looked up as a
                        // message.
                        if (textval.Contains("SRNO"))
                        {
                            // Get part between
                            if (textval.Contains("("))
                            {
                                textval = textval.Remove(textval.IndexOf("("), textval.IndexOf(")") - textval.IndexOf("(") + 1);
                                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang"))){
                                    textval = Msg.GetMsg(ctx.GetContext("Report_Lang"), textval);
                                }
                                else{
                                    textval = Msg.GetMsg(ctx, textval);
                                }
                            }
                        }
                        span1.Text = textval;
                        ((table.Rows.ElementAt(0).Cells.ElementAt(i).Children.ElementAt(0) as Paragraph).Inlines).Add(span1);
                    }
                }
                catch
                {
                }
            }

            // When no cell received a visible label, the header row is dropped; if it is the
            // table's only row, the whole table is deleted instead. The layout is refreshed in
            // both cases so the editor shows the change.
            if (checkParentItemOnly) {
                if (table.Rows.Count() > 1) {
                    //check if cell values are only at child tab
                    TableRow tRow = table.Rows.ElementAt(0);
                    table.Rows.Remove(tRow);
                    rchTextBox.UpdateEditorLayout();
                }
                else {
                    rchTextBox.DeleteTable(table);
                    rchTextBox.UpdateEditorLayout();
                }
            }
        }

        /*	*
         *  This Function is used for Setting MSG Entries for the Reports Dependet on Lang
         */
        void SetMsgEntry(RadDocument document, ref string strColName)
        {
            // detect for the MSG Functions  - in the Document
            XamlFormatProvider xamlformat = new XamlFormatProvider();
            // Exporting to XAML gives one string to test for "GETMSG(" before scanning every span.
            String xaml = xamlformat.Export(document);
            if (xaml.ToUpper().Contains("GETMSG("))
            {

                List<Span> listspans = document.EnumerateChildrenOfType<Span>().ToList();

                for (int j = 0; j < listspans.Count; j++)
                {
                    // Each span that holds a GETMSG call must also hold a pair of "●" markers,
                    // because strchk[1] below indexes the text between them and throws otherwise.
                    if (listspans[j].Text.ToUpper().Contains("GETMSG("))
                    {
                        // Takes the text after the first "(" and drops its last two characters.
                        // Example: "●GETMSG(Total)●" gives "Total)●" and then "Total".
                        String strmsg = listspans[j].Text.Substring((listspans[j].Text.IndexOf("(") + 1));
                        strmsg = strmsg.Substring(0, strmsg.Length - 2);
                        // An empty key is not looked up, so the placeholder is replaced with an
                        // empty string.
                        if (strmsg.Length > 0)
                        {
                            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                            {
                                strmsg = Msg.GetMsg(ctx.GetContext("Report_Lang"), strmsg);
                            }
                            else
                            {
                                strmsg = Msg.GetMsg(ctx, strmsg);
                            }
                        }
                        // strchk[1] is the text between the first two markers; the whole marked
                        // call is replaced in the span by the message and removed from strColName.
                        string[] strchk = listspans[j].Text.Split('●');
                        listspans[j].Text = listspans[j].Text.Replace("●" + strchk[1] + "●", strmsg);
                        strColName = strColName.Replace("●" + strchk[1] + "●", "");
                    }

                }
            }
        }

        /*	*
         *  Replaces NOW(), TIME() and TODAY() in the document with the current
         *  date and time converted to the user's time zone.
         * @param rchTextBox
         * @param strColName
         */
        void SetDateTimes(RadRichTextBox rchTextBox, ref string strColName)
        {
            // Any failure, such as a missing or non-numeric "#TimezoneOffset", is swallowed. The
            // document is assigned only at the end, so it is then left unchanged.
            try
            {
                XamlFormatProvider xamlformat = new XamlFormatProvider();
                String xaml = xamlformat.Export(rchTextBox.Document);

                String d = null;
                // Context language codes use "_" while .NET culture names use "-", hence the
                // replacement; a set "Report_Lang" takes precedence over the session language.
                String culture = ctx.GetContext("#AD_Language");

                culture = culture.Replace("_", "-");
                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                {
                    culture = ctx.GetContext("Report_Lang").Replace("_", "-");
                }

                DateTime todayValue;
                // Converts the local clock to UTC and subtracts the offset in minutes. Example: an
                // offset of -330 adds 330 minutes, which gives UTC+5:30.
                DateTime a = DateTime.Now;
                a = a.ToUniversalTime();
                todayValue = a.AddMinutes(-(Int32.Parse(ctx.GetContext("#TimezoneOffset"))));

                // "ar-IQ" uses fixed year-first patterns; every other culture uses the default
                // formatting of the current thread culture.
                if (culture == "ar-IQ")
                {
                    d = todayValue.ToString("yyyy/MM/dd HH:mm:ss ");
                }
                else
                {
                    d = todayValue.ToString();
                }
                
                // When native is set, digits are converted to native numerals before the text
                // direction is set for the culture.
                if (native)
                {
                    d = NativeDigitConverter.ConvertToNativeNumerals(d);
                }
                d = SetDateFlowDirection(d, culture);

                // The replacement works on the exported XAML text, so every occurrence in the
                // document is filled with the same value, and the token is also removed from the
                // pending placeholder string.
                xaml = xaml.Replace("NOW()", d);
                strColName = strColName.Replace("NOW()", "");


                // TIME() repeats the same steps with a time-only format.
                if (culture == "ar-IQ")
                {
                    d = todayValue.ToString("HH:mm:ss ");
                }
                else
                {
                    d = todayValue.ToShortTimeString();
                }

                if (native)
                {
                    d = NativeDigitConverter.ConvertToNativeNumerals(d);
                }
                d = SetDateFlowDirection(d, culture);

                xaml = xaml.Replace("TIME()", d);
                strColName = strColName.Replace("TIME()", "");

                // TODAY() repeats the same steps with a date-only format.
                if (culture == "ar-IQ")
                {
                    d = todayValue.ToString("yyyy/MM/dd ");
                }
                else
                {
                    d = todayValue.ToShortDateString();
                }

                if (native)
                {
                    d = NativeDigitConverter.ConvertToNativeNumerals(d);
                }
                d = SetDateFlowDirection(d, culture);


                xaml = xaml.Replace("TODAY()", d);
                strColName = strColName.Replace("TODAY()", "");

                // Importing the edited XAML replaces the whole document object, so earlier
                // references to its blocks and spans no longer point into the displayed document.
                rchTextBox.Document = xamlformat.Import(xaml);

                rchTextBox.UpdateEditorLayout();
            }
            catch
            {// nothing to do.
            }
        }

        /**
   *	Set include record for sourcro tab in XAML    
   */
        private String SetValuesFromContext(String xaml)
        {
            // Each pass takes the table of the first "●#" marker left in xaml and rescans from the
            // updated xaml. Every path below removes or replaces that table's markers, which is
            // what lets the loop end.
            for (String remaining = xaml; remaining.Contains("●#"); remaining = xaml)
            {
                //Get Table name
                String strTblName = String.Empty, strPrtTxt = String.Empty;
                // Extracts the table name. Example: "●#Orders.Total●" gives "Orders.Total●", then
                // "Orders.Total", then "Orders". The marker must contain a "." before its closing
                // "●", or Substring throws.
                strPrtTxt = remaining.Substring(remaining.IndexOf("●#"));
                strPrtTxt = strPrtTxt.Remove(0, 2);
                strPrtTxt = strPrtTxt.Substring(0, strPrtTxt.IndexOf("●"));
                strPrtTxt = strPrtTxt.Substring(0, strPrtTxt.IndexOf("."));

                strTblName = strPrtTxt;
                //Get Column lists
                List<String> lstCol = new List<String>();
                // Collects each distinct column name used with this table. A duplicate still
                // advances remaining before continue, so the scan moves forward.
                while (remaining.Contains("●#" + strTblName + "."))
                {
                    remaining = remaining.Substring(remaining.IndexOf("●#" + strTblName + "."));
                    remaining = remaining.Remove(0, remaining.IndexOf(".") + 1);
                    strPrtTxt = remaining.Substring(0, remaining.IndexOf("●"));
                    if (lstCol.Contains(strPrtTxt))
                        continue;
                    lstCol.Add(strPrtTxt);
                }
                // A table or column name that is not a plain identifier never reaches the SQL
                // text; its markers are removed and the loop moves on.
                if (!IsIdentifier(strTblName) || !lstCol.All(IsIdentifier))
                {
                    for (int i = 0; i < lstCol.Count; i++)
                    {
                        xaml = xaml.Replace("●#" + strTblName + "." + lstCol[i] + "●", "");
                    }
                    continue;
                }
                // Builds, for example, "SELECT Total, Qty FROM Orders WHERE Orders_ID = 42"; the
                // trailing ", " is removed before FROM is added.
                String strSql = " SELECT ";
                for (int a = 0; a < lstCol.Count; a++)
                {
                    strSql += lstCol[a] + ", ";
                }
                strSql = strSql.Remove(strSql.Length - 2, 2);
                strSql += " FROM " + strTblName;
                int recordId = 0;
                // The record ID comes from the context key "#<table>_ID"; a missing or non-numeric
                // value leaves it at 0.
                int.TryParse(ctx.GetContext("#" + strTblName + "_ID"), out recordId);
                strSql += " WHERE " + strTblName + "_ID = " + recordId;
                try
                {
                    DataSet ds = DB.ExecuteDataset(strSql);
                    // Only the first returned row is used. No row, or a failing query, blanks
                    // every marker of this table.
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < lstCol.Count; i++)
                        {
                            String value = ds.Tables[0].Rows[0][lstCol[i]].ToString();
                            // Values are inserted into raw XAML, so they are escaped for XML
                            // ("&" becomes "&amp;", "<" "&lt;", and so on) to keep the markup
                            // parseable and the value plain text.
                            value = System.Security.SecurityElement.Escape(value);
                            xaml = xaml.Replace("●#" + strTblName + "." + lstCol[i] + "●",
                                           value);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < lstCol.Count; i++)
                        {
                            xaml = xaml.Replace("●#" + strTblName + "." + lstCol[i] + "●", "");
                        }
                    }
                }
                catch
                {
                    for (int i = 0; i < lstCol.Count; i++)
                    {
                        xaml = xaml.Replace("●#" + strTblName + "." + lstCol[i] + "●", "");
                    }
                }
            }
            return xaml;
        }

        /**
         *	Check that a name is a plain table or column identifier
         */
        private static bool IsIdentifier(String name)
        {
            // Null, empty and whitespace-only names are rejected before any character is checked.
            if (string.IsNullOrEmpty(name))
                return false;
            name = name.Trim();
            if (name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_'))
                return false;
            // After trimming, the first character must be a letter or "_", and the rest letters,
            // digits, "_", "$" or "#". Example: "Orders_ID" passes, while "1abc" and "a b" fail.
            return name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#');
        }


        private Object SetCulture(int AD_Reference_ID, object value)
        {
            // Yes/No values map the string "Y" to the "Yes" message and any other non-empty value
            // to "No", both in the report language when one is set. An empty value yields a single
            // space.
            if (AD_Reference_ID == FieldType.YesNo)
            {
                if (!string.IsNullOrEmpty(value.ToString())){
                    bool b = value.Equals("Y");
                    if (b){
                        if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang"))){
                            return Msg.GetMsg(ctx.GetContext("Report_Lang"), "Yes");
                        }
                        else{
                            return Msg.GetMsg(ctx, "Yes");
                        }
                    }
                    else{
                        if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang"))){
                            return Msg.GetMsg(ctx.GetContext("Report_Lang"), "No");
                        }
                        else{
                            return Msg.GetMsg(ctx, "No");
                        }
                    }
                }
                else return " ";
            }
            else if (FieldType.IsDate(AD_Reference_ID))
            {
                // Empty date values yield a single space rather than an empty string.
                DateTime? dt = null;
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    return " ";
                }
                else if (AD_Reference_ID == FieldType.DateTime)
                {
                    // Date-time values get the time-zone offset applied, then a fixed pattern for
                    // "ar-IQ" or the general "G" format otherwise.
                    try
                    {
                        dt = Convert.ToDateTime(value);
                        DateTime dateValue = dt.Value;
                        string offset = ctx.GetContext("#TimezoneOffset");
                        if (!string.IsNullOrEmpty(offset)){
                            dateValue = dateValue.AddMinutes(-(Int32.Parse(offset)));
                        }
                        String culture = ctx.GetContext("#AD_Language").Replace("_", "-");
                        if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                        {
                            culture = ctx.GetContext("Report_Lang").Replace("_", "-");
                        }
                        if (culture == "ar-IQ")
                        {
                            value = dateValue.ToString("yyyy/MM/dd HH:mm:ss ");
                        }
                        else
                        {
                            value = dateValue.ToString("G");
                        }
                        return value;
                    }
                    catch 
                    {
                        // On failure it retries the conversion without offset or culture handling;
                        // if that conversion also fails, the exception leaves the method.
                        value = Convert.ToDateTime(value).ToString("G");
                        return value;
                    }
                }
                else if (AD_Reference_ID == FieldType.Date)
                {
                    try
                    {
                        // Date-only values apply no time-zone offset.
                        dt = Convert.ToDateTime(value);
                        DateTime dateValue = dt.Value;
                        String culture = ctx.GetContext("#AD_Language").Replace("_", "-");
                        if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                        {
                            culture = ctx.GetContext("Report_Lang").Replace("_", "-");
                        }
                        if (culture == "ar-IQ")
                        {
                            value = dateValue.ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            value = dateValue.ToString("d");
                        }
                        return value;
                    }
                    catch
                    {
                        value = Convert.ToDateTime(value).ToString("d");
                        return value;
                    }
                }
                else
                {
                    try
                    {
                        // For other date types, only values longer than 10 characters are
                        // converted, offset-adjusted and shown with the long time pattern "T";
                        // shorter values are returned unchanged, and any failure gives a single
                        // space.
                        if (value.ToString().Length > 10)
                        {
                            dt = Convert.ToDateTime(value);
                            DateTime dateValue = dt.Value;
                            string offset = ctx.GetContext("#TimezoneOffset");
                            if (!string.IsNullOrEmpty(offset)){
                                dateValue = dateValue.AddMinutes(-(Int32.Parse(offset)));
                            }
                            value = dateValue.ToString("T");
                            String culture = ctx.GetContext("#AD_Language").Replace("_", "-");
                            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                            {
                                culture = ctx.GetContext("Report_Lang").Replace("_", "-");
                            }
                        }
                        return value;
                    }
                    catch
                    {
                        return " ";
                    }


                }
            }
            else if (FieldType.String == AD_Reference_ID || FieldType.Text == AD_Reference_ID || FieldType.TextLong == AD_Reference_ID)
            {
                // Text types are returned without any formatting.
                return value;
            }
            else if (FieldType.Amount == AD_Reference_ID || FieldType.CostPrice == AD_Reference_ID || FieldType.Quantity == AD_Reference_ID
                    || FieldType.Number == AD_Reference_ID)
            {
                // The decimal places come from the scale byte in the fourth element of
                // decimal.GetBits, which is byte 2 of its little-endian bytes. Example: "12.50"
                // has scale 2, so the result uses "n2" and shows 12.50 with group separators.
                double number = 0;
                if (double.TryParse(value.ToString(), out number)){
                    Int32 decimalPlaces = BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(value))[3])[2];
                    return Convert.ToDecimal(DisplayType.GetNumberFormat(AD_Reference_ID).GetFormatedValue(value.ToString())).ToString("n" + decimalPlaces);
                }
                else {
                    // Values that do not parse as numbers are returned unchanged.
                    return value;
                }
            }
            else{               
                // Any other reference type that parses as a number is shown with group separators
                // and no decimals ("n0").
                double number = 0;
                if (double.TryParse(value.ToString(), out number)){
                    return Convert.ToDecimal(DisplayType.GetNumberFormat(AD_Reference_ID).GetFormatedValue(value.ToString())).ToString("n0");
                }
                else{
                    return value;
                }                
            }
        }

        /**	*
         *	Image shown for a boolean value
         */
        private object AddBoolTypeImages(bool isTrue)
        {
            // The returned ImageInline is built from a pack-relative resource of the FentaDex
            // assembly, chosen by isTrue.
            ImageInline image = new ImageInline();
            Uri imageUri = null;
            if (isTrue)
            {
                // These are component resources of the FentaDex assembly and are loaded through
                // the application's resource stream.
                imageUri = new Uri("/FentaDex;component/Images/Ok16.jpg", UriKind.Relative);
            }
            else
            {
                imageUri = new Uri("/FentaDex;component/Images/Cancel16.jpg", UriKind.Relative);
            }
            // The resource stream is read by Init with a ".jpg" hint so the image decoder knows
            // the format.
            StreamResourceInfo resourceInfo = Application.GetResourceStream(imageUri);
            image.Init(resourceInfo.Stream, ".jpg");
            return image;
        }

        /**	*
     *	On print all record check window parameter 
     *	@param document
         */
        private void AddParameters(RadDocument document)
        {
            Table table = null;
            string tableName = "";
            // Finds the main table of the report format linked to this process instance, meaning
            // report tables with no AD_table_id_1. When several rows come back, the loop keeps the
            // last name.
            string sql = @"SELECT DISTINCT 
                              t.TableName
                              
                            FROM AD_PInstance pi
                            INNER JOIN AD_Process p
                            ON (pi.AD_Process_ID=p.AD_Process_ID)
                            INNER JOIN AD_reportFormat rp
                            ON (p.AD_reportFormat_id=rp.AD_reportFormat_id)
                            Left Outer JOIN AD_ReportTable RPT
                            ON (RPT.AD_ReportFormat_ID=rp.AD_reportFormat_ID)
                            Left Outer JOIN AD_Table t
                            ON (RPT.AD_Table_ID      =t.AD_Table_ID)
                            WHERE rpt.AD_table_id_1 is null" + " AND pi.AD_PInstance_ID='" + _pi.GetAD_PInstance_ID().ToString() + "'";
            IDataReader idr = null;
            try{
                idr = DB.ExecuteReader(sql);
                while (idr.Read())
                {
                    tableName = idr[0].ToString();
                }
                idr.Close();
            }
            catch{
                // A failing query returns without adding anything; the reader is closed in every
                // path.
                if (idr != null){
                    idr.Close();
                }
                return;
            }
            finally{
                if (idr != null)
                    idr.Close();
            }
            MineRo.Classes.Query query = null;
            // A set record ID gives a single equality restriction on "<table>_ID"; otherwise the
            // restrictions saved for the process instance are loaded.
            if (_pi.GetRecord_ID() != 0)
                query = Query.GetEqualQuery(tableName + "_ID", _pi.GetRecord_ID());
            else
                query = Query.Get(ctx, _pi.GetAD_PInstance_ID(), tableName);

            // With no restrictions there is nothing to show, so no table is added.
            if (query.GetRestrictionCount() < 1){
                return;
            }
            TableRow tableRow = null;
            table = new Table();
            // The table goes before the first block of the first section, so the document must
            // have at least one section holding at least one block.
            document.Sections.ElementAt(0).Blocks.AddBefore(document.Sections.ElementAt(0).Blocks.ElementAt(0), table);
            table.HorizontalAlignment = Telerik.Windows.Documents.Layout.RadHorizontalAlignment.Center;

            // For Iraq Date Time Zone Setting
            String culture = ctx.GetContext("#AD_Language");
            culture = culture.Replace("_", "-");
            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
            {
                culture = ctx.GetContext("Report_Lang").Replace("_", "-");
            }
            
            // Restrictions are laid out two per row: an even index starts a row with one cell and
            // an odd index adds the second cell and appends the row. Example: with three
            // restrictions the rows are [0,1] and [2], because the last even index appends its row
            // by itself.
            for (int i = 0; i < query.GetRestrictionCount(); i++)
            {
                if (i % 2 == 0)
                {
                    tableRow = new TableRow();
                    TableCell cell = new TableCell();
                    Paragraph paragraph = new Paragraph();
                    Span span = new Span();
                    span.FontSize = 15.0;
                    span.FontFamily = new System.Windows.Media.FontFamily("Courier New");
                    tableRow.Height = 23;
                    paragraph.TextAlignment = RadTextAlignment.Left;
                    span.ForeColor = Colors.Gray;
                    bool isValueDate = false;
                    // SetParameterValues returns the text for restriction i and reports whether it
                    // is a date. An empty text becomes a single space.
                    string textval = SetParameterValues(query, i, out isValueDate);
                    if (string.IsNullOrEmpty(textval))
                    {
                        span.Text = " ";
                    }
                    else {
                        span.Text = textval;
                    }
                    // Under "ar-IQ", date values are shown right-to-left to match the year-first
                    // date layout.
                    if (isValueDate && culture == "ar-IQ")
                    {
                        span.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                    }
                    paragraph.Inlines.Add(span);
                    cell.Blocks.Add(paragraph);
                    tableRow.Cells.Add(cell);
                    if (i == query.GetRestrictionCount() - 1)
                    {
                        table.Rows.Add(tableRow);
                    }
                }
                else
                {
                    // The odd-index branch builds its cell like the even one, adds it to the row
                    // started by the even index, and appends that row to the table.
                    TableCell cell = new TableCell();
                    Paragraph paragraph = new Paragraph();
                    paragraph.TextAlignment = RadTextAlignment.Left;
                    Span span = new Span();
                    span.FontSize = 15.0;
                    span.FontFamily = new System.Windows.Media.FontFamily("Courier New");
                    bool isValueDate = false;
                    span.ForeColor = Colors.Gray;
                    string textval = SetParameterValues(query, i, out isValueDate);
                    if (string.IsNullOrEmpty(textval))
                    {
                        span.Text = " ";
                    }
                    else {
                        span.Text = textval;
                    }
                    if (isValueDate && culture == "ar-IQ")
                    {
                        span.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                    }
                    paragraph.Inlines.Add(span);
                    cell.Blocks.Add(paragraph);
                    tableRow.Cells.Add(cell);
                    table.Rows.Add(tableRow);
                }
            }
        }
    }
}
