/*
 * Runs a pyramid calibration on a range image through a native library and converts its output
 * into a PyramidCalibrationResult. The image becomes a native range-image structure, the pyramid
 * dimensions and a model file path fill a parameter structure, and an optional rotated ROI is
 * mapped into pixel coordinates. On native failure the method returns false with Success false and
 * the error code; otherwise it copies the index, mirror flag, an optional 3D transform and eight
 * intersection points.
 */
using PellaZa;
using System;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public class PyramidCalibrationTool : VP3DToolBase
    {
        /// <summary>
        /// Built once per instance from ServiceManager.RootPath; the appended null character
        /// terminates the string for native code, and ASCII encoding turns any non-ASCII path
        /// character into '?'.
        /// </summary>
        private byte[] _rootPathBytes = Encoding.ASCII.GetBytes(ServiceManager.RootPath + "PyramidCodeLocate_onnx.bin" + "\0");
        /// <summary>
        /// 金字塔标定
        /// </summary>
        public bool Calibrate(IVPImage vpImage, VPRectAffine roi, PyramidCalibrationParameter parameter, out PyramidCalibrationResult result, out string errorCode)
        {
            result = new PyramidCalibrationResult();
            errorCode = string.Empty;

            // Null when the image is not a VPImage16Range; it is used only for the ROI transform
            // below.
            var rangeImage16 = vpImage as DALMELIO.Core.Image.VPImage16Range;
            Ellevel3D_Structure_RangeImage target = ELLEVEL3DHelper.VPImage16RangeToStructure(vpImage);

            unsafe
            {
                // Pins the byte array so the pointer held in param stays valid during the native
                // call; that pointer must not be kept past this block.
                fixed (byte* path = _rootPathBytes)
                {
                    Ellevel3D_Structure_PyramidCalibration_parameters param = new Ellevel3D_Structure_PyramidCalibration_parameters()
                    {
                        topWidth = (float)parameter.PyramidTopWidth,
                        bottomWidth = (float)parameter.PyramidBottomWidth,
                        height = (float)parameter.PyramidHeight,
                        neighborDistance = (float)parameter.PyramidNeighborDistance,
                        arrowModelPath = path
                    };

                    Ellevel3D_Structure_Roi elleVel3DRoi = new Ellevel3D_Structure_Roi();
                    if (roi != null)
                    {
                        // Maps from the ROI's own space into "Pixel", matching UsePixelCoordinate
                        // = 1 below.
                        var transform = rangeImage16.GetTransform(roi.SpaceName, "Pixel");
                        elleVel3DRoi.UsePixelCoordinate = 1;
                        elleVel3DRoi.Transform = ELLEVEL3DHelper.VPTransformToStructure3D(transform);
                        elleVel3DRoi.Type = Ellevel3D_Enum_PointSetRegionType.RotCuboidXY;
                        elleVel3DRoi.RotCuboid = new Ellevel3D_Structure_UniformRotateCuboid();
                        elleVel3DRoi.RotCuboid.Center = new Ellevel3D_Structure_PointXY() { X = (float)roi.CenterX, Y = (float)roi.CenterY };
                        elleVel3DRoi.RotCuboid.Angle = (float)roi.Rotation;
                        // Width and height cross over: a ROI 100 wide and 40 high becomes Length
                        // 100 and Width 40.
                        elleVel3DRoi.RotCuboid.Width = (float)roi.Height;
                        elleVel3DRoi.RotCuboid.Length = (float)roi.Width;
                    }

                    Ellevel3D_Structure_PyramidCalibration_result cali_result = new Ellevel3D_Structure_PyramidCalibration_result();

                    // Returns before cali_result is read, so a failed call yields no index,
                    // transform or points.
                    if (!Check(PyramidCalibrationFunctions.Ellevel3D_Function_PyramidCalibration(target, elleVel3DRoi, param, LogFunc, ref cali_result), out errorCode))
                    {
                        result.Success = false;
                        result.ErrorCode = errorCode;
                        return false;
                    }

                    result.Index = cali_result.index;
                    // Only the value 1 counts as mirrored; any other value gives false.
                    result.Mirror = cali_result.mirror == 1;
                    // Transform3D is set only for a D3 transform; otherwise it keeps its default.
                    if (cali_result.transform.type == Ellevel3D_Enum_TransformType.D3)
                    {
                        result.Transform3D = ELLEVEL3DHelper.StructToVPTransform3D(cali_result.transform.transform3D);
                    }

                    // Eight points in intersection1 to intersection8 order, each tagged with space
                    // "Current".
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection1.X, cali_result.intersection1.Y, cali_result.intersection1.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection2.X, cali_result.intersection2.Y, cali_result.intersection2.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection3.X, cali_result.intersection3.Y, cali_result.intersection3.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection4.X, cali_result.intersection4.Y, cali_result.intersection4.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection5.X, cali_result.intersection5.Y, cali_result.intersection5.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection6.X, cali_result.intersection6.Y, cali_result.intersection6.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection7.X, cali_result.intersection7.Y, cali_result.intersection7.Z) { SpaceName = "Current" });
                    result.IntersectionPoints.Add(new VPPoint3D(cali_result.intersection8.X, cali_result.intersection8.Y, cali_result.intersection8.Z) { SpaceName = "Current" });
                }
            }
            return true;
        }
    }
}
