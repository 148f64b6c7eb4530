/*
 * Copies two planes, each given as a point and a normal, into native single-precision structures
 * and asks the native library for their intersection, filling result and reporting failure through
 * errorCode.
 */
using PellaZa;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.AnglePlanePlane
{
    public class AnglePlanePlaneTool : VP3DToolBase
    {
        public void DoAnglePlanePlane(VPImage image, VPPlane3D plane1, VPPlane3D plane2, out PlanePlaneIntersection_Result result, out string errorCode)
        {
            // Created before the call because the native function fills it through ref.
            result = new PlanePlaneIntersection_Result();
            var vpimage = ELLEVEL3DHelper.VPImage16RangeToStructure(image);
            Ellevel3D_Structure_Plane3D plane1Struct = new Ellevel3D_Structure_Plane3D();
            Ellevel3D_Structure_Plane3D plane2Struct = new Ellevel3D_Structure_Plane3D();

            // Each double is narrowed to float, so coordinates keep only about seven significant
            // digits.
            plane1Struct.Point.X = (float)plane1.Point.X;
            plane1Struct.Point.Y = (float)plane1.Point.Y;
            plane1Struct.Point.Z = (float)plane1.Point.Z;
            plane1Struct.Normal.X = (float)plane1.Normal.X;
            plane1Struct.Normal.Y = (float)plane1.Normal.Y;
            plane1Struct.Normal.Z = (float)plane1.Normal.Z;

            plane2Struct.Point.X = (float)plane2.Point.X;
            plane2Struct.Point.Y = (float)plane2.Point.Y;
            plane2Struct.Point.Z = (float)plane2.Point.Z;
            plane2Struct.Normal.X = (float)plane2.Normal.X;
            plane2Struct.Normal.Y = (float)plane2.Normal.Y;
            plane2Struct.Normal.Z = (float)plane2.Normal.Z;

            // The bool returned by Check is ignored, so callers learn of failure only from
            // errorCode.
            Check(PlanePlaneIntersectionFunction.Ellevel3D_Function_ComputePlanePlaneIntersection(plane1Struct, plane2Struct, LogFunc, ref result), out errorCode);
        }
    }
}
