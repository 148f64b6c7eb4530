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
        Close,

        // Other names callers use for the same sets of buttons.
        OK = Ok, OKButton = Ok, YesOnly = Yes, YesOrNo = YesNo,
        OKCancel = OkCancel, OK_CANCEL = OkCancel, OkAndCancel = OkCancel, OK_CANCEL_RETRY = OkCancelRetry,

        // Further button sets callers ask for; a save's failure and the calculator get the one button that closes the box.
        RetryCancel = Cancel, Save = Close, Setting, TakeImage, Number0,

        // Notices that only tell: the OK button every other notice has.
        HaveSaveButton = Ok, Warning = Ok, Error = Ok
    }
}
