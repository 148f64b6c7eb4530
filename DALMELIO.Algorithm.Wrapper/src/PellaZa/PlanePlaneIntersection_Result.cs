/*
 * Result that pairs an intersection line with a float angle.
 */
namespace PellaZa
{
    public struct PlanePlaneIntersection_Result
    {
        public Ellevel3D_Structure_Line3D line;

        public float angle;
    }
}
