/*
 * Declares an empty public class with no members or behaviour.
 */
namespace DALMELIO.Advantech
{
    public class Class1
    {
    }
}
