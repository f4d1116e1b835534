/*
 * Fills a child-table template in a rich text document with one output row per record, replacing
 * ●Table.Column● placeholders with values from resValues. The method works through the placeholder
 * text one placeholder at a time. For a placeholder of CurTable, it finds the single-row table
 * that holds it and builds each record's cell values and styles from that template row. It detects
 * group breaks from the DataSets in dctGroup and dctOrder, then passes rows to AddValuestoTable
 * and group subtotals to GroupItemsCalculations. In CSV modes it writes chunks of the document's
 * tables to a file under TempDownload, kept in FILE_PATH, and resets the table. Grand totals,
 * header renaming and cell merging follow the rows, and serial-number cells are handed to
 * ReplaceSerNo at the end.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MineRo.Model;
using MineRo.Logging;
using Telerik.Windows.Controls;
using MineRo.DataBase;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections;
using System.Web.Hosting;
using MineRo.Utility;
using System.Data;
using MineRo.SqlExec;
using MineRo.ProcessEngine;
using MineRo.Login;
using MineRo.Classes;
using MineRo.Print;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using System.Net.Mail;
using System.Diagnostics.Tracing;
using System.Data.OleDb;


namespace PelteZa.Classes
{
    public partial class ComposeReport
    {
        /// <summary>
        /// Reads resValues by keys of the form ●Table.Column●, each holding one string per record
        /// indexed by row, so every list must have at least recordCount entries. Report items are
        /// matched to column names case-insensitively. strColName is passed on by ref to
        /// RenameHeaders, so the caller's string can change. isGridFormat gates CSV writing only
        /// when SaveALL is off.
        /// </summary>
        private void ChildTableSettings(RadRichTextBox rchTextBox, ReportTableVO CurTable, Dictionary<string, List<String>> resValues,
        List<Span> spans, int recordCount, ref string strColName, List<ReportItemVO> itemsVo, bool isGridFormat)
        {
            // colNames is a working copy of the placeholder text; it shrinks as each placeholder
            // is handled, and strColName itself is touched only through RenameHeaders.
            StringBuilder colNames = new StringBuilder(strColName);

            // Holds the text of the first SRNO( cell met in any row; a non-empty value triggers
            // ReplaceSerNo after every placeholder has been handled.
            string serColName = string.Empty;
            // Each pass handles one placeholder. Passes that fill this table end by clearing
            // colNames, and passes that do not match call ReplaceValueIfNotInTable, which is
            // expected to remove that placeholder. A placeholder of this table whose table is not
            // filled (no span holds it whole, or the template is not a single row) is removed
            // from colNames, so the loop goes on with the next one.
            while (colNames.ToString().Contains("●"))
            {
                // A fresh collector for each placeholder pass; values of filled cells go in
                // through AddValuesForCalculation, and AddCalculationResult turns them into grand
                // totals.
                ReportItemCalculations reportItemCalculations = new ReportItemCalculations();

                // Takes the text from the first ● onward and drops the marker, e.g.
                // "x●Order.Qty●…" becomes "Order.Qty●…".
                StringBuilder itemName = new StringBuilder(colNames.ToString().Substring(colNames.ToString().IndexOf("●")));
                itemName = itemName.Remove(0, 1);
                // The resolved name decides the branch below: only a result containing "●" +
                // CurTable.TableName + "." is filled here.
                StringBuilder fullColumnName = new StringBuilder(GetFullColumnName(itemName.ToString(), rchTextBox, colNames.ToString()));
                itemName.Clear();
                itemName.Append(fullColumnName);
                if (itemName.ToString().Contains("●" + CurTable.TableName + "."))
                {
                    itemName.Clear();
                    // Re-reads the raw text after the first ●, so trimming starts from colNames
                    // and not from the resolved name.
                    itemName.Append(colNames.ToString().Substring(colNames.ToString().IndexOf("●")));
                    itemName = itemName.Remove(0, 1);
                    // colmName is computed from the untrimmed remainder; it is the text removed
                    // from colNames once this pass ends.
                    string colmName = ValueToBeReplaced(itemName.ToString());
                    fullColumnName.Clear();
                    fullColumnName.Append(itemName.ToString());
                    itemName.Clear();
                    // Cuts at the first "/>". The remainder must contain "/>", otherwise Substring
                    // gets a negative length and throws.
                    itemName.Append(fullColumnName.ToString().Substring(0, fullColumnName.ToString().IndexOf("/>")));
                    fullColumnName.Clear();
                    fullColumnName.Append(itemName.ToString());
                    itemName.Clear();
                    // Keeps everything up to and including the next ●. Together with the steps
                    // above, "Order.Qty●\" />…" becomes "Order.Qty●\" ", then "Order.Qty●".
                    itemName.Append(fullColumnName.ToString().Substring(0, fullColumnName.ToString().IndexOf("●") + 1));
                    fullColumnName.Clear();
                    fullColumnName.Append(itemName.ToString());
                    itemName.Clear();
                    // Quotes and backslashes become spaces and are trimmed off, and the leading
                    // marker is restored, giving "●Order.Qty●" to search the spans for.
                    itemName.Append("●" + fullColumnName.ToString().Replace('"', ' ').Replace("\\", " ").Trim());

                    // moveCol spans every row of this pass: it gathers the indexes of columns
                    // whose item has MoveToNextColumn "Y", and it is later given to
                    // AddValuestoTable and MergeCells.
                    List<int> moveCol = new List<int>();
                    // These per-row collections are created on first use and emptied at the start
                    // of each record, so each row starts with no values, styles, group values or
                    // header columns.
                    List<object> fontSize = null;
                    List<object> cellValues = null;
                    List<FontFamily> fontFamily = null;
                    List<FontStyle> fontStyle = null;
                    List<FontWeight> fontWeight = null;
                    bool isOrderByAvailable = false;
                    Dictionary<string, object> ordByOldValues = null;
                    List<string> columnOrderBy = null;
                    List<int> headerCols = null;
                    List<RadTextAlignment> textAlignment = null;
                    // Only the first span whose trimmed text contains the placeholder is used; the
                    // break after the match stops the scan whether or not the table was filled.
                    for (int i = 0; i < spans.Count; i++)
                    {
                        if (spans[i].Text.Trim().Contains(itemName.ToString().Trim()))
                        {
                            // The placeholder must sit in a paragraph directly inside a table
                            // cell; the chain of as-casts climbs Span → Paragraph → TableCell →
                            // TableRow → Table, and a different parent yields null and a
                            // NullReferenceException.
                            Table existingTable = (((spans[i].Parent as Paragraph).Parent as TableCell).Parent as TableRow).Parent as Table;
                            // A deep copy of the template, taken before any row is added; CSV
                            // chunking restores the working table from it.
                            Table newTable = existingTable.CreateDeepCopy() as Table;

                            // The template row's index and cell count; the fill below runs only
                            // for row 0 of a one-row table.
                            int currentRow = (((spans[i].Parent as Paragraph).Parent as TableCell).Parent as TableRow).GridRowIndex;
                            int columnCount = (((spans[i].Parent as Paragraph).Parent as TableCell).Parent as TableRow).Cells.Count;
                            int rowCount = existingTable.Rows.Count;
                            bool orderByUpdate = false;
                            // Both dictionaries must contain CurTable.TableName, or the indexer
                            // throws. Rows of ds carry a group column name in their first field;
                            // rows of dsOrder carry a "ColumnName" field.
                            DataSet ds = dctGroup[CurTable.TableName];
                            DataSet dsOrder = dctOrder[CurTable.TableName];
                            // Alignments are collected per column as rows are built; this list is
                            // recreated only here, once per matched span.
                            textAlignment = new List<RadTextAlignment>();

                            // Only a single-row template at grid row 0 is filled. Otherwise no row
                            // is added, and the placeholder is simply removed from colNames so the
                            // loop moves on.
                            if (currentRow == 0 && rowCount == 1)
                            {
                                // Serial numbering restarts at 1 for this table; an SRNO(n) cell
                                // on the first record overrides the start value.
                                serno = 1;
                                // cal accumulates values per group and emits a subtotal block
                                // whenever a group break is detected at the end of a row.
                                GroupItemsCalculations cal = new GroupItemsCalculations(native);
                                // One pass per record; row indexes resValues lists, so they need
                                // recordCount entries.
                                for (int row = 0; row < recordCount; row++)
                                {
                                    if (rowCount > 1 && rowCount == row)
                                        break;
                                    // Reusing the lists keeps one instance per pass, while
                                    // clearing them keeps each row's values separate.
                                    if (fontSize == null)
                                    {
                                        fontSize = new List<object>();
                                    }
                                    else
                                    {
                                        fontSize.Clear();
                                    }
                                    if (cellValues == null)
                                    {
                                        cellValues = new List<object>();
                                    }
                                    else
                                    {
                                        cellValues.Clear();
                                    }
                                    if (fontFamily == null)
                                    {
                                        fontFamily = new List<FontFamily>();
                                    }
                                    else
                                    {
                                        fontFamily.Clear();
                                    }
                                    if (fontStyle == null)
                                    {
                                        fontStyle = new List<FontStyle>();
                                    }
                                    else
                                    {
                                        fontStyle.Clear();
                                    }
                                    if (fontWeight == null)
                                    {
                                        fontWeight = new List<FontWeight>();
                                    }
                                    else
                                    {
                                        fontWeight.Clear();
                                    }

                                    // Set to true below when any group column ends at this record;
                                    // it then triggers the subtotal after the row is written.
                                    isOrderByAvailable = false;
                                    if (ordByOldValues == null)
                                        ordByOldValues = new Dictionary<string, object>();
                                    else
                                        ordByOldValues.Clear();

                                    if (columnOrderBy == null)
                                        columnOrderBy = new List<string>();
                                    else
                                        columnOrderBy.Clear();

                                    if (headerCols == null)
                                        headerCols = new List<int>();
                                    else
                                        headerCols.Clear();

                                    // mainHeaderOrder holds the highest position in dsOrder among
                                    // columns already made headers in this row, so that later
                                    // columns with a lower position are not.
                                    int mainHeaderOrder = 0;
                                    // Reset per record so the group-break scan runs again for each
                                    // output row.
                                    bool groupBreakChecked = false;
                                    // One pass per template cell; values, styles and alignments
                                    // are appended in column order, so list index equals column
                                    // index.
                                    for (int col = 0; col < columnCount; col++)
                                    {

                                        try
                                        {
                                            StringBuilder columnName = new StringBuilder();
                                            try
                                            {
                                                // Joins the trimmed text of every span in the
                                                // template cell, because a placeholder can be split
                                                // across several runs.
                                                List<Span> cellSpans = existingTable.Rows.ElementAt(0).Cells.ElementAt(col).EnumerateChildrenOfType<Span>().ToList();
                                                for (int k = 0; k < cellSpans.Count; k++)
                                                {
                                                    columnName.Append(cellSpans[k].Text.Trim());
                                                }
                                                // Cells holding a placeholder get record data; other
                                                // cells are handled as plain text or serial numbers
                                                // in the else branch.
                                                if (columnName.ToString().Contains("●"))
                                                {
                                                    // Keeps only the text between the first and second
                                                    // ●: "Qty ●Order.Qty● pcs" becomes "Order.Qty".
                                                    // Without a second ●, IndexOf returns -1 and Remove
                                                    // throws, which the catch below logs.
                                                    columnName.Remove(0, (columnName.ToString().IndexOf("●")) + 1);
                                                    columnName.Remove(columnName.ToString().IndexOf("●"), (columnName.Length - columnName.ToString().IndexOf("●")));

                                                    columnName = new StringBuilder("●" + columnName.ToString() + "●");

                                                    // col1 is the text after the first dot, so
                                                    // "●Order.Qty●" gives "Qty"; it selects the report
                                                    // item and the dsOrder row.
                                                    string col1 = columnName.ToString().Replace("●", "");
                                                    col1 = col1.Substring((col1.IndexOf(".")) + 1);

                                                    // Font settings come from the first run of the
                                                    // cell's first paragraph; one entry per column keeps
                                                    // them aligned with cellValues.
                                                    fontSize.Add((existingTable.Rows.ElementAt(0).Cells.ElementAt(col).Children.ElementAt(0).Children.ElementAt(0) as Span).FontSize);

                                                    fontFamily.Add((existingTable.Rows.ElementAt(0).Cells.ElementAt(col).Children.ElementAt(0).Children.ElementAt(0) as Span).FontFamily);

                                                    fontStyle.Add((existingTable.Rows.ElementAt(0).Cells.ElementAt(col).Children.ElementAt(0).Children.ElementAt(0) as Span).FontStyle);

                                                    fontWeight.Add((existingTable.Rows.ElementAt(0).Cells.ElementAt(col).Children.ElementAt(0).Children.ElementAt(0) as Span).FontWeight);


                                                    // Alignment comes from the first paragraph of the
                                                    // template cell.
                                                    textAlignment.Add((existingTable.Rows.ElementAt(0).Cells.ElementAt(col).Children.ElementAt(0) as Paragraph).TextAlignment);

                                                    // Looks up the report item by trimmed column name,
                                                    // case-insensitively; the first match wins.
                                                    ReportItemVO destVO = itemsVo.Where(el => el.Name.Equals(col1.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                                                    // A column with no report item still receives a
                                                    // blank value so that cellValues stays aligned
                                                    // with the column index. The style entries have
                                                    // already been added for this column. It goes on
                                                    // at the end-of-row step, so a last column without
                                                    // an item still finishes the row.
                                                    if (destVO == null)
                                                    {
                                                        cellValues.Add("");
                                                        goto endOfColumn;
                                                    }

                                                    // colmData receives the value that InsertListValues
                                                    // or InsertBlankValues set through ref; it feeds
                                                    // totals, and 0 marks a suppressed cell.
                                                    object colmData = null;

                                                    // Header and move-column flags are read on the first
                                                    // record and on the record after a group break, when
                                                    // orderByUpdate was set at the end of the previous
                                                    // row.
                                                    if (orderByUpdate || row == 0)
                                                    {
                                                        if (destVO.ShowAsHeader.Equals("Y"))
                                                        {
                                                            // headerCols goes to AddValuestoTable for this row
                                                            // and is then replaced with a new list.
                                                            headerCols.Add(col);
                                                        }
                                                        if (destVO.MoveToNextColumn.Equals("Y"))
                                                        {
                                                            if (!moveCol.Contains(col))
                                                            {
                                                                moveCol.Add(col);
                                                            }
                                                        }
                                                    }

                                                    // Group-break detection runs once per output row, on
                                                    // the first column that has a report item.
                                                    // groupBreakChecked stops it from repeating for
                                                    // the other columns.
                                                    if (!groupBreakChecked)
                                                    {
                                                        // An empty group set skips detection, and
                                                        // groupBreakChecked then stays false for the whole
                                                        // row.
                                                        if (ds.Tables[0].Rows.Count > 0)
                                                        {
                                                            List<int> brokenGroupSortNos = new List<int>();
                                                            columnOrderBy.Clear();
                                                            // Walks the group columns in ds order, from outer to
                                                            // inner level, and resets columnOrderBy so it lists
                                                            // only this row's group columns.
                                                            for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                                                            {
                                                                // The first field of each ds row is the group
                                                                // column's name.
                                                                string groupcName = ds.Tables[0].Rows[j][0].ToString();

                                                                List<string> orderColumns = null;
                                                                // A group column with no value list for this table
                                                                // is skipped and left out of columnOrderBy.
                                                                if (resValues.ContainsKey("●" + CurTable.TableName + "." + groupcName.Trim() + "●"))
                                                                {
                                                                    orderColumns = resValues["●" + CurTable.TableName + "." + groupcName.Trim() + "●"];
                                                                }
                                                                else
                                                                    continue;

                                                                ReportItemVO currentVo = itemsVo.Where(el => el.Name.Equals(groupcName.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                                                                // columnOrderBy ties the values added to cal to the
                                                                // group columns seen so far in this row.
                                                                columnOrderBy.Add(groupcName);

                                                                // Once an earlier grouping level has been recorded
                                                                // in brokenGroupSortNos, any level with a higher positive
                                                                // SortNo is treated as broken too. This way an outer
                                                                // group break also closes every inner group.
                                                                if (brokenGroupSortNos.Count > 0)
                                                                {
                                                                    bool closedByOuterGroup = false;
                                                                    for (int p = 0; p < brokenGroupSortNos.Count; p++)
                                                                    {
                                                                        // Example: after the level with SortNo 1 breaks,
                                                                        // brokenGroupSortNos is {1}, and a level with SortNo
                                                                        // 2 is closed too. A level with SortNo 0 never
                                                                        // closes this way.
                                                                        if (brokenGroupSortNos[p] < currentVo.SortNo && currentVo.SortNo > 0)
                                                                        {
                                                                            closedByOuterGroup = true;
                                                                            isOrderByAvailable = true;
                                                                            if (FieldType.IsDate(currentVo.AD_Reference_ID))
                                                                            {
                                                                                // ordByOldValues records, per group column, the
                                                                                // value of the group that ends at this record; date
                                                                                // types are formatted with SetCulture first.
                                                                                ordByOldValues[groupcName] = SetCulture(currentVo.AD_Reference_ID, orderColumns[row]);
                                                                            }
                                                                            else
                                                                            {
                                                                                ordByOldValues[groupcName] = orderColumns[row];
                                                                            }
                                                                            if (currentVo.IsOrderBy.Equals("Y"))
                                                                            {
                                                                                // Only levels marked IsOrderBy "Y" are added, so
                                                                                // only they can close inner levels.
                                                                                brokenGroupSortNos.Add(currentVo.SortNo);
                                                                            }

                                                                        }
                                                                    }
                                                                    // No outer level closed this one, so it breaks only
                                                                    // on its own value change or on the last record.
                                                                    if (!closedByOuterGroup)
                                                                    {
                                                                        if (row < recordCount)
                                                                        {
                                                                            // The last record ends every group that reaches this
                                                                            // check, since no next value exists to compare.
                                                                            if (row == (recordCount - 1))
                                                                            {
                                                                                isOrderByAvailable = true;
                                                                                if (FieldType.IsDate(currentVo.AD_Reference_ID))
                                                                                {
                                                                                    ordByOldValues[groupcName] = SetCulture(currentVo.AD_Reference_ID, orderColumns[row]);
                                                                                }
                                                                                else
                                                                                {
                                                                                    ordByOldValues[groupcName] = orderColumns[row];
                                                                                }
                                                                                if (currentVo.IsOrderBy.Equals("Y"))
                                                                                {
                                                                                    brokenGroupSortNos.Add(currentVo.SortNo);
                                                                                }
                                                                            }
                                                                            else if (orderColumns[row + 1] == null ||
                                                                            (orderColumns[row] != orderColumns[row + 1]))
                                                                            {
                                                                                // Example: values ["A","A","B"]. On row 0, "A"
                                                                                // equals "A", so there is no break. On row 1, "A"
                                                                                // differs from "B", so ordByOldValues gets "A". On
                                                                                // row 2, the last record, "B" is recorded. string !=
                                                                                // compares values here.
                                                                                isOrderByAvailable = true;
                                                                                if (FieldType.IsDate(currentVo.AD_Reference_ID))
                                                                                {
                                                                                    ordByOldValues[groupcName] = SetCulture(currentVo.AD_Reference_ID, orderColumns[row]);
                                                                                }
                                                                                else
                                                                                {
                                                                                    ordByOldValues[groupcName] = orderColumns[row];
                                                                                }
                                                                                if (currentVo.IsOrderBy.Equals("Y"))
                                                                                {
                                                                                    brokenGroupSortNos.Add(currentVo.SortNo);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // The first level that breaks has no earlier break
                                                                    // to inherit, so it uses only the next-value and
                                                                    // last-record tests.
                                                                    if (row < recordCount)
                                                                    {
                                                                        if (row == (recordCount - 1))
                                                                        {
                                                                            isOrderByAvailable = true;
                                                                            if (FieldType.IsDate(currentVo.AD_Reference_ID))
                                                                            {
                                                                                ordByOldValues[groupcName] = SetCulture(currentVo.AD_Reference_ID, orderColumns[row]);
                                                                            }
                                                                            else
                                                                            {
                                                                                ordByOldValues[groupcName] = orderColumns[row];
                                                                            }
                                                                            if (currentVo.IsOrderBy.Equals("Y"))
                                                                            {
                                                                                brokenGroupSortNos.Add(currentVo.SortNo);
                                                                            }
                                                                        }
                                                                        else if (orderColumns[row + 1] == null ||
                                                                        (orderColumns[row] != orderColumns[row + 1]))
                                                                        {
                                                                            isOrderByAvailable = true;
                                                                            if (FieldType.IsDate(currentVo.AD_Reference_ID))
                                                                            {
                                                                                ordByOldValues[groupcName] = SetCulture(currentVo.AD_Reference_ID, orderColumns[row]);
                                                                            }
                                                                            else
                                                                            {
                                                                                ordByOldValues[groupcName] = orderColumns[row];
                                                                            }
                                                                            if (currentVo.IsOrderBy.Equals("Y"))
                                                                            {
                                                                                brokenGroupSortNos.Add(currentVo.SortNo);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                currentVo = null;
                                                            }
                                                            // Marks the scan as done for this row; later columns
                                                            // of the same row skip it.
                                                            groupBreakChecked = true;
                                                        }
                                                    }

                                                    // With no group columns but some order columns,
                                                    // headers are chosen from changes in order-by
                                                    // columns.
                                                    if (ds.Tables[0].Rows.Count == 0 && dsOrder.Tables[0].Rows.Count > 0)
                                                    {
                                                        columnOrderBy.Clear();
                                                        if (ds.Tables[0].Rows.Count == 0 && dsOrder.Tables[0].Rows.Count > 0)
                                                        {
                                                            columnOrderBy.Clear();
                                                            // Only order-by items are considered, and only from
                                                            // the second record on, since row - 1 is read.
                                                            if (destVO.IsOrderBy.Equals("Y") && row > 0)
                                                            {
                                                                List<string> orderColumns = null;
                                                                if (resValues.ContainsKey(columnName.ToString()))
                                                                {
                                                                    orderColumns = resValues[columnName.ToString()];
                                                                }
                                                                // A missing list, a null value, or a value different
                                                                // from the previous record's makes the column a
                                                                // header candidate.
                                                                if (!(orderColumns != null && orderColumns[row] != null) || (orderColumns[row] != orderColumns[row - 1]))
                                                                {
                                                                    if (destVO.ShowAsHeader.Equals("Y"))
                                                                    {
                                                                        // tempIndex is the position of col1 in dsOrder's
                                                                        // ColumnName field, or -1 if absent.
                                                                        int tempIndex = -1;
                                                                        for (int k = 0; k < dsOrder.Tables[0].Rows.Count; k++)
                                                                        {
                                                                            if (dsOrder.Tables[0].Rows[k]["ColumnName"].ToString().Equals(col1, StringComparison.OrdinalIgnoreCase))
                                                                            {
                                                                                tempIndex = k;
                                                                                break;
                                                                            }
                                                                        }
                                                                        // Example: a column at dsOrder position 2 is added
                                                                        // (2 ≥ 0) and raises mainHeaderOrder to 2; a later
                                                                        // column at position 1 is then skipped. Position -1
                                                                        // never qualifies.
                                                                        if (tempIndex >= mainHeaderOrder)
                                                                        {
                                                                            headerCols.Add(col);
                                                                            mainHeaderOrder = tempIndex;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Only placeholders of the current table receive
                                                    // record data here.
                                                    if ((columnName.ToString().Trim().Contains(CurTable.TableName.Trim() + ".")))
                                                    {
                                                        string valueKey = string.Empty;
                                                        // A parameter in parentheses is dropped from the
                                                        // lookup key: "●Order.Amt(2)●" reads the list stored
                                                        // under "●Order.Amt●".
                                                        if (columnName.ToString().Contains("("))
                                                        {
                                                            valueKey = columnName.ToString().Substring(0, columnName.ToString().IndexOf("("));
                                                            valueKey += "●";
                                                        }
                                                        else
                                                        {
                                                            valueKey = columnName.ToString();
                                                        }
                                                        bool isDynamicColm = true;
                                                        // The indexer throws if the key is absent; the catch
                                                        // below then logs and passes a blank to
                                                        // AddCellValues for column col - 1.
                                                        List<string> rowValues = resValues[valueKey.Trim()];

                                                        // The display language is the context language,
                                                        // unless the Report_Lang context value is set.
                                                        Language lang = Language.GetLanguage(ctx.GetAD_Language());
                                                        if (!string.IsNullOrEmpty(ctx.GetContext("Report_Lang")))
                                                        {
                                                            lang = Language.GetLanguage(ctx.GetContext("Report_Lang"));
                                                        }

                                                        object assignValue = null;
                                                        // Numeric types other than Integer are converted to
                                                        // decimal before display formatting; an Integer
                                                        // value is formatted from its raw string.
                                                        if (FieldType.IsNumeric(destVO.AD_Reference_ID))
                                                        {
                                                            if (destVO.AD_Reference_ID != FieldType.Integer)
                                                            {
                                                                assignValue = Convert.ToDecimal(rowValues[row]);
                                                            }

                                                            if (assignValue == null || assignValue == (object)"")
                                                            {
                                                                assignValue = destVO.GetValueDisplay(lang, rowValues[row]);
                                                            }
                                                            else
                                                            {
                                                                assignValue = destVO.GetValueDisplay(lang, assignValue);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            assignValue = destVO.GetValueDisplay(lang, rowValues[row]);
                                                        }

                                                        // DoNotRepeat example: values ["X","X","Y"]. Row 1
                                                        // shows " " because it matches row 0, unless
                                                        // orderByUpdate is set, so the first row after a
                                                        // group break repeats the value. Blanked cells are
                                                        // kept out of totals.
                                                        if (row > 0)
                                                        {
                                                            if (destVO.DoNotRepeat.Equals("Y"))
                                                            {
                                                                if (rowValues[row] == rowValues[row - 1] && !orderByUpdate)
                                                                {
                                                                    cellValues.Add(" ");
                                                                    colmData = 0;
                                                                    isDynamicColm = false;
                                                                }
                                                                else
                                                                {
                                                                    // InsertListValues receives the formatted value, the
                                                                    // item, the raw row values and the row index, and
                                                                    // sets colmData through ref.
                                                                    InsertListValues(col1, assignValue, destVO, lang, cellValues, ref colmData, row, rowValues);
                                                                }
                                                            }
                                                            else if (destVO.FormatType.Equals("L"))
                                                            {
                                                                // Items with FormatType "L" go to InsertBlankValues
                                                                // instead of the formatted value.
                                                                InsertBlankValues(cellValues, ref colmData, row, rowValues);
                                                            }
                                                            else
                                                            {
                                                                InsertListValues(col1, assignValue, destVO, lang, cellValues, ref colmData, row, rowValues);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // On the first record, a missing or too-short value
                                                            // list produces a blank; any exception here is
                                                            // swallowed and the column gets no value.
                                                            try
                                                            {
                                                                if (rowValues == null || !(rowValues.Count > row))
                                                                {
                                                                    cellValues.Add(" ");
                                                                    colmData = 0;
                                                                    isDynamicColm = false;
                                                                }
                                                                else if (destVO.FormatType.Equals("L"))
                                                                {
                                                                    InsertBlankValues(cellValues, ref colmData, row, rowValues);
                                                                }
                                                                else
                                                                {
                                                                    InsertListValues(col1, assignValue, destVO, lang, cellValues, ref colmData, row, rowValues);
                                                                }
                                                            }
                                                            catch
                                                            {

                                                            }
                                                        }

                                                        // Only cells that were filled, not blanked, feed the
                                                        // grand totals and group subtotals.
                                                        if (isDynamicColm)
                                                        {
                                                            if (colmData != null)
                                                            {
                                                                double getDbl = 0;
                                                                // When the raw text parses as a double, date and
                                                                // Integer types pass colmData as is, and other types
                                                                // pass it through their number format. Text that
                                                                // does not parse is passed unchanged.
                                                                if (double.TryParse(rowValues[row], out getDbl))
                                                                {
                                                                    if (FieldType.IsDate(destVO.AD_Reference_ID) || destVO.AD_Reference_ID == FieldType.Integer)
                                                                    {
                                                                        AddValuesForCalculation(destVO, columnName.ToString(), colmData, reportItemCalculations);
                                                                        AddValuesForGroupCalculation(destVO, columnName.ToString(), colmData, cal, columnOrderBy);
                                                                    }
                                                                    else
                                                                    {
                                                                        AddValuesForCalculation(destVO, columnName.ToString(),
                                                                       DisplayType.GetNumberFormat(destVO.AD_Reference_ID).GetFormatedValue(colmData), reportItemCalculations);
                                                                        AddValuesForGroupCalculation(destVO, columnName.ToString(), DisplayType.GetNumberFormat(
                                                                        destVO.AD_Reference_ID).GetFormatedValue(colmData), cal, columnOrderBy);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    AddValuesForCalculation(destVO, columnName.ToString(), colmData, reportItemCalculations);
                                                                    AddValuesForGroupCalculation(destVO, columnName.ToString(), colmData, cal, columnOrderBy);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A cell without a placeholder but with text is
                                                    // either a serial-number cell or plain text shown as
                                                    // a blank.
                                                    if (columnName.Length > 0)
                                                    {
                                                        string assignVal = " ";
                                                        // Example: on the first record, "SRNO(5)" becomes "
                                                        // 5 " (StringBuilder.Replace edits in place; the
                                                        // trimmed string is discarded), Convert.ToInt32
                                                        // accepts the spaces, and the cell gets "~SRNO~5"
                                                        // with serno at 6. Later records get "~SRNO~6" and
                                                        // so on.
                                                        if (columnName.ToString().Contains("SRNO("))
                                                        {
                                                            if (serColName.Length == 0)
                                                            {
                                                                // Only the first serial-number cell's text is kept
                                                                // for ReplaceSerNo.
                                                                serColName = columnName.ToString();
                                                            }
                                                            if (columnName.ToString().Contains("(") && row == 0)
                                                            {
                                                                columnName.Replace("SRNO(", " ");
                                                                columnName.Replace(')', ' ').ToString().Trim();
                                                                serno = Convert.ToInt32(columnName.ToString());
                                                                assignVal = "~SRNO~" + serno.ToString();
                                                                serno++;
                                                            }
                                                            else if (columnName.ToString().Contains("("))
                                                            {
                                                                assignVal = "~SRNO~" + serno.ToString();
                                                                serno++;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            assignVal = " ";
                                                        }
                                                        // The serial marker or a blank is handed to
                                                        // AddCellValues for this column with the row's value
                                                        // and style lists.
                                                        AddCellValues(existingTable, col, cellValues, fontSize, fontFamily, fontStyle, fontWeight, textAlignment, assignVal);
                                                    }
                                                    else
                                                    {
                                                        // An empty template cell is passed as a blank with
                                                        // column index col - 1.
                                                        AddCellValues(existingTable, col - 1, cellValues, fontSize, fontFamily, fontStyle, fontWeight, textAlignment, " ");
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                // Logs and passes a blank to AddCellValues for col -
                                                // 1; control then reaches the end-of-row step, so
                                                // the row is still written.
                                                log.Log(Level.SEVERE, e.Message + "   Error in getting cell value");
                                                AddCellValues(existingTable, col - 1, cellValues, fontSize, fontFamily, fontStyle, fontWeight, textAlignment, " ");
                                            }
                                        // Reached by falling through or through the goto for
                                        // columns without a report item; only the last column
                                        // finishes the row.
                                        endOfColumn:
                                            if (col == columnCount - 1)
                                            {
                                                bool autoNewPage = false;
                                                // autoNewPage is set only for the last record.
                                                if (row == (recordCount - 1))
                                                {
                                                    autoNewPage = true;
                                                }
                                                // Writes the collected values and styles as one row,
                                                // using the template table and the header and
                                                // move-column lists.
                                                AddValuestoTable(rchTextBox, cellValues, existingTable, fontSize, fontFamily, fontStyle, fontWeight, headerCols, moveCol, textAlignment, autoNewPage, CurTable);
                                                // A fresh list, so header columns of this row do not
                                                // carry into the next one.
                                                headerCols = new List<int>();
                                            }
                                            if (col == columnCount - 1)
                                            {
                                                orderByUpdate = false;
                                                // After a group break, the subtotal goes in after
                                                // the data row, so it follows the group's last
                                                // record. orderByUpdate makes the next record
                                                // re-read header flags and turns off DoNotRepeat
                                                // blanking.
                                                if (isOrderByAvailable)
                                                {
                                                    cal.AddCalculationResult(existingTable, CurTable, ordByOldValues, dsOrder);
                                                    headerCols = new List<int>();
                                                    orderByUpdate = true;
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // A failure in one column is logged and skipped; the
                                            // loop goes on with the next column.
                                            log.Log(Level.SEVERE, e.Message + "   Error in adding row");
                                        }
                                    }
                                    if (rowCount > 1 && rowCount == row)
                                        break;


                                    // In CSV mode without SaveALL, grid-format output is written
                                    // once at the last record, and the method returns. Grand
                                    // totals, RenameHeaders, MergeCells and ReplaceSerNo are then
                                    // skipped.
                                    if (row == (recordCount - 1) && IsCsv && !SaveALL)
                                    {
                                        if (isGridFormat)
                                        {
                                            // GenerateCsv is called once per table in the whole
                                            // document, not only this one.
                                            List<Table> tables = rchTextBox.Document.EnumerateChildrenOfType<Table>().ToList();

                                            FileStream fs = null;

                                            // The first write creates the TempDownload folder
                                            // under the application root and a file named temp_
                                            // plus the current milliseconds, storing the name in
                                            // data.FilePath and the full path in FILE_PATH. Later
                                            // writes append to it. CreateNew throws if that file
                                            // already exists.
                                            if (string.IsNullOrEmpty(FILE_PATH))
                                            {
                                                FILE_PATH = HostingEnvironment.ApplicationPhysicalPath + "TempDownload";
                                                if (!Directory.Exists(FILE_PATH)) Directory.CreateDirectory(FILE_PATH);
                                                data.FilePath = "temp_" + CommonFunctions.CurrentTimeMillis().ToString() + ".csv";
                                                FILE_PATH = FILE_PATH + "\\" + data.FilePath;
                                                fs = new FileStream(FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                                            }
                                            else
                                            {
                                                fs = new FileStream(FILE_PATH, FileMode.Append, FileAccess.Write);
                                            }

                                            StreamWriter sw = new StreamWriter(fs, UTF8Encoding.UTF8);
                                            string objGenerateCsv = "";
                                            for (int t = 0; t < tables.Count; t++)
                                            {
                                                objGenerateCsv += GenerateCsv(tables[t], row, itemsVo);
                                            }
                                            sw.Write(objGenerateCsv);
                                            sw.Flush();
                                            // Closing the writer also closes the underlying
                                            // FileStream.
                                            sw.Close();


                                            // Removes the written rows from the document's table
                                            // before the method returns.
                                            existingTable.Children.Clear();
                                            GC.Collect();
                                            existingTable = newTable.CreateDeepCopy() as Table;
                                            return;
                                        }
                                    }
                                    // Without SaveALL, a grid-format CSV export stops after
                                    // PAGE_SIZE records: with PAGE_SIZE 50, it writes and returns
                                    // after row 49. Non-CSV or non-grid output goes on to the last
                                    // record.
                                    if (row == PAGE_SIZE - 1 && !SaveALL)
                                    {
                                        if (isGridFormat)
                                        {
                                            if (IsCsv)
                                            {
                                                List<Table> tables = rchTextBox.Document.EnumerateChildrenOfType<Table>().ToList();

                                                FileStream fs = null;

                                                if (string.IsNullOrEmpty(FILE_PATH))
                                                {
                                                    FILE_PATH = HostingEnvironment.ApplicationPhysicalPath + "TempDownload";
                                                    if (!Directory.Exists(FILE_PATH)) Directory.CreateDirectory(FILE_PATH);
                                                    data.FilePath = "temp_" + CommonFunctions.CurrentTimeMillis().ToString() + ".csv";
                                                    FILE_PATH = FILE_PATH + "\\" + data.FilePath;
                                                    fs = new FileStream(FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                                                }
                                                else
                                                {
                                                    fs = new FileStream(FILE_PATH, FileMode.Append, FileAccess.Write);
                                                }

                                                StreamWriter sw = new StreamWriter(fs, UTF8Encoding.UTF8);
                                                string objGenerateCsv = "";
                                                for (int t = 0; t < tables.Count; t++)
                                                {
                                                    objGenerateCsv += GenerateCsv(tables[t], row, itemsVo);
                                                }
                                                sw.Write(objGenerateCsv);
                                                sw.Flush();
                                                sw.Close();


                                                existingTable.Children.Clear();
                                                GC.Collect();
                                                existingTable = newTable.CreateDeepCopy() as Table;
                                                return;
                                            }
                                        }
                                    }
                                    else if ((row > 0 && row % CSV_PAGE_SIZE == 0 && SaveALL) || (row == (recordCount - 1) && SaveALL))
                                    {
                                        // With SaveALL, a chunk is written at each positive
                                        // multiple of CSV_PAGE_SIZE and at the last record. With
                                        // CSV_PAGE_SIZE 100 and 250 records, writes happen at rows
                                        // 100, 200 and 249, covering 101, 100 and 49 records.
                                        List<Table> tables = rchTextBox.Document.EnumerateChildrenOfType<Table>().ToList();

                                        FileStream fs = null;

                                        if (string.IsNullOrEmpty(FILE_PATH))
                                        {
                                            FILE_PATH = HostingEnvironment.ApplicationPhysicalPath + "TempDownload";
                                            if (!Directory.Exists(FILE_PATH)) Directory.CreateDirectory(FILE_PATH);
                                            data.FilePath = "temp_" + CommonFunctions.CurrentTimeMillis().ToString() + ".csv";
                                            FILE_PATH = FILE_PATH + "\\" + data.FilePath;
                                            fs = new FileStream(FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                                        }
                                        else
                                        {
                                            fs = new FileStream(FILE_PATH, FileMode.Append, FileAccess.Write);
                                        }

                                        // The grand totals go into the last chunk, before the
                                        // table is reset below.
                                        if (row == (recordCount - 1))
                                        {
                                            AddCalculationResult(existingTable, CurTable, reportItemCalculations, textAlignment, ds);
                                        }
                                        // The file is appended to after the first chunk, so each
                                        // chunk adds its own rows.
                                        StreamWriter sw = new StreamWriter(fs, UTF8Encoding.UTF8);
                                        string objGenerateCsv = "";
                                        // The first chunk (row CSV_PAGE_SIZE at most) takes every
                                        // table of the document, later chunks only this one.
                                        if (row <= CSV_PAGE_SIZE)
                                        {
                                            for (int t = 0; t < tables.Count; t++)
                                            {
                                                objGenerateCsv += GenerateCsv(tables[t], row, itemsVo);
                                            }
                                        }
                                        else
                                        {
                                            // Later chunks write only the current table, so rows
                                            // of other tables are not repeated.
                                            objGenerateCsv = GenerateCsv(existingTable, row, itemsVo);
                                        }
                                        sw.Write(objGenerateCsv);
                                        sw.Flush();
                                        sw.Close();


                                        // Clears the written rows and swaps in a fresh copy of the
                                        // template, so the next chunk starts empty; later chunks
                                        // write existingTable alone.
                                        existingTable.Children.Clear();
                                        GC.Collect();
                                        existingTable = newTable.CreateDeepCopy() as Table;
                                    }
                                }

                                // Grand totals are added after all rows, and the placeholder list
                                // is cleared to end the outer while loop. With SaveALL the table
                                // here is the reset copy, which is not written; the totals went
                                // into the last CSV chunk.
                                AddCalculationResult(existingTable, CurTable, reportItemCalculations, textAlignment, ds);
                                // RenameHeaders gets the column count and the caller's strColName
                                // by ref.
                                RenameHeaders(rchTextBox, columnCount, existingTable, CurTable, ref strColName, itemsVo);
                                // Emptying colNames ends the outer while loop once this table has
                                // been filled.
                                colNames.Clear();
                                // MergeCells receives the columns gathered in moveCol across all
                                // rows.
                                MergeCells(existingTable, moveCol, rchTextBox);
                            }
                            // Stops the span scan after the first span holding the placeholder,
                            // whether or not the table was filled.
                            break;
                        }
                    }
                    // Removes the handled placeholder text; when the table was filled, colNames is
                    // already empty.
                    colNames.Replace(colmName, "");
                }
                else
                {
                    // A placeholder of another table is handed to ReplaceValueIfNotInTable
                    // together with colNames.
                    ReplaceValueIfNotInTable(itemName.ToString(), ref colNames);
                    itemName.Clear();
                }
            }
            // Serial-number cells are resolved once, after every placeholder has been handled.
            if (serColName.Length > 0)
            {
                ReplaceSerNo(rchTextBox, serColName);
            }
        }
    }
}
