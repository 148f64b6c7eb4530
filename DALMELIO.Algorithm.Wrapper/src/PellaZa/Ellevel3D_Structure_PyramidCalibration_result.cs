/*
 * Value struct in default sequential layout that holds a pyramid calibration result: its
 * transformation, fitted planes and 3D intersection points.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_PyramidCalibration_result
    {
        public Ellevel3D_Structure_Transformation transform;

        public int index;

        /// <summary>
        /// The mirror flag is a byte rather than a bool, so it takes exactly one byte in the
        /// sequential layout.
        /// </summary>
        public byte mirror;

        /// <summary>
        /// There are six planes in all: a base plane, a top plane and four slanted planes.
        /// </summary>
        public Ellevel3D_Structure_Plane3D basePlane;

        public Ellevel3D_Structure_Plane3D topPlane;

        public Ellevel3D_Structure_Plane3D slantPlane1;

        public Ellevel3D_Structure_Plane3D slantPlane2;

        public Ellevel3D_Structure_Plane3D slantPlane3;

        public Ellevel3D_Structure_Plane3D slantPlane4;

        /// <summary>
        /// The eight intersection points are separate fields rather than an array, so the struct
        /// holds them inline.
        /// </summary>
        public Ellevel3D_Structure_PointXYZ intersection1;

        public Ellevel3D_Structure_PointXYZ intersection2;

        public Ellevel3D_Structure_PointXYZ intersection3;

        public Ellevel3D_Structure_PointXYZ intersection4;

        public Ellevel3D_Structure_PointXYZ intersection5;

        public Ellevel3D_Structure_PointXYZ intersection6;

        public Ellevel3D_Structure_PointXYZ intersection7;

        public Ellevel3D_Structure_PointXYZ intersection8;
    }
}
