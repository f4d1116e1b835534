/*
 * Fills the tables of a rich-text report template with data and then exports the document.
 * AddGridItems imports the XAML template into the RadRichTextBox. For each result table it builds
 * lookups and either clears the template's placeholder columns through ChildHasNoData or fills
 * rows through ChildTableSettings, then places logos and message entries. AddValuestoTable,
 * AddHeaders and InsertHeaderInCell append data and header rows to a table, and numbers are
 * formatted through SetIntDigit. The two calculation helpers turn a report item's Y flags into
 * calls on a calculation object, while the class fields ctx, dsResult, serno, native, data and
 * CanProceed carry state between these methods.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Media;

using System.Text;


using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Layout;

using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.FormatProviders.Pdf;

using IxveMex.DataContracts;
using System.Threading;
using System.Globalization;
using System.Windows;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MineRo.Logging;
using MineRo.Utility;
using MineRo.Print;
using MineRo.Model;
/// <summary>
/// serverside class for generating report
/// </summary>
/// 
/// 

namespace PelteZa.Classes
{
    public partial class ComposeReport
    {
        #region Child Table helping methods

        /// <summary>
        /// if the datatable has no data, then we 
        /// replace all cols in this table with the empty strings.
        /// </summary>
        /// <param name="rchTextBox"></param>
        /// <param name="CurTable"></param>
        /// <param name="spans"></param>
        /// <param name="strColName"></param>
        /// <param name="itemsVo"></param>
        private void ChildHasNoData(RadRichTextBox rchTextBox, ReportTableVO CurTable
            , List<Span> spans, ref string strColName, List<ReportItemVO> itemsVo)
        {
            // strColName is copied so placeholders can be cut from this working copy, while the
            // caller's string, passed by ref, is trimmed separately and only by the scripts of
            // columns handled in a matching table.
            StringBuilder sbCol = new StringBuilder(strColName);
            // Each pass handles the first ● placeholder still in sbCol; the loop ends when none
            // remain or when a matching table row has been blanked. A placeholder of this table
            // that no span holds whole is taken out of sbCol, like one of another table.
            while (sbCol.ToString().Contains("●"))
            {
                // sbCol1 is the text from the first ● onward with that ● dropped, so it begins at
                // the placeholder's column name.
                StringBuilder sbCol1 = new StringBuilder(sbCol.ToString().
                    Substring(sbCol.ToString().IndexOf("●")));
                sbCol1 = sbCol1.Remove(0, 1);

                string strScript = "";
                // strScript is the text ValueToBeReplaced derives for this placeholder; it is what
                // later gets cut from sbCol and from strColName.
                strScript = ValueToBeReplaced(sbCol1.ToString());

                // Only the result of GetFullColumnName decides whether this placeholder belongs to
                // CurTable, through the ●TableName. prefix tested next.
                StringBuilder sbColTemp = new StringBuilder(GetFullColumnName(sbCol1.ToString(), rchTextBox, sbCol.ToString()));

                sbCol1.Clear();
                sbCol1.Append(sbColTemp);

                if (sbCol1.ToString().Contains("●" + CurTable.TableName + "."))
                {
                    // column name with ● and ").
                    sbCol1.Clear();
                    sbCol1.Append(sbCol.ToString().
                        Substring(sbCol.ToString().IndexOf("●")));

                    // column name without ● and ").
                    sbCol1 = sbCol1.Remove(0, 1);

                    // The search token is rebuilt from the raw template text: cut at the first
                    // "/>", keep up to and including the closing ●, then turn quotes and
                    // backslashes into spaces. For text ●Orders.Qty●" /> this yields ●Orders.Qty●.
                    // If no closing ● comes before "/>", IndexOf returns -1, the kept part is
                    // empty and the token is just ●.
                    sbColTemp.Clear();
                    sbColTemp.Append(sbCol1.ToString().
                        Substring(0, sbCol1.ToString().IndexOf("/>")));

                    sbCol1.Clear();
                    sbCol1.Append(sbColTemp.ToString().
                        Substring(0, sbColTemp.ToString().IndexOf("●") + 1));

                    sbColTemp.Clear();
                    // remove quotes and slashes
                    sbColTemp.Append("●" + sbCol1.ToString().
                        Replace('"', ' ').Replace("\\", " ").Trim());

                    // The first span whose trimmed text contains the token identifies the template
                    // table; that span must sit in a paragraph directly inside a table cell,
                    // otherwise the cast chain yields null and a NullReferenceException leaves
                    // this method.
                    for (int i = 0; i < spans.Count; i++)
                    {
                        if (spans[i].Text.Trim().Contains(sbColTemp.ToString().Trim()))
                        {
                            TableRow currentRow = ((spans[i].Parent as Paragraph).Parent as TableCell).Parent as TableRow;
                            Table oldtable = currentRow.Parent as Table;
                            Table newtable = (oldtable.CreateDeepCopy() as Table);

                            int currentRowIndex = currentRow.GridRowIndex;
                            int t = currentRow.Cells.Count;
                            // Every cell position of the matching row is visited, but the text
                            // read and rewritten is that of the same position in the table's first
                            // row, Rows.ElementAt(0).
                            for (int j = 0; j < t; j++)
                            {
                                try
                                {
                                    // first cell
                                    StringBuilder sbRplsstr = new StringBuilder();
                                    try
                                    {
                                        // All spans of that first-row cell are concatenated and
                                        // each is set to a space, so the cell's placeholder text
                                        // is wiped before the first span receives the label.
                                        List<Span> headerSpans = ((oldtable.Rows.ElementAt(0)).Cells.
                                                   ElementAt(j)).EnumerateChildrenOfType<Span>().ToList();
                                        for (int SCount = 0; SCount < headerSpans.Count; SCount++)
                                        {
                                            sbRplsstr.Append(headerSpans[SCount].Text.Trim());
                                            headerSpans[SCount].Text = " ";
                                        }

                                        if (sbRplsstr.ToString().Contains("●"))
                                        {
                                            // The concatenated text is reduced to the part between
                                            // its first two ● and wrapped again, so x●Orders.Qty●y
                                            // becomes ●Orders.Qty●; without a second ●, IndexOf
                                            // gives -1, Remove throws and the catch below only
                                            // trims strColName.
                                            sbRplsstr.Remove(0, sbRplsstr.ToString().IndexOf("●") + 1);
                                            sbRplsstr.Remove(sbRplsstr.ToString().IndexOf("●"), sbRplsstr.Length - sbRplsstr.ToString().IndexOf("●"));
                                            sbRplsstr = new StringBuilder("●" + sbRplsstr.ToString() + "●");
                                            strScript = ValueToBeReplaced(sbRplsstr.ToString());

                                            string col1 = sbRplsstr.ToString().Replace("●", "");
                                            // col1 is the part after the first dot, Orders.Qty
                                            // giving Qty, and is matched to a report item name
                                            // ignoring case, with col1 trimmed first.
                                            col1 = col1.Substring(col1.IndexOf(".") + 1);

                                            ReportItemVO vo = itemsVo.Where(el => el.Name.
                                            Equals(col1.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                                            // Label choice: no matching item gives a blank. When
                                            // Report_Lang has a value, or the language is not the
                                            // base one, PrintNameTrl is used if it is not empty,
                                            // otherwise PrintText. The base language always uses
                                            // PrintText.
                                            string printTextHeader = string.Empty;
                                            if (vo == null)
                                            {
                                                printTextHeader = " ";
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                                                {
                                                    if (!string.IsNullOrEmpty(vo.PrintNameTrl))
                                                    {
                                                        printTextHeader = vo.PrintNameTrl;
                                                    }
                                                    else
                                                    {
                                                        printTextHeader = vo.PrintText;
                                                    }
                                                }
                                                else if (MineRo.Utility.Env.IsBaseLanguage(ctx, "AD_ReportItem"))
                                                {
                                                    printTextHeader = vo.PrintText;
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrEmpty(vo.PrintNameTrl))
                                                    {
                                                        printTextHeader = vo.PrintNameTrl;
                                                    }
                                                    else
                                                    {
                                                        printTextHeader = vo.PrintText;
                                                    }
                                                }
                                            }
                                            // headerSpans cannot be empty here, because the ● that
                                            // led to this branch was read from its spans.
                                            headerSpans[0].Text = printTextHeader;
                                        }
                                        else
                                        {
                                            // A first-row cell without a placeholder but
                                            // containing SRNO gets the localized SRNO message,
                                            // taken in the Report_Lang language when that context
                                            // value is set.
                                            if (sbRplsstr.ToString().Contains("SRNO"))
                                            {
                                                if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                                                {
                                                    headerSpans[0].Text = Msg.GetMsg(ctx.GetContext("Report_Lang"), "SRNO");
                                                }
                                                else
                                                {
                                                    headerSpans[0].Text = Msg.GetMsg(ctx, "SRNO");
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // A failure while relabelling one cell, such as the first
                                        // row having no cell at index j, only removes strScript
                                        // from strColName, and the loop goes on with the next
                                        // cell.
                                        if (!string.IsNullOrEmpty(strScript))
                                        {
                                            strColName = strColName.Replace(strScript, "");
                                        }
                                    }
                                }
                                // for header label
                                catch
                                {
                                    if (!string.IsNullOrEmpty(strScript))
                                    {
                                        strColName = strColName.Replace(strScript, "");
                                    }
                                }
                                // After each cell, the most recently computed strScript is cut
                                // from the caller's string.
                                if (!string.IsNullOrEmpty(strScript))
                                {
                                    strColName = strColName.Replace(strScript, "");
                                }
                            }

                            sbCol.Clear();
                            break;
                        }
                    }
                    sbCol = sbCol.Replace(strScript, "");
                }
                else
                {
                    if (!string.IsNullOrEmpty(strScript))
                    {
                        sbCol = sbCol.Replace(strScript, "");
                    }
                }
            }
        }

        #endregion Child Table helping methods


        #region Add data to table for child reports
        /// <summary>
        /// adds values to table for child table report
        /// </summary> 
        private void AddValuestoTable(RadRichTextBox rchtextBox, List<Object> cellValues, Table table, List<Object> cellFonts,
            List<FontFamily> cellFontFamily, List<System.Windows.FontStyle> cellFontStyle,
            List<System.Windows.FontWeight> cellFontWeight, List<int> HeaderColumnIndex, List<int> movetoNextColumnIndex,
            List<RadTextAlignment> textAlignMent, bool lastRow, ReportTableVO curTable)
        {

            // The scan below fills onlySerialNo, tagSerialNo and counter; a row holding nothing
            // but a serial number, or nothing at all, adds no row to the table.
            bool onlySerialNo = true;
            bool tagSerialNo = false;
            int counter = 0;
            // Scan the row before building anything: onlySerialNo stays true only if every non-blank cell
            // is a ~SRNO~ marker, counter counts cells that are empty or a single space.
            for (int i = 0; i < cellValues.Count; i++)
            {
                if (cellValues[i].ToString().Length > 0 && !cellValues[i].ToString().Equals(" "))
                {
                    if (cellValues[i].ToString().Contains("~SRNO~"))
                    {
                        tagSerialNo = true;
                        // The serial cell's text minus the ~SRNO~ marker is parsed to an int, so
                        // "~SRNO~ 7" gives 7. It is written back into cellValues in place, as
                        // native-script numerals when the native field is set.
                        int srno = MineRo.Utility.Util.GetValueOfInt(cellValues[i].ToString().Replace("~SRNO~", "").Trim());
                        // check native language
                        if (native)
                        {
                            cellValues[i] = NativeDigitConverter.ConvertToNativeNumerals(srno, ctx);
                        }
                        else
                        {
                            cellValues[i] = srno;
                        }
                    }
                    else
                    {
                        onlySerialNo = false;
                    }
                }
                else
                {
                    counter++;
                }
            }
            if (onlySerialNo)
            {
                if (tagSerialNo)
                {
                    // A serial-only row is dropped and the class field serno is stepped back by
                    // one.
                    serno--;
                }
            }
            else
            {
                if (counter == cellValues.Count)
                {
                    return;
                }

                // When header columns exist, a header row built by AddHeaders from the same
                // cellValues is added before every data row.
                if (HeaderColumnIndex.Count > 0)
                {
                    AddHeaders(cellValues, table, cellFonts, cellFontFamily, cellFontStyle,
                         HeaderColumnIndex, movetoNextColumnIndex, textAlignMent);
                }

                Telerik.Windows.Documents.Model.TableRow newRow = new Telerik.Windows.Documents.Model.TableRow();

                // A fixed height of 23 and paragraph spacing of 3 apply to every data row;
                // AddHeaders uses the same height.
                newRow.Height = 23;

                // textAlignMent, cellFonts, cellFontFamily, cellFontStyle and cellFontWeight are
                // indexed by j, so each must have at least as many entries as cellValues.
                for (int j = 0; j < cellValues.Count; j++)
                {
                    Telerik.Windows.Documents.Model.Paragraph newParagraph = new Telerik.Windows.Documents.Model.Paragraph();

                    newParagraph.SpacingBefore = 3;

                    Telerik.Windows.Documents.Model.TableCell newCell = new Telerik.Windows.Documents.Model.TableCell();
                    newRow.Cells.Add(newCell);
                    newCell.Blocks.Add(newParagraph);

                    if (!(cellValues[j].GetType() == typeof(Telerik.Windows.Documents.Model.ImageInline)))
                    {
                        // A column directly after one in movetoNextColumnIndex is right-aligned,
                        // the cell where AddHeaders places the header of that previous column.
                        if (movetoNextColumnIndex.Contains(j - 1))
                        {
                            newParagraph.TextAlignment = RadTextAlignment.Right;
                        }
                        else
                        {
                            newParagraph.TextAlignment = textAlignMent[j];
                        }
                        Telerik.Windows.Documents.Model.Span newSpan = new Telerik.Windows.Documents.Model.Span();
                        newSpan.FontSize = Convert.ToDouble(cellFonts[j]);
                        newSpan.FontFamily = cellFontFamily[j];
                        newSpan.FontStyle = cellFontStyle[j];
                        newSpan.FontWeight = cellFontWeight[j];
                        // Header columns get a blank here because their value goes into the header
                        // row; empty values also become a single space.
                        if (!HeaderColumnIndex.Contains(j))
                        {
                            if (string.IsNullOrEmpty(cellValues[j].ToString()))
                            {
                                newSpan.Text = " ";
                            }
                            else
                            {
                                newSpan.Text = cellValues[j].ToString();
                            }
                        }
                        else
                        {
                            newSpan.Text = " ";
                        }
                        newParagraph.Inlines.Add(newSpan);
                    }
                    else
                    {
                        // An image value is inserted itself rather than a copy, resized to 10 by
                        // 10 and centred, and the font and alignment lists are not read for it.
                        newCell.VerticalAlignment = RadVerticalAlignment.Center;
                        newParagraph.TextAlignment = RadTextAlignment.Center;
                        (cellValues[j] as ImageInline).Height = 10;
                        (cellValues[j] as ImageInline).Width = 10;
                        newParagraph.Inlines.Add(cellValues[j] as ImageInline);
                    }
                }
                table.Rows.Add(newRow);

                // In invoice-format tables, the row flagged as last is passed to SetInvoiceLastRow
                // after it has been added.
                if (lastRow && curTable.InvoiceFormat)
                {
                    SetInvoiceLastRow(table);
                }
            }
        }

        /// <summary>
        /// Checks data
        /// </summary>
        /// <param name="Value"></param>
        /// <returns>true:if corrrectly formatted</returns>
        private bool ChecKData(object Value)
        {
            decimal d;
            // Parsing follows the current culture's number rules, so "1,234.5" passes under en-US;
            // a null Value throws instead of returning false.
            return Decimal.TryParse(Value.ToString(), out d);
        }

        #region Add header to tables for child report
        /// <summary>
        ///  Add headers in child reports
        /// </summary>

        private void AddHeaders(List<Object> cellValues, Table table, List<Object> cellFonts,
            List<FontFamily> cellFontFamily, List<System.Windows.FontStyle> cellFontStyle,
            List<int> HeaderColumnIndex, List<int> movetoNextColumnIndex, List<RadTextAlignment> textAlignMent)
        {
            // Builds one bold header row with a cell per value. Header text comes only through
            // InsertHeaderInCell, which itself blanks positions that are not in HeaderColumnIndex.
            Telerik.Windows.Documents.Model.TableRow newRow = new Telerik.Windows.Documents.Model.TableRow();
            newRow.Height = 23;
            for (int i = 0; i < cellValues.Count; i++)
            {
                Telerik.Windows.Documents.Model.Paragraph newParagraph = new Telerik.Windows.Documents.Model.Paragraph();

                Telerik.Windows.Documents.Model.Span newSpan = new Telerik.Windows.Documents.Model.Span();
                Telerik.Windows.Documents.Model.TableCell newCell = new Telerik.Windows.Documents.Model.TableCell();
                newRow.Cells.Add(newCell);
                newCell.Blocks.Add(newParagraph);

                newParagraph.TextAlignment = textAlignMent[i];
                newSpan.FontSize = Convert.ToDouble(cellFonts[i]);
                newSpan.FontFamily = cellFontFamily[i];
                newSpan.FontStyle = cellFontStyle[i];
                newSpan.FontWeight = System.Windows.FontWeights.Bold;
                // && binds before ||, so this branch runs when the previous column is a header
                // column or i is the last column. With five columns, HeaderColumnIndex {2} and
                // movetoNextColumnIndex {2}, cell 2 is blank and cell 3 shows column 2's value,
                // which shifts that header one cell right.
                if (HeaderColumnIndex.Contains(i - 1) && i > 0 || i == cellValues.Count - 1)
                {
                    if (i == cellValues.Count - 1)
                    {
                        if (movetoNextColumnIndex.Contains(i - 1))
                        {
                            InsertHeaderInCell(i - 1, cellValues, newSpan, HeaderColumnIndex);
                        }
                        else
                        {
                            InsertHeaderInCell(i, cellValues, newSpan, HeaderColumnIndex);
                        }

                    }
                    else if (movetoNextColumnIndex.Contains(i - 1))
                    {
                        InsertHeaderInCell(i - 1, cellValues, newSpan, HeaderColumnIndex);
                    }
                    else if (movetoNextColumnIndex.Contains(i))
                    {
                        newSpan.Text = " ";
                    }
                    else
                    {
                        InsertHeaderInCell(i, cellValues, newSpan, HeaderColumnIndex);
                    }
                }
                else if (HeaderColumnIndex.Contains(i))
                {
                    if (movetoNextColumnIndex.Contains(i))
                    {
                        newSpan.Text = " ";
                    }
                    else
                    {
                        InsertHeaderInCell(i, cellValues, newSpan, HeaderColumnIndex);
                    }
                }
                else if (i == 0)
                {
                    // Column 0 reaches this branch only when it is not a header column, so its
                    // cell is blank.
                    if (HeaderColumnIndex.Contains(i))
                    {
                        if (movetoNextColumnIndex.Contains(i))
                        {
                            newSpan.Text = " ";
                        }
                        else
                        {
                            newSpan.Text = cellValues[i].ToString();
                        }
                    }
                    else
                    {
                        newSpan.Text = " ";
                    }
                }
                else
                {
                    newSpan.Text = " ";
                }

                newParagraph.Inlines.Add(newSpan);
            }
            table.Rows.Add(newRow);
        }

        /// <summary>
        /// Inserts header in cell
        /// </summary>
        /// <param name="i"></param>
        /// <param name="cellValues"></param>
        /// <param name="newSpan"></param>
        /// <param name="HeaderColumnIndex"></param>
        private void InsertHeaderInCell(int i, List<Object> cellValues, Telerik.Windows.Documents.Model.Span newSpan,
            List<int> HeaderColumnIndex)
        {
            // Shows cellValues[i] only when i is a header column and the value is not empty.
            // Numeric text is regrouped through GetFormatedValue, and other text is copied as is.
            if (!string.IsNullOrEmpty(cellValues[i].ToString()) && HeaderColumnIndex.Contains(i))
            {

                if (ChecKData(cellValues[i]))
                {
                    newSpan.Text = GetFormatedValue(cellValues[i]).ToString();
                }
                else
                {
                    newSpan.Text = cellValues[i].ToString();
                }
            }
            else
            {
                newSpan.Text = " ";
            }
        }
        #endregion Add header to tables for child report

        public object GetFormatedValue(object val)
        {
            // Delegates to SetIntDigit; the result is a formatted string returned as object.
            return SetIntDigit(val);
        }

        #region Add files instead of currency and number

        public object SetIntDigit(object val)
        {
            // lang is the session language with underscores turned into hyphens, so it_IT becomes
            // it-IT, and Report_Lang overrides it when set. It only picks one of the two
            // formatting paths below, while separators and digits follow
            // CultureInfo.CurrentCulture.
            string lang = ctx.GetContext("#AD_Language");
            lang = lang.Replace('_', '-');

            if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
            {
                lang = ctx.GetContext("Report_Lang").Replace('_', '-');
            }

            string temp = val.ToString();

            // The decimal point is the current culture's decimal separator.
            string point = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            int index = temp.IndexOf(point, StringComparison.Ordinal);

            // With a decimal separator present and a language other than it-IT or es-UY, only the
            // integer part is regrouped and the original fraction is kept unrounded. Under en-US,
            // 1234567.5 gives 1,234,567.00 for the integer part, which is cut to 1,234,567 and
            // then becomes 1,234,567.5.
            if (index != -1 && lang!="it-IT" && lang != "es-UY")
            {
                // removed decimals
                string firstPart = temp.Substring(0, index);

                firstPart = Convert.ToDouble(firstPart).ToString("N", CultureInfo.CurrentCulture);
                // Any decimal part that "N" formatting added to the integer part is cut off at
                // the decimal point, so the original fraction is not doubled.
                if (firstPart.Contains(point))
                {
                    firstPart = firstPart.Substring(0, firstPart.IndexOf(point, StringComparison.Ordinal));
                }

                // check if value is -ive
                bool isNegative = Convert.ToDecimal(temp) < 0;
                // The sign is read from the original text because an integer part of -0, as in
                // -0.5, can lose its minus when formatted. If the rebuilt text no longer parses as
                // negative, a minus is put in front.
                temp = firstPart +
                    temp.Substring(index, temp.Length - index);

                if (isNegative)
                {
                    if (Convert.ToDecimal(temp) >= 0)
                    {
                        temp = "-" + temp;
                    }
                }
                return temp;
            }

            else
            {
                // log the loaded culture info
                val = Convert.ToDouble(val).ToString("N", CultureInfo.CurrentCulture);
                // Without a separator, or for it-IT and es-UY, the whole value is formatted with
                // N, which adds the culture's default decimals, so 1234 becomes 1,234.00 under
                // en-US. Each such call writes the result and the thread's culture name through
                // log.SaveError.
                log.SaveError("" + val + "----" + Thread.CurrentThread.CurrentCulture.Name, "");
                return val;
            }
        }



        #endregion


        #endregion Add data to table for child reports


        #region Parent Report Creation


        #region Parent Helping Functions
        /// <summary>
        /// Adding values for group by calculations
        /// </summary>
        private void AddValuesForGroupCalculation(ReportItemVO vo, string columnName,
            object colVal, GroupItemsCalculations calculations
            , List<string> allGroupColumns)
        {
            // Each flag is compared to "Y" exactly, so the flags must be non-null. The last
            // argument is false for functions the item requests and true for those added only
            // alongside variance or deviation.
            if (vo.IsSummarized.Equals("Y"))
            {
                calculations.Calculate(columnName, PrintDataFunction.F_SUM, colVal, allGroupColumns, false);
            }

            if (vo.IsCounted.Equals("Y"))
            {
                calculations.Calculate(columnName, PrintDataFunction.F_COUNT, colVal, allGroupColumns, false);
            }

            if (vo.IsVariance.Equals("Y"))
            {
                // Variance is preceded by a sum and a count, each added with true only when the
                // item does not already request it, so neither is registered twice for the column.
                if (!vo.IsSummarized.Equals("Y"))
                {
                    calculations.Calculate(columnName, PrintDataFunction.F_SUM, colVal, allGroupColumns, true);
                }

                if (!vo.IsCounted.Equals("Y"))
                {
                    calculations.Calculate(columnName, PrintDataFunction.F_COUNT, colVal, allGroupColumns, true);
                }
                calculations.Calculate(columnName, PrintDataFunction.F_VARIANCE, colVal, allGroupColumns, false);
            }

            if (vo.IsDeviationCalc.Equals("Y"))
            {
                // When variance is already requested, its sum and count exist and only the
                // deviation is added. Otherwise deviation brings in sum, count and variance as
                // extra functions.
                if (vo.IsVariance.Equals("Y"))
                {
                    calculations.Calculate(columnName, PrintDataFunction.F_DEVIATION, colVal, allGroupColumns, false);
                }
                else
                {
                    if (!vo.IsSummarized.Equals("Y"))
                    {
                        calculations.Calculate(columnName, PrintDataFunction.F_SUM, colVal, allGroupColumns, true);
                    }

                    if (!vo.IsCounted.Equals("Y"))
                    {
                        calculations.Calculate(columnName, PrintDataFunction.F_COUNT, colVal, allGroupColumns, true);
                    }

                    if (!vo.IsVariance.Equals("Y"))
                    {
                        calculations.Calculate(columnName, PrintDataFunction.F_VARIANCE, colVal, allGroupColumns, true);
                    }
                    calculations.Calculate(columnName, PrintDataFunction.F_DEVIATION, colVal, allGroupColumns, false);
                }
            }

            // Mean, max and min do not depend on the other functions and are added only when
            // requested.
            if (vo.IsAveraged.Equals("Y"))
            {
                calculations.Calculate(columnName, PrintDataFunction.F_MEAN, colVal, allGroupColumns, false);
            }

            if (vo.IsMaxCalc.Equals("Y"))
            {
                calculations.Calculate(columnName, PrintDataFunction.F_MAX, colVal, allGroupColumns, false);
            }

            if (vo.IsMinCalc.Equals("Y"))
            {
                calculations.Calculate(columnName, PrintDataFunction.F_MIN, colVal, allGroupColumns, false);
            }
        }

        /// <summary>
        /// calculates all values
        /// </summary>
        private void AddValuesForCalculation(ReportItemVO vo, string columnName, object colVal, ReportItemCalculations calculations)
        {
            // Applies the same flag rules as AddValuesForGroupCalculation to a
            // ReportItemCalculations object, which receives the item itself instead of group
            // columns.
            if (vo.IsSummarized.Equals("Y"))
            {
                calculations.Calculate(vo, columnName, PrintDataFunction.F_SUM, colVal, false);
            }

            if (vo.IsCounted.Equals("Y"))
            {
                calculations.Calculate(vo, columnName, PrintDataFunction.F_COUNT, colVal, false);
            }

            if (vo.IsVariance.Equals("Y"))
            {
                if (!vo.IsSummarized.Equals("Y"))
                {
                    calculations.Calculate(vo, columnName, PrintDataFunction.F_SUM, colVal, true);
                }

                if (!vo.IsCounted.Equals("Y"))
                {
                    calculations.Calculate(vo, columnName, PrintDataFunction.F_COUNT, colVal, true);
                }
                calculations.Calculate(vo, columnName, PrintDataFunction.F_VARIANCE, colVal, false);
            }

            if (vo.IsDeviationCalc.Equals("Y"))
            {
                if (vo.IsVariance.Equals("Y"))
                {
                    calculations.Calculate(vo, columnName, PrintDataFunction.F_DEVIATION, colVal, false);
                }
                else
                {
                    if (!vo.IsSummarized.Equals("Y"))
                    {
                        calculations.Calculate(vo, columnName, PrintDataFunction.F_SUM, colVal, true);
                    }

                    if (!vo.IsCounted.Equals("Y"))
                    {
                        calculations.Calculate(vo, columnName, PrintDataFunction.F_COUNT, colVal, true);
                    }

                    if (!vo.IsVariance.Equals("Y"))
                    {
                        calculations.Calculate(vo, columnName, PrintDataFunction.F_VARIANCE, colVal, true);
                    }
                    calculations.Calculate(vo, columnName, PrintDataFunction.F_DEVIATION, colVal, false);
                }
            }

            if (vo.IsAveraged.Equals("Y"))
            {
                calculations.Calculate(vo, columnName, PrintDataFunction.F_MEAN, colVal, false);
            }

            if (vo.IsMaxCalc.Equals("Y"))
            {
                calculations.Calculate(vo, columnName, PrintDataFunction.F_MAX, colVal, false);
            }

            if (vo.IsMinCalc.Equals("Y"))
            {
                calculations.Calculate(vo, columnName, PrintDataFunction.F_MIN, colVal, false);
            }
        }
        #endregion Parent Helping Functions

        /// <summary>
        /// adds grid item to report
        /// </summary>
        private void AddGridItems(string parentTable, List<ReportTableVO> tables, string html,
            RadRichTextBox rchTextBox, object logo)
        {
            try
            {
                // html must be a valid XAML document because it is imported as one; the same
                // provider later exports the filled document.
                XamlFormatProvider fmtProvider = new XamlFormatProvider();
                rchTextBox.Document = fmtProvider.Import(html);

                // if there is no data in dataset, then
                // hide all columns from the report
                if (dsResult.Tables.Count == 0)
                {
                    List<Span> spans = rchTextBox.Document.
                        EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Span>().ToList();

                    // With no result tables only tables[0] is processed, and its scripts are
                    // trimmed from html itself through ref, the string that the logo and message
                    // steps then receive.
                    ReportTableVO CurTable = tables[0];
                    List<ReportItemVO> itemsVo = CurTable.GetRepItems();
                    ChildHasNoData(rchTextBox, CurTable, spans, ref html, itemsVo);
                }
                else
                {
                    // tables[k] is read for every result table index k, so tables needs an entry
                    // per result table. A failure for one table is logged and the loop moves on.
                    for (int k = 0; k < dsResult.Tables.Count; k++)
                    {
                        try
                        {
                            // The helpers trim this per-table copy through ref, so html itself is
                            // not changed by this loop.
                            string xamlchildstringVal1 = html;
                            //Create lookups for all tables and add it to lookup
                            //1 lookup cache = all lookups of 1 report
                            ManageLookups mgLookup = new ManageLookups();

                            // A fresh ManageLookups parses the lookups for table k. The outer key
                            // is a table name, and the row count is the length of the first inner
                            // list.
                            Dictionary<string, Dictionary<string, List<string>>> lookups =
                            mgLookup.Parse(rchTextBox, xamlchildstringVal1, dsResult, relation, tables, k, true);

                            mgLookup = null;

                            ReportTableVO CurTable = tables[k];

                            List<Span> spans = rchTextBox.Document.
                                            EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Span>().ToList();

                            // A table missing from the lookups, or one with no inner keys, throws
                            // here, and the catch below logs it before the next table.
                            Dictionary<string, List<string>> tableLookups = lookups[CurTable.TableName];
                            List<string> keys = tableLookups.Keys.ToList();
                            int rowCount = tableLookups[keys[0]].Count;

                            List<ReportItemVO> itemsVo = CurTable.GetRepItems();

                            if (rowCount == 0)
                            {
                                ChildHasNoData(rchTextBox, CurTable, spans, ref xamlchildstringVal1, itemsVo);
                            }
                            else
                            {
                                ChildTableSettings(rchTextBox, CurTable
                                , tableLookups, spans, rowCount, ref xamlchildstringVal1, itemsVo, true);
                            }
                        }
                        catch (Exception e)
                        {
                            log.Log(Level.SEVERE, e.Message + "   Error in filling table");
                        }
                    }
                }

                // Sections are collected before the logo and message steps, which handle the body
                // first and then only the default header and footer of the first section.
                List<Section> sections = rchTextBox.Document.
                    EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Section>().ToList();
                if (hasOrgLogo)
                {
                    SetOrgLogo(rchTextBox.Document, logo, ref html, 0, parentTable);
                }


                if (hasMsgEntry)
                {
                    SetMsgEntry(rchTextBox.Document, ref html);
                }

                if (sections.Count > 0)
                {
                    // Failures in header or footer handling are swallowed so the export below
                    // still runs.
                    try
                    {


                        if (hasOrgLogo)
                        {
                            //Header
                            SetOrgLogo(sections[0].Headers.Default.Body, logo, ref html, 0, null);
                        }


                        if (hasMsgEntry)
                        {
                            SetMsgEntry(sections[0].Headers.Default.Body, ref html);
                            SetMsgEntry(sections[0].Footers.Default.Body, ref html);
                        }

                    }
                    catch
                    {
                    }
                }


                if (IsCsv)
                {
                    //Because export will happen later for csv
                    //also because text box can't be clear as it will remove data
                    try
                    {
                        rchTextBox.Document.Children.Clear();
                    }
                    catch
                    {

                    }
                    // freeing up memory for csv
                    GC.Collect();
                    rchTextBox.ContextMenu = null;
                    rchTextBox.DataContext = null;
                    rchTextBox = null;
                }
                else
                {
                    // Non-CSV output is the XAML export of the filled document, stored in
                    // data.Data before SetFinalData runs on the same control.
                    data.Data = fmtProvider.Export(rchTextBox.Document);
                    SetFinalData(rchTextBox);
                }

                CanProceed = true;
            }
            catch (Exception e)
            {
                log.Log(Level.SEVERE, e.Message + "   Error in adding grid items");
                // After a failure, the partly filled document is still exported when neither
                // SaveALL nor IsCsv is set; otherwise it is emptied as in the CSV path.
                if (!SaveALL && !IsCsv)
                {
                    XamlFormatProvider fmtProvider = new XamlFormatProvider();
                    data.Data = fmtProvider.Export(rchTextBox.Document);
                    SetFinalData(rchTextBox);
                    CanProceed = true;
                }
                else
                {
                    //Because export will happen later for csv
                    //also because text box can't be clear as it will remove data
                    try
                    {
                        rchTextBox.Document.Children.Clear();
                    }
                    catch
                    {

                    }
                    // freeing up memory for csv
                    GC.Collect();
                    rchTextBox.ContextMenu = null;
                    rchTextBox.DataContext = null;
                    rchTextBox = null;
                }
            }
            finally
            {
                // CanProceed is set true on every path, including after an error.
                CanProceed = true;
            }
        }
        #endregion Parent Report Creation
    }
}
