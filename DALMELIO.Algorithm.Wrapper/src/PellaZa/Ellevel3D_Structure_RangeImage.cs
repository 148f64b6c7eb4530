/*
 * Range image header: an unmanaged pointer to short samples, plus size, stride, an XYZ offset and
 * a per-axis scale.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_RangeImage
    {
        public unsafe short* points;

        public int width;

        public int height;

        public int stride;

        public Ellevel3D_Structure_PointXYZ offset;

        public Ellevel3D_Structure_ScaleXYZ scale;
    }
}
