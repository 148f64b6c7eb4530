namespace DALMELIO.Infrastructure.ViewModels
{
    using System;

    [Flags]
    public enum WizardButtonEnum
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 4,
        No = 8,
        Retry = 16,
        Close = 32,
        Abort = 64,
        Ignore = 128,
        Continue = 256,
        /// <summary>
        /// A button that shows its own description.
        /// </summary>
        Custom = 512,
        OK = Ok
    }
}
