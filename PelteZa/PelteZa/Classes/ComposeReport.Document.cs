using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using MineRo.Logging;
using MineRo.Utility;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.FormatProviders.Pdf;

namespace PelteZa.Classes
{
    public partial class ComposeReport
    {
        /// <summary>
        /// Runs on the STA thread of GetReport. Every failure ends here, logged, and CanProceed is
        /// set on every path so GetReport returns. The editor work sits in ComposeDocument, so that
        /// even a failure to load the editor's types is caught here rather than ending the thread.
        /// </summary>
        private void GetBindings()
        {
            try
            {
                ComposeDocument();
            }
            catch (Exception e)
            {
                log.Log(Level.SEVERE, e.Message + "   Error in composing report");
            }
            finally
            {
                CanProceed = true;
            }
        }

        /// <summary>
        /// Template substitutions first (context values, date and time), then AddGridItems fills the
        /// tables, sets logo and messages and exports the document through SetFinalData (CSV: see
        /// below). An unknown format, or one with no active table, leaves data empty.
        /// </summary>
        private void ComposeDocument()
        {
            if (repVo == null || repVo.GetRepTables().Count == 0)
            {
                return;
            }
            string html = repVo.HTML;
            SetFunctionVariables(html);
            CheckParaVisibility();
            if (hasTotalPages)
            {
                // The first use of PagesNumberField registers its field type, before the template
                // is read; the count of an earlier report is cleared.
                PagesNumberField.TotalPages = 0;
            }
            if (hasContextFunction)
            {
                html = SetValuesFromContext(html);
            }

            RadRichTextBox rchTextBox = new RadRichTextBox();
            if (hasDateTimeFunction)
            {
                // The dates go into the template, which AddGridItems reads into the editor again.
                XamlFormatProvider fmtProvider = new XamlFormatProvider();
                rchTextBox.Document = fmtProvider.Import(html);
                SetDateTimes(rchTextBox, ref html);
                html = fmtProvider.Export(rchTextBox.Document);
            }

            // The main table is the one without a parent; the engine selects its organization's
            // logo as column Logo (not in grid format).
            string parentTable = null;
            foreach (DataRow dr in relation.Tables[0].Rows)
            {
                if (Util.GetValueOfString(dr["PTableName"]).Length == 0)
                {
                    parentTable = Util.GetValueOfString(dr["TableName"]);
                }
            }
            object logo = null;
            if (parentTable != null && dsResult.Tables.Contains(parentTable) && dsResult.Tables[parentTable].Columns.Contains("Logo")
                && dsResult.Tables[parentTable].Rows.Count > 0)
            {
                logo = dsResult.Tables[parentTable].Rows[0]["Logo"];
            }
            AddGridItems(parentTable, repVo.GetRepTables(), html, rchTextBox, logo);

            // CSV is written by ChildTableSettings to FILE_PATH (data.FilePath); callers that take the
            // report as bytes read data.Stream.
            if (IsCsv && File.Exists(FILE_PATH))
            {
                data.Stream = File.ReadAllBytes(FILE_PATH);
            }
        }

        /// <summary>
        /// The filled document as PDF into data.Stream, after the window parameters (when the format
        /// shows them), the invoice row height and the page total are set. CSV output is written by
        /// ChildTableSettings into data.FilePath; AddGridItems calls this only for other output.
        /// </summary>
        private void SetFinalData(RadRichTextBox rchTextBox)
        {
            if (canShowParameter)
            {
                AddParameters(rchTextBox.Document);
            }
            rchTextBox.Document.EnsureDocumentMeasuredAndArranged();
            SetRowHeights(rchTextBox, trforincrease?.Parent as Table);
            if (hasTotalPages)
            {
                rchTextBox.Document.EnsureDocumentMeasuredAndArranged();
                PagesNumberField.TotalPages = rchTextBox.Document.DocumentLayoutBox.ChildLayoutBoxes.Count;
                rchTextBox.UpdateEditorLayout();
            }
            PdfFormatProvider pdfFormatProvider = new PdfFormatProvider();
            data.Stream = pdfFormatProvider.Export(rchTextBox.Document);
        }

        /// <summary>
        /// Puts the organization logo (image bytes) where the ORGLOGO marker stands in document and
        /// removes the marker from it and from html. Without a logo only the marker goes. The logo
        /// comes from the caller, so index and table are not needed.
        /// </summary>
        private void SetOrgLogo(RadDocument document, object logo, ref string html, int index, string table)
        {
            byte[] image = logo as byte[];
            foreach (Span span in document.EnumerateChildrenOfType<Span>().ToList())
            {
                if (!span.Text.Contains("ORGLOGO"))
                {
                    continue;
                }
                span.Text = span.Text.Replace("ORGLOGO", "");
                if (span.Text.Length == 0)
                {
                    span.Text = " ";
                }
                if (image != null && image.Length > 1)
                {
                    ImageInline imageInline = new ImageInline();
                    imageInline.Init(new MemoryStream(image), (image[0] == 0xFF && image[1] == 0xD8) ? ".jpg" : ".png");
                    (span.Parent as Paragraph).Inlines.AddBefore(span, imageInline);
                }
            }
            html = html.Replace("ORGLOGO", "");
        }

