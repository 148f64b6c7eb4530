/*
 * Fits a circle to a caller-given point list with the native fit tool, and no image is involved.
 * The outlier number is set as the tool parameter first. The points are then copied into a pinned
 * native array, Compute runs, and the circle, RMS and outlier indices are copied back before the
 * native result is released. Every output takes the space name of the first input point, and no
 * coordinate transform is applied.
 */
using System;
using System.Linq;
using WelmeFen;
using DALMELIO.Core.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle
{
    public class FitCircleTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type
        {
            get
            {
                return DalreNo_Enum_ToolType.FitCircleTool;
            }
        }

        /// <summary>
        /// Needs a non-null parameter with at least 3 points, or it returns false with an error
        /// code and an empty result. Native failures also return false with the errorCode from
        /// Check.
        /// </summary>
        public unsafe bool FitCircle(FitCircleParameter parameter, out FitCircleResult result, out string errorCode)
        {
            errorCode = string.Empty;
            result = new FitCircleResult();

            ///检查参数
            if (parameter == null || parameter.Points.Count < 3)
            {
                errorCode = "0x00411050";
                return false;
            }

            // The first point's space name labels every output, and points in other spaces are not
            // converted.
            var defaultSpace = parameter.Points[0].SpaceName;

            ///***********设置工具参数***********
            var inputParam = new DalreNo_Structure_FitCircleTool_Parameter();

            // Only OutlierNumber is set, so every other field of the new native struct keeps its
            // default zero.
            inputParam.OutlierNumber = parameter.OutlierNumber;

            // inputParam is a stack local, so its address can be taken without pinning.
            var pi_p = &inputParam;
            var i_p = (IntPtr)pi_p;
            if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, i_p.ToInt64(), LogFunc), out errorCode))
            {
                return false;
            }

            ///**********设置输入参数***********

            var ps = new DalreNo_Structure_Point[parameter.Points.Count];

            for (int i = 0; i < parameter.Points.Count; i++)
            {
                // Coordinates are narrowed to float for the native call, while the ResultPoints
                // keep the original doubles.
                ps[i] = new DalreNo_Structure_Point()
                {
                    X = (float)parameter.Points[i].X,
                    Y = (float)parameter.Points[i].Y
                };

                // Index equals the position in ps, the position that the native outlier indices
                // point back to.
                result.Points.Add(new ResultPoint()
                {
                    Index = i,
                    X = parameter.Points[i].X,
                    Y = parameter.Points[i].Y,
                    SpaceName = defaultSpace
                });
            }

            // fixed pins ps so the native side can read it through PointSetPtr. The address is
            // valid only inside this block, which is why Compute runs here.
            fixed (DalreNo_Structure_Point* p = ps)
            {
                var i_ps = new DalreNo_Structure_PointSet()
                {
                    PointCount = parameter.Points.Count,
                    PointSetPtr = ((IntPtr)p).ToInt64()
                };
                var pi_is = &i_ps;
                var i_is = (IntPtr)pi_is;
                if (!Check(BasicFunctions.DalreNo_Function_Compute(toolPtr, i_is.ToInt64(), LogFunc), out errorCode))
                {
                    return false;
                }

                ///**********获取结果***********
                long ptr = 0;
                if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref ptr, LogFunc), out errorCode))
                {
                    // The handle is handed to release even when fetching results failed.
                    BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, ptr);
                    return false;
                }
                try
                {
                    var fitResult = (DalreNo_Structure_FitCircleTool_Result*)ptr;
                    // The circle and center are copied from the native result unchanged.
                    result.Circle = new VPCircle(fitResult->Circle.CenterPoint.X, fitResult->Circle.CenterPoint.Y, fitResult->Circle.Radius) { SpaceName = defaultSpace };
                    result.CenterPoint = new VPPoint(fitResult->Circle.CenterPoint.X, fitResult->Circle.CenterPoint.Y) { SpaceName = defaultSpace };
                    result.Rms = fitResult->Rms;
                    result.OutlierCount = fitResult->OutlierCount;
                    // Each returned outlier index marks the matching input point as OutLine and
                    // colors it red.
                    for (int i = 0; i < fitResult->OutlierCount; i++)
                    {
                        result.Points[fitResult->OutlierIndicesPtr[i]].Quality = ResultPointQuality.OutLine;
                        result.Points[fitResult->OutlierIndicesPtr[i]].Color = "#ffff0000";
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
    }
}
