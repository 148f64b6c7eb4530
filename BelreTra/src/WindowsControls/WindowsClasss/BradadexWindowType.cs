/*
 * Declares an empty class whose constructor does nothing.
 */
namespace BelreTra.WindowsControls.WindowsClasss
{
    public class BradadexWindowType
    {
        public BradadexWindowType()
        {

        }
    }
}
