/*
 * Runs the native circle-location tool on an 8-bit gray image. The caliper arc ROI is moved into
 * pixel space and turned into a native parameter struct. The calls then go in a fixed order: set
 * image, set parameter, compute, get results, release results. The native circle and points are
 * mapped back into the image's current space. Each point starts as in-line and is then re-marked
 * as an outlier or invalid from the index arrays in the native result.
 */
using System;
using System.Linq;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.CircleLocation
{
    public class CircleLocationTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type
        {
            get
            {
                return DalreNo_Enum_ToolType.CircleLocationTool;
            }
        }
        /// <summary>
        /// Returns true with a filled result. On any failure it returns false with errorCode set,
        /// and result stays a fresh, empty CircleLocationResult.
        /// </summary>
        public unsafe bool DetectCircle(IVPImage image, VPCaliperCircularArc roi, CircleLocationParameter parameter, out CircleLocationResult result, out string errorCode)
        {
            errorCode = string.Empty;
            result = new CircleLocationResult();

            // Only VPImage8Gray is accepted, and any other image fails before a native call is
            // made.
            if (!(image is VPImage8Gray))
            {
                errorCode = "0x00460008";
                return false;
            }
            ///set image
            if (!SetInputImage(image, out errorCode))
            {
                return false;
            }

            ///trans param
            var imageTrans = image.GetTransform("Pixel", image.CurrentSpaceName);
            // imageTrans maps native pixel output back to the image's current space. toPixel moves
            // the ROI from its own space into pixels, the space the native tool receives.
            var toPixel = image.GetTransform(roi.SpaceName, "Pixel");

            var roiPixel = roi.Transform(toPixel);

            DalreNo_Structure_CircleLocationTool_Parameter para = ConvertParameter(roiPixel, parameter);

            // para is a stack local, so its address stays fixed without pinning for the
            // SetToolParameter call.
            IntPtr i_para = (IntPtr)(&para);
            if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, i_para.ToInt64(), LogFunc), out errorCode))
            {
                return false;
            }
            // 0 is passed as the compute input, and the image was supplied earlier through
            // SetInputImage.
            if (!Check(BasicFunctions.DalreNo_Function_Compute(toolPtr, 0, LogFunc), out errorCode))
            {
                return false;
            }
            long ptr = 0;
            if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref ptr, LogFunc), out errorCode))
            {
                // The handle is handed to release even when fetching results failed.
                BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, ptr);
                return false;
            }
            // The finally block releases the native results after a normal copy and after an
            // exception thrown while copying.
            try
            {
                var cptr = (DalreNo_Structure_CircleLocationTool_Result*)ptr;
                // The circle is built from pixel values and then mapped into the image's current
                // space.
                result.Circle = new VPCircle(cptr->Circle.CenterPoint.X, cptr->Circle.CenterPoint.Y, cptr->Circle.Radius).Transform(imageTrans);
                result.Circle.SpaceName = image.CurrentSpaceName;
                result.Center = new VPPoint(result.Circle.CenterX, result.Circle.CenterY) { Mode = PointMode.Normal };
                result.Center.SpaceName = image.CurrentSpaceName;

                // Each native point becomes an InLine ResultPoint whose Index is its position in
                // the native array, the position that the outlier and invalid index arrays refer
                // to.
                var ps = cptr->AllPointsHandle;
                for (int i = 0; i < cptr->PointSize; i++)
                {
                    ///Deal Caliper Roi to Pixel To Our Space
                    imageTrans.Transform(ps[i].X, ps[i].Y, out double x, out double y);
                    result.Points.Add(new ResultPoint()
                    {
                        Index = i,
                        X = x,
                        Y = y,
                        Quality = ResultPointQuality.InLine,
                        SpaceName = image.CurrentSpaceName
                    });
                }
                var o_ps = cptr->OutlierIndicesHandle;
                for (int i = 0; i < cptr->OutlierSize; i++)
                {
                    // Outlier indices address entries in Points by position, and those entries are
                    // re-marked and colored red.
                    result.Points[o_ps[i]].Quality = ResultPointQuality.OutLine;
                    result.Points[o_ps[i]].Color = "#ffff0000";
                }

                var i_ps = cptr->InvalidIndicesHandle;
                for (int i = 0; i < cptr->InvalidSize; i++)
                {
                    // Invalid marking runs after outlier marking, so a point listed in both ends
                    // up Invalid, red and drawn as a cross.
                    result.Points[i_ps[i]].Quality = ResultPointQuality.Invalid;
                    result.Points[i_ps[i]].Color = "#ffff0000";
                    result.Points[i_ps[i]].Mode = PointMode.Cross;
                }

                // Only the start angle and the span come from the transformed ROI. Center and
                // radius come from the found circle, so the arc lies on that circle and covers the
                // searched angle range.
                var arcResult = roiPixel.Transform(imageTrans);
                result.Arc = new VPCircularArc(result.Circle.CenterX, result.Circle.CenterY, result.Circle.Radius, arcResult.StartAngle, arcResult.AngleSpan);
                result.Arc.SpaceName = image.CurrentSpaceName;
            }
            finally
            {
                // A release failure is only logged, and the method still returns true.
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, ptr), out errorCode))
                {
                    RunningLog.WriteError(VPModule.ALGO, GetType().Name, GetType().Name, errorCode);
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the user settings and the pixel-space arc into the native struct and sets both
        /// changed flags to 1 on every call.
        /// </summary>
        private DalreNo_Structure_CircleLocationTool_Parameter ConvertParameter(VPCaliperCircularArc roi, CircleLocationParameter parameter)
        {

            // CaliperWidth takes RectHeight and CaliperHeight takes RectWidth. The edge direction
            // follows the ROI's IsInsideOut flag.
            var para = new DalreNo_Structure_CircleLocationTool_Parameter()
            {
                EdgeThreshold = (float)parameter.EdgeThreshold,
                SmoothKernelSize = parameter.SmoothKernelSize,
                Transition = parameter.EdgeTransation1,
                SwitchPoint = parameter.SwitchPoint,
                Direction = roi.IsInsideOut ? DalreNo_Enum_CircleLocation_EdgeDirection.InsideOut : DalreNo_Enum_CircleLocation_EdgeDirection.OutsideIn,
                OutlierNumber = parameter.OutlierNumber,

                CaliperNumber = roi.Count,
                CaliperWidth = (float)roi.RectHeight,
                CaliperHeight = (float)roi.RectWidth,
                ParamChanged = 1,
                RegionParamChanged = 1
            };
            // The arc geometry goes into the nested CircleParam after the initializer, with each
            // value narrowed from double to float.
            para.CircleParam.CenterX = (float)roi.CenterX;
            para.CircleParam.CenterY = (float)roi.CenterY;
            para.CircleParam.Radius = (float)roi.Radius;
            para.CircleParam.StartAngle = (float)roi.StartAngle;
            para.CircleParam.AngleRange = (float)roi.AngleSpan;
            return para;
        }
    }
}
