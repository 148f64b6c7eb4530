namespace DALMELIO.Core.DataManager
{
    // The element access of each typed accessor: index counts elements of the accessor's type
    // from the start address. No range check is made, as with the raw pointer.

    public partial class ByteAccessor
    {
        public unsafe byte this[long index]
        {
            get { return _rawAddress[index]; }
            set { _rawAddress[index] = value; }
        }
    }

    public partial class UShortAccessor
    {
        public unsafe ushort this[long index]
        {
            get { return _rawAddress[index]; }
            set { _rawAddress[index] = value; }
        }
    }

    public partial class ShortAccessor
    {
        public unsafe short this[long index]
        {
            get { return _rawAddress[index]; }
            set { _rawAddress[index] = value; }
        }
    }

    public partial class UIntAccessor
    {
        public unsafe uint this[long index]
        {
            get { return _rawAddress[index]; }
            set { _rawAddress[index] = value; }
        }
    }

    public partial class IntAccessor
    {
        public unsafe int this[long index]
        {
            get { return _rawAddress[index]; }
            set { _rawAddress[index] = value; }
        }
    }

    public partial class FloatAccessor
    {
        public unsafe float this[long index]
        {
            get { return _rawAddress[index]; }
            set { _rawAddress[index] = value; }
        }
    }
}
