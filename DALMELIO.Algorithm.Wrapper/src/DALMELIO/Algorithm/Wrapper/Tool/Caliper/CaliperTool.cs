/*
 * Runs a native caliper measurement on an 8-bit gray image and converts the edges it finds into
 * managed results. Detect maps the region into pixel coordinates and packs it with the settings
 * through ConvertParameter. It then sets the parameters, computes and fetches results through the
 * native tool handle, in that order. Every edge point and segment end is mapped back into the
 * image's current space, and native results are released on both paths after the fetch.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Caliper
{
    using System;

    using DALMELIO.Core;
    using DALMELIO.Core.Geometry;
    using DALMELIO.Core.Image;
    using DALMELIO.Models.Base.Specific.Log;

    using WelmeFen;

    public class CaliperTool : VPToolBase
    {
        /// <summary>
        /// Also tells the native release call which result struct type to free.
        /// </summary>
        protected override DalreNo_Enum_ToolType Type
        {
            get { return DalreNo_Enum_ToolType.CaliperTool; }
        }

        /// <summary>
        /// Returns false with errorCode set when any step fails. result is a new CaliperResult that
        /// stays empty unless edges were read.
        /// </summary>
        public unsafe bool Detect(IVPImage image, VPRectAffine roi, CaliperParameter parameter, out CaliperResult result, out string errorCode)
        {
            errorCode = string.Empty;
            result = new CaliperResult();

            // Any other image type is rejected with a fixed error code before the native tool is
            // touched.
            if (!(image is VPImage8Gray))
            {
                errorCode = "0x00460008";
                return false;
            }

            if (!SetInputImage(image, out errorCode))
            {
                return false;
            }

            // Maps pixel coordinates into the image's current space; it is used below for every
            // returned point.
            var transformRoi = image.GetTransform("Pixel", image.CurrentSpaceName);

            VPRectAffine roiLocal = null;
            if (roi != null)
            {
                roiLocal = roi.Transform(image.GetTransform(roi.SpaceName, "Pixel"));
            }
            else
            {
                // Without a region the whole image is used. For 640 by 480 the rectangle is
                // centered at (320, 240) and unrotated; integer division rounds down, so 641 gives
                // 320.
                roiLocal = new VPRectAffine(image.Width / 2, image.Height / 2, image.Width, image.Height, 0);
            }
            
            var parametersStruct = this.ConvertParameter(roiLocal, parameter);
            // The address of the local stack struct is passed as a number; a stack local does not
            // move during this call.
            var parametersPtr = (long)&parametersStruct;
            if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(this.toolPtr, parametersPtr, LogFunc), out errorCode))
            {
                return false;
            }

            if (!Check(BasicFunctions.DalreNo_Function_Compute(this.toolPtr, 0, LogFunc), out errorCode))
            {
                return false;
            }

            var resultPtr = 0L;
            if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(this.toolPtr, ref resultPtr, LogFunc), out errorCode))
            {
                // Results are released even when fetching them fails, possibly with the pointer
                // still at zero.
                BasicFunctions.DalreNo_Function_ReleaseToolResults(this.Type, resultPtr);
                return false;
            }

            try
            {
                var resultStruct = (DalreNo_Structure_CaliperTool_Result*)resultPtr;

                // EdgeCount bounds the parallel reads from EdgePositions, DisplayPoints1,
                // DisplayPoints2 and EdgeValues.
                for (var i = 0; i < resultStruct->EdgeCount; ++i)
                {
                    double x = 0, y = 0, lineX1 = 0, lineY1 = 0, lineX2 = 0, lineY2 = 0;
                    transformRoi.Transform(resultStruct->EdgePositions[i].X, resultStruct->EdgePositions[i].Y, out x, out y);
                    transformRoi.Transform(resultStruct->DisplayPoints1[i].X, resultStruct->DisplayPoints1[i].Y, out lineX1, out lineY1);
                    transformRoi.Transform(resultStruct->DisplayPoints2[i].X, resultStruct->DisplayPoints2[i].Y, out lineX2, out lineY2);

                    var itemResult = new CaliperSingleResult
                    {
                        Index = i,
                        X = x,
                        Y = y,
                        EdgeValue = resultStruct->EdgeValues[i],
                        SpaceName = image.CurrentSpaceName,
                    };
                    // The segment takes the item's ID, and both carry the image's current space
                    // name.
                    itemResult.LineSegment = new VPLineSegment(lineX1, lineY1, lineX2, lineY2) { ID = itemResult.ID, SpaceName = image.CurrentSpaceName };

                    result.Items.Add(itemResult);
                }
            }
            finally
            {
                // A failed release is only logged and overwrites errorCode; Detect still returns
                // true with the items gathered.
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(this.Type, resultPtr), out errorCode))
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Algorithm, this.GetType().Name, this.GetType().Name, errorCode);
                }
            }
            
            return true;
        }

        /// <summary>
        /// Copies EdgeThreshold, SmoothKernelSize, EdgeTransation1, MaxCount and SwitchPoint into
        /// the native struct, narrowing doubles to float. roi must already be in pixel coordinates,
        /// and its Rotation is passed unchanged as Angle.
        /// </summary>
        private DalreNo_Structure_CaliperTool_Parameters ConvertParameter(VPRectAffine roi, CaliperParameter parameter)
        {
            var parametersStruct = new DalreNo_Structure_CaliperTool_Parameters();
            parametersStruct.EdgeThreshold = (float)parameter.EdgeThreshold;
            parametersStruct.SmoothKernelSize = parameter.SmoothKernelSize;
            parametersStruct.EdgeTransition = parameter.EdgeTransation1;
            parametersStruct.MaxCount = parameter.MaxCount;
            parametersStruct.SwtichPoint = parameter.SwitchPoint;

            parametersStruct.RotRectangleParam = new DalreNo_Structure_RotRectangleParam();
            parametersStruct.RotRectangleParam.CenterX = (float)roi.CenterX;
            parametersStruct.RotRectangleParam.CenterY = (float)roi.CenterY;
            parametersStruct.RotRectangleParam.Width = (float)roi.Width;
            parametersStruct.RotRectangleParam.Height = (float)roi.Height;
            parametersStruct.RotRectangleParam.Angle = (float)roi.Rotation;
            return parametersStruct;
        }
    }
}
