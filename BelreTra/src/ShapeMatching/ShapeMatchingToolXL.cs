/*
 * Wraps a native shape-alignment handle from ShapeMatchingApi, turning managed images, ROIs and
 * contours into unmanaged structures and converting native return codes into ErrorInfoEnum. The
 * handle is created for a width and height, and whenever an image, ROI or model file needs a
 * larger area, RestHandle replaces it with a larger one. RestHandle moves the config across and,
 * in match mode, the trained model too. bradadexAlignProcess and bradadexGetTrainingThresh record
 * the size of the last image they saw, and the drawing methods use it to size their output
 * canvases. Dispose and the finalizer release the handle, and only a successful release marks the
 * object as disposed.
 */
using System;
using System.Collections.Generic;
using BelreTra.MeasureTool.BradadexXldContour.Params;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Location.ShapeMatching.Params;
using BelreTra.ShapeMatching.Params;
using BelreTra.ToolInterface;

namespace BelreTra.ShapeMatching
{
    /// <summary>
    /// Owns one native handle at a time, held in the handle field; every native call in this class
    /// goes through that field, so after a RestHandle the calls go to the new handle.
    /// </summary>
    public class ShapeMatchingToolXL : IDisposable
    {
        /// <summary>
        /// The native handle is released only if no successful release has happened yet.
        /// _IsDisposed is set only when bradadexAlignRelease reports success.
        /// </summary>
        ~ShapeMatchingToolXL()
        {
            // The finalizer retries the release whenever an earlier release failed or never ran,
            // since _IsDisposed changes only on a successful release.
            if (!this._IsDisposed)
            {
                this.bradadexAlignRelease();
            }
        }

        #region Fields
        /// <summary>
        /// Native handle filled in by bradadexAlignCreate through a ref argument; RestHandle
        /// overwrites it, and a successful release sets it back to IntPtr.Zero.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Size the current handle was created for. The resize checks in the process and model-read
        /// paths compare its area, width times height, rather than each dimension.
        /// </summary>
        private int _roiWidth;
        private int _roiHeight;
        /// <summary>
        /// Size and format of the last image sent to bradadexAlignProcess or
        /// bradadexGetTrainingThresh; bradadexDrawShapeModelEx and bradadexDrawPatternPyramidEdge
        /// build their canvases from these.
        /// </summary>
        private int lastImageWidth;
        private int lastImageHeight;
        private int lastImageChanel;
        private int lastImageType;
        #endregion

        /// <summary>
        /// param is passed by value, so the native call gets a ref to a local copy, and changes it
        /// makes to that struct never reach the caller.
        /// </summary>
        public int bradadexAlignCalcMemSize(BradadexAlignChannelParam param)
        {
            return ShapeMatchingApi.bradadexAlignCalcMemSize(ref param);
        }

        #region 饰钡窒
        private bool _IsDisposed = false;
        private string _FilePath;
        private string _LastfilePath;
        /// <summary>
        /// A zero width or height makes the handle use the BradadexInitHandleXL defaults. The handle is
        /// later recreated larger when needed, in RestHandle and in bradadexGetTrainingThresh.
        /// </summary>
        public ShapeMatchingToolXL(int width = 0, int height = 0)
        {
            // bradadexAlignCreate writes the new handle into this field through the ref argument.
            handle = IntPtr.Zero;
            var param = new BradadexAlignChannelParam();
            if (width == 0 || height == 0)
            {
                param.width = BradadexInitHandleXL.Width;
                param.height = BradadexInitHandleXL.Height;
            }
            else
            {
                param.width = width;
                param.height = height;
            }
            // The stored size is the one requested, even when the create call fails; that failure
            // is only reported through BradadexAPI.ErrorMessage.
            this._roiWidth = param.width;
            this._roiHeight = param.height;
            int value = ShapeMatchingApi.bradadexAlignCreate(ref handle, ref param);
            BradadexAPI.ErrorMessage(value);

            if (value == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                this._IsDisposed = false;
            }
        }

