/*
 * A sphere given by a 3D center point and a float radius.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_Sphere3D
    {
        public Ellevel3D_Structure_PointXYZ Center;

        public float Radius;
    }
}
