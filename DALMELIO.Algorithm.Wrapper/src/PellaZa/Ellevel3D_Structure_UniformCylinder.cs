/*
 * Cylinder region: a 2D center, a radius, start and end angles, and a Z middle with a Z length.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UniformCylinder
    {
        public Ellevel3D_Structure_PointXY Center;

        public float Radius;

        public float StartAngle;

        public float EndAngle;

        public float MiddleZ;

        public float ZLength;
    }
}
