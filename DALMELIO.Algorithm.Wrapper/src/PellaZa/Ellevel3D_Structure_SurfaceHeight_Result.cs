/*
 * Surface-height statistics, plus a histogram reached through an unmanaged long pointer that has
 * histSize entries.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_SurfaceHeight_Result
    {
        public float meanHeight;

        public float middleHeight;

        public float minHeight;

        public float maxHeight;

        public float lowTailHeight;

        public float highTailHeight;

        /// <summary>
        /// Both pixel counts are 64-bit: one for all pixels and one for the subset used.
        /// </summary>
        public long allPxlCount;

        public long usedPxlCount;

        public unsafe long* histData;

        public int histSize;

        public float histMinHeight;

        public double heightPerHistBin;
    }
}
