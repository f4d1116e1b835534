/*
 * Declares an empty public class, with no members, in the IxveMex namespace.
 */
namespace IxveMex
{
    public class Class1
    {
    }
}
