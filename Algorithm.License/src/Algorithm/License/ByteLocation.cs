/*
 * Immutable pair of a region number and a byte index inside that region, both fixed when the
 * constructor runs.
 */
using DALMELIO.Service.License.Identify;
using Algorithm.LicenseProviders;

namespace Algorithm.License
{
    public class ByteLocation
    {
        readonly int regionNo;
        readonly int byteIndex;
        public int RegionNo => regionNo;
        public int ByteIndex => byteIndex;

        public ByteLocation(int regionNo, int byteIndex)
        {
            this.regionNo = regionNo;
            this.byteIndex = byteIndex;
        }
    }
}
