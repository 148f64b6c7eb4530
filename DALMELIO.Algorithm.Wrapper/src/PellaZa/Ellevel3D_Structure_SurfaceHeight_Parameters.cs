/*
 * Surface-height settings: low and high tail percentages, plus a byte-sized heightFilter flag and
 * a height range.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_SurfaceHeight_Parameters
    {
        public float lowTailPercent;

        public float highTailPercent;

        public byte heightFilter;

        public float heightMin;

        public float heightMax;
    }
}
