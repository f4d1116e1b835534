/*
 * Declares an empty class with no fields, methods or behaviour.
 */
namespace MineRo.Print
{
    public class PrintDataGroup
    {
    }
}
