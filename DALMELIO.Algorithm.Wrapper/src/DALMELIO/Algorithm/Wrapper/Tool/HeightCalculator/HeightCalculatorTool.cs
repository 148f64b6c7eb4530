/*
 * Measures surface heights inside a region of a 16-bit range image relative to a 3D plane, by
 * filling the native surface-height structures and calling the compute function. Neither method
 * returns a value, so success or failure is reported only through errorCode. ReleaseResult hands a
 * result struct to the native release function.
 */
using PellaZa;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.HeightCalculator
{
    public class HeightCalculatorTool : VP3DToolBase
    {
        public void ReleaseResult(Ellevel3D_Structure_SurfaceHeight_Result result, out string errorCode)
        {
            Check(SurfaceHeightFunction.Ellevel3D_Function_SurfaceHeight_Image_ReleaseResult(ref result), out errorCode);
        }

        public void CalculateHeight(VPImage image, VPPlane3D plane, VPGeometry roi, float lowTailPercent, float highTailPercent, byte heightFilter, float heightMin, float heightMax,
            out Ellevel3D_Structure_SurfaceHeight_Result result, out string errorCode)
        {
            Ellevel3D_Structure_RangeImage h1 = ELLEVEL3DHelper.VPImage16RangeToStructure(image);
            Ellevel3D_Structure_Plane3D p1 = new Ellevel3D_Structure_Plane3D();
            // The plane point and normal are narrowed from double to float for the native struct.
            p1.Point.X = (float)plane.Point.X;
            p1.Point.Y = (float)plane.Point.Y;
            p1.Point.Z = (float)plane.Point.Z;
            p1.Normal.X = (float)plane.Normal.X;
            p1.Normal.Y = (float)plane.Normal.Y;
            p1.Normal.Z = (float)plane.Normal.Z;
            Ellevel3D_Structure_Roi roiCuboid = new Ellevel3D_Structure_Roi();
            // The ROI's coordinates stay in its own space, and this transform into "Pixel" space
            // is attached to the ROI struct below.
            VPTransform t = image.GetTransform(roi.SpaceName, "Pixel");
            if (roi is VPRectAffine rect)
            {
                roiCuboid.Type = Ellevel3D_Enum_PointSetRegionType.RotCuboidXY;
                roiCuboid.RotCuboid.Center.X = (float)rect.CenterX;
                roiCuboid.RotCuboid.Center.Y = (float)rect.CenterY;
                // Width and length cross over: a rectangle with Width 40 and Height 10 becomes
                // Length 40 and Width 10.
                roiCuboid.RotCuboid.Width = (float)rect.Height;
                roiCuboid.RotCuboid.Length = (float)rect.Width;
                roiCuboid.RotCuboid.Angle = (float)rect.Rotation;

            }
            else if (roi is VPCircle circle)
            {
                roiCuboid.Type = Ellevel3D_Enum_PointSetRegionType.CylinderXY;
                roiCuboid.Cylinder.Center.X = (float)circle.CenterX;
                roiCuboid.Cylinder.Center.Y = (float)circle.CenterY;
                roiCuboid.Cylinder.Radius = (float)circle.Radius;
                // A full 0 to 360 sweep makes the cylinder cover the whole circle.
                roiCuboid.Cylinder.StartAngle = 0;
                roiCuboid.Cylinder.EndAngle = 360;
            }
            // A ROI that is neither a VPRectAffine nor a VPCircle skips both branches, so the
            // region type and shape fields keep their default values.
            roiCuboid.UsePixelCoordinate = 1;
            roiCuboid.Transform.transform2D = ELLEVEL3DHelper.VPTransformToStructure2D(t);
            Ellevel3D_Structure_SurfaceHeight_Parameters param = new Ellevel3D_Structure_SurfaceHeight_Parameters
            {
                lowTailPercent = lowTailPercent,
                highTailPercent = highTailPercent,
                heightFilter = heightFilter,
                heightMin = heightMin,
                heightMax = heightMax
            };
            result = new Ellevel3D_Structure_SurfaceHeight_Result();
            // result is created fresh and filled by the native call, and Check turns the return
            // code into errorCode.
            Check(SurfaceHeightFunction.Ellevel3D_Function_SurfaceHeight_Image_Compute(h1, p1, ref roiCuboid, 1, param, LogFunc, ref result), out errorCode);
        }
    }
}
