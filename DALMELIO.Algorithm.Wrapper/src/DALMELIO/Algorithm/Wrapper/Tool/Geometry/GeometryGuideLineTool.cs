/*
 * Wraps the native line tool to produce a guide line from one or two features. The image is
 * checked and set as input, the features are packed into a parameter struct, and the tool handle
 * is configured, computed and queried in that order. The native start and end points become a
 * segment, which is converted with ToLine and tagged with the image's space name. Every exit
 * passes through the finally, which releases the result buffer by tool type.
 */
using System;
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Geometry
{
    /// <summary>
    /// Builds a guide line from one or two features and returns it as an infinite line.
    /// </summary>
    public class GeometryGuideLineTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.ToolLineTool;

        public bool GetGuideLine(IVPImage image, DalreNo_Enum_ToolLine_LineType distance_Type, VPGeometry geometry1, VPGeometry geometry2, out string errorCode, out VPLine toolLine)
        {
            // toolLine starts null, so any false return leaves the caller without a line.
            toolLine = null;
            errorCode = "";
            // resultPtr stays 0 until GetToolResults fills it; the finally passes it to the
            // release call either way.
            long resultPtr = 0;
            try
            {
                if (!(image is VPImage8Gray))
                {
                    errorCode = "0x00460008";
                    return false;
                }
                if (!SetInputImage(image, out errorCode))
                {

                    return false;
                }

                DalreNo_Structure_ToolLine_Parameter param = new DalreNo_Structure_ToolLine_Parameter();
                param.Type = distance_Type;
                param.Feature1 = DALRENOHelper.VPGeometryToStructureFeature(geometry1);
                // geometry2 is optional; when null, Feature2 stays at its default for line types
                // needing one feature.
                if (geometry2 != null)
                {
                    param.Feature2 = DALRENOHelper.VPGeometryToStructureFeature(geometry2);
                }

                unsafe
                {
                    // The address of the stack local param is passed as a long and is valid only
                    // until this method returns.
                    IntPtr ptr1 = (IntPtr)(&param);
                    if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)ptr1, LogFunc), out errorCode))
                    {

                        return false;
                    }
                    // Compute runs after SetToolParameter and before GetToolResults; each failing
                    // step returns with the code that Check produced.
                    if (!Check(BasicFunctions.DalreNo_Function_Compute(toolPtr, 0L, LogFunc), out errorCode))
                    {

                        return false;
                    }
                    if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref resultPtr, LogFunc), out errorCode))
                    {

                        return false;
                    }
                    // The result is read in place from native memory, so every read must happen
                    // before the finally releases it.
                    DalreNo_Structure_ToolLine_Result* r = (DalreNo_Structure_ToolLine_Result*)resultPtr;
                    float p1x = r->Line.StartPoint.X;
                    float p1y = r->Line.StartPoint.Y;
                    float p2x = r->Line.EndPoint.X;
                    float p2y = r->Line.EndPoint.Y;

                    // Start and end points are copied from the native line into a segment before
                    // it is converted to a line.
                    toolLine = new VPLineSegment(p1x, p1y, p2x, p2y).ToLine();
                    // The cast assumes the image is VPImage, which the earlier gray check makes
                    // hold for VPImage8Gray.
                    toolLine.SpaceName = (image as VPImage).CurrentSpaceName;
                    return true;
                }
            }
            finally
            {
                // Runs on every exit path; the release result does not replace an earlier
                // errorCode.
                string releaseError;
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultPtr), out releaseError))
                {
                    if (string.IsNullOrEmpty(errorCode))
                    {
                        errorCode = releaseError;
                    }
                    RunningLog.WriteError(Core.Enums.VPModule.EllevelAlgorithm, GetType().Name, GetType().Name, releaseError);
                }
            }
        }

    }
}
