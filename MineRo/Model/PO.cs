namespace MineRo.Model
{
    /// <summary>
    /// A persistent object: a row of a table.
    /// </summary>
    public abstract class PO
    {
        public abstract int Get_Table_ID();
    }
}
