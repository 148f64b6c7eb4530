/*
 * Box region built from a 2D center, a length and width, and a Z middle and Z length, with no
 * angle.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UniformCuboid
    {
        public Ellevel3D_Structure_PointXY Center;

        public float Length;

        public float Width;

        public float MiddleZ;

        public float ZLength;
    }
}
