/*
 * An empty class; MTable.GetColumn returns an instance to signal that a column exists.
 */
namespace MineRo.Model
{
    public class MColumn
    {
    }
}
