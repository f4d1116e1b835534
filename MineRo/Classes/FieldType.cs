/*
 * Integer codes for the display types of fields, with two tests that sort a code into the
 * date-like or numeric kinds.
 */
namespace MineRo.Classes
{
    public class FieldType
    {
        /// <summary>
        /// The codes are not contiguous: 26, 27, 33, 34 and 38 to 44 have no constant here.
        /// </summary>
        public const int String = 10;
        public const int Integer = 11;
        public const int Amount = 12;
        public const int ID = 13;
        public const int Text = 14;
        public const int Date = 15;
        public const int DateTime = 16;
        public const int List = 17;
        public const int Table = 18;
        public const int TableDir = 19;
        public const int YesNo = 20;
        public const int Location = 21;
        public const int Number = 22;
        public const int Binary = 23;
        public const int Time = 24;
        public const int Account = 25;
        public const int Button = 28;
        public const int Quantity = 29;
        public const int Search = 30;
        public const int Locator = 31;
        public const int Image = 32;
        public const int PAttribute = 35;
        public const int TextLong = 36;
        public const int CostPrice = 37;
        public const int AmtDimension = 45;

        public static bool IsDate(int displayType)
        {
            // Time counts as a date type alongside Date and DateTime.
            return displayType == Date || displayType == DateTime || displayType == Time;
        }

        public static bool IsNumeric(int displayType)
        {
            // Only Amount, Number, CostPrice, Integer and Quantity are numeric here; ID and
            // AmtDimension return false.
            return displayType == Amount || displayType == Number || displayType == CostPrice
                || displayType == Integer || displayType == Quantity;
        }
    }
}
