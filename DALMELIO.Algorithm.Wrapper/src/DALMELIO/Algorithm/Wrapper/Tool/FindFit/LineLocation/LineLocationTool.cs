/*
 * Runs the native line-location tool on an 8-bit gray image with a caliper line-segment ROI. The
 * ROI is moved into pixel space and turned into a native parameter struct, and its mirror flag may
 * be forced on after a check of the ROI transform. The parameter is then set and Compute runs. The
 * native segment and edge points are mapped back into the image's current space. A static
 * UseOpenGL flag, read from system settings when the type is first used, decides whether the
 * transform check runs.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.SystemServices;
using WelmeFen;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation
{
    public class LineLocationTool : VPToolBase
    {
        /// <summary>
        /// Only the static constructor sets this flag, so it keeps one value for the life of the
        /// process.
        /// </summary>
        public static bool UseOpenGL { get; private set; }

        /// <summary>
        /// Runs once before the type's first use. The text is lowercased before the compare, so any
        /// case of "true" turns the flag on and every other value turns it off. The second
        /// argument, "true", is passed as the fallback.
        /// </summary>
        static LineLocationTool()
        {
            var config = ServiceManager.Instance.GetService<ISystemSettingManager>();
            UseOpenGL = config.GetParameterValue<string>("UseOpenGL", "true").ToLower() == "true";
        }

        protected override DalreNo_Enum_ToolType Type
        {
            get
            {
                return DalreNo_Enum_ToolType.LineLocationTool;
            }
        }

        /// <summary>
        /// Returns true with a filled result. On any failure it returns false with errorCode set,
        /// and result stays a fresh, empty LineLocationResult.
        /// </summary>
        public unsafe bool DetectLine(IVPImage image, VPCaliperLineSegment roi, LineLocationParameter parameter, out LineLocationResult result, out string errorCode)
        {
            errorCode = string.Empty;
            result = new LineLocationResult();
            // Only VPImage8Gray is accepted, and any other image fails before a native call is
            // made.
            if (!(image is VPImage8Gray))
            {
                errorCode = "0x00460008";
                return false;
            }
            else
            {
                ///set image
                if (!SetInputImage(image, out errorCode))
                {
                    return false;
                }
                ///trans param
                var pixelImageTransform = image.GetTransform("Pixel", image.CurrentSpaceName);
                // roiTrans maps the ROI's space to pixels. It moves the ROI and is also checked
                // below for mirroring.
                var roiTrans = image.GetTransform(roi.SpaceName, "Pixel");

                var roiRun = roi.Transform(roiTrans);

                DalreNo_Structure_LineLocationTool_Parameter para = ConvertParameter(roiRun, parameter);
                // The unit x and y axes are pushed through the ROI-to-pixel transform and the
                // angle between them is measured. An angle below 0 or above 180 sets caliperMirror
                // to 1, and this step never clears the flag. Example: an identity transform keeps
                // (1,0) and (0,1) at 90 and leaves the ROI's own flag. A y flip turns (0,1) into
                // (0,-1), which reads as -90 or 270, and either value sets the flag.
                if (UseOpenGL)
                {
                    var A = new VPVector(1, 0);
                    var B = new VPVector(0, 1);
                    A = roiTrans.Transform(A);
                    B = roiTrans.Transform(B);
                    var angle = VPVector.AngleBetween(A, B);
                    if (angle < 0 || angle > 180)
                    {
                        para.caliperMirror = 1;
                    }
                }

                // para is a stack local, so its address stays fixed for the SetToolParameter call.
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
                try
                {
                    var cptr = (DalreNo_Structure_LineLocationTool_Result*)ptr;
                    // The segment is built from pixel values and mapped to the current space. The
                    // line and midpoint are derived from the mapped segment, so they need no
                    // transform of their own.
                    result.LineSegment = new VPLineSegment(cptr->Line.StartPoint.X, cptr->Line.StartPoint.Y, cptr->Line.EndPoint.X, cptr->Line.EndPoint.Y).Transform(pixelImageTransform);
                    result.LineSegment.SpaceName = image.CurrentSpaceName;
                    result.Line = result.LineSegment.ToLine();
                    result.Line.SpaceName = image.CurrentSpaceName;
                    result.MidPoint = new VPPoint(result.LineSegment.MidX, result.LineSegment.MidY) { Mode = PointMode.Cross };
                    result.MidPoint.SpaceName = image.CurrentSpaceName;
                    // Each native point becomes an InLine ResultPoint whose Index is its position
                    // in the native array, the position the index arrays below refer to.
                    var ps = cptr->PointsPtr;
                    for (int i = 0; i < cptr->PointCount; i++)
                    {
                        ///Deal Caliper Roi to Pixel To Our Space
                        pixelImageTransform.Transform(ps[i].X, ps[i].Y, out double x, out double y);
                        result.Points.Add(new ResultPoint()
                        {
                            Index = i,
                            X = x,
                            Y = y,
                            Quality = ResultPointQuality.InLine,
                            SpaceName = image.CurrentSpaceName
                        });
                    }
                    var o_ps = cptr->OutlierIndicesPtr;
                    for (int i = 0; i < cptr->OutlierCount; i++)
                    {
                        // Outlier indices address Points by position, and those entries are
                        // re-marked and colored red.
                        result.Points[o_ps[i]].Quality = ResultPointQuality.OutLine;
                        result.Points[o_ps[i]].Color = "#ffff0000";
                    }
                    var i_ps = cptr->InvalidIndicesPtr;
                    for (int i = 0; i < cptr->InvalidCount; i++)
                    {
                        // Invalid marking runs after outlier marking, so a point in both lists
                        // ends up Invalid, red and drawn as a cross.
                        result.Points[i_ps[i]].Quality = ResultPointQuality.Invalid;
                        result.Points[i_ps[i]].Color = "#ffff0000";
                        result.Points[i_ps[i]].Mode = PointMode.Cross;
                    }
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
        }

        /// <summary>
        /// Copies the edge settings and the pixel-space ROI endpoints into the native struct.
        /// CaliperWidth takes RectHeight and CaliperHeight takes RectWidth. caliperMirror starts
        /// from the ROI's own flag, and DetectLine may raise it to 1 afterwards.
        /// </summary>
        private DalreNo_Structure_LineLocationTool_Parameter ConvertParameter(VPCaliperLineSegment roi, LineLocationParameter parameter)
        {

            var para = new DalreNo_Structure_LineLocationTool_Parameter()
            {
                EdgeThreshold = (float)parameter.EdgeThreshold,
                SmoothKernelSize = parameter.SmoothKernelSize,

                EdgeMode = parameter.EdgeMode,
                EdgeTransation1 = parameter.EdgeTransation1,
                EdgeTransation2 = parameter.EdgeTransation2,

                EdgePairWidth = (float)parameter.EdgePairWidth,
                SwitchPoint = parameter.SwitchPoint,
                OutlierNumber = parameter.OutlierNumber,

                CaliperNumber = roi.Count,
                CaliperWidth = (float)roi.RectHeight,
                CaliperHeight = (float)roi.RectWidth,

                RoiStartX = (float)roi.StartX,
                RoiStartY = (float)roi.StartY,
                RoiEndX = (float)roi.EndX,
                RoiEndY = (float)roi.EndY,
                caliperMirror = (byte)(roi.CaliperMirror ? 1 : 0)
            };
            return para;
        }
    }
}
