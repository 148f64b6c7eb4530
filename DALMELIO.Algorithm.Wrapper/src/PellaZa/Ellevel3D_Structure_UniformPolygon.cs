/*
 * Polygon region: an unmanaged vertex pointer, the PointSize count, and a Z middle and Z length.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UniformPolygon
    {
        public unsafe Ellevel3D_Structure_PointXY* vertsData;

        public int PointSize;

        public float MiddleZ;

        public float ZLength;
    }
}
