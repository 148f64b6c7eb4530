/*
 * Drives the native data-code API with handle lifetime and managed conversion added on top. The
 * constructor creates a handle for a given image size. bradadexDcProcess sizes the ROI, recreates
 * the handle when the ROI is larger than the stored _width/_height, and carries the old config
 * over. It then copies the image and ROI into unmanaged memory, runs the native process, converts
 * each decoded code to managed structs with UTF-8 text, and frees what it allocated. Dispose and
 * the finalizer share one release path, guarded by _IsDisposed, which a successful create clears
 * again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Recognition.DataCode.Params;
using BelreTra.Region;
using BelreTra.Region.Params;

namespace BelreTra.Recognition.DataCode
{
    /// <summary>
    /// 机器视觉二位码算法工具类（扩展）
    /// </summary>
    public class DataCodeToolEx : IDisposable
    {
        #region 变量

        //二位码工具句柄
        IntPtr handle;

        //算法版本句柄
        IntPtr version;

        //句柄是否已释放
        bool _IsDisposed = false;

        //当前句柄支持的图像高度
        int _height = 0;

        //当前句柄支持的图像宽度
        int _width = 0;

        #endregion

        #region 构造与释放

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="width">图像宽度，为0时使用默认宽度</param>
        /// <param name="height">图像高度，为0时使用默认高度</param>
        public DataCodeToolEx(int width = 0, int height = 0)
        {
            // A width or height of 0 means default size from BradadexInitHandle, and both defaults are
            // used even if only one argument is 0.
            BradadexDcChannelParam param = default(BradadexDcChannelParam);
            if (width == 0 || height == 0)
            {
                param.imgWidth = BradadexInitHandle.Width;
                param.imgHeight = BradadexInitHandle.Height;
            }
            else
            {
                param.imgWidth = width;
                param.imgHeight = height;
            }

            // The stored size is the largest area the current handle was created for; bradadexDcProcess
            // compares each ROI against it to decide whether to recreate.
            _height = param.imgHeight;
            _width = param.imgWidth;
            bradadexDcCreate(ref param);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~DataCodeToolEx()
        {
            // The finalizer and Dispose both go through bradadexDcRelease, whose _IsDisposed check
            // keeps a second call from releasing the handle again.
            bradadexDcRelease();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            bradadexDcRelease();
            // Suppressing finalization after release keeps the finalizer from running
            // bradadexDcRelease again for this object.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 创建算法工具句柄
        /// </summary>
        /// <param name="param">二位码算法创建参数信息</param>
        internal ErrorInfoEnum bradadexDcCreate(ref BradadexDcChannelParam param)
        {
            // The native create writes into the handle field through ref, which is why the resize
            // paths copy the old handle to a local before calling this.
            int err = DataCodeApi.bradadexDcCreate(ref handle, ref param);
            if (err == 0)
            {
                // Clearing the flag only on success lets a later release free the new handle even
                // if an earlier handle was already released.
                _IsDisposed = false;
            }

            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 获取通道参数
        /// </summary>
        /// <param name="param">二位码获取参数</param>
        public ErrorInfoEnum bradadexDcGetConfig(ref BradadexDcConfigParam param)
        {
            // Reads the config of whichever handle the field holds at that moment; the resize
            // paths rely on this to copy settings before they swap handles.
            int err = DataCodeApi.bradadexDcGetConfig(handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 设置通道参数
        /// </summary>
        /// <param name="param">二位码设置参数</param>
        public ErrorInfoEnum bradadexDcSetConfig(ref BradadexDcConfigParam param)
        {
            int err = DataCodeApi.bradadexDcSetConfig(handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 图像尺寸超出当前句柄时重新创建句柄
        /// </summary>
        /// <param name="image">输入图像</param>
        private void ResetHandle(BradadexImage image)
        {
            // The handle is recreated only when either image side exceeds the stored size; equal
            // or smaller images reuse it.
            if (image.Height > _height || image.Width > _width)
            {
                BradadexDcChannelParam channelParam = default(BradadexDcChannelParam);
                channelParam.imgHeight = image.Height;
                channelParam.imgWidth = image.Width;

                BradadexDcConfigParam configParam = default(BradadexDcConfigParam);
                // The config is read from the old handle before it is replaced, so settings made
                // through bradadexDcSetConfig survive the resize.
                bradadexDcGetConfig(ref configParam);

                // The old handle is kept because bradadexDcCreate overwrites the field, and it is
                // released only after the new one has the copied config.
                IntPtr oldHandle = handle;
                bradadexDcCreate(ref channelParam);
                bradadexDcSetConfig(ref configParam);
                // The release uses the local copy so the field, which now holds the new handle, is
                // left alone.
                DataCodeApi.bradadexDcRelease(ref oldHandle);

                // The stored size becomes the image size: a stored 640x480 with an 800x600 image
                // gives 800x600.
                _height = image.Height;
                _width = image.Width;
            }
        }

        /// <summary>
        /// 二位码算法接口
        /// </summary>
        /// <param name="paramEx">算法输入参数</param>
        /// <param name="resultEx">算法输出结果</param>
        public ErrorInfoEnum bradadexDcProcess(ref BradadexDcProcessParamEx paramEx, ref BradadexDcProcessResultEx resultEx)
        {
            // A null image returns before any region or handle work, so this path has nothing to
            // free.
            if (paramEx.image == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }

            BradadexMaskRoi domainMaskRoi = default(BradadexMaskRoi);
            bool isDomainMaskRoi = false;
            // Both stay 0 when the rectangle count is negative, and that never triggers a resize.
            int roiHeight = 0;
            int roiWidth = 0;
            BradadexRegionStruct domain = default(BradadexRegionStruct);

            //计算处理区域尺寸
            if (paramEx.roi.roi.num == 1)
            {
                // With a single rectangle, the ROI size is that rectangle's own height and width.
                roiHeight = paramEx.roi.roi.rect[0].height;
                roiWidth = paramEx.roi.roi.rect[0].width;
            }
            else if (paramEx.roi.roi.num == 0)
            {
                // With no rectangles, the image domain becomes a region whose bounding box gives
                // the ROI size; domain is also used later to build the mask ROI.
                BradadexImageStruct imageStruct = paramEx.image.GetImageStruct();
                RegionApi.bradadexCreateEmptyRegion(ref domain);
                RegionApi.bradadexGetDomain(ref imageStruct, ref domain);

                IntPtr rowsBegin = IntPtr.Zero;
                IntPtr colsBegin = IntPtr.Zero;
                IntPtr rowsEnd = IntPtr.Zero;
                IntPtr colsEnd = IntPtr.Zero;
                int count = 0;
                // The outputs are native arrays of count entries, and only entry 0 is read below.
                RegionApi.bradadexSmallestRectangle1(ref domain, ref rowsBegin, ref colsBegin, ref rowsEnd, ref colsEnd, ref count);

                int[] row1 = MarshalTool.MarshalPtrToStructArray1<int>(rowsBegin, count);
                int[] col1 = MarshalTool.MarshalPtrToStructArray1<int>(colsBegin, count);
                int[] row2 = MarshalTool.MarshalPtrToStructArray1<int>(rowsEnd, count);
                int[] col2 = MarshalTool.MarshalPtrToStructArray1<int>(colsEnd, count);

                // The bounds are inclusive, hence the +1: rows 10 to 109 give a height of 100.
                roiWidth = col2[0] - col1[0] + 1;
                roiHeight = row2[0] - row1[0] + 1;

                // The four coordinate arrays are freed here because nothing after this point reads
                // them.
                RegionApi.bradadexClearRegionTuple(rowsBegin);
                RegionApi.bradadexClearRegionTuple(colsBegin);
                RegionApi.bradadexClearRegionTuple(rowsEnd);
                RegionApi.bradadexClearRegionTuple(colsEnd);
            }
            else if (paramEx.roi.roi.num > 1)
            {
                // With several rectangles, the full image size is used rather than any combination
                // of the rectangles.
                roiHeight = paramEx.image.height;
                roiWidth = paramEx.image.width;
            }

            //区域尺寸超出当前句柄时重新创建句柄
            if (roiHeight > _height || roiWidth > _width)
            {
                // The new handle is sized to the ROI alone: a stored 640x480 with an 800x300 ROI
                // creates an 800x300 handle and stores 800x300.
                BradadexDcChannelParam channelParam = default(BradadexDcChannelParam);
                channelParam.imgHeight = roiHeight;
                channelParam.imgWidth = roiWidth;

                BradadexDcConfigParam configParam = default(BradadexDcConfigParam);
                // The config is read while the field still holds the old handle, so it can be
                // copied to the new one.
                bradadexDcGetConfig(ref configParam);

                IntPtr oldHandle = handle;
                ErrorInfoEnum createResult = bradadexDcCreate(ref channelParam);
                if ((int)createResult != 0)
                {
                    // A failed create may already have written through ref, so the old handle is
                    // put back and stays in use; domain is freed here because the cleanup after
                    // the process call is skipped on this return.
                    handle = oldHandle;
                    RegionApi.bradadexClearRegion(ref domain);
                    return createResult;
                }
                bradadexDcSetConfig(ref configParam);
                // The old handle is released only after the new one has the copied config.
                DataCodeApi.bradadexDcRelease(ref oldHandle);

                _height = roiHeight;
                _width = roiWidth;
            }

            //需要释放的非托管内存
            List<IntPtr> allocated = new List<IntPtr>();

            BradadexDcProcessParam processParam = default(BradadexDcProcessParam);
            // The image struct is copied into unmanaged memory for the native call, and its
            // pointer joins allocated so it is freed with the others at the end.
            IntPtr imagePtr = MarshalTool.MarshalStructureToPtr(paramEx.image.GetImageStruct());
            processParam.image = imagePtr;

            BradadexMaskRoi maskRoi = default(BradadexMaskRoi);
            if (paramEx.roi.mask.imageData != IntPtr.Zero)
            {
                // The mask is copied into unmanaged memory only when it carries image data;
                // otherwise the pointer stays zero.
                maskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.roi.mask);
                allocated.Add(maskRoi.mask);
            }
            else
            {
                maskRoi.mask = IntPtr.Zero;
            }

            // The rectangle list is taken as given, and num decides below whether the domain or
            // these rectangles form the ROI.
            maskRoi.maskRoi = paramEx.roi.roi;
            if (maskRoi.maskRoi.num == 0)
            {
                // The flag records that domainMaskRoi was created here, so it is released after
                // the process call.
                isDomainMaskRoi = true;
                RegionApi.bradadexCreateEmptyMaskRoi(ref domainMaskRoi);
                // Converts the domain region into mask-ROI form over the full image height and
                // width.
                RegionApi.bradadexRegionToMaskRoi(ref domain, paramEx.image.height, paramEx.image.width, ref domainMaskRoi);
                processParam.roi = MarshalTool.MarshalStructureToPtr(domainMaskRoi);
                allocated.Add(processParam.roi);
            }
            else
            {
                // The rectangles are copied into a new 64-slot array, and any beyond index 63 are
                // not copied.
                BradadexRect2D32s[] rects = new BradadexRect2D32s[64];
                for (int index = 0; index < maskRoi.maskRoi.num; index++)
                {
                    if (index < 64)
                    {
                        rects[index] = maskRoi.maskRoi.rect[index];
                    }
                }

                maskRoi.maskRoi.rect = rects;
                processParam.roi = MarshalTool.MarshalStructureToPtr(maskRoi);
                allocated.Add(processParam.roi);
            }

            // The reserved value is passed through unchanged.
            processParam.reserved = paramEx.reserved;
            allocated.Add(imagePtr);

            BradadexDcProcessResult processResult = default(BradadexDcProcessResult);
            // The native call runs on the current handle, which may have just been recreated;
            // domain and the domain mask ROI are freed straight after it, whether or not it
            // succeeded.
            int err = DataCodeApi.bradadexDcProcess(handle, ref processParam, ref processResult);
            RegionApi.bradadexClearRegion(ref domain);
            if (isDomainMaskRoi)
            {
                RegionApi.bradadexReleaseMaskRoi(ref domainMaskRoi);
            }

            ErrorInfoEnum result = (ErrorInfoEnum)err;

            //转换识别结果
            resultEx.nDataCode = 0;
            // The result is reset first, so on an error or when no code is found the caller gets
            // nDataCode 0 and an empty list rather than earlier data.
            resultEx.pDataCode = new List<BradadexDcCodeInfoEx>();
            if (err == 0 && processResult.nDataCode > 0)
            {
                resultEx.nDataCode = processResult.nDataCode;
                // Reads nDataCode consecutive code structs starting at the native pointer.
                List<BradadexDcCodeInfo> codeInfos = MarshalTool.MarshalPtrToStructArray<BradadexDcCodeInfo>(processResult.pDataCode, resultEx.nDataCode);
                List<BradadexDcCodeInfoEx> codeInfoExs = new List<BradadexDcCodeInfoEx>();
                foreach (BradadexDcCodeInfo codeInfo in codeInfos)
                {
                    BradadexDcCodeInfoEx codeInfoEx = default(BradadexDcCodeInfoEx);
                    // The text is decoded as UTF-8, with dataLen as its length.
                    codeInfoEx.pData = MarshalTool.PtrToStringUtf8(codeInfo.pData, codeInfo.dataLen);
                    codeInfoEx.pPointPos = codeInfo.pPointPos;
                    codeInfoEx.quality = codeInfo.quality;
                    codeInfoEx.type = codeInfo.type;
                    codeInfoEx.angle = codeInfo.angle;
                    codeInfoEx.dataLen = codeInfo.dataLen;
                    // Each quality record is copied from its own native pointer into a managed
                    // struct.
                    codeInfoEx.dpmQE = MarshalTool.MarshalPtrToStruct<BradadexQeItemsDPM>(codeInfo.dpmQE);
                    codeInfoEx.iso15415QE = MarshalTool.MarshalPtrToStruct<BradadexQeItemsISO15415>(codeInfo.iso15415QE);
                    codeInfoEx.semiQE = MarshalTool.MarshalPtrToStruct<BradadexQeItemsSEMI>(codeInfo.semiQE);
                    codeInfoEx.signPolarity = codeInfo.signPolarity;
                    codeInfoEx.version = codeInfo.version;
                    codeInfoEx.signMirror = codeInfo.signMirror;
                    codeInfoEx.edgeContrast = codeInfo.edgeContrast;
                    codeInfoEx.ppm = codeInfo.ppm;
                    codeInfoEx.reserved = codeInfo.reserved;
                    codeInfoExs.Add(codeInfoEx);
                }

                resultEx.pDataCode = codeInfoExs;
            }

            // The unmanaged blocks for the image, mask and ROI are freed with Marshal.FreeHGlobal
            // only after the results are copied, so they outlive the native call but not this
            // method.
            foreach (IntPtr ptr in allocated)
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        public ErrorInfoEnum bradadexDcGetVersion()
        {
            // The version value is stored in the version field through ref; only the status is
            // returned.
            int err = DataCodeApi.bradadexDcGetVersion(handle, ref version);
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 释放算法工具句柄
        /// </summary>
        internal ErrorInfoEnum bradadexDcRelease()
        {
            int err = 0;
            // The native release is skipped once a release has succeeded, so repeated Dispose
            // calls free the handle at most once.
            if (!_IsDisposed)
            {
                err = DataCodeApi.bradadexDcRelease(ref handle);
                // On a failed release the flag stays false, so a later call tries again.
                if (err == 0)
                {
                    _IsDisposed = true;
                }
            }

            // Returns 0 when the handle was already released.
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }
        #endregion

        #region 废弃代码保留类库编译
        /// <summary>
        /// 训练
        /// </summary>
        /// <param name="image">训练图像</param>
        /// <param name="enable">是否训练的使能参数</param>
        /// <param name="resultEx">算法输出结果</param>
        [Obsolete("废弃接口不推荐使用")]
        public ErrorInfoEnum bradadexDcTrainning(ref BradadexImage image, ref BradadexDcConfigParam enable, ref BradadexDcProcessResultEx resultEx)
        {
            // No work is done, and image, enable and resultEx are left as they were.
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            return result;
        }

        /// <summary>
        /// 读取二位码训练信息回调数据库
        /// </summary>
        /// <param name="fileName">读取文件名</param>
        [Obsolete("废弃接口不推荐使用")]
        public ErrorInfoEnum bradadexDcReadTrained(string fileName)
        {
            // fileName is ignored and no state changes.
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            return result;
        }

        /// <summary>
        /// 保存训练结果文件
        /// </summary>
        /// <param name="fileName">保存文件名</param>
        [Obsolete("废弃接口不推荐使用")]
        public ErrorInfoEnum bradadexDcWriteTrained(string fileName)
        {
            // fileName is ignored and nothing is written.
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            return result;
        }
        #endregion
    }
}
