/*
 * Array of 3D points reached through an unmanaged pointer, with its size.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UnorganizedPointSet
    {
        public unsafe Ellevel3D_Structure_PointXYZ* points;

        public int size;
    }
}
