namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Data type of a value read from or written to a controller. Empty (0) means no type; Any accepts every value.
    /// The controller drivers name the same type in several ways (Short, INT, Int16), so those names share one value.
    /// Int, UInt and DWord stand alone, as the drivers read them with different widths.
    /// </summary>
    public enum PLCDataTypeEnum
    {
        Empty = 0,
        Any,
        Boolean,
        Bit,
        Byte,
        SByte,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Single,
        Double,
        String,
        Char,
        Int,
        UInt,
        DWord,
        None = Empty,
        NONE = Empty,
        PLC_NONE = Empty,
        Unknown = Empty,
        Bool = Boolean,
        BOOL = Boolean,
        UInt8 = Byte,
        Int8 = SByte,
        Short = Int16,
        INT = Int16,
        UShort = UInt16,
        Uint16 = UInt16,
        WORD = UInt16,
        DInt = Int32,
        DINT = Int32,
        UDInt = UInt32,
        Uint32 = UInt32,
        Long = Int64,
        LINT = Int64,
        ULong = UInt64,
        Ulong = UInt64,
        Uint64 = UInt64,
        LWORD = UInt64,
        Float = Single,
        DWORD = DWord,
    }
}