        /// <summary>
        /// results checking
        /// </summary>
        private ErrorInfoEnum CheckResult(ErrorInfoEnum result, int value)
        {
            try
            {
                result = (ErrorInfoEnum)value;

            }
            catch (Exception)
            {
            }
            return result;

        }
        #endregion

        public ErrorInfoEnum bradadexAlignSetConfig(ref BradadexAlignConfigParam param)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = ShapeMatchingApi.bradadexAlignSetConfig(this.handle, ref param);
            result = this.CheckResult(result, value);
            return result;
        }

        public ErrorInfoEnum bradadexAlignGetConfig(ref BradadexAlignConfigParam param)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = ShapeMatchingApi.bradadexAlignGetConfig(this.handle, ref param);
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Finds the ROI rectangle with the largest area that is strictly greater than the starting
        /// needHandleSize, and leaves that area in needHandleSize. With areas 100, 400 and 400 it
        /// returns index 1 with size 400, since a tie keeps the earlier one. When num is 0, or no
        /// area beats the start value, it returns index 0.
        /// </summary>
        private int GetMaxRoiIndex(BradadexRoi roi, ref int needHandleSize)
        {
            int maxIndex = 0;
            for (int i = 0; i < roi.num; i++)
            {
                if (roi.rect[i].width * roi.rect[i].height > needHandleSize)
                {
                    needHandleSize = roi.rect[i].width * roi.rect[i].height;
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Builds native process parameters from proparam, grows the handle if the work area is too
        /// big, calls bradadexAlignProcess, copies the matches into resultEx and frees every
        /// unmanaged block it allocated. Only rect[0] of the ROI is copied into pamEx, but outside
        /// train mode the native mask ROI is the caller's full ROI.
        /// </summary>
        public ErrorInfoEnum bradadexAlignProcess(BradadexAlignXLProcessParam proparam, ref BradadexAlignProcessResultEx resultEx)
        {
            BradadexAlignProcessParamEx pamEx = new BradadexAlignProcessParamEx();
            BradadexRect2D32s rect = new BradadexRect2D32s();
            BradadexImage image = new BradadexImage();
            // Padding in pixels. It is added on each side of the training crop, and four times per
            // dimension to the size of the largest match ROI.
            int ex = 16;
            if (proparam.roi.num != 0)
            {
                bool isHaveMask = false;
                // In train mode only the padded area around rect[0] is sent, as a cropped image.
                // The ROI is moved into crop coordinates. Example: with rect[0] at x 10, y 50,
                // size 100 by 80, on a 120 by 400 image, the crop starts at x 0 (clamped from -6),
                // y 34, and measures 132 by 112. The width is then cut to 120 so it stays inside
                // the image. The mask ROI ends up at x 10, y 16.
                if (proparam.mode == BradadexAlignProcessMode.BRADADEX_ALIGN_TRAIN_SHAPE)
                {
                    image.Dispose();
                    rect.x = Math.Max(0, proparam.roi.rect[0].x - ex);
                    rect.y = Math.Max(0, proparam.roi.rect[0].y - ex);
                    rect.width = proparam.roi.rect[0].width + ex * 2;
                    rect.height = proparam.roi.rect[0].height + ex * 2;
                    // The clamp works only at the right and bottom edges. The left and top edges
                    // were clamped to zero just above.
                    rect.width = rect.x + rect.width > proparam.image.width ? proparam.image.width - rect.x : rect.width;
                    rect.height = rect.y + rect.height > proparam.image.height ? proparam.image.height - rect.y : rect.height;
                    // The crop becomes the image that is processed. Its size is what later sets
                    // lastImageWidth and lastImageHeight, and what the handle-size check at the
                    // end of this method compares.
                    image = proparam.image.BradadexCropPart(rect.y, rect.x, rect.width, rect.height);
                    pamEx.image = image;
                    pamEx.maskRoi = new BradadexMaskRoiEx();
                    pamEx.maskRoi.roi = new BradadexRoi();
                    pamEx.maskRoi.roi.num = proparam.roi.num;
                    // The native ROI struct holds a fixed array of 64 rectangles, but only index 0
                    // is filled here.
                    pamEx.maskRoi.roi.rect = new BradadexRect2D32s[64];
                    pamEx.maskRoi.roi.rect[0].x = proparam.roi.rect[0].x - rect.x;
                    pamEx.maskRoi.roi.rect[0].y = proparam.roi.rect[0].y - rect.y;
                    pamEx.maskRoi.roi.rect[0].width = proparam.roi.rect[0].width;
                    pamEx.maskRoi.roi.rect[0].height = proparam.roi.rect[0].height;
                    pamEx.maskRoi.mask = new BradadexMask();

                }
                else
                {
                    pamEx.maskRoi = new BradadexMaskRoiEx();
                    pamEx.maskRoi.roi = new BradadexRoi();
                    pamEx.maskRoi.roi.num = proparam.roi.num;
                    pamEx.maskRoi.roi.rect = new BradadexRect2D32s[64];
                    pamEx.maskRoi.roi.rect[0].x = proparam.roi.rect[0].x;
                    pamEx.maskRoi.roi.rect[0].y = proparam.roi.rect[0].y;
                    pamEx.maskRoi.roi.rect[0].width = proparam.roi.rect[0].width;
                    pamEx.maskRoi.roi.rect[0].height = proparam.roi.rect[0].height;
                    pamEx.maskRoi.mask = new BradadexMask();
                    pamEx.image = proparam.image;

                    // Outside train mode, the handle size needed is the largest ROI plus 64 pixels
                    // in each dimension. For example, a 200 by 100 ROI gives 264 by 164, so an
                    // area of 43296 is compared with the handle's area.
                    int needHandleSize = 0;
                    int maxIndex = GetMaxRoiIndex(proparam.roi, ref needHandleSize);
                    rect.x = proparam.roi.rect[maxIndex].x;
                    rect.y = proparam.roi.rect[maxIndex].y;
                    rect.width = proparam.roi.rect[maxIndex].width + ex * 4;
                    rect.height = proparam.roi.rect[maxIndex].height + ex * 4;
                }

            }
            else
            {
                // With no ROI, the whole image is processed. rect stays at its defaults, and the
                // size check below uses the image's dimensions instead.
                pamEx.image = proparam.image;
                pamEx.maskRoi = new BradadexMaskRoiEx();
                pamEx.maskRoi.roi = new BradadexRoi();
                pamEx.maskRoi.mask = new BradadexMask();
            }
            pamEx.mode = proparam.mode;
            pamEx.xldContour = proparam.xldContour;
            pamEx.reserved = new int[32];
            // The check comes after pamEx has been filled, so a train-mode crop is also tested
            // here.
            if (pamEx.image == null)
            {
                //用户输入图像句柄为空指针
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = (int)ErrorInfoEnum.BRADADEX_SYS_OK;

            // Saved before the native call, so these values reflect the last request even if
            // processing fails.
            lastImageWidth = pamEx.image.Width;
            lastImageHeight = pamEx.image.Height;
            lastImageChanel = pamEx.image.channel;
            lastImageType = pamEx.image.dataType;

            // The handle grows only when the needed area is larger than the current one. For
            // example, a 2000 by 400 image fits a 1000 by 1000 handle because 800000 is less than
            // 1000000, so the handle is not recreated.
            if (pamEx.maskRoi.roi.num == 0)
            {
                if (pamEx.image.width * pamEx.image.height > this._roiHeight * this._roiWidth)
                {
                    BradadexAlignChannelParam param = new BradadexAlignChannelParam();
                    param.width = pamEx.image.width;
                    param.height = pamEx.image.height;
                    // RestHandle is given the process mode, so in match mode the trained model is
                    // carried over to the new handle. In train mode it is not.
                    RestHandle(pamEx.mode, param);
                }
            }
            else
            {
                if (this._roiHeight * this._roiWidth < rect.width * rect.height)
                {
                    BradadexAlignChannelParam param = new BradadexAlignChannelParam();
                    param.width = rect.width;
                    param.height = rect.height;
                    RestHandle(pamEx.mode, param);
                }
            }
            BradadexAlignProcessParam realPam = new BradadexAlignProcessParam();
            realPam.mode = pamEx.mode;

            BradadexImageStruct imageStruct = pamEx.image.GetImageStruct();
            // Copies the image descriptor into unmanaged memory; it is freed once the native call
            // has returned.
            realPam.image = MarshalTool.MarshalStructureToPtr(imageStruct);

            BradadexXldTotalContour xldContour = new BradadexXldTotalContour();
            // An empty contour set is sent as a null contour pointer. Otherwise the contour list
            // is copied into an unmanaged array, which is freed after the call.
            if (pamEx.xldContour.nContour == 0)
            {
                xldContour.contour = IntPtr.Zero;
            }
            else
            {
                xldContour.contour = MarshalTool.MarshalStructArrayToPtr(pamEx.xldContour.contour.ToArray(), pamEx.xldContour.nContour);
            }
            xldContour.nContour = pamEx.xldContour.nContour;
            xldContour.xldAttrib = pamEx.xldContour.xldAttrib;
            IntPtr xldContourPtr = MarshalTool.MarshalStructureToPtr(xldContour);
            realPam.xldContour = xldContourPtr;

            pamEx.reserved = new int[32];
            realPam.reserved = pamEx.reserved;

            BradadexMaskRoi CmaskRoi = new BradadexMaskRoi();

            // The mask is marshaled only when it has image data; otherwise its pointer is null.
            if (pamEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                CmaskRoi.mask = MarshalTool.MarshalStructureToPtr(pamEx.maskRoi.mask);
            }
            else
            {
                CmaskRoi.mask = IntPtr.Zero;
            }
            // Train mode sends the ROI moved into crop coordinates. Other modes send the caller's
            // original ROI with all its rectangles.
            if (proparam.mode == BradadexAlignProcessMode.BRADADEX_ALIGN_TRAIN_SHAPE)
            {
                CmaskRoi.maskRoi = pamEx.maskRoi.roi;
            }
            else
            {
                CmaskRoi.maskRoi = proparam.roi;
            }
            // Having neither ROI rectangles nor mask data sends a null mask-ROI pointer, and the
            // cleanup below uses that null to skip freeing.
            if (CmaskRoi.maskRoi.num == 0 && pamEx.maskRoi.mask.imageData == IntPtr.Zero)
            {
                realPam.maskRoi = IntPtr.Zero;
            }
            else
            {
                realPam.maskRoi = MarshalTool.MarshalStructureToPtr(CmaskRoi);
            }

            BradadexAlignProcessResult ptr = new BradadexAlignProcessResult();

            value = ShapeMatchingApi.bradadexAlignProcess(handle, ref realPam, ref ptr);

            // Matches are copied into a managed array before anything else is freed. pMatching
            // belongs to the native side and is never freed here.
            resultEx.nMatching = ptr.nMatching;
            if (ptr.nMatching != 0)
            {
                resultEx.pMatching = MarshalTool.MarshalPtrToStructArray<BradadexEdgeMatchingInfo>(ptr.pMatching, ptr.nMatching).ToArray();
            }
            // The frees match the allocations above one for one. The contour array is freed only
            // if it was allocated, and the mask struct and mask-ROI struct only if realPam.maskRoi
            // was marshaled.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(realPam.image);
            if (pamEx.xldContour.nContour != 0)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(xldContour.contour);
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(xldContourPtr);
            if (realPam.maskRoi != IntPtr.Zero)
            {
                if (CmaskRoi.mask != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(CmaskRoi.mask);
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(realPam.maskRoi);
            }


            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Replaces the handle with a new one of the given size. Order matters: the stored size is
        /// updated first, the config is read from the old handle before the field is overwritten by
        /// create, the model is copied across in match mode, the config is applied to the new
        /// handle, and only then is the old handle released. The old handle is released even if the
        /// create fails.
        /// </summary>
        private void RestHandle(BradadexAlignProcessMode mode, BradadexAlignChannelParam param)
        {
            this._roiWidth = param.width;
            this._roiHeight = param.height;
            // The field changes inside bradadexAlignCreate, so the old pointer is kept here so the
            // model can still be copied from it and it can then be released.
            IntPtr oldHandle = handle;
            BradadexAlignConfigParam configParam = new BradadexAlignConfigParam();
            ShapeMatchingApi.bradadexAlignGetConfig(this.handle, ref configParam);
            int value = ShapeMatchingApi.bradadexAlignCreate(ref handle, ref param);
            // In match mode the trained model must survive the swap. It is copied through the file
            // "Shape_temp.modle" in the working directory. Failures are reported through
            // BradadexAPI.ErrorMessage, and the swap goes ahead anyway.
            if (mode == BradadexAlignProcessMode.BRADADEX_ALIGN_MATCH_MODEL)
            {
                int ret = ShapeMatchingApi.bradadexWritePatternParam(oldHandle, "Shape_temp.modle");
                if (ret == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    ret = ShapeMatchingApi.bradadexReadPatternParam(handle, "Shape_temp.modle");
                    if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                    {
                        BradadexAPI.ErrorMessage(ret);
                    }
                }
                else
                {
                    BradadexAPI.ErrorMessage(ret);
                }

            }

            // The config is applied to the new handle after the model read, so a config loaded
            // from the model file does not replace the caller's settings.
            ShapeMatchingApi.bradadexAlignSetConfig(this.handle, ref configParam);

            ShapeMatchingApi.bradadexAlignRelease(ref oldHandle);
            // _IsDisposed is cleared when the new handle is created successfully; a failed create
            // leaves the flag unchanged.
            if (value == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                this._IsDisposed = false;
            }
        }

        /// <summary>
        /// The version text is read as an ANSI string from a pointer filled in by the native call.
        /// A null pointer gives a null version, because Marshal.PtrToStringAnsi returns null for
        /// IntPtr.Zero.
        /// </summary>
        public ErrorInfoEnum bradadexAlignGetVersion(ref string version)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            IntPtr ptr = IntPtr.Zero;
            int value = ShapeMatchingApi.bradadexAlignGetVersion(ref ptr);
            version = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// The handle is zeroed and _IsDisposed is set only on success. After a failure both stay
        /// unchanged, so the release can be tried again later.
        /// </summary>
        internal ErrorInfoEnum bradadexAlignRelease()
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = ShapeMatchingApi.bradadexAlignRelease(ref handle);
            if (value == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                this._IsDisposed = true;
                this.handle = IntPtr.Zero;
            }
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Reads the model's width and height from the file before loading it, and grows the handle
        /// if the model's area is larger. The resize runs in match mode, so any current model is
        /// carried over to the new handle, and the read that follows then overwrites it.
        /// </summary>
        public ErrorInfoEnum bradadexReadPatternParam(string filePath)
        {
            this._FilePath = filePath;
            int width = ShapeMatchingApi.bradadexAlignGetModelWidth(filePath);
            int height = ShapeMatchingApi.bradadexAlignGetModelHeight(filePath);
            if (height * width > this._roiHeight * this._roiWidth)
            {
                BradadexAlignChannelParam param = new BradadexAlignChannelParam();
                param.height = height;
                param.width = width;
                RestHandle(BradadexAlignProcessMode.BRADADEX_ALIGN_MATCH_MODEL, param);
            }
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = ShapeMatchingApi.bradadexReadPatternParam(handle, filePath);
            result = this.CheckResult(result, value);
            this._FilePath = filePath;
            return result;
        }

        public ErrorInfoEnum bradadexWritePatternParam(string filePath)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = ShapeMatchingApi.bradadexWritePatternParam(handle, filePath);
            result = this.CheckResult(result, value);
            return result;
        }



        /// <summary>
        /// Records the image as the last image seen, grows the handle if either dimension is too
        /// large, and asks the native side for suggested edge and comp thresholds. Update
        /// afterwards copies any changes the native call made to the image structs back into the
        /// managed images.
        /// </summary>
        public ErrorInfoEnum bradadexGetTrainingThresh(BradadexImage image, BradadexImage mask, BradadexRect roi, ref int edgeThresh, ref int compThresh)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            lastImageHeight = image.Height;
            lastImageWidth = image.Width;
            lastImageChanel = image.channel;
            lastImageType = image.dataType;
            // Unlike the other paths, this compares each dimension separately. The handle is
            // recreated through RestHandle, which carries over its config and model.
            if (image.Height > this._roiHeight || image.Width > this._roiWidth)
            {
                var param = new BradadexAlignChannelParam();
                param.width = image.Width;
                param.height = image.Height;
                RestHandle(BradadexAlignProcessMode.BRADADEX_ALIGN_MATCH_MODEL, param);
            }
            int value = (int)ErrorInfoEnum.BRADADEX_SYS_OK;
            // An empty mask (equal to a default BradadexImage) falls back to the image itself.
            if (mask.Equals(new BradadexImage()))
            {
                // After this fallback, image and mask are the same object, so the two Update calls
                // below both write into it.
                mask = image;
            }

            BradadexImageStruct image1 = image.GetImageStruct();
            BradadexImageStruct mask1 = mask.GetImageStruct();


            value = ShapeMatchingApi.bradadexGetTrainingThresh(this.handle, ref image1
                , ref mask1, roi, ref edgeThresh, ref compThresh);

            image.Update(image1);
            mask.Update(mask1);

            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// On a zero return with at least one pixel, the native edge pixels are copied into a
        /// managed list and edge is replaced. Otherwise edge keeps whatever the caller passed in.
        /// </summary>
        public ErrorInfoEnum bradadexGetPatternTrainingEdge(ref BradadexImage image, ref BradadexImage mask
            , BradadexRect roi, ref BradadexAlignPatternEdgeEx edge, int subpixel = 0)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexAlignPatternEdge patternedge = new BradadexAlignPatternEdge();
            BradadexAlignPatternEdgeEx patternEdgeEx = new BradadexAlignPatternEdgeEx();
            BradadexImageStruct image1 = image.GetImageStruct();
            BradadexImageStruct mask1 = mask.GetImageStruct();

            int value = ShapeMatchingApi.bradadexGetPatternTrainingEdge(this.handle, ref image1
                , ref mask1, roi, ref patternedge, subpixel);


            if (value == 0)
            {
                if (patternedge.nPixel != 0)
                {
                    List<BradadexAlignEdgePixel> pixTemp = MarshalTool.MarshalPtrToStructArray<BradadexAlignEdgePixel>(patternedge.pixels, patternedge.nPixel);
                    patternEdgeEx.nPixel = patternedge.nPixel;
                    patternEdgeEx.pixels = pixTemp;
                    edge = patternEdgeEx;
                }
            }
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Same copy-out rule as bradadexGetPatternTrainingEdge, but it reads the edges of the
        /// model stored in the handle, so no image is needed.
        /// </summary>
        public ErrorInfoEnum bradadexGetPatternModelEdge(ref BradadexAlignPatternEdgeEx edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexAlignPatternEdge patternedge = new BradadexAlignPatternEdge();
            BradadexAlignPatternEdgeEx patternEdgeEx = new BradadexAlignPatternEdgeEx();
            int value = ShapeMatchingApi.bradadexGetPatternModelEdge(this.handle, ref patternedge);
            if (value == 0)
            {
                if (patternedge.nPixel != 0)
                {
                    List<BradadexAlignEdgePixel> pixTemp = MarshalTool.MarshalPtrToStructArray<BradadexAlignEdgePixel>(patternedge.pixels, patternedge.nPixel);
                    patternEdgeEx.nPixel = patternedge.nPixel;
                    patternEdgeEx.pixels = pixTemp;
                    edge = patternEdgeEx;
                }
            }
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Draws the training edges into the caller's drawImage. If bradadexJudgeImageInfo reports
        /// status 1, the image struct is used directly. Otherwise a domain image is built into
        /// image.domianImg and drawn from. The struct that was drawn from is then written back into
        /// image with Update.
        /// </summary>
        public ErrorInfoEnum bradadexDrawTrainingEdge(BradadexImage image, BradadexImage mask,
            BradadexRect roi, ref BradadexImage drawImage)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexImageStruct domainImage = new BradadexImageStruct();
            // Gives domainImage an empty native image to start from before one of the branches
            // below replaces it.
            ToolInterfaceApi.bradadexCreateEmptyImage(ref domainImage);
            BradadexImageStruct image1 = image.GetImageStruct();
            int imgStatus = -1;
            ToolInterfaceApi.bradadexJudgeImageInfo(ref image1, out imgStatus, 0, 4, 0);
            if (1 == imgStatus)
            {
                domainImage = image.GetImageStruct();
            }
            else
            {
                ToolInterfaceApi.bradadexCreateEmptyImage(ref image.domianImg);
                ToolInterfaceApi.bradadexGetDomainImage(ref image1, ref image.domianImg, 4, 0);
                domainImage = image.domianImg;
            }
            BradadexImageStruct mask1 = mask.GetImageStruct();

            BradadexImageStruct drawImage1 = drawImage.GetImageStruct();

            int value = ShapeMatchingApi.bradadexDrawTrainingEdge(this.handle, ref domainImage
                , ref mask1, roi, ref drawImage1);

            image.Update(domainImage);
            mask.Update(mask1);
            drawImage.Update(drawImage1);

            result = this.CheckResult(result, value);
            return result;
        }
        /// <summary>
        /// Behaves like bradadexDrawTrainingEdge, but creates the output itself: a 3-channel packed
        /// image with the input's width, height and data type. A null mask is replaced by an empty
        /// BradadexImage.
        /// </summary>
        public ErrorInfoEnum bradadexDrawTrainingEdgeEx(BradadexImage image, BradadexImage mask,
            BradadexRect roi, out BradadexImage drawImage)
        {
            drawImage = new BradadexImage(image.width, image.height, (EBradadexImgDataType)image.dataType, 3, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            if (mask == null)
            {
                mask = new BradadexImage();
            }
            BradadexImageStruct domainImage = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref domainImage);
            BradadexImageStruct image1 = image.GetImageStruct();
            int imgStatus = -1;
            ToolInterfaceApi.bradadexJudgeImageInfo(ref image1, out imgStatus, 0, 4, 0);
            if (1 == imgStatus)
            {
                domainImage = image.GetImageStruct();
            }
            else
            {
                ToolInterfaceApi.bradadexCreateEmptyImage(ref image.domianImg);
                ToolInterfaceApi.bradadexGetDomainImage(ref image1, ref image.domianImg, 4, 0);
                domainImage = image.domianImg;
            }
            BradadexImageStruct mask1 = mask.GetImageStruct();

            BradadexImageStruct drawImage1 = drawImage.GetImageStruct();

            int value = ShapeMatchingApi.bradadexDrawTrainingEdge(this.handle, ref domainImage
                , ref mask1, roi, ref drawImage1);

            image.Update(domainImage);
            mask.Update(mask1);
            drawImage.Update(drawImage1);

            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Draws the stored model onto drawImage. Status 1 draws straight into the image and copies
        /// the result back with Update. Status 0 draws into a newly built domain image, and then
        /// UsingDomainImage is called. For any other status no draw call is made, and the method
        /// returns BRADADEX_SYS_OK.
        /// </summary>
        public ErrorInfoEnum bradadexDrawShapeModel(ref BradadexImage drawImage)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexImageStruct domainImage = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref domainImage);
            BradadexImageStruct drawImage1 = drawImage.GetImageStruct();
            int imgStatus = -1;
            ToolInterfaceApi.bradadexJudgeImageInfo(ref drawImage1, out imgStatus, 0, 4, 0);
            if (1 == imgStatus)
            {
                domainImage = drawImage.GetImageStruct();
            }
            else if (0 == imgStatus)
            {
                ToolInterfaceApi.bradadexCreateEmptyImage(ref drawImage.domianImg);
                ToolInterfaceApi.bradadexGetDomainImage(ref drawImage1, ref drawImage.domianImg, 4, 0);
                domainImage = drawImage.domianImg;
            }

            int value;
            if (1 == imgStatus)
            {
                value = ShapeMatchingApi.bradadexDrawShapeModel(handle, ref domainImage);
                result = CheckResult(result, value);
                drawImage.Update(domainImage);
            }
            else if (0 == imgStatus)
            {
                value = ShapeMatchingApi.bradadexDrawShapeModel(handle, ref drawImage.domianImg);
                result = CheckResult(result, value);
                drawImage.UsingDomainImage();
            }
            return result;
        }

        public ErrorInfoEnum bradadexDrawShapeModelEx(out BradadexImage drawImage)
        {
            // The canvas is sized from the last image seen by bradadexAlignProcess or
            // bradadexGetTrainingThresh. In train mode, that is the padded crop.
            drawImage = new BradadexImage(lastImageWidth, lastImageHeight, (EBradadexImgDataType)lastImageType, 3, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;

            BradadexImageStruct drawImage1 = drawImage.GetImageStruct();
            int value = ShapeMatchingApi.bradadexDrawShapeModel(this.handle, ref drawImage1);
            result = this.CheckResult(result, value);
            return result;
        }


        /// <summary>
        /// Same copy-out rule as the other edge getters, here for the edges found by the most
        /// recent match on this handle.
        /// </summary>
        public ErrorInfoEnum bradadexGetPatternMatchingEdge(ref BradadexAlignPatternEdgeEx edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexAlignPatternEdge patternedge = new BradadexAlignPatternEdge();
            BradadexAlignPatternEdgeEx patternEdgeEx = new BradadexAlignPatternEdgeEx();
            int value = ShapeMatchingApi.bradadexGetPatternMatchingEdge(this.handle, ref patternedge);
            if (value == 0)
            {
                if (patternedge.nPixel != 0)
                {
                    List<BradadexAlignEdgePixel> pixTemp = MarshalTool.MarshalPtrToStructArray<BradadexAlignEdgePixel>(patternedge.pixels, patternedge.nPixel);
                    patternEdgeEx.nPixel = patternedge.nPixel;
                    patternEdgeEx.pixels = pixTemp;
                    edge = patternEdgeEx;
                }
            }
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// The caller's image is disposed and then refilled from the struct created above, so any
        /// earlier contents are replaced whatever the native call returns.
        /// </summary>
        public ErrorInfoEnum bradadexDrawPatternPyramidEdge(ref BradadexImage image)
        {
            BradadexImageStruct image1 = new BradadexImageStruct();
            // Uses the same last-image size as bradadexDrawShapeModelEx, with 3 channels.
            ToolInterfaceApi.bradadexCreateImageEx(ref image1, lastImageHeight, lastImageWidth, 0, 3, 0);
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int value = ShapeMatchingApi.bradadexDrawPatternPyramidEdge(this.handle, ref image1);
            image.Dispose();
            image.Update(image1);
            result = this.CheckResult(result, value);
            return result;
        }

        /// <summary>
        /// Releases the handle unless a release has already succeeded. SuppressFinalize runs either
        /// way, so once Dispose has been called the finalizer will not retry a failed release.
        /// </summary>
        public void Dispose()
        {
            if (!this._IsDisposed)
            {
                this.bradadexAlignRelease();
            }
            GC.SuppressFinalize(this);
        }
    }
}
