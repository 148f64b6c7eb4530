/*
 * Computes a gray-level histogram of an 8-bit gray image, optionally limited to one ROI, through
 * the native histogram tool, and copies the native result into a managed HistogramResult. The
 * steps run in a fixed order: input image, region, parameters, compute, then result fetch. Any
 * failing step returns false with its error code and leaves result as the empty instance created
 * at the start. Once results are fetched, the native buffer is released in a finally block, even
 * if copying throws.
 */
using System;
using WelmeFen;
using DALMELIO.Core.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Histogram
{
    public class HistogramTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.HistogramTool;
        
        public bool Calculate(IVPImage image, VPGeometry roi, HistogramParameter parameter, out HistogramResult result, out string errorCode)
        {
            errorCode = string.Empty;
            result = new HistogramResult();
            if (!(image is VPImage8Gray))
            {
                errorCode = "0x00460008";
                return false;
            }
            if (!SetInputImage(image, out errorCode))
            {
                return false;
            }
            // With no ROI, an empty region array is passed with a count of 0. A ROI becomes one
            // region, built with its transform into pixel space.
            DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
            if (roi != null)
            {
                regions = new DalreNo_Structure_RegionTypeAndParam[1];
                regions[0] =  DALRENOHelper.VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
            }
            if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regions, regions.Length, LogFunc), out errorCode))
            {
                return false;
            }
            DalreNo_Structure_HistogramTool_Parameter hist = new DalreNo_Structure_HistogramTool_Parameter
            {
                MinThreshold = (byte)parameter.MinThreshold,
                MaxThreshold = (byte)parameter.MaxThreshold,
                BinSize = parameter.BinSize
            };
            unsafe
            {
                // hist is a local struct, so its address does not move during the native call.
                IntPtr param = (IntPtr)(&hist);
                if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)param, LogFunc), out errorCode))
                {
                    return false;
                }
                if (!Check(BasicFunctions.DalreNo_Function_Compute(toolPtr, 0L, LogFunc), out errorCode))
                {
                    return false;
                }
                long resultPtr = 0;
                if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref resultPtr, LogFunc), out errorCode))
                {
                    // A failed fetch still hands resultPtr, which may still be 0, to the release
                    // call before returning.
                    BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultPtr);
                    return false;
                }
                try
                {
                    DalreNo_Structure_HistogramTool_Result* r = (DalreNo_Structure_HistogramTool_Result*)resultPtr;
                    result.HistogramSize = r->HistSize;
                    result.MiddleGray = r->MiddleGray;
                    result.MeanGray = r->MeanGray;
                    result.MinValue = r->MinVal;
                    result.MaxValue = r->MaxVal;
                    result.Variance = r->Variance;
                    result.StandardDeviation = r->StandardDeviation;
                    // Each of the four arrays gets HistSize entries, and the loop reads that many
                    // values from each native pointer; a HistSize of 256 gives four 256-entry
                    // arrays filled from index 0 to 255.
                    result.Histogram = new int[r->HistSize];
                    result.RatioHistogram = new double[r->HistSize];
                    result.AccumulateHistogram = new int[r->HistSize];
                    result.RatioAccumulateHistogram = new double[r->HistSize];
                    for (int i = 0; i < r->HistSize; i++)
                    {
                        result.Histogram[i] = (int)r->HistogramPtr[i];
                        result.RatioHistogram[i] = r->RatioHistPtr[i];
                        result.AccumulateHistogram[i] = (int)r->AccumulateHistPtr[i];
                        result.RatioAccumulateHistogram[i] = r->RatioAccumulateHistPtr[i];
                    }
                }
                finally
                {
                    // A failed release is logged and its code is written to errorCode, while the
                    // method still returns true.
                    if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultPtr), out errorCode))
                    {
                        RunningLog.WriteError(Core.Enums.VPModule.EllevelAlgorithm, GetType().Name, GetType().Name, errorCode);
                    }
                }
            }
            return true;
        }
    }
}
