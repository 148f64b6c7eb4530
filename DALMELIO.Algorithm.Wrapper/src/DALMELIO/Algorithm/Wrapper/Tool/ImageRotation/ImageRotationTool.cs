/*
 * Runs a native image rotation tool on one input image and returns the rotated image and the
 * transform that maps the input into it. DoRotation feeds the native tool in a fixed order: input
 * image, optional ROI region, rotation parameters, then calibration and node creation. Only after
 * that does it read back the result image and the source-to-destination transform. Each native
 * step goes through Check, and the first non-zero status ends the call with false and that step's
 * hex error code. The finally block releases the tool's results and result images on every exit,
 * so they do not outlive a single call.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using WelmeFen;
using DALMELIO.Core.Geometry;
using Log = DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.ImageRotation
{
    public class ImageRotationTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.ImageRotationTool;

        public bool DoRotation(
            IVPImage image,
            float scale,
            DalreNo_Enum_ImageRotation_cropMode cropMode,
            byte[] fillValue,
            VPRectAffine roi,
            out IVPImage filtedImage,
            out VPTransform transform,
            out string errorCode)
        {
            errorCode = "";
            long userData = 0;
            filtedImage = null;
            transform = null;
            try
            {
                if (!this.SetInputImage(image, out errorCode))
                {
                    return false;
                }
                // With no ROI an empty array is still passed, so SetRegionParam is called on every
                // run, with a count of zero in that case.
                DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
                if (roi != null)
                {
                    regions = new DalreNo_Structure_RegionTypeAndParam[1];
                    // The ROI is converted through the image's transform from the ROI's own space
                    // to Pixel, so the native region is in pixel coordinates.
                    regions[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
                }
                if(!Check(BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regions, regions.Length, LogFunc), out errorCode))
                {
                    return false;
                }

                DalreNo_Structure_ImageRotation_parameters parameter = new DalreNo_Structure_ImageRotation_parameters();
                parameter.Scale = scale;
                parameter.Mode = cropMode;
                // Fill values are read only in FillConstant mode: gray images take fillValue[0],
                // while color images take fillValue[1] to fillValue[3], so a color call needs an
                // array of at least four bytes.
                if (cropMode == DalreNo_Enum_ImageRotation_cropMode.FillConstant)
                {
                    if (image is VPImage8Gray)
                    {
                        parameter.FillValue_grey = fillValue[0];
                    }
                    else if (image is VPImage24Color)
                    {
                        parameter.FillValue_channel0 = fillValue[1];
                        parameter.FillValue_channel1 = fillValue[2];
                        parameter.FillValue_channel2 = fillValue[3];
                    }
                }
                unsafe
                {
                    // The address of the stack-local struct is passed as a number; it stays valid
                    // only inside this unsafe block, which covers the native call.
                    long i_parametersPtr = (long)&parameter;
                    if(!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, i_parametersPtr, LogFunc), out errorCode))
                    {
                        return false;
                    }
                }
                if(!Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc),out errorCode))
                {
                    return false;
                }

                DalreNo_Structure_Image outImage = new DalreNo_Structure_Image();
                if(!Check(BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle,ref outImage,LogFunc),out errorCode))
                {
                    return false;
                }
                filtedImage = DALRENOHelper.StructureToVPImage(outImage);
                
                DalreNo_Structure_TransformMatrix outTransform = new DalreNo_Structure_TransformMatrix();
                if(!Check(BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref outTransform, LogFunc), out errorCode))
                {
                    return false;
                }
                transform = DALRENOHelper.StructureToVPTransform(outTransform);

                // The input's Pixel-to-Root transform is appended to the native transform, and the
                // combined transform is used to build the output image's space tree from the input
                // image.
                VPTransform t = image.GetTransform("Pixel", "Root");
                transform.Append(t);
                filtedImage.ConstructSpaceTreeFromImage(image, transform);
            }
            finally
            {
                // Runs on every exit, including the early false returns; a release failure is only
                // logged and does not change the return value.
                if(!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(this.Type, userData), out string releaseErrorCode))
                {
                    Log.RunningLog.WriteError(VPModule.VPWrapper, this.GetType().Name, GetType().Name, releaseErrorCode);
                }
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
            return true;
        }
    }
}
