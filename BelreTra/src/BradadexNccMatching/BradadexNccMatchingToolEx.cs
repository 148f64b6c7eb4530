/*
 * Wraps one native NCC matching handle whose channel is sized by _Width and _Height, and turns
 * managed process requests into the unmanaged structures the native call reads. bradadexNccProcess
 * works out the area a request needs and recreates the handle at that size when the stored one is
 * too small. When it does, it copies the old configuration across and, in matching mode, reloads
 * the remembered pattern file. It then marshals the image, mask and rectangles, runs the native
 * process and copies the matches back. Training writes the model to ./train.model and records that
 * path in readNccPatternStr, so a later resize can reload it. Dispose and the finalizer release
 * the handle unless _IsDisposed is set.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexNccMatching.Params;
using BelreTra.Region;
using BelreTra.Region.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexNccMatching
{
    public class BradadexNccMatchingToolEx : IDisposable
    {
        /// <summary>
        /// Written by bradadexNccCreate and replaced whenever a larger channel is needed; every
        /// native call in this class goes through this field.
        /// </summary>
        IntPtr handle;
        /// <summary>
        /// Channel size the current handle was created with; a request or pattern larger in either
        /// dimension leads to a new handle.
        /// </summary>
        int _Width = 0, _Height = 0;
        /// <summary>
        /// Unmanaged copy of the image struct, allocated on each bradadexNccProcess call and freed
        /// in that method's success branch.
        /// </summary>
        private IntPtr imgSrc;
        private IntPtr rois;
        /// <summary>
        /// Runs only for objects that never went through Dispose, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~BradadexNccMatchingToolEx()
        {
            if (!_IsDisposed)
            {
                bradadexNccRelease();
            }
        }
        bool _IsDisposed = false;

        /// <summary>
        /// Path of the last pattern file read, or written by training; while it is empty,
        /// recreating the handle in matching mode reloads nothing.
        /// </summary>
        string readNccPatternStr = "";

        /// <summary>
        /// A zero width or height makes both dimensions come from BradadexInitHandle.
        /// </summary>
        public BradadexNccMatchingToolEx(int width = 0, int height = 0)
        {
            handle = IntPtr.Zero;
            // With width 640 and height 0, both values still come from BradadexInitHandle, so a
            // partly given size is never mixed with the defaults.
            BradadexNccChannelParam nccChannelParam = new BradadexNccChannelParam();
            if (width == 0 || height == 0)
            {
                nccChannelParam.width = BradadexInitHandle.Width;
                nccChannelParam.height = BradadexInitHandle.Height;
            }
            else
            {
                nccChannelParam.width = width;
                nccChannelParam.height = height;
            }
            _Width = nccChannelParam.width;
            _Height = nccChannelParam.height;
            // The handle is passed by ref so the native create can write it; the sizes stored
            // above are kept even when ret is nonzero.
            int ret = BradadexNccMatchingApi.bradadexNccCreate(ref handle, ref nccChannelParam);
            BradadexAPI.ErrorMessage(ret);
            if (ret == 0)
            {
                _IsDisposed = false;
            }
        }

        public ErrorInfoEnum bradadexNccSetConfig(ref BradadexNccConfigParam param)
        {
            int ret = BradadexNccMatchingApi.bradadexNccSetConfig(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum bradadexNccGetConfig(ref BradadexNccConfigParam param)
        {
            int ret = BradadexNccMatchingApi.bradadexNccGetConfig(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum bradadexNccGetDebug(ref BradadexNccDebugParam param)
        {
            int ret = BradadexNccMatchingApi.bradadexNccGetDebug(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        ///  处理ncc 
        /// </summary>
        /// <param name="paramEx"></param>
        /// <param name="resultEx"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexNccProcess(ref BradadexNccProcessParamEx paramEx, ref BradadexNccProcessResultEx resultEx)
        {
            // A null image returns before any native memory or region is allocated.
            if(paramEx.imgSrc == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }

            int w = 0, h = 0;
            int _x = 0, _y = 0;
            BradadexRegionStruct bradadexRegionSrc = new BradadexRegionStruct();
            // The rectangle count picks the area the channel must cover: one rectangle gives its
            // own size, several give the whole image, and zero gives the bounding box of the image
            // domain. A negative count matches none of these, leaving w and h at 0, so no resize
            // happens.
            if (paramEx.maskRoi.roi.num == 1) //检测区域为矩形 
            {
                h = (int)paramEx.maskRoi.roi.rect[0].height;
                w = (int)paramEx.maskRoi.roi.rect[0].width;
            }
            else if (paramEx.maskRoi.roi.num > 1)
            {
                h = paramEx.imgSrc.height;
                w = paramEx.imgSrc.width;
            }
            else if (paramEx.maskRoi.roi.num == 0)
            {
                //获取最小外接轮廓
                var Img = paramEx.imgSrc.GetImageStruct();
                // bradadexRegionSrc is filled only in this branch; the training branch below turns
                // it into a mask, and it is cleared after processing in every mode.
                RegionApi.bradadexCreateEmptyRegion(ref bradadexRegionSrc);
                RegionApi.bradadexGetDomain(ref Img, ref bradadexRegionSrc);
                IntPtr pRow1 = IntPtr.Zero;
                IntPtr pColumn1 = IntPtr.Zero;
                IntPtr pRow2 = IntPtr.Zero;
                IntPtr pColumn2 = IntPtr.Zero;
                int n = 0;
                // Each corner comes back as a native array of n values; only the first entry is
                // read below, so n must be at least 1.
                RegionApi.bradadexSmallestRectangle1(ref bradadexRegionSrc, ref pRow1, ref pColumn1, ref pRow2, ref pColumn2, ref n);

                var row1 = MarshalTool.MarshalPtrToStructArray1<Int32>(pRow1, n);
                var col1 = MarshalTool.MarshalPtrToStructArray1<Int32>(pColumn1, n);
                var row2 = MarshalTool.MarshalPtrToStructArray1<Int32>(pRow2, n);
                var col2 = MarshalTool.MarshalPtrToStructArray1<Int32>(pColumn2, n);

                _x = col1[0];
                _y = row1[0];
                // Both ends are inclusive, so columns 10 through 109 give w = 100 and rows 20
                // through 219 give h = 200.
                w = (int)(col2[0] - col1[0] + 1);
                h = (int)(row2[0] - row1[0] + 1);

                // The four native arrays go back to the region library once their values have been
                // copied into managed arrays.
                RegionApi.bradadexClearRegionTuple(pRow1);
                RegionApi.bradadexClearRegionTuple(pColumn1);
                RegionApi.bradadexClearRegionTuple(pRow2);
                RegionApi.bradadexClearRegionTuple(pColumn2);
            }

            // Growing replaces both stored dimensions with this request's w and h, not the larger
            // of old and new: a 640 by 480 channel followed by an 800 by 300 request becomes 800
            // by 300.
            if (h > _Height || w > _Width)
            {
                BradadexNccChannelParam nccChannelParam = new BradadexNccChannelParam();
                nccChannelParam.height = h;
                nccChannelParam.width = w;
                _Width = w;
                _Height = h;
                // The old handle is kept so its configuration can be read and copied, and it is
                // released only after bradadexNccCreate has written the new handle into the field.
                IntPtr _handle = handle;
                BradadexNccConfigParam param = new BradadexNccConfigParam();
                BradadexNccMatchingApi.bradadexNccGetConfig(handle, ref param);

                // The new handle is written straight into the field, so the pattern reload and
                // SetConfig below act on it.
                int ret = BradadexNccMatchingApi.bradadexNccCreate(ref handle, ref nccChannelParam);
                if(paramEx.mode == BradadexNccProcessMode.BRADADEX_MATCHING_NCC)
                {
                    if(!string.IsNullOrEmpty(readNccPatternStr))
                    {
                        // The reload goes through bradadexReadNccPatternParam, which creates yet
                        // another handle if the stored model is larger than w by h.
                        bradadexReadNccPatternParam(readNccPatternStr);
                    }
                }
                BradadexNccMatchingApi.bradadexNccSetConfig(handle, ref param);
                BradadexNccMatchingApi.bradadexNccRelease(ref _handle);
                // ret only decides _IsDisposed; the old handle above is released whatever its
                // value.
                if (ret == 0)
                {
                    _IsDisposed = false;
                }
            }

            BradadexNccProcessParam param2 = new BradadexNccProcessParam();
            param2.mode = paramEx.mode;
            var img = paramEx.imgSrc.GetImageStruct();
            // The image struct is copied into unmanaged memory and kept in the imgSrc field for
            // the native call.
            imgSrc = MarshalTool.MarshalStructureToPtr(img);
            param2.imgSrc = imgSrc;
            // Because paramEx is passed by ref, assigning a fresh 32-int array here also replaces
            // the caller's reserved array.
            paramEx.reserved = new int[32];
            param2.reserved = paramEx.reserved;
            BradadexMaskRoi maskRoi = new BradadexMaskRoi();
            // The mask is marshalled only when it carries image data; otherwise a zero pointer is
            // passed.
            if (paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                maskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
            }
            else
            {
                maskRoi.mask = IntPtr.Zero;
            }
            // The native ROI holds a fixed 64-rectangle array, so only the first 64 caller
            // rectangles are copied, while num is copied unchanged.
            maskRoi.maskRoi.rect = new BradadexRect2D32s[64];
            maskRoi.maskRoi.num = paramEx.maskRoi.roi.num;

            for(int i =0; i < paramEx.maskRoi.roi.num; i++)
            {
                if(i < 64)
                {
                    maskRoi.maskRoi.rect[i] = paramEx.maskRoi.roi.rect[i];
                }
            }
            BradadexMaskRoi maskRoi2 = new BradadexMaskRoi();
            bool maskRoiCreated = false;
            // Training with no rectangles turns the image domain region into a native mask ROI;
            // maskRoiCreated marks it to be released through the region library after processing.
            if(param2.mode == BradadexNccProcessMode.BRADADEX_TRAINING_NCC)
            {
                if (maskRoi.maskRoi.num == 0)
                {
                    RegionApi.bradadexCreateEmptyMaskRoi(ref maskRoi2);
                    RegionApi.bradadexRegionToMaskRoi(ref bradadexRegionSrc, paramEx.imgSrc.height, paramEx.imgSrc.width, ref maskRoi2);
                    maskRoi = maskRoi2;
                    maskRoiCreated = true;
                }
            }
            // Matching with no rectangles searches the bounding box from the domain branch; for
            // the example above the ROI is x 10, y 20, 100 wide and 200 high.
            if(param2.mode == BradadexNccProcessMode.BRADADEX_MATCHING_NCC)
            {
                if (maskRoi.maskRoi.num == 0)
                {
                    maskRoi.maskRoi.num = 1;
                    maskRoi.maskRoi.rect = new BradadexRect2D32s[64];
                    maskRoi.maskRoi.rect[0].x = _x;
                    maskRoi.maskRoi.rect[0].y = _y;
                    maskRoi.maskRoi.rect[0].width = w;
                    maskRoi.maskRoi.rect[0].height = h;
                }
            }
            // With no rectangles and no mask the native call gets a null ROI pointer; otherwise
            // the whole mask ROI struct is marshalled.
            if (maskRoi.maskRoi.num == 0 && paramEx.maskRoi.mask.imageData == IntPtr.Zero)
            {
                param2.roi = IntPtr.Zero;
            }
            else
            {
                param2.roi = MarshalTool.MarshalStructureToPtr(maskRoi);
            }
            

            BradadexNccProcessResult result = new BradadexNccProcessResult();
            int ret2 = BradadexNccMatchingApi.bradadexNccProcess(handle, ref param2, ref result);
            // For the rectangle branches the region is still the default struct it was declared
            // with.
            RegionApi.bradadexClearRegion(ref bradadexRegionSrc);
            if (param2.mode == BradadexNccProcessMode.BRADADEX_TRAINING_NCC)
            {
                // The model is saved relative to the working directory and its path is remembered,
                // so a later resize in matching mode reloads this model.
                readNccPatternStr = "./train.model";
                BradadexNccMatchingApi.bradadexWriteNccPatternParam(handle, readNccPatternStr);
            }
            if (maskRoiCreated)
            {
                // The native mask ROI is released through the region library, and clearing mask
                // keeps the FreeHGlobal below from touching memory this class did not allocate.
                RegionApi.bradadexReleaseMaskRoi(ref maskRoi);
                maskRoi.mask = IntPtr.Zero;
            }
            if (ret2 == 0)
            {
                // Matches are copied into a managed array only when the count is nonzero;
                // otherwise resultEx.pMatching keeps whatever it held before.
                resultEx.nMatching = result.nMatching; 
                if(result.nMatching != 0)
                {
                    resultEx.pMatching = MarshalTool.MarshalPtrToStructArray<BradadexNccMatchingInfo>(result.pMatching, result.nMatching).ToArray();
                }
                Marshal.FreeHGlobal(imgSrc);
                // param2.roi is freed only when the rectangle count is nonzero, and the mask block
                // only while its pointer is still set.
                if (maskRoi.maskRoi.num != 0)
                {
                    Marshal.FreeHGlobal(param2.roi);
                }
                if(maskRoi.mask !=IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(maskRoi.mask);
                }
            }
            ErrorInfoEnum error = (ErrorInfoEnum)ret2;
            return error;
        }


        public ErrorInfoEnum bradadexNccGetVersion(ref string version)
        {
            IntPtr ptr = IntPtr.Zero;
            int ret = BradadexNccMatchingApi.bradadexNccGetVersion(handle, ref ptr);
            // A zero pointer from the native side yields a null version string.
            version = Marshal.PtrToStringAnsi(ptr);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }


        /// <summary>
        /// With no handle this returns BRADADEX_ERR_INPUT_NULL_POINTER without calling native code.
        /// _IsDisposed is set only on a successful release.
        /// </summary>
        internal ErrorInfoEnum bradadexNccRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            int ret = BradadexNccMatchingApi.bradadexNccRelease(ref handle);
            if (ret == 0)
            {
                _IsDisposed = true;
            }
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// fileName is recorded before anything else, so a later resize reloads it even if this
        /// read fails.
        /// </summary>
        public ErrorInfoEnum bradadexReadNccPatternParam(string fileName)
        {
            readNccPatternStr = fileName;
            // The model size comes from the file itself. If it exceeds the channel in either
            // dimension, a new handle of exactly the model size is created and given the old
            // configuration, and it replaces the field after the old handle is released.
            int width = BradadexNccMatchingApi.bradadexNccGetModelWidth(fileName);
            int height = BradadexNccMatchingApi.bradadexNccGetModelHeight(fileName);
            if (height > _Height || width > _Width)
            {
                BradadexNccConfigParam param = new BradadexNccConfigParam();
                BradadexNccMatchingApi.bradadexNccGetConfig(handle, ref param);
                IntPtr _handle = IntPtr.Zero;
                BradadexNccChannelParam nccChannelParam = new BradadexNccChannelParam();
                nccChannelParam.width = width;
                nccChannelParam.height = height;
                BradadexNccMatchingApi.bradadexNccCreate(ref _handle, ref nccChannelParam);
                BradadexNccMatchingApi.bradadexNccSetConfig(_handle, ref param);
                BradadexNccMatchingApi.bradadexNccRelease(ref handle);
                handle = _handle;
                _Height = height;
                _Width = width;
            }
            // The pattern is read into whichever handle is current after that optional swap.
            int ret = BradadexNccMatchingApi.bradadexReadNccPatternParam(handle, fileName);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum bradadexWriteNccPatternParam(string fileName)
        {
            int ret = BradadexNccMatchingApi.bradadexWriteNccPatternParam(handle, fileName);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public void Dispose()
        {
            if(!_IsDisposed)
            {
                bradadexNccRelease();
            }
            GC.SuppressFinalize(this);
        }
    }
}
