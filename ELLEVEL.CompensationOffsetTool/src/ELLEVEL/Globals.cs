/*
 * Holds a single shared static integer, OverTime, initialised to 20000.
 */
namespace ELLEVEL
{
    public class Globals
    {
        public static int OverTime = 20000;
    }
}
