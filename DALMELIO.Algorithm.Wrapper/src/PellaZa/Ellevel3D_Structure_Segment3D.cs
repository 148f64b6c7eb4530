/*
 * A 3D line segment given by its start and end points.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_Segment3D
    {
        public Ellevel3D_Structure_PointXYZ StartPoint;

        public Ellevel3D_Structure_PointXYZ EndPoint;
    }
}
