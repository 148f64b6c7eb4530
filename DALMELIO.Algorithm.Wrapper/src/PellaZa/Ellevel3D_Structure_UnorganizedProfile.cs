/*
 * Array of 2D points reached through an unmanaged pointer, with its size.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UnorganizedProfile
    {
        public unsafe Ellevel3D_Structure_PointXY* points;

        public int size;
    }
}
