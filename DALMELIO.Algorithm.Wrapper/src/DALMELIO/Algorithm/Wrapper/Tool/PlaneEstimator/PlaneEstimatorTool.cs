/*
 * Fits a plane to a range image through one native compute call, either inside a rotated rectangle
 * or circle ROI or around a list of sample points. The image is converted to a native structure.
 * An ROI structure is then filled with a region type, its geometry and a 2D transform into pixel
 * space, and the fit parameters are set for the chosen method. In the point-list path the point
 * array is pinned before the call and freed in a finally block afterwards.
 */
using PellaZa;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator
{
    public class PlaneEstimatorTool : VP3DToolBase
    {
        #region  Fit plane from Image for all points
        /// <summary>
        /// Fits a plane either inside an ROI shape or around a list of points; failures are
        /// reported only through errorCode.
        /// </summary>
        public unsafe void FitPlaneImage_Compute(
            VPImage image,
            VPGeometry roi,
            EstimatorDataSource dataSource,
            List<VPPointRegion> pointList,
            float pointRadius,
            float rmsThreshold,
            float outlierRatio,
            EstimatorFromPointParam pointMethoud,
            Ellevel3D_Enum_FitPlane_FitMethod fitPlaneParamMethoud,
            out Ellevel3D_Structure_FitPlane_Result result,
            out string errorCode)
        {
            Ellevel3D_Structure_RangeImage center_grid_image = ELLEVEL3DHelper.VPImage16RangeToStructure(image);
            Ellevel3D_Structure_Roi roiStructure= new Ellevel3D_Structure_Roi();
            result = new Ellevel3D_Structure_FitPlane_Result();
            // Starts unallocated so the finally block can test it on both paths; only the
            // point-list branch allocates it.
            System.Runtime.InteropServices.GCHandle pointHandle = default(System.Runtime.InteropServices.GCHandle);
            if (dataSource == EstimatorDataSource.FromROI)
            {
                // In the shape branch roi is dereferenced here without a null check, so a null ROI
                // throws.
                VPTransform transform = image.GetTransform(roi.SpaceName, "Pixel");
                // Width and length are swapped on purpose of the mapping shown: rectangle Height
                // goes to Width and rectangle Width to Length, so a 200 by 50 rectangle gives
                // Width 50 and Length 200. Rotation is passed through without unit conversion.
                if (roi is VPRectAffine rectROI)
                {
                    roiStructure.Type = Ellevel3D_Enum_PointSetRegionType.RotCuboidXY;
                    roiStructure.RotCuboid.Center.X = (float)rectROI.CenterX;
                    roiStructure.RotCuboid.Center.Y = (float)rectROI.CenterY;
                    roiStructure.RotCuboid.Width = (float)rectROI.Height;
                    roiStructure.RotCuboid.Length = (float)rectROI.Width;
                    roiStructure.RotCuboid.Angle = (float)rectROI.Rotation;
                }
                else if (roi is VPCircle circleROI)
                {
                    // A circle becomes a full cylinder from 0 to 360. Any other ROI shape matches
                    // neither branch, so the region type and geometry keep their default values
                    // while the transform is still set.
                    roiStructure.Type = Ellevel3D_Enum_PointSetRegionType.CylinderXY;
                    roiStructure.Cylinder.Center.X = (float)circleROI.CenterX;
                    roiStructure.Cylinder.Center.Y = (float)circleROI.CenterY;
                    roiStructure.Cylinder.Radius = (float)circleROI.Radius;
                    roiStructure.Cylinder.StartAngle = 0.0f;
                    roiStructure.Cylinder.EndAngle = 360;
                }
                roiStructure.UsePixelCoordinate = 1;
                // The ROI geometry stays in the coordinates of roi.SpaceName; this transform
                // carries it into pixel space.
                roiStructure.Transform.transform2D = ELLEVEL3DHelper.VPTransformToStructure2D(transform);
            }
            else
            {
                // Points are treated as being in the "Current" space whatever space they came
                // from, and this transform maps them to pixels.
                VPTransform transform = image.GetTransform("Current", "Pixel");
                roiStructure.Type = Ellevel3D_Enum_PointSetRegionType.RectGridXY;
                // Each point becomes a small sampling patch of pointRadius; method picks how
                // points are taken from it.
                roiStructure.GridRect.pointSize = pointList.Count;
                roiStructure.GridRect.radius = pointRadius;
                roiStructure.GridRect.method = (int)pointMethoud;
                roiStructure.UsePixelCoordinate = 1;
                roiStructure.Transform.transform2D = ELLEVEL3DHelper.VPTransformToStructure2D(transform);
                Ellevel3D_Structure_PointXY[] pointarry = new Ellevel3D_Structure_PointXY[pointList.Count];
                for (int i = 0; i < pointList.Count; i++)
                {
                    // Point coordinates are narrowed from double to float here.
                    pointarry[i].X = (float)pointList[i].X;
                    pointarry[i].Y = (float)pointList[i].Y;
                }
                // The native side reads points through this raw pointer, so pointarry must stay
                // valid until the fit call returns.
                pointHandle = System.Runtime.InteropServices.GCHandle.Alloc(pointarry, System.Runtime.InteropServices.GCHandleType.Pinned);
                roiStructure.GridRect.points = (Ellevel3D_Structure_PointXY*)System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(pointarry, 0);
            }

            Ellevel3D_Structure_FitPlane_Parameter paramStructure = new Ellevel3D_Structure_FitPlane_Parameter();
            paramStructure.fitMethod = fitPlaneParamMethoud;
            // Only the threshold that the chosen fit method uses is set; the others keep their
            // default values.
            if (fitPlaneParamMethoud == Ellevel3D_Enum_FitPlane_FitMethod.OptimizeRMS)
            {
                paramStructure.rmsThreshold = rmsThreshold;
            }
            // Both trim methods use the same outlierRatio field, while OptimizeRMS uses only
            // rmsThreshold, so for OptimizeRMS outlierRatio keeps its default.
            if (fitPlaneParamMethoud == Ellevel3D_Enum_FitPlane_FitMethod.TrimRMSByDistance)
            {
                paramStructure.outlierRatio = outlierRatio;
            }
            if (fitPlaneParamMethoud == Ellevel3D_Enum_FitPlane_FitMethod.TrimRMSByZeroPlane)
            {
                paramStructure.outlierRatio = outlierRatio;
            }
            try
            {
                // Check's return value is discarded, and result is filled by reference, so callers
                // tell success from failure only through errorCode.
                Check(FitPlaneFunctions.Ellevel3D_Function_FitPlane_Image_Compute(center_grid_image, ref roiStructure, 1, paramStructure, LogFunc, ref result), out errorCode);
            }
            finally
            {
                // On the ROI path the handle was never allocated, and freeing an unallocated
                // GCHandle throws InvalidOperationException, which this check avoids.
                if (pointHandle.IsAllocated)
                {
                    pointHandle.Free();
                }
            }
        }
        #endregion
    }
}
