/*
 * Converts a Telerik rich-text table into CSV text, sizes table rows so that a one-page layout
 * fills its page, formats report values for cells, exports the editor's document to PDF and folds
 * label cells into the cell on their right. GenerateCsv recurses into nested tables and sets the
 * shared hasNestedTables flag as it goes. SetInvoiceLastRow stores the table's last row in
 * trforincrease, and SetRowHeights later stretches that row; if SetInvoiceLastRow has not run
 * first, SetRowHeights returns without changing anything. GeneratePdf writes its result to
 * data.Stream and then removes the table from the editor. InsertBlankValues and InsertListValues
 * each append one entry to the cell value list and hand a value back through a ref argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MineRo.DataBase;
using MineRo.Logging;
using MineRo.Login;
using MineRo.Utility;
using System.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Layout;
using System.Windows.Media;
using System.Text;
using System.Windows;
using MineRo.Model;
using MineRo.Print;
using MineRo.SqlExec;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using MineRo.ProcessEngine;

namespace PelteZa.Classes
{
    public partial class ComposeReport
    {
        /// <summary>
        /// Starts the build with an empty builder and the counter at zero, which makes the overload
        /// map span texts to report item print names; see that overload for when the mapping stops.
        /// </summary>
        public string GenerateCsv(Telerik.Windows.Documents.Model.Table table, int rowNo, List<ReportItemVO> itemsVo)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int coun = 0;
            GenerateCsv(table, sb, rowNo, coun, itemsVo);
            return sb.ToString();
        }

        /// <summary>
        /// Writes each table row as one CSV line: the span texts of a paragraph are joined, a comma
        /// closes each paragraph, and a newline closes each row. coun is passed by value, so its
        /// increment affects only the rest of this call, and nested calls receive the value current
        /// at that point.
        /// </summary>
        public void GenerateCsv(Telerik.Windows.Documents.Model.Table table, StringBuilder str, int rowNo, int coun, List<ReportItemVO> itemsVo)
        {
            foreach (TableRow trc in table.Rows)
            {

                //We Will Get Back The Header Names First As Table Will be The Same//
                if (rowNo > CSV_PAGE_SIZE && trc.GridRowIndex == 0)
                {
                    // Once rowNo exceeds CSV_PAGE_SIZE, the first grid row 0 met while coun is
                    // zero is dropped and coun becomes 1, so no later row in this call is mapped
                    // to print names. While rowNo is at most CSV_PAGE_SIZE, coun stays zero and
                    // every row goes through the name lookup.
                    if (coun == 0)
                    {
                        coun++;
                        continue;
                    }
                }

                foreach (TableCell cell in trc.Cells)
                {
                    foreach (Block blk in cell.Blocks)
                    {
                        var pg = blk as Paragraph;
                        if (pg != null)
                        {
                            List<Span> spans = pg.EnumerateChildrenOfType<Span>().ToList();

                            foreach (Span span in spans)
                            {
                                string txt = span.Text.Trim();
                                // Mapping runs only while coun is zero; text that matches an item
                                // name (ignoring case) is replaced by that item's print text or
                                // its translated name.
                                if (coun == 0) // Header as Columns
                                {
                                    if (txt.Contains("●"))
                                    {
                                        try
                                        {
                                            // Keeps the text after the first dot and drops the
                                            // last character, e.g. "●1.Amount:" has its dot at 2
                                            // and length 10, giving Substring(3, 6) = "Amount". A
                                            // negative length throws, and the catch then leaves
                                            // the text unchanged.
                                            txt = txt.Substring(txt.IndexOf(".") + 1, txt.Length - txt.IndexOf(".") - 2);
                                        }
                                        catch
                                        {

                                        }

                                    }
                                    // FirstOrDefault yields null when no item name matches, and
                                    // the span text is then written as it is.
                                    ReportItemVO value = itemsVo.Where(el => el.Name.Equals(txt.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                                    if (value != null)
                                    {
                                        // A Report_Lang context value lets the translated name win
                                        // whenever it is non-empty. Without that value, the base
                                        // language always takes PrintText, and any other language
                                        // falls back to PrintText only when no translation exists.
                                        if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                                        {
                                            if (!string.IsNullOrEmpty(value.PrintNameTrl))
                                            {
                                                txt = value.PrintNameTrl;
                                            }
                                            else
                                            {
                                                txt = value.PrintText;
                                            }
                                        }
                                        else
                                        {
                                            if (Env.IsBaseLanguage(ctx, "AD_ReportItem"))
                                            {
                                                txt = value.PrintText;
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(value.PrintNameTrl))
                                                {
                                                    txt = value.PrintNameTrl;
                                                }
                                                else
                                                {
                                                    txt = value.PrintText;
                                                }
                                            }

                                        }
                                    }
                                }


                                // An empty value becomes a single space, so a field is still
                                // written between the commas.
                                if (string.IsNullOrEmpty(txt))
                                {
                                    txt = " ";
                                }

                                // Text that contains a comma is wrapped in double quotes so it
                                // stays one CSV field.
                                if (txt.Contains(","))
                                {
                                    str.Append("\"" + txt + "\"");
                                }
                                else
                                {
                                    str.Append(txt);
                                }

                            }
                            // The comma is added once per paragraph, not per span, so several
                            // spans in one paragraph form a single field.
                            str.Append(",");

                        }
                        else
                        {
                            var tbl = blk as Telerik.Windows.Documents.Model.Table;
                            if (tbl != null)
                            {
                                // A nested table starts on a new line, and its rows are written in
                                // the middle of the outer row, before the outer cell's remaining
                                // fields.
                                str.Append(System.Environment.NewLine);
                                hasNestedTables = true;
                                GenerateCsv(tbl, str, rowNo, coun, itemsVo);
                            }
                        }

                    }
                }

                // Ends the row; a row whose cells hold no paragraphs still produces an empty line.
                str.Append(System.Environment.NewLine);

            }

        }

        /// <summary>
        /// Remembers the table's last row in trforincrease so that SetRowHeights can stretch it.
        /// </summary>
        private void SetInvoiceLastRow(Telerik.Windows.Documents.Model.Table table)
        {
            int rowCount = table.EnumerateChildrenOfType<TableRow>().Count();
            // On a table with no rows, ElementAt(-1) throws.
            trforincrease = table.EnumerateChildrenOfType<TableRow>().ElementAt(rowCount - 1);
        }

        private void SetRowHeights(RadRichTextBox rchTextBox, Telerik.Windows.Documents.Model.Table table)
        {
            // Any failure in the measuring or arithmetic is swallowed, and the row keeps its
            // previous height.
            try
            {
                // Counts page layout boxes. The stretch is applied only when everything fits on
                // one page, so every multiplication by noOfPages below is by one.
                int noOfPages = rchTextBox.Document.DocumentLayoutBox.ChildLayoutBoxes.Count;
                if (noOfPages > 1 || trforincrease == null)
                {
                    return;
                }
                double totalTableRowHeight = 0;
                // Line spacing is set to zero before measuring, so the row heights summed below
                // come from the compact layout.
                rchTextBox.Document.LineSpacing = 0;
                rchTextBox.Document.EnsureDocumentMeasuredAndArranged();
                foreach (Telerik.Windows.Documents.Model.Table tbl in rchTextBox.Document.EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Table>())
                {
                    // Only top-level tables are summed, because a nested table's rows already lie
                    // inside the row height of their parent cell.
                    if (typeof(TableCell) != tbl.Parent.GetType())
                    {
                        for (int i = 0; i < tbl.Rows.Count(); i++)
                        {
                            totalTableRowHeight += tbl.Rows.ElementAt(i).Height;
                        }
                    }

                }
                // Header and footer heights come from the first section only; a document without
                // sections throws here, and the catch swallows it.
                float heightOfHeader = rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].GetHeaderHeight(0) * noOfPages;
                float heightOfFooter = rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].GetFooterHeight(0) * noOfPages;
                double pageHeight = rchTextBox.Document.SectionDefaultPageSize.Height * noOfPages;
                //For Header Section Header To Table1 , Table1 To Table2.. Table2 to Table3 , Table3 to Footer , Footer to Page Bottom So
                int remainingGapSum = rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].ActualPageMargin.Vertical * noOfPages;
                remainingGapSum += rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].FooterBottomMargin * noOfPages;
                remainingGapSum += rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].HeaderTopMargin * noOfPages;

                // The remaining height is what the row receives. For example, page 1056 minus
                // (footer 80 + header 100 + rows 500 + default margins 48 + 48 + vertical margin
                // 96 + footer bottom 20 + header top 20 = 912) gives 144.
                trforincrease.Height = pageHeight - (heightOfFooter + heightOfHeader + totalTableRowHeight + rchTextBox.Document.SectionDefaultPageMargin.Bottom * noOfPages + rchTextBox.Document.SectionDefaultPageMargin.Top * noOfPages + remainingGapSum);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Sets tr to the page height minus the first section's header and footer heights and the
        /// row heights of every other top-level table, so tr takes up whatever is left. For
        /// example, page 1100 - (header 90 + footer 60 + other rows 700) = 250. Margins are not
        /// subtracted here, and errors propagate to the caller.
        /// </summary>
        private void SetRowHeight(RadRichTextBox rchTextBox, Telerik.Windows.Documents.Model.Table table, TableRow tr)
        {
            double totalTableRowHeight = 0;
            rchTextBox.Document.EnsureDocumentMeasuredAndArranged();
            foreach (Telerik.Windows.Documents.Model.Table item in rchTextBox.Document.EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Table>())
            {
                // The given table is left out of the sum.
                if (item != table)
                {
                    // Tables whose parent is a cell (nested tables) are skipped so that their rows
                    // are not counted twice.
                    if (item.Parent.GetType() != typeof(TableCell))
                    {
                        foreach (TableRow item1 in item.EnumerateChildrenOfType<TableRow>())
                        {
                            totalTableRowHeight += item1.Height;
                        }
                    }

                }
            }
            tr.Height = rchTextBox.Document.DefaultPageLayoutSettings.Height - (rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].GetHeaderHeight(0)
                + rchTextBox.Document.EnumerateChildrenOfType<Section>().ToList()[0].GetFooterHeight(0) + totalTableRowHeight);
        }

        /// <summary>
        /// Shows a single space in the cell while still returning the raw row value through colVal.
        /// rowNo must be a valid index into rowValues, or the indexer throws.
        /// </summary>
        private void InsertBlankValues(List<Object> cellValues, ref object colVal, int rowNo, List<string> rowValues)
        {
            cellValues.Add(" ");
            colVal = rowValues[rowNo];
        }

        private void InsertListValues(string col1, object value, ReportItemVO vo, MineRo.Login.Language lang, List<Object> cellValues, ref object colVal, int rowNo, List<string> rowValues)
        {
            // Null and empty values skip all formatting and are added as they are.
            if (value != "" && value != null)
            {
                // A column whose name contains AMTINWORDS in any case is spelled out in words. The
                // value first goes through Convert.ToInt32, so it must be convertible to an
                // integer, or the call throws.
                if (col1.ToUpper().Contains("AMTINWORDS"))
                {
                    value = vo.GetValueDisplay(lang, Convert.ToInt32(value));
                    value = GetFormatedValue(value);

                    value = Msg.GetAmtInWords(lang, value.ToString());
                }
                else
                {
                    value = vo.GetValueDisplay(lang, value);
                    // Every non-words value passes through SetCulture; only the reference types
                    // listed next get extra digit formatting.
                    value = SetCulture(vo.AD_Reference_ID, value);
                    if (vo.AD_Reference_ID == MineRo.Classes.FieldType.Amount || vo.AD_Reference_ID == MineRo.Classes.FieldType.DateTime
                        || vo.AD_Reference_ID == MineRo.Classes.FieldType.Date || vo.AD_Reference_ID == MineRo.Classes.FieldType.Time || vo.AD_Reference_ID == MineRo.Classes.FieldType.Number || vo.AD_Reference_ID == MineRo.Classes.FieldType.Quantity)
                    {
                        // With native set, digits are converted to native numerals. Values for
                        // which FieldType.IsDate holds are converted as they are, while Amount,
                        // Number and Quantity values are formatted by GetFormatedValue first.
                        if (native)
                        {
                            if (MineRo.Classes.FieldType.IsDate(vo.AD_Reference_ID) || vo.AD_Reference_ID == MineRo.Classes.FieldType.Integer)
                            {
                                value = NativeDigitConverter.ConvertToNativeNumerals(value, ctx, null);
                            }
                            else
                            {
                                value = NativeDigitConverter.ConvertToNativeNumerals(GetFormatedValue(value), ctx, null);
                            }
                        }
                        else
                        {
                            // Without native digits, only the non-date numeric types go through
                            // GetFormatedValue.
                            if (!MineRo.Classes.FieldType.IsDate(vo.AD_Reference_ID) && vo.AD_Reference_ID != MineRo.Classes.FieldType.Integer)
                            {
                                value = GetFormatedValue(value);
                            }
                        }
                    }
                }
            }
            // The same final value goes both into the cell list and back to the caller through
            // colVal.
            cellValues.Add(value);
            colVal = value;
        }

        private void GeneratePdf(bool isFirstTime, RadRichTextBox rchTextBox, Telerik.Windows.Documents.Model.Table table)
        {
            // On every call after the first, the table's first row is deleted before the export,
            // so that row is left out of the PDF; a table with no rows throws here.
            if (!isFirstTime)
            {
                table.DeleteRow(table.Rows.ElementAt(0));
            }
            // Exports the whole document to PDF into data.Stream, then deletes the table from the
            // editor.
            PdfFormatProvider pdfFormatProvider = new PdfFormatProvider();
            data.Stream = pdfFormatProvider.Export(rchTextBox.Document);
            rchTextBox.DeleteTable(table);
        }

        /// <summary>
        /// Appends the text plus the font size, family, style, weight and alignment copied from
        /// column c of the table's first row. Each call adds one entry to every list, which keeps
        /// the six lists aligned by index.
        /// </summary>
        private void AddCellValues(Telerik.Windows.Documents.Model.Table table, int c, List<Object> cellValues, List<Object> cellFonts,
                    List<FontFamily> cellfontFamily, List<FontStyle> cellfontStyle, List<FontWeight> cellFontWeight,
                    List<Telerik.Windows.Documents.Layout.RadTextAlignment> textalignMent, string Text)
        {
            cellValues.Add(Text);
            // Reads the first span of the first paragraph in that cell; if the cell's first child
            // is not a paragraph or the paragraph's first child is not a span, the cast gives null
            // and the property access throws.
            cellFonts.Add(((table.Rows.ElementAt(0).Cells.ElementAt(c).Children.ElementAt(0) as Paragraph).Children.ElementAt(0) as Span).FontSize);
            cellfontFamily.Add(((table.Rows.ElementAt(0).Cells.ElementAt(c).Children.ElementAt(0) as Paragraph).Children.ElementAt(0) as Span).FontFamily);
            cellfontStyle.Add(((table.Rows.ElementAt(0).Cells.ElementAt(c).Children.ElementAt(0) as Paragraph).Children.ElementAt(0) as Span).FontStyle);
            cellFontWeight.Add(((table.Rows.ElementAt(0).Cells.ElementAt(c).Children.ElementAt(0) as Paragraph).Children.ElementAt(0) as Span).FontWeight);
            textalignMent.Add((table.Rows.ElementAt(0).Cells.ElementAt(c).Children.ElementAt(0) as Paragraph).TextAlignment);
        }

        /// <summary>
        /// Moves the text of each listed label cell into the cell on its right, where it appears
        /// bold ahead of that cell's own text. The label cell is then blanked and its borders
        /// hidden, so the two cells look like one.
        /// </summary>
        private void MergeCells(Telerik.Windows.Documents.Model.Table table, List<int> movetoNextColumnIndex, RadRichTextBox rchTextBox)
        {
            try
            {
                foreach (TableRow item in table.Rows)
                {
                    for (int col = 0; col < item.Cells.Count(); col++)
                    {

                        // movetoNextColumnIndex holds cell positions within the row, not grid
                        // column indexes. The last cell in a row is skipped because it has no
                        // neighbour on its right.
                        if (movetoNextColumnIndex.Contains((col)))
                        {

                            if (col != item.Cells.Count() - 1)
                            {
                                List<Span> lstCurrentSpans = item.Cells.ElementAt(col).EnumerateChildrenOfType<Span>().ToList();
                                if (lstCurrentSpans.Count > 0)
                                {
                                    // Only a first span longer than one character is moved. A cell
                                    // that has already been moved holds " ", so it is never moved
                                    // a second time.
                                    if (lstCurrentSpans[0].Text.Length > 1) //Blank Cell
                                    {
                                        Span currentSpan = new Span();
                                        List<Span> lstNeWSpans = item.Cells.ElementAt(col + 1).EnumerateChildrenOfType<Span>().ToList();
                                        Span newSpan = new Span();
                                        // A missing or empty neighbour gets a single space, with
                                        // default formatting, in place of its text.
                                        if (lstNeWSpans.Count == 0 || lstNeWSpans[0].Text.Length < 1)
                                        {
                                            newSpan.Text = " ";
                                        }
                                        else
                                        {
                                            newSpan.Text = lstNeWSpans[0].Text;
                                            newSpan.FontSize = lstNeWSpans[0].FontSize;
                                            newSpan.FontWeight = lstNeWSpans[0].FontWeight;
                                            newSpan.FontFamily = lstNeWSpans[0].FontFamily;
                                        }

                                        // Two spaces separate the label from the value; e.g. label
                                        // "Total" and neighbour "100" become a bold "Total  "
                                        // followed by "100" in the neighbour cell, and the label
                                        // cell becomes " ".
                                        currentSpan.Text = lstCurrentSpans[0].Text + "  ";
                                        lstCurrentSpans[0].Text = " ";

                                        currentSpan.FontSize = ((item.Cells.ElementAt(col).Children.ElementAt(0) as Paragraph).Children.ElementAt(0) as Span).FontSize;
                                        currentSpan.FontWeight = FontWeights.Bold;
                                        currentSpan.FontFamily = ((item.Cells.ElementAt(col).Children.ElementAt(0) as Paragraph).Children.ElementAt(0) as Span).FontFamily;

                                        if (lstNeWSpans.Count > 0)
                                        {
                                            // The neighbour's old span is cleared and removed, and
                                            // a styled copy of it is added after the label span.
                                            lstNeWSpans[0].Text = " ";
                                            (item.Cells.ElementAt(col + 1).Children.ElementAt(0) as Paragraph).Inlines.Remove(lstNeWSpans[0]);
                                        }
                                        (item.Cells.ElementAt(col + 1).Children.ElementAt(0) as Paragraph).Inlines.Add(currentSpan); //currentSpan
                                        (item.Cells.ElementAt(col + 1).Children.ElementAt(0) as Paragraph).Inlines.Add(newSpan); //newSpan
                                        TableWidthUnit labelColumnWidth = table.GetGridColumnWidth(item.Cells.ElementAt(col).GridColumnIndex);
                                        TableWidthUnit nextColumnWidth = table.GetGridColumnWidth(item.Cells.ElementAt(col + 1).GridColumnIndex);
                                        // Widths change only while the first two grid rows are
                                        // processed; the neighbour column takes the sum of both
                                        // widths, e.g. 20 + 30 = 50 fixed, and the label column
                                        // drops to 0 percent.
                                        if (item.GridRowIndex <= 1) //Header Rows
                                        {
                                            if (labelColumnWidth != null && nextColumnWidth != null)
                                            {
                                                rchTextBox.ChangeTableGridColumnWidth(table, item.Cells.ElementAt(col + 1).GridColumnIndex, new TableWidthUnit(TableWidthUnitType.Fixed, labelColumnWidth.Value + nextColumnWidth.Value));

                                            }
                                            rchTextBox.ChangeTableGridColumnWidth(table, item.Cells.ElementAt(col).GridColumnIndex, new TableWidthUnit(TableWidthUnitType.Percent, 0.00));
                                        }
                                        // New border objects replace the label cell's borders, and
                                        // then all four sides are set to zero width and
                                        // transparent.
                                        TableCellBorders tcb = new TableCellBorders(); //Merge Borders//
                                        item.Cells.ElementAt(col).Borders = tcb;
                                        item.Cells.ElementAt(col).Borders.SetLeft(new Telerik.Windows.Documents.Model.Border(0.00f, item.Cells.ElementAt(col).Borders.Left.Style, Colors.Transparent));
                                        item.Cells.ElementAt(col).Borders.SetRight(new Telerik.Windows.Documents.Model.Border(0.00f, item.Cells.ElementAt(col).Borders.Right.Style, Colors.Transparent));
                                        item.Cells.ElementAt(col).Borders.SetTop(new Telerik.Windows.Documents.Model.Border(0.00f, item.Cells.ElementAt(col).Borders.Top.Style, Colors.Transparent));
                                        item.Cells.ElementAt(col).Borders.SetBottom(new Telerik.Windows.Documents.Model.Border(0.00f, item.Cells.ElementAt(col).Borders.Bottom.Style, Colors.Transparent));

                                        // The neighbour's left border is hidden as well, so no
                                        // line appears at the seam between the cells.
                                        item.Cells.ElementAt(col + 1).Borders.SetLeft(new Telerik.Windows.Documents.Model.Border(0.00f, item.Cells.ElementAt(col + 1).Borders.Left.Style, Colors.Transparent));
                                    }
                                }


                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // The first exception stops merging for all remaining rows and columns; cells
                // changed before the error keep their changes.
                log.Log(Level.SEVERE, ex.Message + "   Error in Merging cells");
            }
        }

        private void ReplaceSerNo(RadRichTextBox rchTextBox, string columnName)
        {

        }
    }
}
