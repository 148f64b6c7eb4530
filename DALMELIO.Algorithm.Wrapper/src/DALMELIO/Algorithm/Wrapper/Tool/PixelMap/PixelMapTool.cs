/*
 * Builds a grey-level mapping between benchmark points with the native pixel map tool and applies
 * it to an 8-bit gray or 16-bit range image. Every public method starts with _doInitTool, which
 * sets the input image and optional ROI on the shared tool handle, and then chooses a point
 * layout: linear through _doInitLinear, or quantization. GetLinearPoints and GetQuantizationPoints
 * read the engine's points back as PixelMapData lists. DoPixelMap resets the points, writes the
 * caller's source and target greys, runs the tool and returns the mapped image tied to the input's
 * spaces.
 */
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Algorithm.Wrapper.Tool.PixelMap
{
    public class PixelMapTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.PixelMapTool;

        /// <summary>
        /// 生成校准图
        /// </summary>
        /// <param name="image"></param>
        /// <param name="pointNum"></param>
        /// <param name="benchMarks">线性点集</param>
        /// <param name="roi"></param>
        /// <param name="MapedImage"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool DoPixelMap(IVPImage image, int pointNum, List<PixelMapData> benchMarks, VPRectAffine roi,
            out IVPImage MapedImage, out string errorCode)
        {
            errorCode = "";
            MapedImage = null;
            try
            {
                if (!_doInitTool(image, roi, out errorCode))
                {
                    return false;
                }
                if (!_doInitLinear(image, roi, pointNum, out errorCode))
                {
                    return false;
                }

                // Asks the engine whether it works on 16-bit data; if so, the top grey level is
                // 65535 instead of 255.
                byte isImage16 = 0;
                WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_UseImage16(toolPtr, ref isImage16, LogFunc);
                int maxGrey = 255;
                if (isImage16 == 1)
                {
                    maxGrey = 65535;
                }
                // Start inputs are 0 followed by the pointNum-1 highest levels ending at maxGrey,
                // giving pointNum values. For example, pointNum 4 on 8-bit data gives 0, 253, 254,
                // 255, and pointNum 1 gives just 0. A pointNum below 1 makes Enumerable.Range
                // throw, which the catch turns into false.
                var startGreyLevel = new List<int> { 0 };
                startGreyLevel.AddRange(Enumerable.Range(maxGrey - (pointNum - 2), pointNum - 1));
                //为避免点的顺序影响，这里先重置各点的输入灰度并将输出置0，则在计算过程中的序号固定
                for (int i = startGreyLevel.Count - 1; i >= 0; i--)
                {
                    // Field 3 takes a point's input grey and field 4 its output, the same way the
                    // benchmark loop below uses them.
                    if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_ModifyStandardPoint(toolPtr, i, 3, startGreyLevel[i], LogFunc), out errorCode))
                    {
                        return false;
                    }
                    if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_ModifyStandardPoint(toolPtr, i, 4, 0, LogFunc), out errorCode))
                    {
                        return false;
                    }
                }
                //重新设置点输出位置
                foreach (var bm in benchMarks)
                {
                    // Points are addressed by list position, not by PixelMapData.Index. IndexOf
                    // returns the first match, so an entry listed twice writes the same point
                    // again, and each lookup scans the list.
                    if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_ModifyStandardPoint(toolPtr, benchMarks.IndexOf(bm), 3, bm.SourceGreyValue, LogFunc), out errorCode))
                    {
                        return false;
                    }
                    if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_ModifyStandardPoint(toolPtr, benchMarks.IndexOf(bm), 4, bm.TargetGreyValue, LogFunc), out errorCode))
                    {
                        return false;
                    }
                }
                // Runs the mapping on the points set above, before the mapped image and transform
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
                MapedImage = DALRENOHelper.StructureToVPImage(dstImage) as VPImage8Gray;
                DalreNo_Structure_TransformMatrix transform = new DalreNo_Structure_TransformMatrix();
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref transform, LogFunc), out errorCode))
                {
                    return false;
                }
                VPTransform vpTransform = DALRENOHelper.StructureToVPTransform(transform);
                // The input's pixel-to-root transform is appended so that the mapped image's space
                // tree is built relative to the input image.
                var rootTransform = image.GetTransform("Pixel", "Root");
                vpTransform.Append(rootTransform);
                MapedImage.ConstructSpaceTreeFromImage(image, vpTransform);

            }
            catch
            {
                // Any exception turns into false; errorCode keeps whatever the last step set,
                // which may be empty.
                return false;
            }
            finally
            {
                // Result images are released on every exit, whether the method succeeds, fails a
                // check or throws.
                WelmeFen.BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
            return true;
        }

        /// <summary>
        /// 获取线性点集坐标
        /// </summary>
        /// <param name="image"></param>
        /// <param name="roi"></param>
        /// <param name="pointNum"></param>
        /// <param name="benchMarks"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool GetLinearPoints(IVPImage image, VPRectAffine roi, int pointNum, out List<PixelMapData> benchMarks, out string errorCode)
        {
            // The engine fills ptr and count with the address and length of its standard point
            // array.
            long ptr = 0;
            benchMarks = new List<PixelMapData>();
            errorCode = string.Empty;
            int count = 0;
            try
            {
                if (!_doInitTool(image, roi, out errorCode))
                {
                    return false;
                }
                if (!_doInitLinear(image, roi, pointNum, out errorCode))
                {
                    return false;
                }
                if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_StandardPoints(toolPtr, ref ptr, ref count, LogFunc), out errorCode))
                {
                    return false;
                }
                unsafe
                {
                    // Each native point's absolute input and output become a PixelMapData whose
                    // Index is its position, the same position DoPixelMap writes back to.
                    var unsafePtr = (DalreNo_Structure_PixelMapTool_StandardPoint*)(void*)(IntPtr)ptr;
                    for (int i = 0; i < count; i++)
                    {
                        benchMarks.Add(new PixelMapData
                        {
                            Index = i,
                            SourceGreyValue = unsafePtr[i].AbsoluteInput,
                            TargetGreyValue = unsafePtr[i].AbsoluteOutput
                        });
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like GetLinearPoints, but the engine spreads the pointNum benchmarks as quantization
        /// steps.
        /// </summary>
        public unsafe bool GetQuantizationPoints(IVPImage image, VPRectAffine roi, int pointNum, out List<PixelMapData> benchMarks, out string errorCode)
        {
            long ptr = 0;
            int count = 0;
            benchMarks = new List<PixelMapData>();
            // The || chain stops at the first failing step, whose error code is returned. Unlike
            // GetLinearPoints, there is no try/catch, so exceptions reach the caller.
            if (!_doInitTool(image, roi, out errorCode)
                || !Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_SetQuantization(toolPtr, pointNum, LogFunc), out errorCode)
                || !Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_StandardPoints(toolPtr, ref ptr, ref count, LogFunc), out errorCode))
            {
                return false;
            }
            var points = (DalreNo_Structure_PixelMapTool_StandardPoint*)(void*)(IntPtr)ptr;
            for (int i = 0; i < count; i++)
            {
                benchMarks.Add(new PixelMapData { Index = i, SourceGreyValue = points[i].AbsoluteInput, TargetGreyValue = points[i].AbsoluteOutput });
            }
            return true;
        }

        private bool _doInitTool(IVPImage image, VPRectAffine roi, out string errorCode)
        {
            // Accepts only 8-bit gray and 16-bit range images; any other type fails with the same
            // code ImageFilterTool uses.
            if (!(image is VPImage8Gray) && !(image is VPImage16Range))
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
            // A null ROI leaves an empty region array; otherwise the ROI is mapped from its own
            // space into pixel coordinates.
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
            // Passes 0 as the engine's auto-calculate flag after the image and region are set.
            if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_EnableAutoCalculate(toolPtr, 0, LogFunc), out errorCode))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sets the number of linear points; Check overwrites the empty initial errorCode.
        /// </summary>
        private bool _doInitLinear(IVPImage image, VPRectAffine roi, int pointNum, out string errorCode)
        {
            errorCode = "";
            //设置点数
            if (!Check(WelmeFen.PixelMapFunctions.DalreNo_Function_PixelMapTool_SetLinearPoints(toolPtr, pointNum, LogFunc), out errorCode))
            {
                return false;
            }
            return true;
        }

        protected override bool SetInputImage(IVPImage image, out string errorCode)
        {
            // Starts with this code; an image that is neither 8-bit gray nor 16-bit range returns
            // false with the code unchanged.
            errorCode = "0x00000000";
            if (image is VPImage8Gray)
            {
                var structure = DALRENOHelper.VPImageToStructure(image);
                return Check(WelmeFen.BasicFunctions.DalreNo_Function_SetInputImage(toolPtr.ToolHandle, structure, LogFunc), out errorCode);
            }
            else if (image is VPImage16Range image16Range)
            {
                // 16-bit range images go through the local converter below instead of the shared
                // helper.
                var structure = this.VPImage16RangeToStructure(image16Range);
                return Check(WelmeFen.BasicFunctions.DalreNo_Function_SetInputImage(toolPtr.ToolHandle, structure, LogFunc), out errorCode);
            }
            return false;
        }

        private DalreNo_Structure_Image VPImage16RangeToStructure(VPImage16Range image)
        {
            // Copies width, height and stride into a structure tagged Grey16, whose Data field
            // holds the DataPtr address as a 64-bit integer.
            return new DalreNo_Structure_Image
            {
                Type = DalreNo_Enum_ImageType.Grey16,
                Width = image.Width,
                Height = image.Height,
                Stride = image.Stride,
                Data = image.DataPtr.ToInt64()
            };
        }
    }
}