        /// <summary>
        /// For a right-to-left culture the date text is embedded right to left (Unicode RLE ... PDF),
        /// so its parts read in that order; otherwise it is returned as it is.
        /// </summary>
        private string SetDateFlowDirection(string text, string culture)
        {
            if (CultureInfo.GetCultureInfo(culture).TextInfo.IsRightToLeft)
            {
                return "\u202B" + text + "\u202C";
            }
            return text;
        }

        /// <summary>
        /// Grand-total rows after all data rows, one per requested type in the order of the group
        /// rows. Cells follow template row 0 (fonts) and textAlignment; a cell gets the total of its
        /// item when the item asks for that type. The type's symbol stands in the cell of the
        /// outermost group column, or in the first cell.
        /// </summary>
        private void AddCalculationResult(Table table, ReportTableVO CurTable, ReportItemCalculations calculations,
            List<RadTextAlignment> textAlignment, DataSet groupColumns)
        {
            List<ReportItemVO> items = CurTable.GetRepItems();
            TableRow templateRow = table.Rows.ElementAt(0);
            int noOfCells = templateRow.Cells.Count;
            string groupColumn = groupColumns.Tables[0].Rows.Count > 0 ? Util.GetValueOfString(groupColumns.Tables[0].Rows[0][0]) : null;

            // Key of each cell as ChildTableSettings gives it to the calculations ("●Table.Column●")
            // and its item's flags (in the order of the types below), from the text between the
            // first two markers.
            List<string> keys = new List<string>();
            List<string[]> cellFlags = new List<string[]>();
            int labelCell = 0;
            for (int i = 0; i < noOfCells; i++)
            {
                string text = string.Concat(templateRow.Cells.ElementAt(i).EnumerateChildrenOfType<Span>().Select(s => s.Text.Trim()));
                string key = "";
                string[] flags = null;
                if (text.Count(c => c == '●') >= 2)
                {
                    text = text.Substring(text.IndexOf('●') + 1);
                    text = text.Substring(0, text.IndexOf('●'));
                    key = "●" + text + "●";
                    string name = text.Substring(text.IndexOf('.') + 1).Trim();
                    ReportItemVO item = items.Where(el => el.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (item != null)
                    {
                        flags = new string[] { item.IsSummarized, item.IsCounted, item.IsAveraged, item.IsMinCalc,
                            item.IsMaxCalc, item.IsVariance, item.IsDeviationCalc };
                    }
                    if (groupColumn != null && name.Equals(groupColumn.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        labelCell = i;
                    }
                }
                keys.Add(key);
                cellFlags.Add(flags);
            }

            char[] order = { PrintDataFunction.F_SUM, PrintDataFunction.F_COUNT, PrintDataFunction.F_MEAN, PrintDataFunction.F_MIN,
                PrintDataFunction.F_MAX, PrintDataFunction.F_VARIANCE, PrintDataFunction.F_DEVIATION };
            string[] symbols = { "Σ", "№", "μ", "↓", "↑", "σ²", "σ" };
            for (int t = 0; t < order.Length; t++)
            {
                char type = order[t];
                if (!calculations.HasType(type))
                {
                    continue;
                }
                TableRow row = new TableRow();
                row.Height = 23;
                for (int i = 0; i < noOfCells; i++)
                {
                    Paragraph para = new Paragraph();
                    if (i < textAlignment.Count)
                    {
                        para.TextAlignment = textAlignment[i];
                    }
                    TableCell cell = new TableCell();
                    row.Cells.Add(cell);
                    cell.Blocks.Add(para);

                    string text = null;
                    if (cellFlags[i] != null && cellFlags[i][t].Equals("Y"))
                    {
                        text = calculations.GetValue(keys[i], type);
                    }
                    if (i == labelCell)
                    {
                        text = (text == null ? "" : text + " ") + symbols[t];
                    }
                    if (text == null)
                    {
                        continue;
                    }
                    Span dest = new Span();
                    dest.Text = text;
                    dest.FontWeight = FontWeights.Bold;
                    Span templateSpan = templateRow.Cells.ElementAt(i).EnumerateChildrenOfType<Span>().FirstOrDefault();
                    if (templateSpan != null)
                    {
                        dest.FontSize = templateSpan.FontSize;
                        dest.FontFamily = templateSpan.FontFamily;
                        dest.FontStyle = templateSpan.FontStyle;
                    }
                    para.Inlines.Add(dest);
                }
                table.Rows.Add(row);
            }
        }
    }
}
