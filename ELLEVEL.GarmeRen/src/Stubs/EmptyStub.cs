/*
 * Declares a private static flag and an Initialize method with an empty body.
 */
namespace Stubs
{
    internal class EmptyStub
    {
        private static bool initialized;

        internal static void Initialize()
        {
        }
    }
}
