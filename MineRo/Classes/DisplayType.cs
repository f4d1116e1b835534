namespace MineRo.Classes
{
    public static class DisplayType
    {
        /// <summary>
        /// Amounts and cost prices with 2 decimals, integers with none, other numbers with the decimals they have.
        /// </summary>
        public static Format GetNumberFormat(int displayType)
        {
            if (displayType == FieldType.Amount || displayType == FieldType.CostPrice)
                return new Format("N2");
            if (displayType == FieldType.Integer)
                return new Format("N0");
            return new Format("#,##0.##########");
        }
    }
}
