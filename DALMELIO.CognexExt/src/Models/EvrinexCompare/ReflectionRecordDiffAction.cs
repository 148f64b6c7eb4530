using System;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    /// <summary>
    /// How a node of a compared tool block (or a script line) differs between the old and the new
    /// block. Flags, so that a count can ask for several kinds at once.
    /// </summary>
    [Flags]
    public enum ReflectionRecordDiffAction
    {
        None = 0,
        Same = 1 << 0,
        Add = 1 << 1,
        Remove = 1 << 2,
        Change = 1 << 3,
        Changed = 1 << 4,
        ChildChanged = 1 << 5,
        Ignored = 1 << 6,
        NowShow = 1 << 7,
        NowHide = 1 << 8,
        ParamsChanged = 1 << 9,
        Append = 1 << 10,
        Replace = 1 << 11,
        ValueSame = 1 << 12,
        ValueChanged = 1 << 13,
        RowChanged = 1 << 14,
        LieChanged = 1 << 15,
        ArrayChanged = 1 << 16,
        StructChanged = 1 << 17,
        DescribeSame = 1 << 18
    }
}
