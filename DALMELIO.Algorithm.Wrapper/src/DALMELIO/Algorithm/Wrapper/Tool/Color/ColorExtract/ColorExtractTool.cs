/*
 * Drives the native color-extraction tool behind toolPtr: it pushes region definitions to the
 * native side, runs the extraction on an input image, and reads back images, a transform and a
 * pixel count. Extract keeps a fixed order: set the input image, set the search region, calibrate
 * and create the node, then fetch the mask, the color image, the source-to-destination transform
 * and the result struct. The outer finally releases the tool's result images however Extract
 * exits. The region methods add, remove, set, list and bulk-initialize named regions, pinning each
 * ASCII name buffer for as long as the native call needs it. UpdateRegionName chains the list,
 * remove, add and set calls.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract
{
    public class ColorExtractTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.ColorExtractTool;

        /// <summary>
        /// Returns true only when every native call succeeds and the pixel count is read; on
        /// failure errorCode holds the code from the failing Check, and result may be partly
        /// filled. roi may be null, in which case an empty region array is sent.
        /// </summary>
        public unsafe bool Extract(IVPImage inputImage, VPGeometry roi, out ColorExtractResult result, out string errorCode)
        {
            try
            {
                result = new ColorExtractResult();
                if (!SetInputImage(inputImage, out errorCode))
                {
                    return false;
                }

                // An empty array rather than null, so when no ROI is given the native call still
                // gets an array, with a length of zero.
                DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
                if (roi != null)
                {
                    regions = new DalreNo_Structure_RegionTypeAndParam[1];
                    // The ROI is mapped from its own coordinate space into the input image's pixel
                    // space, so the native side receives pixel coordinates.
                    regions[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, inputImage.GetTransform(roi.SpaceName, "Pixel"));
                }

                if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regions, regions.Length, LogFunc), out errorCode))
                {
                    return false;
                }

                bool status = false;
                if (Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc), out errorCode))
                {
                    DalreNo_Structure_Image outputImage;
                    outputImage = new DalreNo_Structure_Image();
                    if (Check(BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle, ref outputImage, LogFunc), out errorCode))
                    {
                        result.Mask = DALRENOHelper.StructureToVPImage(outputImage);
                    }
                    else
                    {
                        return false;
                    }

                    DalreNo_Structure_Image colorImage;
                    colorImage = new DalreNo_Structure_Image();
                    if (Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_GetColorImage(toolPtr, ref colorImage, LogFunc), out errorCode))
                    {
                        result.OutputColorImage = DALRENOHelper.StructureToVPImage(colorImage);
                    }
                    else
                    {
                        return false;
                    }

                    DalreNo_Structure_TransformMatrix transform;
                    transform = new DalreNo_Structure_TransformMatrix();
                    // Mask and OutputColorImage are both set here, since a failed fetch returned
                    // above.
                    if (!Check(BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref transform, LogFunc), out errorCode))
                    {
                        return false;
                    }
                    // The native source-to-destination transform is combined with the input
                    // image's Pixel-to-Root transform, so the output images' space trees connect
                    // to the input's root space.
                    VPTransform tempTransform = DALRENOHelper.StructureToVPTransform(transform);
                    VPTransform transform1 = inputImage.GetTransform("Pixel", "Root");
                    tempTransform.Append(transform1);

                    // Both output images get the same combined transform, so coordinates on the
                    // mask and on the color image agree.
                    result.Mask.ConstructSpaceTreeFromImage(inputImage, tempTransform);
                    result.OutputColorImage.ConstructSpaceTreeFromImage(inputImage, tempTransform);

                    // Starts at zero so the finally block can tell whether the native side
                    // returned a result buffer that must be released.
                    long ptr = 0;
                    try
                    {
                        if (Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref ptr, LogFunc), out errorCode))
                        {
                            // Reinterprets the native pointer as the tool's result struct; the
                            // read must happen before the release below frees that memory.
                            DalreNo_Structure_ColorExtractTool_Result* calibrationCheckerResultPtr = (DalreNo_Structure_ColorExtractTool_Result*)ptr;
                            result.SearchPixelCount = calibrationCheckerResultPtr->PixelCount;
                            status = true;
                        }
                        else
                        {
                            status = false;
                        }
                    }
                    finally
                    {
                        // Release failures are only logged and do not change status.
                        try
                        {
                            if (ptr != 0 && !Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(DalreNo_Enum_ToolType.ColorExtractTool, ptr), out errorCode))
                            {
                                RunningLog.WriteError(VPModule.ALGORITHM, this.GetType().Name, this.GetType().Name, errorCode, null);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            RunningLog.WriteError(VPModule.ALGORITHM, this.GetType().Name, this.GetType().Name, errorCode, ex.ToString());
                        }
                    }

                    return status;
                }

                return false;
            }
            finally
            {
                // Runs on every exit from Extract, including early returns and exceptions, and
                // releases the tool's result images; toolPtr is passed by reference.
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
        }

        public unsafe bool AddRegionParameter(string name, out string errorCode)
        {
            // ASCII encoding turns non-ASCII characters into '?' bytes, so such names reach the
            // native side altered; the fixed block pins the bytes only for this call.
            var nameArray = Encoding.ASCII.GetBytes(name);
            fixed (byte* nameArrayPtr = nameArray)
            {
                DalreNo_Structure_String nameStu = new DalreNo_Structure_String() { Data = nameArrayPtr, Size = nameArray.Length };

                if (!Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_AddRegionParam(toolPtr, nameStu, LogFunc), out errorCode))
                {
                    RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, errorCode, string.Empty);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// index is the position in the native region list, which UpdateRegionName takes from
        /// GetAllRegionParams.
        /// </summary>
        public bool RemoveRegionParameter(int index, out string errorCode)
        {
            if (!Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_RemoveRegionParam(toolPtr, index, LogFunc), out errorCode))
            {
                RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, errorCode, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// PickMode.Add sends 1 both in IsAdded and in the separate isAdd argument; any other mode
        /// sends 0. Only the shape for RegionType is filled: RotRectangle uses RectROI, and every
        /// other type uses CircleROI as a full circle starting at 0 and spanning 360. onlyUpdate is
        /// passed as 1 or 0.
        /// </summary>
        public unsafe bool SetRegionParameter(ColorExtractRegionParameter parameter, out string errorCode, bool onlyUpdate = false)
        {
            byte isAdd = (byte)(parameter.PickMode == PickMode.Add ? 1 : 0);
            var nameArray = Encoding.ASCII.GetBytes(parameter.Name);
            fixed (byte* nameArrayPtr = nameArray)
            {
                DalreNo_Structure_String nameStu = new DalreNo_Structure_String() { Data = nameArrayPtr, Size = nameArray.Length };

                DalreNo_Structure_RegionTypeAndParam roiParam = new DalreNo_Structure_RegionTypeAndParam()
                {
                    IsAdded = isAdd,
                    Type = parameter.RegionType
                };
                if (parameter.RegionType == DalreNo_Enum_RegionType.RotRectangle)
                {
                    roiParam.RotRectangleParam = new DalreNo_Structure_RotRectangleParam()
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
                    roiParam.CircleParam = new DalreNo_Structure_CircleParam()
                    {
                        CenterX = (float)parameter.CircleROI.CenterX,
                        CenterY = (float)parameter.CircleROI.CenterY,
                        Radius = (float)parameter.CircleROI.Radius,
                        StartAngle = 0,
                        AngleRange = 360
                    };
                }

                if (!Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_SetExtractRegionParam(toolPtr, nameStu, ref roiParam, isAdd, parameter.Used ? 1 : 0, onlyUpdate ? 1 : 0, parameter.DilateSize, parameter.MinArea, nameStu), out errorCode))
                {
                    RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, errorCode, string.Empty);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The native side returns a pointer and a count for memory it owns; each entry is copied
        /// into a new ColorExtractRegionParameter before ReleaseRegionParams frees it. If listing
        /// fails, allRegions is empty; if the release fails, the copied list is still returned but
        /// the method returns false. Each copy keeps the fresh GUID ID from its constructor,
        /// because no ID is copied here.
        /// </summary>
        public unsafe bool GetAllRegionParams(out IList<ColorExtractRegionParameter>allRegions, out string errorCode)
        {
            allRegions = new List<ColorExtractRegionParameter>();
            long ptr = 0;
            int count = 0;

            if (!Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_AllRegionParams(toolPtr, ref ptr, ref count), out errorCode))
            {
                RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, errorCode, string.Empty);
                return false;
            }

            DalreNo_Structure_ColorExtractTool_RegionParam* regions = (DalreNo_Structure_ColorExtractTool_RegionParam*)ptr;

            for (int i = 0; i < count; i++)
            {
                ColorExtractRegionParameter param = new ColorExtractRegionParameter();
                param.BoundingBox = new VPRect(regions[i].BBoxX, regions[i].BBoxY, regions[i].BBoxWidth, regions[i].BBoxHeight);
                param.Mask = DALRENOHelper.StructureToVPImage(regions[i].Mask);
                param.RoiImage = DALRENOHelper.StructureToVPImage(regions[i].RoiImg);
                param.RegionType = regions[i].RegionType;
                param.PickMode = regions[i].IsAdded == 1 ? PickMode.Add : PickMode.Remove;
                param.Used = regions[i].IsUsed == 1;
                param.DilateSize = regions[i].DilateSize;
                param.RegionSteps = regions[i].RegionSteps;
                param.MinArea = regions[i].MinArea;
                // Name bytes are copied by their stated Size, so an entry with Size 0 gets an
                // empty name.
                byte[] nameArray = new byte[regions[i].RegionName.Size];
                Marshal.Copy((System.IntPtr)(regions[i].RegionName.Data), nameArray, 0, nameArray.Length);
                param.Name = Encoding.ASCII.GetString(nameArray);
                allRegions.Add(param);
            }

            if (!Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_ReleaseRegionParams(ptr, count), out errorCode))
            {
                RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, errorCode, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the whole region list to the native side in one call. Names are pinned with
        /// GCHandles instead of fixed, because every pointer must stay valid through the loop and
        /// the later native call. The finally frees each handle that was allocated, including after
        /// a failure partway through. Errors are logged rather than thrown, and nothing reports
        /// success or failure to the caller.
        /// </summary>
        public unsafe void InitializeExtractRegions(IList<ColorExtractRegionParameter> regions)
        {
            try
            {
                DalreNo_Structure_ColorExtractTool_RegionParam[] regionParams = new DalreNo_Structure_ColorExtractTool_RegionParam[regions.Count];
                System.Runtime.InteropServices.GCHandle[] nameHandles = new System.Runtime.InteropServices.GCHandle[regions.Count];
                try
                {
                    for (int i = 0; i < regions.Count; i++)
                    {
                        var nameArray = Encoding.ASCII.GetBytes(regions[i].Name);
                        nameHandles[i] = System.Runtime.InteropServices.GCHandle.Alloc(nameArray, System.Runtime.InteropServices.GCHandleType.Pinned);
                        DalreNo_Structure_String nameStu = new DalreNo_Structure_String() { Data = (byte*)((System.IntPtr)(void*)nameHandles[i].AddrOfPinnedObject()), Size = nameArray.Length };

                        // The int casts truncate bounding-box values toward zero, so 10.9 becomes
                        // 10.
                        regionParams[i] = new DalreNo_Structure_ColorExtractTool_RegionParam()
                        {
                            BBoxX = (int)regions[i].BoundingBox.X,
                            BBoxY = (int)regions[i].BoundingBox.Y,
                            BBoxWidth = (int)regions[i].BoundingBox.Width,
                            BBoxHeight = (int)regions[i].BoundingBox.Height,
                            RegionType = regions[i].RegionType,
                            IsAdded = (byte)(regions[i].PickMode == PickMode.Add ? 1 : 0),
                            RegionName = nameStu,
                            IsUsed = (byte)(regions[i].Used ? 1 : 0),
                            DilateSize = regions[i].DilateSize,
                            RegionSteps = regions[i].RegionSteps,
                            MinArea = regions[i].MinArea,
                            Mask = DALRENOHelper.VPImageToStructure(regions[i].Mask),
                            RoiImg = DALRENOHelper.VPImageToStructure(regions[i].RoiImage)
                        };
                    }

                    // Pins the struct array so its address can be passed as a long for the
                    // duration of the native call.
                    fixed (DalreNo_Structure_ColorExtractTool_RegionParam* regionPtr = regionParams)
                    {
                        if (!Check(ColorExtractFunctions.DalreNo_Function_ColorExtractTool_InitializeExtractRegions(toolPtr, (long)regionPtr, regionParams.Length, LogFunc), out string errorCode))
                        {
                            RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, errorCode, " Initialize extract regions error.");
                        }
                    }
                }
                finally
                {
                    foreach (var arr in nameHandles)
                    {
                        if (arr.IsAllocated)
                        {
                            arr.Free();
                        }
                    }
                }
            }
            catch(System.Exception ex)
            {
                RunningLog.WriteError(VPModule.ALGORITHM, GetType().Name, GetType().Name, "0x0045003D", ex.ToString());
            }
        }

        public bool UpdateImage(IVPImage image, out string errorCode)
        {
            return SetInputImage(image, out errorCode);
        }

        /// <summary>
        /// Finds the old name in a freshly read list, removes the first match by index, then adds a
        /// region under the new name and applies newParam's settings. If listing fails or no region
        /// has the old name, nothing is removed, but the add and set still run. The result reflects
        /// only the add and set, and set is skipped when add fails.
        /// </summary>
        public bool UpdateRegionName(string oldName, ColorExtractRegionParameter newParam)
        {
            if (GetAllRegionParams(out var result, out string errorCode))
            {
                int index = (result as List<ColorExtractRegionParameter>).FindIndex(predicate => predicate.Name == oldName);
                if (index >= 0)
                {
                    RemoveRegionParameter(index, out errorCode);
                }
            }

            return AddRegionParameter(newParam.Name, out errorCode) && SetRegionParameter(newParam, out errorCode);
        }
    }
}
