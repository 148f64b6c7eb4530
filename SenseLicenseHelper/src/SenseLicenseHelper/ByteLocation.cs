/*
 * Holds a region number and a byte index within that region; both are set once by the constructor
 * and exposed through read-only properties.
 */
namespace SenseLicenseHelper
{
    public class ByteLocation
    {
        public int RegionNo
        {
            get { return regionNo; }
        }

        public int ByteIndex
        {
            get { return byteIndex; }
        }

        readonly int regionNo;
        readonly int byteIndex;

        public ByteLocation(int regionNo, int byteIndex)
        {
            this.regionNo = regionNo;
            this.byteIndex = byteIndex;
        }
    }
}
