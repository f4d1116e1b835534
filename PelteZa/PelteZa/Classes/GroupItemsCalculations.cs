/*
 * Accumulates running aggregates of report column values (sum, count, mean, minimum, maximum,
 * variance and standard deviation) for each grouping column, and writes them as extra total rows
 * into a Telerik document table. Calculate is called once per value and aggregate type. It records
 * the type, then fans the value out to one PrintDataFunction per group column and data column,
 * held in the static dctGroups dictionary. AddCalculationResult later appends, for each group that
 * has data, one row per recorded type, copying fonts and alignment from the table's first row and
 * taking per-column flags from the report items. Writing a value resets that accumulator, so
 * totals restart for the next group; the constructor replaces the static dictionary and the static
 * _native flag for all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;
using System.Globalization;
using MineRo.Utility;
using FontFamily = System.Windows.Media.FontFamily;
using FontWeights = System.Windows.FontWeights;


namespace PelteZa.Classes
{
    /// <summary>
    /// Instances hold only the list of requested aggregate types; the accumulated totals and the
    /// numeral flag are static, so all instances read and write the same totals.
    /// </summary>
    public class GroupItemsCalculations
    {
        Dictionary<String, List<Decimal>> _lstmeanValues = new Dictionary<String, List<Decimal>>();

        /// <summary>
        /// Aggregate types, as one-character strings, requested through Calculate since the last
        /// output. An entry is added on every call not made for others, so duplicates occur, but
        /// only membership is ever tested.
        /// </summary>
        List<string> types = new List<string>();

        private Dictionary<string, object> _sumofSquares = new Dictionary<string, object>();

        private Dictionary<string, object> _deviation = new Dictionary<string, object>();

        /// <summary>
        /// Replaces the static dctGroups with an empty dictionary and sets the static _native flag
        /// read by GetFormatedValue, so constructing an instance discards totals gathered through
        /// any earlier instance.
        /// </summary>
        public GroupItemsCalculations(bool native)
        {
            _native = native;
            dctGroups = new Dictionary<string, Dictionary<string, PrintDataFunction>>();
            types = new List<string>();

        }

        /// <summary>
        /// Routes one cell value to the accumulator for the given aggregate type and updates it
        /// under every group column in allGroupColumns. When isCalculatingForOthers is true the
        /// value is still accumulated but the type is not recorded, so that call alone does not
        /// make AddCalculationResult emit a row for the type. A Type matching none of the seven
        /// constants is ignored.
        /// </summary>
        public void Calculate(string ColumnName, char Type, object Value, List<string> allGroupColumns, bool isCalculatingForOthers)
        {
            // Trimmed because the totals are later found by the trimmed header text of the table's
            // first row, in InserValues, and the keys must match exactly.
            ColumnName = ColumnName.Trim();
            if (Type == PrintDataFunction.F_SUM)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_SUM.ToString());
                }
                AddValues(ColumnName, Value, allGroupColumns);
            }
            else if (Type == PrintDataFunction.F_COUNT)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_COUNT.ToString());
                }
                Count(ColumnName, Value, allGroupColumns);
            }
            else if (Type == PrintDataFunction.F_DEVIATION)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_DEVIATION.ToString());
                }
                Deviation(ColumnName, Value, allGroupColumns);
            }
            else if (Type == PrintDataFunction.F_MAX)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_MAX.ToString());
                }
                MaxValue(ColumnName, Value, allGroupColumns);
            }
            else if (Type == PrintDataFunction.F_MEAN)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_MEAN.ToString());
                }
                MeanValues(ColumnName, Value, allGroupColumns);
            }
            else if (Type == PrintDataFunction.F_MIN)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_MIN.ToString());
                }
                MinValue(ColumnName, Value, allGroupColumns);
            }
            else if (Type == PrintDataFunction.F_VARIANCE)
            {
                if (!isCalculatingForOthers)
                {
                    types.Add(PrintDataFunction.F_VARIANCE.ToString());
                }
                Variance(ColumnName, Value, allGroupColumns);
            }
        }


        /// <summary>
        /// Adds the value to Sum and its square to SumOfSquares for this column under every group
        /// column, creating the group and column entries on first use. Each value and each square
        /// is rounded to three decimals before it is added, so 1.23456 adds 1.235 to Sum and 1.524
        /// to SumOfSquares. Both totals also feed Variance, which reads them instead of collecting
        /// values itself.
        /// </summary>
        private void AddValues(string columnName, object Value, List<string> allGroupColumns)
        {
            // Values whose text does not parse as a decimal in the current culture, such as empty
            // strings or words, are skipped. A null Value throws inside ChecKData, because it
            // calls ToString.
            if (!ChecKData(Value))
            {
                return;
            }



            // Each listed group column keeps its own separate PrintDataFunction for this column,
            // so one value updates several independent totals.
            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the sum
                        PrintDataFunction printData = dctColValues[columnName];

                        printData.Sum += decimal.Round(Convert.ToDecimal(Value), 3);

                        printData.SumOfSquares += decimal.Round((Convert.ToDecimal(Value) * Convert.ToDecimal(Value)), 3);

                    }
                    else
                    {
                        // if column doesnt exists in key , add it 
                        PrintDataFunction printData = new PrintDataFunction();
                        printData.IsSumCalculated = true;
                        printData.Sum = decimal.Round(Convert.ToDecimal(Value), 3);
                        printData.SumOfSquares += decimal.Round((Convert.ToDecimal(Value) * Convert.ToDecimal(Value)), 3);
                        // The per-column dictionary is the same object that dctGroups holds for
                        // this group, so adding to it needs no reassignment of the group entry.
                        dctColValues[columnName] = printData;
                    }

                }

                else
                {
                    // if key doesnt already exists 
                    Dictionary<string, PrintDataFunction> dctColValues = new Dictionary<string, PrintDataFunction>();

                    PrintDataFunction printData = new PrintDataFunction();
                    printData.IsSumCalculated = true;
                    printData.Sum = decimal.Round(Convert.ToDecimal(Value), 3);
                    printData.SumOfSquares += decimal.Round((Convert.ToDecimal(Value) * Convert.ToDecimal(Value)), 3);
                    dctColValues[columnName] = printData;
                    // Registers the new per-column dictionary for this group column; later calls
                    // for any aggregate type reuse it.
                    dctGroups[allGroupColumns[i]] = dctColValues;
                }
            }
        }

        /// <summary>
        /// Keeps the smallest valid value per group column and column, rounded to three decimals.
        /// IsMinCalculated tells a real minimum from the 0 left by a reset: after InserValues sets
        /// Min to 0 and the flag to false, values 5 then 3 give Min 5 and then 3, whereas comparing
        /// with the 0 would keep 0.
        /// </summary>
        private void MinValue(string columnName, object Value, List<string> allGroupColumns)
        {


            if (!ChecKData(Value))
            {
                return;
            }



            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the min
                        PrintDataFunction printData = dctColValues[columnName];


                        if (printData.IsMinCalculated)
                        {
                            // The result of Math.Min is rounded again, so a stored 2.5 and a new
                            // 2.4996 give 2.500.
                            printData.Min = decimal.Round(Math.Min(printData.Min, Convert.ToDecimal(Value)), 3);
                        }
                        else
                        {
                            printData.Min = decimal.Round(Convert.ToDecimal(Value), 3);
                        }

                        printData.IsMinCalculated = true;

                    }
                    else
                    {
                        // if column doesnt exists in key , add it 
                        PrintDataFunction printData = new PrintDataFunction();
                        printData.IsMinCalculated = true;
                        printData.Min = decimal.Round(Convert.ToDecimal(Value), 3);

                        dctColValues[columnName] = printData;
                    }

                }

                else
                {
                    // if key doesnt already exists 
                    Dictionary<string, PrintDataFunction> dctColValues = new Dictionary<string, PrintDataFunction>();

                    PrintDataFunction printData = new PrintDataFunction();
                    printData.IsMinCalculated = true;
                    printData.Min = decimal.Round(Convert.ToDecimal(Value), 3);

                    dctColValues[columnName] = printData;
                    dctGroups[allGroupColumns[i]] = dctColValues;
                }
            }

        }

        /// <summary>
        /// Works like MinValue for the largest value. IsMaxCalculated has the same role, so after a
        /// reset to 0, values -4 then -2 give -2 rather than 0.
        /// </summary>
        private void MaxValue(string columnName, object Value, List<string> allGroupColumns)
        {


            if (!ChecKData(Value))
            {
                return;
            }



            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the max
                        PrintDataFunction printData = dctColValues[columnName];


                        if (printData.IsMaxCalculated)
                        {
                            printData.Max = decimal.Round(Math.Max(printData.Max, Convert.ToDecimal(Value)), 3);
                        }
                        else
                        {
                            printData.Max = decimal.Round(Convert.ToDecimal(Value), 3);
                        }

                        printData.IsMaxCalculated = true;

                    }
                    else
                    {
                        // if column doesnt exists in key , add it 
                        PrintDataFunction printData = new PrintDataFunction();
                        printData.IsMaxCalculated = true;
                        printData.Max = decimal.Round(Convert.ToDecimal(Value), 3);
                        dctColValues[columnName] = printData;
                    }

                }

                else
                {
                    // if key doesnt already exists 
                    Dictionary<string, PrintDataFunction> dctColValues = new Dictionary<string, PrintDataFunction>();

                    PrintDataFunction printData = new PrintDataFunction();
                    printData.IsMaxCalculated = true;
                    printData.Max = decimal.Round(Convert.ToDecimal(Value), 3);

                    dctColValues[columnName] = printData;
                    dctGroups[allGroupColumns[i]] = dctColValues;
                }
            }

        }

        /// <summary>
        /// Stores every valid value in ListMean and recomputes the average over the whole list on
        /// each call, so the work grows with the size of the group. Unlike Sum, the values are kept
        /// unrounded. Only the result is rounded, by formatting it with "N" in the current culture
        /// and parsing it back: with two decimal digits, values 1, 2 and 2 give 1.6666… stored as
        /// 1.67.
        /// </summary>
        private void MeanValues(string columnName, object Value, List<string> allGroupColumns)
        {


            if (!ChecKData(Value))
            {
                return;
            }


            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the mean
                        PrintDataFunction printData = dctColValues[columnName];


                        // An entry created by another aggregate type did not set ListMean in this
                        // class, so the list is created here if it is still null.
                        if (printData.ListMean == null)
                        {
                            printData.ListMean = new List<decimal>();
                        }


                        printData.ListMean.Add(Convert.ToDecimal(Value));
                        printData.IsMeanCalculated = true;
                        decimal avg = printData.ListMean.Average(val => val);
                        // The "N" format adds group separators, which Convert.ToDecimal accepts in
                        // the same culture, so 1234.5678 round-trips to 1234.57 with two decimal
                        // digits.
                        printData.Mean = Convert.ToDecimal(avg.ToString("N", CultureInfo.CurrentCulture.NumberFormat));

                    }
                    else
                    {
                        // if column doesnt exists in key , add it 
                        PrintDataFunction printData = new PrintDataFunction();
                        printData.IsMeanCalculated = true;

                        if (printData.ListMean == null)
                        {
                            printData.ListMean = new List<decimal>();
                        }

                        printData.ListMean.Add(Convert.ToDecimal(Value));

                        decimal avg = printData.ListMean.Average(val => val);
                        printData.Mean = Convert.ToDecimal(avg.ToString("N", CultureInfo.CurrentCulture.NumberFormat));
                        dctColValues[columnName] = printData;
                    }

                }

                else
                {
                    // if key doesnt already exists 
                    Dictionary<string, PrintDataFunction> dctColValues = new Dictionary<string, PrintDataFunction>();
                    PrintDataFunction printData = new PrintDataFunction();
                    printData.IsMeanCalculated = true;

                    if (printData.ListMean == null)
                    {
                        printData.ListMean = new List<decimal>();
                    }

                    printData.ListMean.Add(Convert.ToDecimal(Value));

                    decimal avg = printData.ListMean.Average(val => val);
                    printData.Mean = Convert.ToDecimal(avg.ToString("N", CultureInfo.CurrentCulture.NumberFormat));
                    dctColValues[columnName] = printData;
                    dctGroups[allGroupColumns[i]] = dctColValues;
                }
            }
        }

        /// <summary>
        /// Counts every call for the column under each group column without looking at the value,
        /// so empty and non-numeric cells are counted too, unlike the other aggregates. After
        /// InserValues sets Count to 0 the flag stays true, so the next value gives 1 by either
        /// branch.
        /// </summary>
        private void Count(string columnName, object Value, List<string> allGroupColumns)
        {



            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the count
                        PrintDataFunction printData = dctColValues[columnName];

                        if (printData.isCountCalculated)
                        {
                            printData.Count = printData.Count + 1;
                        }
                        else
                        {
                            printData.Count = 1;
                        }

                        printData.isCountCalculated = true;

                    }
                    else
                    {
                        // if column doesnt exists in key , add it 
                        PrintDataFunction printData = new PrintDataFunction();
                        printData.isCountCalculated = true;
                        printData.Count = 1;
                        dctColValues[columnName] = printData;
                    }

                }

                else
                {
                    // if key doesnt already exists 
                    Dictionary<string, PrintDataFunction> dctColValues = new Dictionary<string, PrintDataFunction>();

                    PrintDataFunction printData = new PrintDataFunction();
                    printData.isCountCalculated = true;
                    printData.Count = 1;

                    dctColValues[columnName] = printData;
                    dctGroups[allGroupColumns[i]] = dctColValues;
                }
            }

        }

        /// <summary>
        /// Computes the population variance from the Sum, SumOfSquares and Count already stored for
        /// the column. Value is only checked for being numeric and is not added. The result
        /// therefore depends on F_SUM and F_COUNT calls for the same column and groups, and it
        /// covers only values added before this call. A group or column that has no entry yet is
        /// left unchanged.
        /// </summary>
        private void Variance(string columnName, object Value, List<string> allGroupColumns)
        {
            if (!ChecKData(Value))
            {
                return;
            }

            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the variance
                        PrintDataFunction printData = dctColValues[columnName];

                        // The stored result is SumOfSquares minus Sum squared divided by Count, all
                        // divided by Count. For values 2 and 4: (20 − 36/2) / 2 = 1. If Count is
                        // still 0, Decimal.Divide throws DivideByZeroException.
                        Decimal sumTotal = Decimal.Multiply(printData.Sum, printData.Sum);
                        sumTotal = Decimal.Divide(sumTotal, printData.Count);
                        // Rounded by the same "N" format round-trip as Mean, so with two decimal
                        // digits 2.6667 is stored as 2.67.
                        printData.Variance = Convert.ToDecimal(Decimal.Divide(Decimal.Subtract(printData.SumOfSquares, sumTotal), printData.Count).ToString("N", CultureInfo.CurrentCulture.NumberFormat));
                    }
                }
            }
        }


        /// <summary>
        /// Takes the square root of the Variance already stored in each group column's entry,
        /// computed through double and rounded by the same "N" round-trip; a Variance of 2.25 gives
        /// 1.50. It adds no data, so Variance must be calculated first for the same column. Entries
        /// that do not exist yet are skipped.
        /// </summary>
        private void Deviation(string columnName, object Value, List<string> allGroupColumns)
        {
            if (!ChecKData(Value))
            {

                return;
            }

            for (int i = 0; i < allGroupColumns.Count; i++)
            {
                if (dctGroups.ContainsKey(allGroupColumns[i])) // if key exists
                {

                    var dctColValues = dctGroups[allGroupColumns[i]];

                    if (dctColValues.ContainsKey(columnName)) // if column name exists in the key
                    {
                        // Get printfunc object from dict and update the deviation
                        PrintDataFunction printData = dctColValues[columnName];

                        printData.Deviation = Convert.ToDecimal(((decimal)Math.Sqrt(Convert.ToDouble(printData.Variance))).ToString("N", CultureInfo.CurrentCulture.NumberFormat));
                    }
                }
            }
        }


        /// <summary>
        /// Accepts a value when its text parses as a decimal under the current culture. The parsed
        /// number is discarded, and callers convert again with Convert.ToDecimal.
        /// </summary>
        private bool ChecKData(object Value)
        {
            Decimal data;
            return decimal.TryParse(Value.ToString(), out data);
        }

        public void ShowCalculationsResult(Table table, int noOfRows)
        {

        }

        /// <summary>
        /// Appends the total rows for the named groups, then clears the recorded types. groups maps
        /// each group column to the header value to show, and dsOrder's first table lists group
        /// columns in its columnname field. Within a group the rows follow a fixed order: sum,
        /// count, mean, minimum, maximum, variance, deviation. Only types recorded by Calculate are
        /// written, whatever order they were recorded in.
        /// </summary>
        public void AddCalculationResult(Table table, ReportTableVO CurTable, Dictionary<string, object> groups, DataSet dsOrder)
        {
            List<string> keys = groups.Keys.ToList();

            // Rows are walked from last to first, so the group column listed last in dsOrder gets
            // its total rows appended first.
            for (int i = dsOrder.Tables[0].Rows.Count - 1; i >= 0; i--)
            {
                // Both lookups are required: groups supplies the header value and dctGroups the
                // totals. A column missing from either produces no rows.
                if (keys.Contains(Util.GetValueOfString(dsOrder.Tables[0].Rows[i]["columnname"])) && dctGroups.ContainsKey(Util.GetValueOfString(dsOrder.Tables[0].Rows[i]["columnname"])))
                {
                    String name = Util.GetValueOfString(dsOrder.Tables[0].Rows[i]["columnname"]);

                    var _dct = dctGroups[name];
                    List<string> keysInner = _dct.Keys.ToList();


                    // Each recorded type yields a row even when no report item has that type's
                    // flag set; in that case only the group column's cell gets text.
                    if (types.Contains(PrintDataFunction.F_SUM.ToString()))
                    {

                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_SUM, _dct);

                    }

                    if (types.Contains(PrintDataFunction.F_COUNT.ToString()))
                    {
                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_COUNT, _dct);
                    }

                    if (types.Contains(PrintDataFunction.F_MEAN.ToString()))
                    {
                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_MEAN, _dct);
                    }

                    if (types.Contains(PrintDataFunction.F_MIN.ToString()))
                    {
                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_MIN, _dct);
                    }

                    if (types.Contains(PrintDataFunction.F_MAX.ToString()))
                    {

                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_MAX, _dct);

                    }

                    if (types.Contains(PrintDataFunction.F_VARIANCE.ToString()))
                    {

                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_VARIANCE, _dct);

                    }

                    if (types.Contains(PrintDataFunction.F_DEVIATION.ToString()))
                    {
                        AddCalculationResult(table, CurTable, name, groups[name], PrintDataFunction.F_DEVIATION, _dct);
                    }
                }
            }

            // Cleared so that rows for the next output depend only on types recorded by later
            // Calculate calls. The totals themselves are cleared value by value in InserValues.
            types = new List<string>();

        }

        /// <summary>
        /// Builds one new row for one aggregate type and one group. The table's first row is the
        /// template: each of its cells gives the column's header text, font size, family and style,
        /// and alignment. The cell whose header names the group column shows the group value and
        /// the type symbol. Every other cell shows the aggregate only when the matching report item
        /// has that type's flag set to "Y" and a total exists; otherwise it holds an empty
        /// paragraph.
        /// </summary>
        static void AddCalculationResult(Table table, ReportTableVO CurTable, string GroupColumnName, object groupHeaderName, char type,
Dictionary<string, PrintDataFunction> _dct)
        {

            List<ReportItemVO> items = CurTable.GetRepItems();


            // Precondition: the table has at least one row, and each of its cells starts with a
            // Paragraph whose first child is a Span; otherwise ElementAt, the cast or the Span
            // access throws.
            Int32 noOfCells = table.Rows.ElementAt<TableRow>(0).Cells.Count;

            TableRow row = new TableRow();
            row.Height = 23;        // Hardcoded

            for (int i = 0; i < noOfCells; i++)
            {
                string colName = (((Paragraph)table.Rows.ElementAt<TableRow>(0).Cells.ElementAt<TableCell>(i).Children.ElementAt<DocumentElement>(0)).Children.ElementAt<DocumentElement>(0) as Span).Text.Trim();



                double fontSize = (((Paragraph)table.Rows.ElementAt<TableRow>(0).Cells.ElementAt<TableCell>(i).Children.ElementAt<DocumentElement>(0)).Children.ElementAt<DocumentElement>(0) as Span).FontSize;
                System.Windows.Media.FontFamily fontFamily = (((Paragraph)table.Rows.ElementAt<TableRow>(0).Cells.ElementAt<TableCell>(i).Children.ElementAt<DocumentElement>(0)).Children.ElementAt<DocumentElement>(0) as Span).FontFamily;

                FontStyle fontStyle = (((Paragraph)table.Rows.ElementAt<TableRow>(0).Cells.ElementAt<TableCell>(i).Children.ElementAt<DocumentElement>(0)).Children.ElementAt<DocumentElement>(0) as Span).FontStyle;
                // The text up to and including the first period is removed, and then every "●", so
                // a header "T.Amount●" becomes "Amount". A header with no period is kept whole,
                // because IndexOf returns -1.
                string columnName = colName.Substring(colName.IndexOf(".") + 1);


                columnName = columnName.Replace("●", "");

                Paragraph para = new Paragraph();


                // Alignment is copied from the header to both the paragraph and the cell, so the
                // totals line up with their columns.
                para.TextAlignment = ((Paragraph)(table.Rows.ElementAt<TableRow>(0).Cells.ElementAt<TableCell>(i).Children.ElementAt<DocumentElement>(0))).TextAlignment;


                TableCell cell = new TableCell();
                cell.TextAlignment = table.Rows.ElementAt<TableRow>(0).Cells.ElementAt<TableCell>(i).TextAlignment;
                // A cell is added for every header cell, even one that gets no text, so the new
                // row has as many cells as the first row.
                row.Cells.Add(cell);
                cell.Blocks.Add(para);

                // This comparison is exact and case-sensitive, whereas report items below are
                // matched ignoring case.
                if (columnName == GroupColumnName)
                {
                    InsertGroupHeader(para, groupHeaderName, type, fontSize, fontFamily, fontStyle);
                }

                else
                {
                    // Only the first matching item is used. If none matches, the cell stays empty.
                    ReportItemVO item = items.Where(el => el.Name.Equals(columnName.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (item != null)
                    {

                        // Each type has its own flag on the report item, and only the exact string
                        // "Y" writes a value.
                        if (type == PrintDataFunction.F_SUM)
                        {
                            if (item.IsSummarized.Equals("Y"))
                            {
                                // Totals are looked up by colName, the full trimmed header text,
                                // not by the shortened columnName used to match report items.
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_SUM, fontSize, fontFamily, fontStyle);
                            }
                        }
                        else if (type == PrintDataFunction.F_COUNT)
                        {
                            if (item.IsCounted.Equals("Y"))
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_COUNT, fontSize, fontFamily, fontStyle);
                        }
                        else if (type == PrintDataFunction.F_MEAN)
                        {
                            if (item.IsAveraged.Equals("Y"))
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_MEAN, fontSize, fontFamily, fontStyle);
                        }

                        if (type == PrintDataFunction.F_MIN)
                        {
                            if (item.IsMinCalc.Equals("Y"))
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_MIN, fontSize, fontFamily, fontStyle);
                        }
                        else if (type == PrintDataFunction.F_MAX)
                        {
                            if (item.IsMaxCalc.Equals("Y"))
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_MAX, fontSize, fontFamily, fontStyle);
                        }
                        else if (type == PrintDataFunction.F_VARIANCE)
                        {
                            if (item.IsVariance.Equals("Y"))
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_VARIANCE, fontSize, fontFamily, fontStyle);
                        }
                        else if (type == PrintDataFunction.F_DEVIATION)
                        {
                            if (item.IsDeviationCalc.Equals("Y"))
                                InserValues(_dct, colName, noOfCells, para, PrintDataFunction.F_DEVIATION, fontSize, fontFamily, fontStyle);
                        }
                    }
                }
            }

            // Added after the table's existing children, so successive calls stack rows one below
            // another.
            table.Children.Add(row);

        }

        /// <summary>
        /// Writes the group value in bold with the header's font family and size, followed by the
        /// symbol for the type. groupHeaderName must not be null, because ToString is called on it.
        /// </summary>
        static void InsertGroupHeader(Paragraph para, object groupHeaderName, char type, double fontSize, FontFamily fontFamily, FontStyle fontStyle)
        {
            Span txt = new Span();
            txt.Text = groupHeaderName.ToString();
            txt.FontWeight = FontWeights.Bold;
            txt.FontFamily = fontFamily;
            txt.FontSize = fontSize;
            // An empty header value is replaced by one space, so the symbol is then appended to a
            // span that is not empty.
            if (txt.Text.Length == 0)
                txt.Text = " ";

            para.Inlines.Add(txt);


            // Symbols by type: Σ sum, № count, μ mean, ↓ minimum, ↑ maximum, σ² variance, σ
            // deviation.
            if (type == PrintDataFunction.F_SUM)
            {
                SetSymbols(para, " Σ");
            }
            else if (type == PrintDataFunction.F_COUNT)
            {
                SetSymbols(para, " №");
            }
            else if (type == PrintDataFunction.F_MEAN)
            {
                SetSymbols(para, " μ");
            }
            else if (type == PrintDataFunction.F_MIN)
            {
                SetSymbols(para, " ↓");
            }

            else if (type == PrintDataFunction.F_MAX)
            {
                SetSymbols(para, " ↑");
            }

            else if (type == PrintDataFunction.F_VARIANCE)
            {
                SetSymbols(para, " σ²");
            }

            else if (type == PrintDataFunction.F_DEVIATION)
            {
                SetSymbols(para, " σ");
            }
        }

        /// <summary>
        /// Writes one aggregate for one column into the paragraph in bold with the header's font,
        /// then resets that aggregate so the next group starts from zero. Totals are cleared only
        /// here, so a column and type whose value is not written keeps accumulating into later
        /// groups. A null dictionary gives a blank span, and a column with no entry adds nothing.
        /// </summary>
        static void InserValues(Dictionary<string, PrintDataFunction> values, string columnName, Int32 totalCells, Paragraph para, char type, double fontSize, FontFamily fontfamily, FontStyle fontStyle)
        {


            if (values == null)
            {
                Span destIn = new Span();
                destIn.Text = " ";
                para.Inlines.Add(destIn);
            }
            else if (values.ContainsKey(columnName))
            {
                Span dest = new Span();
                dest.FontSize = fontSize;
                dest.FontFamily = fontfamily;
                dest.FontStyle = fontStyle;
                dest.FontWeight = FontWeights.Bold;

                PrintDataFunction printData = values[columnName];

                if (type == PrintDataFunction.F_SUM)
                {
                    dest.Text = GetFormatedValue(printData.Sum);
                    printData.Sum = 0;
                }
                else if (type == PrintDataFunction.F_MIN)
                {
                    dest.Text = GetFormatedValue(printData.Min);
                    // The flag is cleared along with Min, so the next value replaces the 0 instead
                    // of being compared with it.
                    printData.Min = 0;
                    printData.IsMinCalculated = false;
                }
                else if (type == PrintDataFunction.F_COUNT)
                {
                    dest.Text = GetFormatedValue(printData.Count);
                    printData.Count = 0;
                    // Count restarts at 0 with the flag left true, so the next Count call adds 1
                    // and gives 1.
                    printData.isCountCalculated = true;
                }
                else if (type == PrintDataFunction.F_MAX)
                {
                    dest.Text = GetFormatedValue(printData.Max);
                    printData.Max = 0;
                    printData.IsMaxCalculated = false;
                }
                else if (type == PrintDataFunction.F_MEAN)
                {
                    dest.Text = GetFormatedValue(printData.Mean);
                    // An empty list replaces the old one, so the next average covers only the next
                    // group's values.
                    printData.ListMean = new List<decimal>();
                    printData.Mean = 0;
                    printData.IsMeanCalculated = true;
                }
                else if (type == PrintDataFunction.F_VARIANCE)
                {
                    dest.Text = GetFormatedValue(printData.Variance);
                    printData.Variance = 0;
                    // Variance is worked out from these, which are reset as well, whether their
                    // own rows are shown or not.
                    printData.SumOfSquares = 0;
                    printData.Sum = 0;
                    printData.Count = 0;
                }
                else if (type == PrintDataFunction.F_DEVIATION)
                {
                    dest.Text = GetFormatedValue(printData.Deviation);
                    printData.Deviation = 0;
                    // Likewise for a deviation whose variance is not shown.
                    printData.Variance = 0;
                    printData.SumOfSquares = 0;
                    printData.Sum = 0;
                    printData.Count = 0;
                }
                para.Inlines.Add(dest);
            }
        }


        /// <summary>
        /// Groups the integer digits with SetIntDigit, then passes the text to
        /// NativeDigitConverter.ConvertToNativeNumerals with the static _native flag, which the
        /// most recently constructed instance set.
        /// </summary>
        public static string GetFormatedValue(object val)
        {
            return NativeDigitConverter.ConvertToNativeNumerals(SetIntDigit(val).ToString(), _native, null);
        }


        /// <summary>
        /// The current culture's decimal separator is taken as the decimal point. The integer part
        /// is grouped with the current culture, and the fraction is kept as written. For example,
        /// 1234567.891 becomes 1,234,567.891 under a culture that groups with commas.
        /// </summary>
        public static object SetIntDigit(object val)
        {
            // A decimal's text uses the current culture's separator, and the search below relies
            // on that; a null val throws here.
            string item = val.ToString();

            int decimalIndex = item.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);

            if (decimalIndex != -1)
            {
                string beforePoint = item.Substring(0, decimalIndex);
                // The integer part has no group separators when it comes from a decimal's
                // ToString, so it parses as a double and N0 adds them: "1234567" becomes
                // "1,234,567" under a comma-grouping culture.
                beforePoint = Convert.ToDouble(beforePoint).ToString("N0", CultureInfo.CurrentCulture);
                // "-0" (a total between -1 and 0) is shown as "0" by N0, so the sign is put back.
                if (item.StartsWith("-") && !beforePoint.StartsWith("-"))
                {
                    beforePoint = "-" + beforePoint;
                }
                // afterPoint begins with the separator itself, so "1234.50" gives ".50" and the
                // result "1,234.50".
                string afterPoint = item.Substring(decimalIndex, item.Length - decimalIndex);
                string conVal = beforePoint + afterPoint;

                return conVal;
            }
            else
            {
                // Without a decimal point, the value is converted to double and formatted with N0,
                // which shows no decimal places.
                val = Convert.ToDouble(val).ToString("N0", CultureInfo.CurrentCulture);
                return val;
            }
        }


        /// <summary>
        /// If the paragraph has children, the first one is taken as a Span and the symbol, trimmed
        /// of its leading space, is appended to its text, so header "North" with " Σ" gives
        /// "NorthΣ". Otherwise a new bold span holds the symbol with its leading space.
        /// </summary>
        private static void SetSymbols(Paragraph para, string text)
        {
            if (para.Children.Count > 0)
            {
                ((para.Children.ElementAt<DocumentElement>(0)) as Span).Text = ((para.Children.ElementAt<DocumentElement>(0)) as Span).Text + text.Trim();

            }
            else
            {
                Span destIn = new Span();
                destIn.Text = text;
                destIn.FontWeight = FontWeights.Bold;
                para.Inlines.Add(destIn);
            }
        }
        private static Dictionary<string, Dictionary<string, object>> dctMain = new Dictionary<string, Dictionary<string, object>>();

        //Group Name =  dct groups  , list of column <consisting all function ex F_COUNT, F_sum>
        private static Dictionary<string, Dictionary<string, PrintDataFunction>> dctGroups = null;
        /// <summary>
        /// Static, so the value set by the latest constructor applies to every instance and to the
        /// static formatting methods.
        /// </summary>
        public static bool _native = false;
    }
}
