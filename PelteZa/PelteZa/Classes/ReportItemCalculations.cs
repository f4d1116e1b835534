using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelteZa.Classes
{
    /// <summary>
    /// Grand totals of one report table, per column: the counterpart of GroupItemsCalculations
    /// with one level instead of one per group, and the same arithmetic.
    /// </summary>
    public class ReportItemCalculations
    {
        private Dictionary<string, PrintDataFunction> dctColumns = new Dictionary<string, PrintDataFunction>();

        private List<char> types = new List<char>();

        public ReportItemCalculations()
        {
        }

        /// <summary>
        /// Pass isCalculatingForOthers as true to accumulate without asking for a total row of that
        /// type (sum and count gathered for variance). Variance must follow sum and count for the
        /// same value, and deviation must follow variance.
        /// </summary>
        public void Calculate(ReportItemVO vo, string columnName, char type, object value, bool isCalculatingForOthers)
        {
            columnName = columnName.Trim();
            if (!isCalculatingForOthers && !types.Contains(type))
            {
                types.Add(type);
            }
            PrintDataFunction printData = null;
            dctColumns.TryGetValue(columnName, out printData);

            if (type == PrintDataFunction.F_COUNT)
            {
                // Every value is counted, numeric or not.
                printData = GetData(columnName, printData);
                printData.Count = printData.Count + 1;
                printData.isCountCalculated = true;
                return;
            }
            if (!ChecKData(value))
            {
                return;
            }
            decimal val = Convert.ToDecimal(value);
            if (type == PrintDataFunction.F_SUM)
            {
                printData = GetData(columnName, printData);
                printData.Sum += decimal.Round(val, 3);
                printData.SumOfSquares += decimal.Round(val * val, 3);
                printData.IsSumCalculated = true;
            }
            else if (type == PrintDataFunction.F_MIN)
            {
                printData = GetData(columnName, printData);
                printData.Min = decimal.Round(printData.IsMinCalculated ? Math.Min(printData.Min, val) : val, 3);
                printData.IsMinCalculated = true;
            }
            else if (type == PrintDataFunction.F_MAX)
            {
                printData = GetData(columnName, printData);
                printData.Max = decimal.Round(printData.IsMaxCalculated ? Math.Max(printData.Max, val) : val, 3);
                printData.IsMaxCalculated = true;
            }
            else if (type == PrintDataFunction.F_MEAN)
            {
                printData = GetData(columnName, printData);
                if (printData.ListMean == null)
                {
                    printData.ListMean = new List<decimal>();
                }
                printData.ListMean.Add(val);
                printData.IsMeanCalculated = true;
            }
            else if (type == PrintDataFunction.F_VARIANCE)
            {
                // As for groups: sum of squares minus the squared sum over the count, over the
                // count, cut to the culture's default decimals.
                if (printData != null)
                {
                    decimal sumTotal = Decimal.Divide(Decimal.Multiply(printData.Sum, printData.Sum), printData.Count);
                    printData.Variance = Convert.ToDecimal(Decimal.Divide(Decimal.Subtract(printData.SumOfSquares, sumTotal), printData.Count).ToString("N", CultureInfo.CurrentCulture.NumberFormat));
                }
            }
            else if (type == PrintDataFunction.F_DEVIATION)
            {
                if (printData != null)
                {
                    printData.Deviation = Convert.ToDecimal(((decimal)Math.Sqrt(Convert.ToDouble(printData.Variance))).ToString("N", CultureInfo.CurrentCulture.NumberFormat));
                }
            }
        }

        /// <summary>
        /// True when a total row of this type was asked for.
        /// </summary>
        public bool HasType(char type)
        {
            return types.Contains(type);
        }

        /// <summary>
        /// The total of one column for one type, as GroupItemsCalculations shows it (grouped digits,
        /// native numerals when set); null when that column has none.
        /// </summary>
        public string GetValue(string columnName, char type)
        {
            PrintDataFunction printData = null;
            if (!dctColumns.TryGetValue(columnName.Trim(), out printData))
            {
                return null;
            }
            object value = null;
            if (type == PrintDataFunction.F_SUM && printData.IsSumCalculated)
            {
                value = printData.Sum;
            }
            else if (type == PrintDataFunction.F_COUNT && printData.isCountCalculated)
            {
                value = printData.Count;
            }
            else if (type == PrintDataFunction.F_MEAN && printData.IsMeanCalculated)
            {
                // The average is cut to the culture's default decimals, as for groups.
                value = Convert.ToDecimal(printData.ListMean.Average().ToString("N", CultureInfo.CurrentCulture.NumberFormat));
            }
            else if (type == PrintDataFunction.F_MIN && printData.IsMinCalculated)
            {
                value = printData.Min;
            }
            else if (type == PrintDataFunction.F_MAX && printData.IsMaxCalculated)
            {
                value = printData.Max;
            }
            else if (type == PrintDataFunction.F_VARIANCE && printData.IsSumCalculated)
            {
                value = printData.Variance;
            }
            else if (type == PrintDataFunction.F_DEVIATION && printData.IsSumCalculated)
            {
                value = printData.Deviation;
            }
            return value == null ? null : GroupItemsCalculations.GetFormatedValue(value);
        }

        private PrintDataFunction GetData(string columnName, PrintDataFunction printData)
        {
            if (printData == null)
            {
                printData = new PrintDataFunction();
                dctColumns[columnName] = printData;
            }
            return printData;
        }

        private bool ChecKData(object value)
        {
            decimal data;
            return decimal.TryParse(value.ToString(), out data);
        }
    }
}
