/*
 * Wraps the native color-match tool held by VPToolBase: it maintains the tool's list of named
 * extraction regions, sets distance weights and runs a match on an image. Managed settings are
 * turned into native structures whose string fields point at pinned ASCII buffers. Native results
 * arrive as pointers, and their contents are copied into ColorMatchResult and
 * ColorMatchRegionResult objects before the matching native release call. Each native status goes
 * through Check, which also yields the error code handed back to the caller. Extract sets the
 * image and region first, then computes and reads the results.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch
{
    public class ColorMatchTool : VPToolBase
    {

        #region Properties
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.ColorMatchTool;
        #endregion

        #region publick method
        /// <summary>
        /// 执行工具
        /// </summary>
        /// <param name="inputImage"></param>
        /// <param name="roi"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public unsafe bool Extract(IVPImage inputImage, VPGeometry roi, out ColorMatchResult result, out string errorCode)
        {
            // The result is created before any check, so even a failed call hands back an empty
            // result object.
            result = new ColorMatchResult();
            if (!SetInputImage(inputImage, out errorCode))
            {
                return false;
            }
            // With no roi, an empty region array is sent. Otherwise the single roi is converted
            // using the image's transform from the roi's space to Pixel.
            DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
            if (roi != null)
            {
                regions = new DalreNo_Structure_RegionTypeAndParam[1];
                regions[0] = DALRENOHelper.VPGeometryToRegionParam(roi, isMask: false, inputImage.GetTransform(roi.SpaceName, "Pixel"));
            }
            // A failed region setup returns false with the error code but writes no log, unlike a
            // failed compute below.
            if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regions, regions.Length, LogFunc), out errorCode)) return false;
            var ret = false;
            if (Check(BasicFunctions.DalreNo_Function_Compute(toolPtr, 0x00000000, LogFunc), out errorCode))
            {
                // This stays zero if GetToolResults fails, which is how the finally block decides
                // whether there is anything to release.
                var ptrResults = 0L;
                try
                {
                    if (Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref ptrResults, LogFunc), out errorCode))
                    {
                        // The long is cast to a pointer to the native result structure and read in
                        // place. Every field is copied out before the finally block releases it.
                        var results = (DalreNo_Structure_ColorMatchTool_Result*)ptrResults;
                        result.Score = results->Score;
                        result.ConfidenceScore = results->ConfidenceScore;
                        result.ColorName = StructToString((*results).Name);
                        result.RGB0 = (*results).ObjectColor.Rgb0;
                        result.RGB1 = (*results).ObjectColor.Rgb1;
                        result.RGB2 = (*results).ObjectColor.Rgb2;
                        result.HSI0 = (*results).ObjectColor.Hsi0;
                        result.HSI1 = (*results).ObjectColor.Hsi1;
                        result.HSI2 = (*results).ObjectColor.Hsi2;
                        var regionResults = new List<ColorMatchRegionResult>();
                        // MatchRegionsHandle is read as a contiguous array of MatchRegionCount
                        // region structures. With a count of zero the loop does nothing and
                        // RegionResults becomes an empty list.
                        var regionParam = (DalreNo_Structure_ColorMatchTool_RegionParam*)(results->MatchRegionsHandle);
                        for (int i = 0; i < (*results).MatchRegionCount; i++)
                        {
                            // Index records the array position, so the third native entry gets
                            // Index 2. Any color space other than RGB maps to ColorMode.HSI.
                            ColorMatchRegionResult matchRegionResult = new ColorMatchRegionResult()
                            {
                                ColorMode = regionParam[i].ColorSpace == DalreNo_Enum_ColorMatch_ColorSpace.RGB ? ColorMode.RGB : ColorMode.HSI,
                                Index = i,
                                Name = StructToString(regionParam[i].RegionName),
                                Score = regionParam[i].score,
                                RGB0 = regionParam[i].RegionValue.Rgb0,
                                RGB1 = regionParam[i].RegionValue.Rgb1,
                                RGB2 = regionParam[i].RegionValue.Rgb2,
                                HSI0 = regionParam[i].RegionValue.Hsi0,
                                HSI1 = regionParam[i].RegionValue.Hsi1,
                                HSI2 = regionParam[i].RegionValue.Hsi2,
                            };
                            regionResults.Add(matchRegionResult);
                        }
                        result.RegionResults = regionResults;
                        ret = true;
                    }
                    else ret = false;
                }
                finally
                {
                    try
                    {
                        // A release failure is logged but does not change ret. The catch keeps an
                        // exception from escaping the finally block and replacing the method's
                        // outcome.
                        if (ptrResults != 0 && !Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(DalreNo_Enum_ToolType.ColorMatchTool, ptrResults), out errorCode))
                            RunningLog.WriteError(VPModule.ImageProcessing, this.GetType().Name, this.GetType().Name, errorCode);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.ImageProcessing, this.GetType().Name, this.GetType().Name, errorCode, ex.ToString());
                    }
                }
                return ret;
            }
            else
            {
                // A compute failure is logged before returning false; no result pointer has been
                // obtained yet, so nothing is released.
                RunningLog.WriteError(VPModule.ImageProcessing, this.GetType().Name, this.GetType().Name, errorCode);
                return false;
            }
        }

        /// <summary>
        /// 添加单个region参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parameter"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public unsafe bool AddRegionParameter(string name, ColorMatchRegionParameter parameter, out string errorCode)
        {
            // The name argument, not parameter.Name, becomes the region name. It is ASCII-encoded
            // and pinned by fixed, so the pointer in strName is valid only until the block ends,
            // which spans the native add call.
            var nameBuffer = Encoding.ASCII.GetBytes(name);
            fixed (byte* ptrNameData= nameBuffer)
            {
                var strName = new DalreNo_Structure_String()
                {
                    Data = ptrNameData,
                    Size = nameBuffer.Length
                };
                // Only the name and geometry are sent; the parameter's Used flag, color mode and
                // color values are not part of this call.
                var region = new DalreNo_Structure_RegionTypeAndParam()
                {
                    IsAdded = 1,
                    Type = parameter.RegionType
                };
                // RotRectangle sends the rotated rectangle from RectROI, with Rotation passed as
                // Angle. Every other region type is sent as a circle from CircleROI.
                if (parameter.RegionType == DalreNo_Enum_RegionType.RotRectangle)
                {
                    region.RotRectangleParam = new DalreNo_Structure_RotRectangleParam()
                    {
                        CenterX = (float)parameter.RectROI.CenterX,
                        CenterY = (float)parameter.RectROI.CenterY,
                        Width = (float)parameter.RectROI.Width,
                        Height = (float)parameter.RectROI.Height,
                        Angle = (float)parameter.RectROI.Rotation
                    };
                }
                else
                {
                    region.CircleParam = new DalreNo_Structure_CircleParam()
                    {
                        CenterX = (float)parameter.CircleROI.CenterX,
                        CenterY = (float)parameter.CircleROI.CenterY,
                        Radius = (float)parameter.CircleROI.Radius
                    };
                }

                var param = new DalreNo_Structure_ColorMatchTool_ExtractRegionParam()
                {
                    Name = strName,
                    RegionTypeAndParam = region
                };
                if (!Check(ColorMatchFunctions.DalreNo_Function_ColorMatchTool_AddAExtractRegion(toolPtr, ref param, LogFunc), out errorCode))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///  移除单个region参数
        /// </summary>
        /// <param name="index"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool RemoveRegionParameter(int index, out string errorCode)
        {
            // index is a zero-based position in the native region list. UpdateRegionName passes
            // the position it found in the list from GetAllRegionParams.
            if (!Check(ColorMatchFunctions.DalreNo_Function_ColorMatchTool_RemoveAnExtractRegion(toolPtr, index), out errorCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取所有Region参数
        /// </summary>
        /// <param name="allRegions"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public unsafe bool GetAllRegionParams(out IList<ColorMatchRegionParameter> allRegions, out string errorCode)
        {
            allRegions = new List<ColorMatchRegionParameter>();
            long ptrRegionParam = 0;
            int numOfRegions = 0;
            // The native call fills a pointer to an array of region structures and its length. On
            // failure, allRegions stays an empty list.
            if (!Check(ColorMatchFunctions.DalreNo_Function_ColorMatchTool_AllExtractColorRegions(toolPtr, ref ptrRegionParam, ref numOfRegions), out errorCode))
            {
                return false;
            }
            var regionParam = (DalreNo_Structure_ColorMatchTool_RegionParam*)(ptrRegionParam);
            for (int i = 0; i < numOfRegions; i++)
            {
                // Each copy gets a fresh GUID from the parameterless constructor, so IDs differ
                // between calls for the same native region. RectROI and CircleROI keep their
                // defaults because only the name, used flag, color mode and color values are read.
                var region = new ColorMatchRegionParameter();
                region.RegionResult = new ColorMatchRegionResult()
                {
                    ColorMode = regionParam[i].ColorSpace == DalreNo_Enum_ColorMatch_ColorSpace.RGB ? ColorMode.RGB : ColorMode.HSI
                };
                region.Used = regionParam[i].IsUsed == 1;
                // The name is copied once through StructToString and assigned to both the
                // parameter and its result.
                region.Name = region.RegionResult.Name = StructToString(regionParam[i].RegionName);
                region.RegionResult.RGB0 = regionParam[i].RegionValue.Rgb0;
                region.RegionResult.RGB1 = regionParam[i].RegionValue.Rgb1;
                region.RegionResult.RGB2 = regionParam[i].RegionValue.Rgb2;
                region.RegionResult.HSI0 = regionParam[i].RegionValue.Hsi0;
                region.RegionResult.HSI1 = regionParam[i].RegionValue.Hsi1;
                region.RegionResult.HSI2 = regionParam[i].RegionValue.Hsi2;
                allRegions.Add(region);
            }
            // The release comes only after the loop, because the loop reads through regionParam
            // and the name pointers it contains.
            ColorMatchFunctions.DalreNo_Function_ColorMatchTool_ReleaseAllRegions(ptrRegionParam, numOfRegions);
            return true;
        }

        /// <summary>
        /// 初始化提取Region组
        /// </summary>
        /// <param name="regions"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public unsafe bool InitializeExtractRegions(IList<ColorMatchRegionParameter> regions, out string errorCode)
        {
            // Each native structure holds a raw pointer to its name bytes. Each buffer is
            // therefore pinned with a GCHandle that outlives the loop and stays valid through the
            // native call.
            var nativeRegions = new DalreNo_Structure_ColorMatchTool_RegionParam[regions.Count];
            GCHandle[] regionNameHandles = new GCHandle[regions.Count];
            try
            {
                for (int i = 0; i < regions.Count; i++)
                {
                    // A null Name makes GetBytes throw before its handle is allocated, and the
                    // finally block frees only handles with IsAllocated set. For example, with
                    // three regions and a failure at index 1, only handle 0 is freed.
                    byte[] regionNameBuffer = Encoding.ASCII.GetBytes(regions[i].Name);
                    regionNameHandles[i] = GCHandle.Alloc(
                        regionNameBuffer, GCHandleType.Pinned);
                    DalreNo_Structure_String structureName = new DalreNo_Structure_String()
                    {
                        Data = (byte*)(regionNameHandles[i].AddrOfPinnedObject()),
                        Size = regionNameBuffer.Length
                    };
                    var regionValue = new DalreNo_Structure_ColorMatch_RegionValue()
                    {
                        Rgb0 = regions[i].RegionResult.RGB0,
                        Rgb1 = regions[i].RegionResult.RGB1,
                        Rgb2 = regions[i].RegionResult.RGB2,
                        Hsi0 = regions[i].RegionResult.HSI0,
                        Hsi1 = regions[i].RegionResult.HSI1,
                        Hsi2 = regions[i].RegionResult.HSI2,
                    };
                    nativeRegions[i] = new DalreNo_Structure_ColorMatchTool_RegionParam()
                    {
                        ColorSpace = regions[i].ColorMode == ColorMode.RGB ? DalreNo_Enum_ColorMatch_ColorSpace.RGB : DalreNo_Enum_ColorMatch_ColorSpace.HSI,
                        RegionName = structureName,
                        IsUsed = (byte)(regions[i].Used == true ? 0x01 : 0x0),
                        RegionValue = regionValue
                    };
                }
                // fixed pins the struct array so its address can be passed to the native call as a
                // long; the pin ends with the block.
                fixed (void* ptrRegions = nativeRegions)
                {
                    if (!Check(ColorMatchFunctions.DalreNo_Function_ColorMatchTool_InitializeExtractRegions(toolPtr, (long)ptrRegions, nativeRegions.Length), out errorCode)) return false;
                }
            }
            finally
            {
                foreach (var h in regionNameHandles)
                {
                    if (h.IsAllocated)
                    {
                        h.Free();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 设置权重
        /// </summary>
        /// <param name="colorMode"></param>
        /// <param name="rgb0"></param>
        /// <param name="rgb1"></param>
        /// <param name="rgb2"></param>
        /// <param name="hsi0"></param>
        /// <param name="hsi1"></param>
        /// <param name="hsi2"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public unsafe bool SetDistanceWeight(ColorMode colorMode, float rgb0, float rgb1, float rgb2, float hsi0, float hsi1, float hsi2, out string errorCode)
        {
            // This initial RGB value is overwritten in both branches.
            var colorSpace = DalreNo_Enum_ColorMatch_ColorSpace.RGB;
            var value = new DalreNo_Structure_ColorMatch_RegionValue();
            // Only the triple for the chosen mode is filled, and the other three fields stay zero.
            // For example, HSI with weights 1, 2, 3 sends Hsi0, Hsi1, Hsi2 as 1, 2, 3 and all RGB
            // fields as 0.
            if (colorMode == ColorMode.RGB)
            {
                colorSpace = DalreNo_Enum_ColorMatch_ColorSpace.RGB;
                value.Rgb0 = rgb0;
                value.Rgb1 = rgb1;
                value.Rgb2 = rgb2;
            }
            else
            {
                colorSpace = DalreNo_Enum_ColorMatch_ColorSpace.HSI;
                value.Hsi0 = hsi0;
                value.Hsi1 = hsi1;
                value.Hsi2 = hsi2;
            }
            var parameter = new DalreNo_Structure_ColorMatch_Parameter()
            {
                MeasurementSpace = colorSpace,
                DistanceWeight = value
            };

            // parameter is a stack local, so its address needs no pinning and stays valid for the
            // native call.
            void* ptrParam = &parameter;
            {
                if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)ptrParam, LogFunc), out errorCode))
                {
                    return false;
                }
            }
            return true;
        }

        public bool UpdateImage(IVPImage image, out string errorCode)
        {
            return SetInputImage(image, out errorCode);
        }

        /// <summary>
        /// 更新region名称
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newParam"></param>
        /// <returns></returns>
        public bool UpdateRegionName(string oldName, ColorMatchRegionParameter newParam)
        {
            // Removes the first region whose name equals oldName, then adds newParam under
            // newParam.Name. For example, with regions A, B, C and oldName B, index 1 is removed.
            // Failures to list or remove are ignored, and the add runs even when no name matched,
            // so the return value reflects only the add.
            if (GetAllRegionParams(out var allRegions, out string errorCode))
            {
                var targetIndex = allRegions.ToList().FindIndex(predicate => predicate.Name== oldName);
                if (targetIndex >= 0)
                {
                    RemoveRegionParameter(targetIndex, out errorCode);
                }
            }
            if (AddRegionParameter(newParam.Name, newParam, out errorCode))
            {
                return true;
            }
            return false;
        }

        public void SetRegionParameter(ColorMatchRegionParameter newParam)
        {

        }

        #endregion


        #region private method
        private unsafe string StructToString(DalreNo_Structure_String structString)
        {
            // Copies exactly Size bytes from the native pointer and decodes them as ASCII. No
            // terminator is searched for, and a Size of zero gives an empty string.
            var namebuffer = new byte[structString.Size];
            System.Runtime.InteropServices.Marshal.Copy((IntPtr)structString.Data, namebuffer, 0, namebuffer.Length);
            return Encoding.ASCII.GetString(namebuffer);
        }
        #endregion
    }
}
