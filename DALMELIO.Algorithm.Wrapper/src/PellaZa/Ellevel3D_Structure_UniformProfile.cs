/*
 * Profile of size short values reached through an unmanaged pointer, with a 2D offset and a 2D
 * scale.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UniformProfile
    {
        public unsafe short* values;

        public int size;

        public Ellevel3D_Structure_PointXY offset;

        public Ellevel3D_Structure_PointXY scale;
    }
}
