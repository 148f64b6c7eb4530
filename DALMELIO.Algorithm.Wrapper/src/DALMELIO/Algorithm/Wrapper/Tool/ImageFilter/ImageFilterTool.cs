/*
 * Runs the native image filter on an 8-bit gray image. It sets the input image, an optional ROI
 * and a list of filter parameters on the tool, runs the tool, then reads back the filtered image
 * and the source-to-destination transform. It then links the new image to the input's coordinate
 * spaces. The calls go in that order, so the image and transform are read only after the run step.
 * SetParameters packs the same parameter list without running the tool.
 */
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Algorithm.Wrapper.Tool.ImageFilter
{
    public class ImageFilterTool : VPToolBase
	{
		protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.ImageFilterTool;

        /// <summary>
        /// 图像滤波处理
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="paramSettings">图像滤波的参数设置</param>
        /// <param name="filtedImage">滤波后的图像</param>
        /// <param name="transform">滤图变换矩阵</param>
        /// <param name="errorCode">错误码</param>
        /// <returns></returns>
        public unsafe bool DoFilter(IVPImage image, List<DalreNo_Structure_ImageFilterTool_Parameter> paramSettings,
            VPGeometry roi,
            out VPImage8Gray filtedImage, out VPTransform transform, out string errorCode)
        {
            errorCode = "";
            long uintPtr = 0;
            filtedImage = null;
            transform = null;
            try
            {
				// Only 8-bit gray images are accepted; any other type fails with this code before
				// the tool is touched.
				if (!(image is VPImage8Gray))
				{
					errorCode = "0x00460008";
					return false;
				}
                //设置输入图像
                if (!SetInputImage(image, out errorCode))
                {
                    return false;
                }
                //设置 ROI 参数
                DalreNo_Structure_RegionTypeAndParam[] regionParams = new DalreNo_Structure_RegionTypeAndParam[0];
                // Without an ROI, an empty region array of length 0 is passed; with one, the ROI
                // is first mapped from its own space into pixel coordinates.
                if (roi != null)
                {
                    regionParams = new DalreNo_Structure_RegionTypeAndParam[1];
                    var geo2Root = image.GetTransform(roi.SpaceName, "Pixel");
                    regionParams[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, geo2Root);
                }
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regionParams, regionParams.Length, LogFunc), out errorCode))
                {
                    return false;
                }
                //设置参数列表
                var parameters = paramSettings.ToArray();
                DalreNo_Structure_ImageFilterTool_ParameterList m_siParameter =
                    default(DalreNo_Structure_ImageFilterTool_ParameterList);
                m_siParameter.paramCount = paramSettings.Count();
                // parameters[0] throws when the list is empty. The array is pinned so that its
                // address, stored in the list structure on the stack, stays valid for the native
                // call, which must stay inside this block.
                fixed (DalreNo_Structure_ImageFilterTool_Parameter* ptrArr = &parameters[0])
                {
                    m_siParameter.paramPtr = ptrArr;
                    long lp = (long)&m_siParameter;
                    if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, lp, LogFunc), out errorCode))
                    {
                        return false;
                    }
                }

                // Runs the tool on the inputs set above, before the filtered image and transform
                // are read.
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc), out errorCode))
                {
                    return false;
                }

                DalreNo_Structure_Image dstImage = new DalreNo_Structure_Image();
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle, ref dstImage, LogFunc), out errorCode))
                {
                    return false;
                }
                filtedImage = DALRENOHelper.StructureToVPImage(dstImage) as VPImage8Gray;

                DalreNo_Structure_TransformMatrix transformMatrix = new DalreNo_Structure_TransformMatrix();
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref transformMatrix, LogFunc), out errorCode))
                {
                    return false;
                }
                // The input's pixel-to-root transform is appended to the engine's
                // source-to-destination matrix, and the combined transform ties the filtered
                // image's space tree to the input image.
                transform = DALRENOHelper.StructureToVPTransform(transformMatrix);
                var rootTransform = image.GetTransform("Pixel", "Root");
                transform.Append(rootTransform);
                filtedImage.ConstructSpaceTreeFromImage(image as VPImage8Gray, transform);
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions; a release error is
                // only logged and does not change the return value.
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, uintPtr), out var errorInfo))
                {
                    RunningLog.WriteError(Core.Enums.VPModule.Algorithm, GetType().Name, GetType().Name, errorInfo);
                }
                WelmeFen.BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
            return true;
        }


        /// <summary>
        /// 滤图参数的设定
        /// </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public unsafe bool SetParameters(List<DalreNo_Structure_ImageFilterTool_Parameter> paramList)
        {
            // Packs the list the same way as DoFilter but does not run the tool; an empty list
            // throws, and the engine's error code is dropped, leaving only the bool.
            var parameters = paramList.ToArray();

            DalreNo_Structure_ImageFilterTool_ParameterList m_siParameter = default(DalreNo_Structure_ImageFilterTool_ParameterList);
            m_siParameter.paramCount = paramList.Count();

            fixed (DalreNo_Structure_ImageFilterTool_Parameter* ptrArr = &parameters[0])
            {
                m_siParameter.paramPtr = ptrArr;

                long lp = (long)&m_siParameter;
                return Check(WelmeFen.BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, lp, LogFunc), out var erroInfo);
            }
        }
    }
}
