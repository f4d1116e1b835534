/*
 * Holds the working values of aggregate functions over printed data. One-character codes name the
 * functions, and public members keep totals, extremes, a count, a list of values and derived
 * statistics, with flags recording whether some of them have been calculated.
 */
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MineRo.ProcessEngine;
using MineRo.DataBase;
using MineRo.Utility;
using MineRo.Model;

namespace PelteZa.Classes
{
    public class PrintDataFunction
    {
        public static char F_SUM = 'S';
        public static char F_MEAN = 'A';
        public static char F_COUNT = 'C';
        /// <summary>
        /// Codes are case-sensitive: 'm' means minimum and 'M' means maximum.
        /// </summary>
        public static char F_MIN = 'm';
        public static char F_MAX = 'M';
        public static char F_VARIANCE = 'V';
        public static char F_DEVIATION = 'D';

        public bool IsSumCalculated = false;
        public bool IsMinCalculated = false;
        public PrintDataFunction()
        { }

        public decimal Sum { get; set; }
        public decimal SumOfSquares { get; set; }
        public decimal Min { get; set; }
        public decimal Max { get; set; }
        public bool IsMaxCalculated { get; set; }
        public decimal Count { get; set; }
        public bool isCountCalculated { get; set; }
        public List<decimal> ListMean { get; set; }
        public decimal Mean { get; set; }
        public bool IsMeanCalculated { get; set; }
        public decimal Variance { get; set; }
        public decimal Deviation { get; set; }
    }
}
