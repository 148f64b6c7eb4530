/*
 * Same fields as UniformCuboid, plus an Angle between Width and MiddleZ.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_UniformRotateCuboid
    {
        public Ellevel3D_Structure_PointXY Center;

        public float Length;

        public float Width;

        public float Angle;

        public float MiddleZ;

        public float ZLength;
    }
}
