using System.Reflection;

namespace DALMELIO.Core.Enums
{
    [Obfuscation(Exclude = true)]
    public enum MessageBoxButtonEnum
    {
        Ok,
        Yes,
        No,
        Retry,
        YesNo,
        OkCancel,
        YesNoCancel,
        OkCancelRetry,
        Cancel,
        Close
    }
}
