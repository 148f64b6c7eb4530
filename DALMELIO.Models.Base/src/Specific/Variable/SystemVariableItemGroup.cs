using System;

namespace DALMELIO.Models.Base.Specific.Variable
{
    /// <summary>
    /// Group of a system variable. The values are bits, so several groups can be combined into a filter.
    /// </summary>
    [Flags]
    public enum SystemVariableItemGroup
    {
        None = 0,
        DateTime = 1,
        Cpu = 2,
        Memory = 4,
        Account = 8,
        ZalnovioInformation = 16,
        RunningStatus = 32,
        Common = 64,
        WritePLC = 128,
        CommandPLC = 256,
        System = 512,
        VP = 1024,
        Datetime = DateTime,
        User = Account,
        ZalnovioInfo = ZalnovioInformation,
        ZALNOVIO = ZalnovioInformation,
    }
}
