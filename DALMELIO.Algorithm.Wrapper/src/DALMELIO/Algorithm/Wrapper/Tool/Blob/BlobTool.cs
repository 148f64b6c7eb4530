/*
 * Runs a native blob-analysis tool on an 8-bit gray image and turns its output into managed blob
 * results and a calibrated output image. Detect drives the whole sequence: it checks the image,
 * sends the region list built by ConvertROIParameter, the parameter structure built by
 * ConvertParameter, the morphology operators and a pixel-to-current-space transform, then runs the
 * tool and reads the blob array back through raw pointers. The same converted parameter structure
 * that configures the tool later decides which per-blob features are copied out. Once results have
 * been fetched, a finally block frees the native result buffer and result images on every exit
 * path.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    /// <summary>
    /// Drives one native tool instance, reached through toolPtr from the base class, and exposes
    /// blob detection as a single Detect call; no fields of its own are declared here, so all
    /// per-run configuration is rebuilt from the arguments on each call.
    /// </summary>
    public class BlobTool : VPToolBase
    {
        /// <summary>
        /// Reports the tool kind to the base class and is also passed to
        /// DalreNo_Function_ReleaseToolResults, both on the early failure path after the result
        /// fetch and in Detect's finally block.
        /// </summary>
        protected override DalreNo_Enum_ToolType Type
        {
            get { return DalreNo_Enum_ToolType.BlobTool; }
        }

        /// <summary>
        /// Returns true only when every native step succeeds; on a false return errorCode holds the
        /// code from the failing step, and result may already hold some blobs. result is always a
        /// fresh BlobResult, never null, and blobImage is null unless the calibrated image was
        /// fetched. roi and maskROIs may each be null; maskROIs may also be empty. Setup calls run
        /// in a fixed order: regions, tool parameters, morphology operators, outer-to-ROI
        /// transform, then the native run, and only then are results read.
        /// </summary>
        public unsafe bool Detect(IVPImage image, VPGeometry roi, List<VPGeometry> maskROIs, BlobParameter parameter, out BlobResult result, out IVPImage blobImage, out string errorCode)
        {
            Stopwatch.StartNew();
            // All three outs are assigned before any check so that every early return leaves them
            // defined: an empty code, an empty result and no image.
            errorCode = string.Empty;
            result = new BlobResult();
            blobImage = null;

            // The is test is also false for a null image, so a null argument is rejected here with
            // the same fixed code as a non-gray image, before any native call is made.
            if (!(image is VPImage8Gray))
            {
                errorCode = "0x00460008";
                return false;
            }

            // SetInputImage comes from the base class; on failure the errorCode it produced is
            // passed through unchanged to the caller.
            if (!SetInputImage(image, out errorCode))
            {
                return false;
            }

            // Transform from pixel coordinates to the space the image currently reports. It is
            // used twice: sent to the tool as the outer-to-ROI transform, and applied to every
            // contour point read back, so both uses refer to the same pair of spaces.
            VPTransform matrix = image.GetTransform("Pixel", image.CurrentSpaceName);

            #region set region params
            // Starts as a zero-length array: with no masks and no ROI, nothing is added and an
            // empty region list with length 0 is sent to the native setter.
            DalreNo_Structure_RegionTypeAndParam[] regionAndParams = new DalreNo_Structure_RegionTypeAndParam[0];
            if (maskROIs == null || maskROIs.Count == 0)
            {
                // Single-region case: the ROI alone, with the mask flag false, converted with the
                // transform from the ROI's own space name to pixel.
                if (roi != null)
                {
                    regionAndParams = new DalreNo_Structure_RegionTypeAndParam[1];
                    regionAndParams[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
                }
            }
            else
            {
                // With masks present one transform is chosen for the whole batch; the Identity
                // start value is always overwritten by one of the two branches below.
                VPTransform roiToPixel = VPTransform.Identity;
                if (roi != null)
                {
                    // An ROI supplies the source space, so its space-to-pixel transform is used
                    // for the ROI and for every mask alike.
                    roiToPixel = image.GetTransform(roi.SpaceName, "Pixel");
                }
                else
                {
                    // With no ROI to supply a space name, the image's own to-pixel transform is
                    // used for all masks.
                    roiToPixel = image.GetTransformToPixel();
                }
                // Produces the ROI (if any) at index 0 followed by all masks; see
                // ConvertROIParameter for the layout.
                regionAndParams = ConvertROIParameter(roi, maskROIs, roiToPixel);
            }
            // This call passes toolPtr.ToolHandle, while most later setup calls pass toolPtr
            // itself; the array length is passed explicitly alongside the array, including the
            // zero-length case.
            if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regionAndParams, regionAndParams.Length, LogFunc), out errorCode))
            {
                return false;
            }
            #endregion

            #region set tool params
            // ConvertParameter also decides which WhetherDetect flags are set. This local copy is
            // read again when copying per-blob features below, so the features read back are
            // exactly the ones flagged in what was sent to the tool.
            DalreNo_Structure_BlobTool_Parameters toolparameter = ConvertParameter(parameter);
            // The address of the stack-local structure is passed as a 64-bit integer. It points to
            // valid memory only while Detect's frame is live, and toolparameter must stay an
            // unmoved local for the pointer to stay meaningful during the call.
            Int64 toolparameterptr = (long)&toolparameter;
            if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, toolparameterptr, LogFunc), out errorCode))
            {
                return false;
            }
            #endregion

            #region set morph operators
            // The operator list is cleared first and then rebuilt from parameter.Morphs in list
            // order; an empty Morphs leaves the list cleared.
            if (!Check(BlobFunctions.DalreNo_Function_BlobTool_ClearMorphOperator(toolPtr, LogFunc), out errorCode))
            {
                return false;
            }

            foreach (DalreNo_Enum_BlobTool_MorphologyOperatorType blobMorphologyOperatorFilterType in parameter.Morphs)
            {
                // A failure on any operator returns at once; operators added earlier in this loop
                // stay added on the tool.
                if (!Check(BlobFunctions.DalreNo_Function_BlobTool_AddMorphOperator(toolPtr, blobMorphologyOperatorFilterType, LogFunc), out errorCode))
                {
                    return false;
                }
            }
            #endregion

            // The same pixel-to-current-space matrix from above, converted to the native transform
            // structure.
            DalreNo_Structure_TransformMatrix outer2RoiMatrix = DALRENOHelper.VPTransformToStructure(matrix);
            if (!Check(BlobFunctions.DalreNo_Function_BlobTool_SetTransform_Outer2ROI(toolPtr, outer2RoiMatrix, LogFunc), out errorCode))
            {
                return false;
            }

            // Runs only after every configuration call has succeeded; results are requested only
            // once it succeeds too.
            if (!Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc),out errorCode))
            {
                return false;
            }

            // 获取工具结果
            Int64 toolResultPtr = 0;
            // This failure path is outside the try/finally below, so both release calls are made
            // here directly; toolResultPtr may still be 0 at this point.
            if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref toolResultPtr, LogFunc), out errorCode))
            {
                BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, toolResultPtr);
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
                return false;
            }

            // From here on every return, whether true or false, passes through the finally block,
            // which frees the native result buffer and the result images.
            try
            {
                // toolResultPtr is reinterpreted as the results header; resultPtr inside it is
                // reinterpreted as the start of an array of per-blob structures indexed from 0 to
                // resultCount - 1.
                DalreNo_Structure_BlobTool_Results* pResults = (DalreNo_Structure_BlobTool_Results*)toolResultPtr;
                DalreNo_Structure_BlobTool_Result* pResultArray = (DalreNo_Structure_BlobTool_Result*)pResults->resultPtr;

                // A resultCount of 0 leaves result.Items empty, but the method still goes on to
                // fetch the calibrated image and transform.
                for (int j = 0; j < pResults->resultCount; ++j)
                {
                    // Index is the blob's position in the native array, starting at 0, and each
                    // blob is tagged with the input image's current space name, the same space its
                    // contour points are mapped into.
                    BlobSingleResult singleresult = new BlobSingleResult();
                    singleresult.Index = j;
                    singleresult.SpaceName = image.CurrentSpaceName; ;
                    // Each feature is copied only when its filter's WhetherDetect flag is nonzero;
                    // features not requested keep BlobSingleResult's defaults. ConvertParameter
                    // always flags Area, Perimeter, BlobType and both mass-center values, so those
                    // five are filled for every blob.
                    if (toolparameter.FilterParam.AreaFilter.WhetherDetect != 0)
                    {
                        singleresult.Area = pResultArray[j].Area;
                    }
                    if (toolparameter.FilterParam.PerimeterFilter.WhetherDetect != 0)
                    {
                        singleresult.Perimeter = pResultArray[j].Perimeter;
                    }
                    if (toolparameter.FilterParam.BlobTypeFilter.WhetherDetect != 0)
                    {
                        // The native blob type is collapsed to two values: 0 stays 0 and any
                        // nonzero value becomes 1, so a native 2 maps to (BlobType)1.
                        singleresult.BlobType = (BlobType)(pResultArray[j].BlobType == 0 ? 0 : 1);
                    }
                    // From Circularity on, apart from the mass-center pair, a feature is filled
                    // only when parameter.ResultFilters holds an entry of its type.
                    if (toolparameter.FilterParam.CircularityFilter.WhetherDetect != 0)
                    {
                        singleresult.Circularity = pResultArray[j].Circularity;
                    }
                    if (toolparameter.FilterParam.ChildNumberFilter.WhetherDetect != 0)
                    {
                        singleresult.ChildNumber = pResultArray[j].ChildNumber;
                    }
                    if (toolparameter.FilterParam.ExtentFilter.WhetherDetect != 0)
                    {
                        singleresult.Extent = pResultArray[j].Extent;
                    }
                    // The mass center is stored as X and Y; like every scalar feature here it is
                    // copied as the native tool returned it, without applying matrix.
                    if (toolparameter.FilterParam.MassCenterXFilter.WhetherDetect != 0)
                    {
                        singleresult.X = pResultArray[j].MassCenterX;
                    }
                    if (toolparameter.FilterParam.MassCenterYFilter.WhetherDetect != 0)
                    {
                        singleresult.Y = pResultArray[j].MassCenterY;
                    }
                    if (toolparameter.FilterParam.InertiaMinFilter.WhetherDetect != 0)
                    {
                        singleresult.InertiaMin = pResultArray[j].InertiaMin;
                    }
                    if (toolparameter.FilterParam.InertiaMaxFilter.WhetherDetect != 0)
                    {
                        singleresult.InertiaMax = pResultArray[j].InertiaMax;
                    }
                    if (toolparameter.FilterParam.InertiaXFilter.WhetherDetect != 0)
                    {
                        singleresult.InertiaX = pResultArray[j].InertiaX;
                    }
                    if (toolparameter.FilterParam.InertiaYFilter.WhetherDetect != 0)
                    {
                        singleresult.InertiaY = pResultArray[j].InertiaY;
                    }
                    if (toolparameter.FilterParam.MedianXFilter.WhetherDetect != 0)
                    {
                        singleresult.MedianX = pResultArray[j].MedianX;
                    }
                    if (toolparameter.FilterParam.MedianYFilter.WhetherDetect != 0)
                    {
                        singleresult.MedianY = pResultArray[j].MedianY;
                    }
                    // Three bounding-box families follow (ImageBoundingBox, BoundingBox and
                    // PrincipleBoundingBox), each with center, min, max, width, height and aspect
                    // values, all gated per value by its own filter flag.
                    if (toolparameter.FilterParam.ImageBoundingBoxCenterXFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxCenterX = pResultArray[j].ImageBoundingBoxCenterX;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxCenterYFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxCenterY = pResultArray[j].ImageBoundingBoxCenterY;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxMinXFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxMinX = pResultArray[j].ImageBoundingBoxMinX;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxMaxXFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxMaxX = pResultArray[j].ImageBoundingBoxMaxX;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxMinYFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxMinY = pResultArray[j].ImageBoundingBoxMinY;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxMaxYFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxMaxY = pResultArray[j].ImageBoundingBoxMaxY;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxWidthFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxWidth = pResultArray[j].ImageBoundingBoxWidth;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxHeightFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxHeight = pResultArray[j].ImageBoundingBoxHeight;
                    }
                    if (toolparameter.FilterParam.ImageBoundingBoxAspectFilter.WhetherDetect != 0)
                    {
                        singleresult.ImageBoundingBoxAspect = pResultArray[j].ImageBoundingBoxAspect;
                    }
                    if (toolparameter.FilterParam.BoundingBoxCenterXFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxCenterX = pResultArray[j].BoundingBoxCenterX;
                    }
                    if (toolparameter.FilterParam.BoundingBoxCenterYFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxCenterY = pResultArray[j].BoundingBoxCenterY;
                    }
                    if (toolparameter.FilterParam.BoundingBoxMinXFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxMinX = pResultArray[j].BoundingBoxMinX;
                    }
                    if (toolparameter.FilterParam.BoundingBoxMaxXFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxMaxX = pResultArray[j].BoundingBoxMaxX;
                    }
                    if (toolparameter.FilterParam.BoundingBoxMinYFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxMinY = pResultArray[j].BoundingBoxMinY;
                    }
                    if (toolparameter.FilterParam.BoundingBoxMaxYFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxMaxY = pResultArray[j].BoundingBoxMaxY;
                    }
                    if (toolparameter.FilterParam.BoundingBoxWidthFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxWidth = pResultArray[j].BoundingBoxWidth;
                    }
                    if (toolparameter.FilterParam.BoundingBoxHeightFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxHeight = pResultArray[j].BoundingBoxHeight;
                    }
                    if (toolparameter.FilterParam.BoundingBoxAspectFilter.WhetherDetect != 0)
                    {
                        singleresult.BoundingBoxAspect = pResultArray[j].BoundingBoxAspect;
                    }
                    // Each PrincipleBoundingBox value has its own flag, so requesting only the
                    // center X leaves the other PrincipleBoundingBox values at their defaults.
                    if (toolparameter.FilterParam.PrincipleBoundingBoxCenterXFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxCenterX = pResultArray[j].PrincipleBoundingBoxCenterX;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxCenterYFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxCenterY = pResultArray[j].PrincipleBoundingBoxCenterY;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxMinXFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxMinX = pResultArray[j].PrincipleBoundingBoxMinX;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxMaxXFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxMaxX = pResultArray[j].PrincipleBoundingBoxMaxX;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxMinYFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxMinY = pResultArray[j].PrincipleBoundingBoxMinY;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxMaxYFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxMaxY = pResultArray[j].PrincipleBoundingBoxMaxY;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxWidthFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxWidth = pResultArray[j].PrincipleBoundingBoxWidth;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxHeightFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxHeight = pResultArray[j].PrincipleBoundingBoxHeight;
                    }
                    if (toolparameter.FilterParam.PrincipleBoundingBoxAspectFilter.WhetherDetect != 0)
                    {
                        singleresult.PrincipleBoundingBoxAspect = pResultArray[j].PrincipleBoundingBoxAspect;
                    }

                    // Receive each transformed point; reused for every point of every blob.
                    double dx = 0;
                    double dy = 0;
                    // Sized from PointSize; with PointSize 0 the array is empty and the loop below
                    // does nothing.
                    singleresult.ContourPoints = new UnmanagedArray<DPoint>(pResultArray[j].PointSize);
                    for (int i = 0; i < pResultArray[j].PointSize; i++)
                    {
                        // Unlike the scalar features, each contour point is mapped through matrix
                        // from pixel to current space, so contour coordinates are expressed in the
                        // space named by SpaceName.
                        matrix.Transform(pResultArray[j].ContourPonitsPtr[i].X, pResultArray[j].ContourPonitsPtr[i].Y, out dx, out dy);
                        singleresult.ContourPoints[i] = new DPoint(dx, dy);
                    }

                    result.Items.Add(singleresult);
                }

                // Filled by the native call through ref; if the call fails, the blobs already
                // added stay in result while false is returned.
                DalreNo_Structure_Image hv_CalibedImage = new DalreNo_Structure_Image();
                if (!Check(BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle, ref hv_CalibedImage, LogFunc), out errorCode))
                {
                    return false;
                }
                // Converts the native image structure into a managed image; from here on blobImage
                // is non-null.
                blobImage = DALRENOHelper.StructureToVPImage(hv_CalibedImage);

                DalreNo_Structure_TransformMatrix spaceImageToShowImageTm = new DalreNo_Structure_TransformMatrix();
                // If this call fails, false is returned with blobImage already assigned, so
                // callers should test the return value rather than blobImage.
                if (!Check(BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref spaceImageToShowImageTm, LogFunc), out errorCode))
                {
                    return false;
                }

                // The output image shares the input image's space tree and takes the input's
                // current space name, so both images name the same spaces.
                blobImage.SetSpaceTree(image.SpaceTree);
                // Taken from the input image, whose space tree blobImage now shares.
                VPTransform pixelToRoot = image.GetTransform("Pixel", "Root");
                // The constructor takes R00, R01, R10, R11, Tx, Ty in that order; swapping R01 and
                // R10 would transpose the linear part of the matrix.
                VPTransform blobImageToRoot = new VPTransform(spaceImageToShowImageTm.R00, spaceImageToShowImageTm.R01, spaceImageToShowImageTm.R10, spaceImageToShowImageTm.R11, spaceImageToShowImageTm.Tx, spaceImageToShowImageTm.Ty);
                // Append is called on the native matrix with the input's pixel-to-root transform
                // as argument; the order of this call fixes how the two matrices combine, and
                // reversing it gives a different result whenever the two do not commute.
                blobImageToRoot.Append(pixelToRoot);
                blobImage.SetPixelToRootTransform(blobImageToRoot);
                blobImage.SetCurrentSpaceName(image.CurrentSpaceName);

                return true;
            }
            finally
            {
                // The release uses its own error code, so a failed release is only logged and
                // never replaces errorCode or the value already being returned.
                string releaseErrorCode;
                if (!Check(BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, toolResultPtr), out releaseErrorCode))
                {
                    // Logged under the module constant with this class's type name for both name
                    // arguments and null as the last argument.
                    RunningLog.WriteError(VPModule.EQMP, GetType().Name, GetType().Name, releaseErrorCode, null);
                }
                // Result images are released on every path after the result buffer; toolPtr is
                // passed by ref, so the call may change it.
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
        }

        /// <summary>
        /// Builds the native parameter structure from BlobParameter field by field: booleans become
        /// 1 or 0 bytes, several integer settings are narrowed to bytes and doubles to float. The
        /// filter section starts with five features flagged for detection and is then overwritten
        /// per entry in parameter.ResultFilters; the three Changed flags are set at the end on
        /// every call. Detect both sends the result to the tool and reads its WhetherDetect flags
        /// back.
        /// </summary>
        private DalreNo_Structure_BlobTool_Parameters ConvertParameter(BlobParameter parameter)
        {
            DalreNo_Structure_BlobTool_Parameters tempParameter = new DalreNo_Structure_BlobTool_Parameters();
            // true becomes 1 and false 0.
            tempParameter.RefineBinaryImage = (byte)(parameter.RefineBinaryImage ? 1 : 0);
            // BinaryType is copied as is, and the values of all five threshold variants are sent
            // together whichever type is selected. WhiteObject is 1 only when the polarity equals
            // BlobPolarity.WhiteObject, and any other polarity gives 0. Threshold, LowThreshold,
            // HighThreshold and both Steps values are cast to byte, so only 0 to 255 fit; percent
            // values are copied as given.
            tempParameter.BinaryParam = new DalreNo_Structure_BlobTool_BinaryParameter()
            {
                BinaryType = parameter.BinaryParam.BinaryType,
                WhiteObject = (byte)(parameter.BinaryParam.WhiteObject == BlobPolarity.WhiteObject ? 1 : 0),
                HardFixedParam = new DalreNo_Structure_BlobTool_HardFixedParameter()
                {
                    Threshold = (byte)parameter.BinaryParam.HardFixedParam.Threshold
                },
                HardRelativeParam = new DalreNo_Structure_BlobTool_HardRelativeParameter()
                {
                    LowTailPercent = parameter.BinaryParam.HardRelateParam.LowTailPercent,
                    HighTailPercent = parameter.BinaryParam.HardRelateParam.HighTailPercent,
                    ThresholdPercent = parameter.BinaryParam.HardRelateParam.ThresholdPercent
                },
                HardDynamicParam = new DalreNo_Structure_BlobTool_HardDynamicParameter()
                {
                    LowTailPercent = parameter.BinaryParam.HardDynamicParam.LowTailPercent,
                    HighTailPercent = parameter.BinaryParam.HardDynamicParam.HighTailPercent
                },
                SoftFixedParam = new DalreNo_Structure_BlobTool_SoftFixedParameter()
                {
                    LowThreshold = (byte)parameter.BinaryParam.SoftFixedParam.LowThreshold,
                    HighThreshold = (byte)parameter.BinaryParam.SoftFixedParam.HighThreshold,
                    Steps = (byte)parameter.BinaryParam.SoftFixedParam.Steps
                },
                SoftRelativeParam = new DalreNo_Structure_BlobTool_SoftRelativeParameter()
                {
                    LowTailPercent = parameter.BinaryParam.SoftRelateParam.LowTailPercent,
                    HighTailPercent = parameter.BinaryParam.SoftRelateParam.HighTailPercent,
                    LowThresholdPercent = parameter.BinaryParam.SoftRelateParam.LowThresholdPercent,
                    HighThresholdPercent = parameter.BinaryParam.SoftRelateParam.HighThresholdPercent,
                    Steps = (byte)parameter.BinaryParam.SoftRelateParam.Steps
                }
            };
            // ClearType is copied as is; MinAreaThreshold is narrowed from double to float, so 0.1
            // becomes the nearest float, about 0.100000001.
            tempParameter.ClearParam = new DalreNo_Structure_BlobTool_ClearParameter()
            {
                ClearType = parameter.ClearParameter.ClearType,
                MinAreaThreshold = (float)parameter.ClearParameter.MinAreaThreshold
            };
            // These five features are detected even when ResultFilters is empty. Only
            // WhetherDetect is set here, so their Include, WhetherFilter and threshold fields keep
            // default values unless a filter entry below replaces the whole structure.
            tempParameter.FilterParam.AreaFilter.WhetherDetect = 1;
            tempParameter.FilterParam.PerimeterFilter.WhetherDetect = 1;
            tempParameter.FilterParam.BlobTypeFilter.WhetherDetect = 1;
            tempParameter.FilterParam.MassCenterXFilter.WhetherDetect = 1;
            tempParameter.FilterParam.MassCenterYFilter.WhetherDetect = 1;
            // Each entry replaces the whole filter structure for its feature and sets
            // WhetherDetect to 1. A later entry of the same type overwrites an earlier one, and a
            // type with no case below is ignored.
            foreach (BlobResultFilter blobResultFilter in parameter.ResultFilters)
            {
                // Each entry's runtime type must match its case: NumericBlobResultFilter<double>
                // for float features, NumericBlobResultFilter<int> for Perimeter, ChildNumber,
                // MedianX and MedianY, and EnumBlobResultFilter<BlobType> for BlobType. Otherwise
                // the as cast yields null and reading Include throws NullReferenceException.
                switch (blobResultFilter.FilterType)
                {
                    // Area thresholds are narrowed from double to float; Include and WhetherFilter
                    // become 1 or 0. WhetherDetect stays 1, as it already was from the defaults
                    // above.
                    case BlobResultFilterType.Area:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.AreaFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // Perimeter uses the integer filter structure, so its MinThreshold and
                    // MaxThreshold are copied without conversion.
                    case BlobResultFilterType.Perimeter:
                        {
                            NumericBlobResultFilter<int> filter = blobResultFilter as NumericBlobResultFilter<int>;
                            tempParameter.FilterParam.PerimeterFilter = new DalreNo_Structure_BlobTool_ResultFilter_Int()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = filter.MinThreshold,
                                MaxThreshold = filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // Blob type has no numeric range: MinThreshold and MaxThreshold are both 1
                    // when FilterValue is BlobType.Blob and both 0 for any other value, giving a
                    // range of [1,1] or [0,0].
                    case BlobResultFilterType.BlobType:
                        {
                            EnumBlobResultFilter<BlobType> filter = blobResultFilter as EnumBlobResultFilter<BlobType>;
                            tempParameter.FilterParam.BlobTypeFilter = new DalreNo_Structure_BlobTool_ResultFilter_Bool()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),

                                MinThreshold = (byte)(filter.FilterValue == BlobType.Blob ? 1 : 0),
                                MaxThreshold = (byte)(filter.FilterValue == BlobType.Blob ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // Circularity, Extent and the four inertia values below follow the same
                    // double-to-float pattern as Area.
                    case BlobResultFilterType.Circularity:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.CircularityFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // ChildNumber uses the integer structure like Perimeter; turning it on is what
                    // makes Detect copy ChildNumber for each blob.
                    case BlobResultFilterType.ChildNumber:
                        {
                            NumericBlobResultFilter<int> filter = blobResultFilter as NumericBlobResultFilter<int>;
                            tempParameter.FilterParam.ChildNumberFilter = new DalreNo_Structure_BlobTool_ResultFilter_Int()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = filter.MinThreshold,
                                MaxThreshold = filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.Extent:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ExtentFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // The mass-center entries replace the default structures set above, keeping
                    // detection on while adding their thresholds and flags.
                    case BlobResultFilterType.MassCenterX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.MassCenterXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.MassCenterY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.MassCenterYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.InertiaMin:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.InertiaMinFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.InertiaMax:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.InertiaMaxFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.InertiaX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.InertiaXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.InertiaY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.InertiaYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // MedianX and MedianY use integer filters like Perimeter, so their thresholds
                    // pass through as int.
                    case BlobResultFilterType.MedianX:
                        {
                            NumericBlobResultFilter<int> filter = blobResultFilter as NumericBlobResultFilter<int>;
                            tempParameter.FilterParam.MedianXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Int()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = filter.MinThreshold,
                                MaxThreshold = filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.MedianY:
                        {
                            NumericBlobResultFilter<int> filter = blobResultFilter as NumericBlobResultFilter<int>;
                            tempParameter.FilterParam.MedianYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Int()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = filter.MinThreshold,
                                MaxThreshold = filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // The image, plain and principle bounding-box families below all use float
                    // filters built the same way; each case writes only its own field of
                    // FilterParam.
                    case BlobResultFilterType.ImageBoundingBoxCenterX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxCenterXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxCenterY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxCenterYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxMinX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxMinXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxMaxX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxMaxXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxMinY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxMinYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxMaxY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxMaxYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxWidth:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxWidthFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxHeight:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxHeightFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.ImageBoundingBoxAspect:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.ImageBoundingBoxAspectFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // The plain BoundingBox cases mirror the ImageBoundingBox cases, writing the
                    // BoundingBox fields instead.
                    case BlobResultFilterType.BoundingBoxCenterX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxCenterXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxCenterY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxCenterYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxMinX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxMinXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxMaxX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxMaxXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxMinY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxMinYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxMaxY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxMaxYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxWidth:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxWidthFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxHeight:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxHeightFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.BoundingBoxAspect:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.BoundingBoxAspectFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    // The PrincipleBoundingBox cases end the switch; each sets WhetherDetect, so
                    // Detect copies the matching field for every blob.
                    case BlobResultFilterType.PrincipleBoundingBoxCenterX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxCenterXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxCenterY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxCenterYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxMinX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxMinXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxMaxX:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxMaxXFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxMinY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxMinYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxMaxY:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxMaxYFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxWidth:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxWidthFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxHeight:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxHeightFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                    case BlobResultFilterType.PrincipleBoundingBoxAspect:
                        {
                            NumericBlobResultFilter<double> filter = blobResultFilter as NumericBlobResultFilter<double>;
                            tempParameter.FilterParam.PrincipleBoundingBoxAspectFilter = new DalreNo_Structure_BlobTool_ResultFilter_Float()
                            {
                                Include = (byte)(filter.Include ? 1 : 0),
                                MinThreshold = (float)filter.MinThreshold,
                                MaxThreshold = (float)filter.MaxThreshold,
                                WhetherFilter = (byte)(filter.WhetherFilter ? 1 : 0),
                                WhetherDetect = 1
                            };
                        }
                        break;
                }
            }

            // All three Changed flags are set to 1 on every call, whether or not the values differ
            // from any earlier call.
            tempParameter.BinaryParamChanged = 1;
            tempParameter.ClearParamChanged = 1;
            tempParameter.FilterParamChanged = 1;

            // Returned by value; Detect keeps this copy both to pass it by address and to read its
            // WhetherDetect flags back.
            return tempParameter;
        }

        /// <summary>
        /// Packs an optional ROI and all masks into one array for the native region setter: the
        /// ROI, if present, goes at index 0 with the mask flag false, and masks follow in list
        /// order with the flag true, every entry converted with the same transformToPixel. For an
        /// ROI and three masks the array has length 4, ROI at 0 and masks at 1 to 3; with no ROI
        /// and two masks the masks sit at 0 and 1. maskROIs must not be null, since its Count is
        /// read unconditionally.
        /// </summary>
        private DalreNo_Structure_RegionTypeAndParam[] ConvertROIParameter(VPGeometry roi, List<VPGeometry> maskROIs, VPTransform transformToPixel)
        {
            int roiLength = 0;
            if (roi != null)
            {
                roiLength = 1;
            }
            // Sized exactly to the ROI slot plus the masks, so no unfilled entries reach the
            // native call.
            DalreNo_Structure_RegionTypeAndParam[] regionAndParams = new DalreNo_Structure_RegionTypeAndParam[roiLength + maskROIs.Count];
            if (roi != null)
            {
                regionAndParams[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, transformToPixel);
            }

            // Starts right after the ROI slot, or at 0 when there is no ROI.
            int index = roiLength;
            foreach (var maskRoi in maskROIs)
            {
                regionAndParams[index++] = DALRENOHelper.VPGeometryToRegionParam(maskRoi, true, transformToPixel);
            }

            return regionAndParams;
        }
    }
}
