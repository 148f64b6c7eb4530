/*
 * Fits a line to a caller-given point list with the native fit tool. The outlier number is set as
 * the tool parameter, the points are copied into a pinned native array, Compute runs, and the
 * result is read and then released. The line, segment and midpoint are taken from native
 * coordinates with no transform and labeled with the first point's space. Outliers are flagged in
 * Points and dropped from FitPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine
{
    public class FitLineTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type
        {
            get
            {
                return DalreNo_Enum_ToolType.FitLineTool;
            }
        }

        /// <summary>
        /// Needs a non-null parameter with at least 2 points, or it returns false with an error
        /// code and an empty result. Native failures also return false with the errorCode from
        /// Check.
        /// </summary>
        public unsafe bool FitLine(FitLineParameter parameter, out FitLineResult result, out string errorCode)
        {
            errorCode = string.Empty;
            result = new FitLineResult();

            ///检查参数
            if (parameter == null || parameter.Points.Count < 2)
            {
                errorCode = "0x00411060";
                return false;
            }

            // The first point's space name labels all outputs, and no conversion between spaces is
            // done.
            var defaultSpace = parameter.Points[0].SpaceName;

            ///***********设置工具参数***********
            var inputParam = new DalreNo_Structure_FitLineTool_Parameter();
      
            // Only OutlierNumber is set, so the rest of the native struct stays zeroed.
            inputParam.OutlierNumber = parameter.OutlierNumber;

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
                ps[i] = new DalreNo_Structure_Point()
                {
                    X = (float)parameter.Points[i].X,
                    Y = (float)parameter.Points[i].Y
                };

                // Index is the position in ps, the position that the native outlier indices refer
                // to.
                var p = new ResultPoint()
                {
                    Index = i,
                    X = parameter.Points[i].X,
                    Y = parameter.Points[i].Y,
                    SpaceName = defaultSpace
                };
                result.Points.Add(p);
                // The same object goes into both lists, so a later change to its Quality or Color
                // shows in both.
                result.FitPoints.Add(p);
            }

            // ps is pinned so PointSetPtr stays valid, and Compute must run inside this block.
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
                    var fitResult = (DalreNo_Structure_FitLineTool_Result*)ptr;
                    // The line comes from the native center and angle, and the segment comes from
                    // the native start and end points.
                    result.Line = new VPLine(fitResult->Line.CenterPoint.X, fitResult->Line.CenterPoint.Y, fitResult->Line.Angle) { SpaceName = defaultSpace };
                    result.Segment = new VPLineSegment(fitResult->Line.StartPoint.X, fitResult->Line.StartPoint.Y, fitResult->Line.EndPoint.X, fitResult->Line.EndPoint.Y) { SpaceName = defaultSpace };
                    // The midpoint is taken from the segment rather than from the line center, and
                    // it is drawn as a cross.
                    result.Midpoint = new VPPoint(result.Segment.MidX, result.Segment.MidY) { SpaceName = defaultSpace, Mode = PointMode.Cross };
                    result.Rms = fitResult->Rms;
                    result.OutlierCount = fitResult->OutlierCount;

                    // Outlier indices are collected here so FitPoints can be filtered once after
                    // the loop.
                    var outlierIndex = new List<int>();

                    for (int i = 0; i < fitResult->OutlierCount; i++)
                    {
                        result.Points[fitResult->OutlierIndicesPtr[i]].Quality = ResultPointQuality.OutLine;
                        result.Points[fitResult->OutlierIndicesPtr[i]].Color = "#ffff0000";
                        outlierIndex.Add(fitResult->OutlierIndicesPtr[i]);
                    }
                    // Drops every point whose Index is an outlier. Example: with 5 points and
                    // outlier indices 1 and 3, FitPoints keeps indices 0, 2 and 4, while Points
                    // keeps all five with 1 and 3 in red.
                    result.FitPoints.RemoveAll(point => outlierIndex.Contains((point as ResultPoint).Index));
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
