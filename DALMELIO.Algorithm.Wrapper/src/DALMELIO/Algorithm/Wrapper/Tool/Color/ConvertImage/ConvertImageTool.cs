/*
 * Runs the native image conversion tool on one image and returns the converted image, with its
 * coordinate spaces tied back to the input. Extract sets the input image, an optional rectangular
 * region, and the conversion type with R, G and B weights. It then asks the native tool for the
 * output image and its source-to-destination transform. Native result images are released in a
 * finally block once computation has been attempted.
 */
using WelmeFen;
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ConvertImage
{
    public class ConvertImageTool : VPToolBase
    {
        #region Properties
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.ConvertImageTool;
        #endregion

        #region publick method
        /// <summary>
        /// 转换图像
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <param name="roi">roi范围</param>
        /// <param name="param">ConvertImage工具参数</param>
        /// <param name="result">输出图像</param>
        /// <param name="errorCode">错误码</param>
        /// <returns></returns>
        public unsafe bool Extract(IVPImage inputImage, VPGeometry roi, ConvertImageParameter param, out ConvertImageResult result, out string errorCode)
        {
            result = new ConvertImageResult();
            if (!SetInputImage(inputImage, out errorCode))
            {
                return false;
            }
            // A null roi sends an empty region array. Otherwise exactly one axis-aligned Rectangle
            // region is built.
            DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
            if (roi != null)
            {
                regions = new DalreNo_Structure_RegionTypeAndParam[1];
                DalreNo_Structure_RegionTypeAndParam region = new DalreNo_Structure_RegionTypeAndParam();
                region.Type = DalreNo_Enum_RegionType.Rectangle;
                region.IsAdded = 1;
                // Both rectangle kinds are mapped into pixel space, and only center, width and
                // height are copied, so any rotation of the mapped rectangle is not passed on.
                if (roi is VPRect rect)
                {
                    VPRectAffine rectOnImg = rect.Transform(inputImage.GetTransform(roi.SpaceName, "Pixel"));
                    region.RectangleParam.CenterX = (float)rectOnImg.CenterX;
                    region.RectangleParam.CenterY = (float)rectOnImg.CenterY;
                    region.RectangleParam.Width = (float)rectOnImg.Width;
                    region.RectangleParam.Height = (float)rectOnImg.Height;
                }
                else if (roi is VPRectAffine vpRectAffine)
                {
                    VPRectAffine rectOnImg = vpRectAffine.Transform(inputImage.GetTransform(roi.SpaceName, "Pixel"));
                    region.RectangleParam.CenterX = (float)rectOnImg.CenterX;
                    region.RectangleParam.CenterY = (float)rectOnImg.CenterY;
                    region.RectangleParam.Width = (float)rectOnImg.Width;
                    region.RectangleParam.Height = (float)rectOnImg.Height;
                }
                else
                {
                    // Any other geometry type falls back to the whole image. For example, a
                    // 640×480 image gives center (320, 240) and size 640×480.
                    region.RectangleParam.CenterX = (float)(inputImage.Width / 2.0);
                    region.RectangleParam.CenterY = (float)(inputImage.Height / 2.0);
                    region.RectangleParam.Width = inputImage.Width;
                    region.RectangleParam.Height = inputImage.Height;
                }
                regions[0] = region;
            }
            if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regions, regions.Length, LogFunc), out errorCode)) return false;
            var nativeParam = new DalreNo_Structure_ConvertImage_Parameters()
            {
                type = param.ConvertImageType,
                rWeight = param.RWeight,
                gWeight = param.GWeight,
                bWeight = param.BWeight
            };
            // nativeParam is a stack local, so taking its address needs no pinning.
            void* p = &nativeParam;
            {
                // A parameter failure returns before the try block, so the release in finally runs
                // only once computation has been attempted.
                if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)p, LogFunc), out errorCode)) return false;
                try
                {
                    if (Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc), out errorCode))
                    {
                        var nativeOutput = new DalreNo_Structure_Image();
                        if (Check(BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle, ref nativeOutput, LogFunc), out errorCode))
                        {
                            result.OutputImage = DALRENOHelper.StructureToVPImage(nativeOutput);
                            DalreNo_Structure_TransformMatrix transform = new DalreNo_Structure_TransformMatrix();
                            // The native source-to-destination transform is combined through
                            // Append with the input's Pixel-to-Root transform. The result is
                            // passed with the input image to ConstructSpaceTreeFromImage, tying
                            // the output image's spaces to the input's.
                            if (!Check(BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref transform, LogFunc), out errorCode)) return false;
                            VPTransform tempTransform = DALRENOHelper.StructureToVPTransform(transform);
                            VPTransform pixelToRoot = inputImage.GetTransform("Pixel", "Root");
                            tempTransform.Append(pixelToRoot);

                            result.OutputImage.ConstructSpaceTreeFromImage(inputImage, tempTransform);
                        }
                        else return false;
                    }
                    else return false;
                }
                finally
                {
                    // This runs on success and on every failure return inside the try block, after
                    // the output has been built by StructureToVPImage.
                    BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
                }
            }
            return true;
        }
        #endregion
    }
}
