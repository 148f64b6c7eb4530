/*
 * Wraps the native intersection tool and returns the points where two features meet. After the
 * gray check and SetInputImage, both features and the intersection type go into a stack parameter
 * struct. The tool handle is then configured, computed and queried in that order. The result holds
 * a point count and a pointer to native points, which are copied into the managed array. The
 * finally releases the native result on every exit path.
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
    /// Intersects two features and returns up to two points in an array of fixed length two.
    /// </summary>
    public class GeometryIntersectionTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.FeatureIntersectionTool;

        public bool Intersection(IVPImage image, DalreNo_Enum_FeatureIntersection_Type intersection_Type, VPGeometry geometry1, VPGeometry geometry2, out string errorCode, out VPPoint[] intersections)
        {
            // Slots for points not found stay null, so callers must check each entry.
            intersections = new VPPoint[2];
            errorCode = "";
            // resultPtr remains 0 when an earlier step fails; the release in the finally still
            // receives it.
            long resultPtr = 0;
            try
            {
                // A non-gray image fails before any native call with a fixed code; intersections
                // is then an array of two nulls.
                if (!(image is VPImage8Gray))
                {
                    errorCode = "0x00460008";
                    return false;
                }
                if (!SetInputImage(image, out errorCode))
                {

                    return false;
                }

                DalreNo_Structure_FeatureIntersectionTool_Parameter param = new DalreNo_Structure_FeatureIntersectionTool_Parameter();
                param.Type = intersection_Type;
                param.Feature1 = DALRENOHelper.VPGeometryToStructureFeature(geometry1);
                param.Feature2 = DALRENOHelper.VPGeometryToStructureFeature(geometry2);
                unsafe
                {
                    // The pointer to the stack local param is valid only while this method runs.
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
                    DalreNo_Structure_FeatureIntersectionTool_Result* r = (DalreNo_Structure_FeatureIntersectionTool_Result*)resultPtr;
                    // For example, a PointCount of 1 fills intersections[0] and leaves [1] null,
                    // and a PointCount of 0 leaves both null yet still returns true.
                    int pointCount = r->PointCount;
                    DalreNo_Structure_Point* pts = r->IntersectionPointsPtr;
                    // PointCount above two would overrun the array, so the native tool must report
                    // at most two points.
                    for (int i = 0; i < pointCount; i++)
                    {
                        float p1x = pts[i].X;
                        float p1y = pts[i].Y;
                        // These points get no space name, unlike the distance tool's output.
                        intersections[i] = new VPPoint(p1x, p1y);


                    }

                    return true;
                }
            }
            finally
            {
                string releaseErrorCode;
                // A release failure is only logged here, so errorCode and the return value stay as
                // the try block set them.
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultPtr), out releaseErrorCode))
                {
                    RunningLog.WriteError(Core.Enums.VPModule.EllevelAlgorithm, GetType().Name, GetType().Name, releaseErrorCode);
                }
            }
        }
    }
}
