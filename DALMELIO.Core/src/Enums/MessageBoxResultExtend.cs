/*
 * Lists dialog results. Yes is set to 6, so No becomes 7 and Retry 8.
 */
using System.Reflection;

namespace DALMELIO.Core.Enums
{
    [Obfuscation(Exclude = true)]
    public enum MessageBoxResultExtend
    {
        None,
        OK,
        Cancel,
        Yes = 6,
        No,
        Retry,

        Ok = OK
    }
}
