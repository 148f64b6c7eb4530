/*
 * Measures the distance between two geometries on an 8-bit gray image through the native
 * feature-distance tool, returning the distance and the two points it was measured between. The
 * steps run in a fixed order: input image, parameter struct, compute, then result fetch. Any
 * failing step returns false with that step's error code. The native result is released in the
 * finally block on every exit path.
 */
using System;
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Geometry
{
    public class GeometryDistanceTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.FeatureDistanceTool;
        
        public bool MeasureDistance(IVPImage image, DalreNo_Enum_FeatureDistanceTool_Type distance_Type, VPGeometry geometry1, VPGeometry geometry2, out string errorCode, out double distance, out VPPoint p1, out VPPoint p2)
        {
            // Outputs start as NaN, so every early false return leaves the distance and both
            // points as NaN rather than unset.
            distance = double.NaN;
            p1= new VPPoint(double.NaN, double.NaN);
            p2= new VPPoint(double.NaN, double.NaN);
            errorCode = "";
            long resultPtr = 0;
            try
            {
                if (!(image is VPImage8Gray))
                {
                    // Other image formats are rejected with this fixed code before any native
                    // call.
                    errorCode = "0x00460008";
                    return false;
                }
                if (!SetInputImage(image, out errorCode))
                {

                    return false;
                }

                DalreNo_Structure_FeatureDistanceTool_Parameter param = new DalreNo_Structure_FeatureDistanceTool_Parameter();
                param.Type = distance_Type;
                param.Feature1 = DALRENOHelper.VPGeometryToStructureFeature(geometry1);
                param.Feature2 = DALRENOHelper.VPGeometryToStructureFeature(geometry2);
                unsafe
                {
                    // param is a local struct, so its address does not move while the native call
                    // uses it; the pointer is passed as a long.
                    IntPtr ptr1 = (IntPtr)(&param);
                    if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)ptr1, LogFunc), out errorCode))
                    {

                        return false;
                    }
                    if (!Check(BasicFunctions.DalreNo_Function_Compute(toolPtr, 0L, LogFunc), out errorCode))
                    {

                        return false;
                    }
                    if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref resultPtr, LogFunc), out errorCode))
                    {

                        return false;
                    }
                    // resultPtr is read as the native result struct. The float fields widen to
                    // double, and both points are tagged with the image's current space name so
                    // they share the input image's coordinate space.
                    DalreNo_Structure_FeatureDistanceTool_Result* r = (DalreNo_Structure_FeatureDistanceTool_Result*)resultPtr;
                    float v = r->Distance;
                    float p1x = r->Point1.X;
                    float p1y = r->Point1.Y;
                    float p2x = r->Point2.X;
                    float p2y = r->Point2.Y;
                    distance = v;
                    p1 = new VPPoint(p1x, p1y){ SpaceName = image.CurrentSpaceName};
                    p2 = new VPPoint(p2x, p2y){ SpaceName = image.CurrentSpaceName};

                    return true;
                }
            }
            finally
            {
                // The release uses its own code, so an earlier failure code is kept.
                string releaseError;
                // If the method returned before results were fetched, resultPtr is still 0, and
                // the release is called with that value too.
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultPtr), out releaseError))
                {
                    RunningLog.WriteError(Core.Enums.VPModule.EllevelAlgorithm, GetType().Name, GetType().Name, releaseError);
                }
            }
        }

    }
}
