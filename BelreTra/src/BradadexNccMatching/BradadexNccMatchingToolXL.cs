/*
 * Wraps one native NCC matching handle and keeps it large enough for the images and regions passed
 * to it. The handle's size is tracked as a width and height, and before each process call the
 * needed area is compared with the stored area. The needed area is the whole image when no ROI is
 * given, otherwise the largest ROI. A larger need triggers RestHandle, which builds a new handle,
 * carries over the configuration and, in NCC matching mode, the pattern, then releases the old
 * handle. When no pattern file has been read, the current pattern is first written to a temporary
 * model file so it can be reloaded; reading a pattern file can also grow the handle to the model's
 * size.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexNccMatching.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexNccMatching
{
    public class BradadexNccMatchingToolXL : IDisposable
    {
        /// <summary>
        /// Native handle used by every call; RestHandle replaces it with a new one, so a copy of
        /// this value taken outside the class can go stale after any process or pattern read.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Width and height the current handle was sized for; only their product is compared, so
        /// the handle grows whenever a needed area exceeds it, even if one side is smaller.
        /// </summary>
        private int _roiWidth;
        private int _roiHeight;
        /// <summary>
        /// Path of the temporary model file in the current directory, set when the pattern is saved
        /// before a rebuild and used by RestHandle as the reload source or fallback.
        /// </summary>
        private string tempModelString;
        //处理过程中用到的内存
        private IntPtr imgSrc;
        private IntPtr rois;

        /// <summary>
        /// Runs only when Dispose was not called, and releases the handle unless a release has
        /// already succeeded.
        /// </summary>
        ~BradadexNccMatchingToolXL()
        {

            if (!_IsDisposed)
            {
                bradadexNccRelease();
            }
        }
        private bool _IsDisposed = false;

        /// <summary>
        /// Last file name passed to bradadexReadNccPatternParam; empty means the pattern must be
        /// saved to the temporary file before a rebuild can carry it over.
        /// </summary>
        private string readNccPatternStr = "";
        /// <summary>
        /// A zero width or height means the handle is sized from BradadexInitHandleXL's Width and
        /// Height, but _roiWidth and _roiHeight stay zero, so the first process call rebuilds the
        /// handle at the input's own size.
        /// </summary>
        public BradadexNccMatchingToolXL(int width = 0, int height = 0)
        {
            handle = IntPtr.Zero;
            BradadexNccChannelParam param = new BradadexNccChannelParam();
            _roiWidth = width;
            _roiHeight = height;
            // Both arguments must be non-zero to size the handle directly; for example (640, 0)
            // gives the default size for both sides while _roiWidth stays 640 and _roiHeight 0,
            // and that zero product still forces a rebuild on first use.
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
            // The native create call fills the handle by reference; its code is passed to
            // BradadexAPI.ErrorMessage.
            int ret = BradadexNccMatchingApi.bradadexNccCreate(ref handle, ref param);
            BradadexAPI.ErrorMessage(ret);

            if (ret == 0)
            {
                _IsDisposed = false;
            }
        }

        /// <summary>
        /// 套用外部参数
        /// <para>当参数项为0时,代表内部参数</para>
        /// <para>当参数项不为0时,代表外部外部参数,并且不影响内部参数</para>
        /// </summary>
        /// <param name="param">机台运行的关键参数</param>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexNccSetConfig(ref BradadexNccConfigParam param)
        {
            // Applies the configuration to the current handle; RestHandle reads it back and
            // reapplies it to the replacement handle, so settings survive a resize.
            int ret = BradadexNccMatchingApi.bradadexNccSetConfig(handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 获取当前参数
        /// </summary>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexNccGetConfig(ref BradadexNccConfigParam param)
        {
            int ret = BradadexNccMatchingApi.bradadexNccGetConfig(handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }


        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="param">调试参数结构</param>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexNccGetDebug(ref BradadexNccDebugParam param)
        {
            int ret = BradadexNccMatchingApi.bradadexNccGetDebug(handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Scans the first roi.num rectangles and returns the index of the largest area, writing
        /// that area to needHandleSize. Only areas strictly above the current value win, so ties
        /// keep the earlier index, and if none exceed the starting value index 0 is returned with
        /// needHandleSize unchanged. Example: areas 100, 300, 300 give index 1 and size 300.
        /// </summary>
        private int GetMaxRoiIndex(BradadexRoi roi,ref int needHandleSize)
        {
            int index = 0;
            for(int i=0;i<roi.num;i++)
            {
                if(roi.rect[i].width * roi.rect[i].height > needHandleSize)
                {
                    needHandleSize = roi.rect[i].width * roi.rect[i].height;
                    index = i;
                }
            }
            return index;
        }
        /// <summary>
        /// 处理
        /// </summary>
        /// <param name="paramEx">处理关键参数struct</param>
        /// <param name="resultEx">处理后返回结果struct</param>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexNccProcess(ref BradadexNccXlProcessParam paramEx, ref BradadexNccProcessResultEx resultEx)
        {
            // A null image returns an error before any handle work or unmanaged allocation.
            if (paramEx.imgSrc == null)
            {

                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            BradadexNccChannelParam channel = new BradadexNccChannelParam();
            if (paramEx.roi.num == 0)
            {
                // Example: with a handle sized 640x480 (307200) and an 800x400 image (320000), the
                // handle is rebuilt at 800x400.
                if (paramEx.imgSrc.width * paramEx.imgSrc.height > _roiHeight * _roiWidth)

                {
                    channel.width = paramEx.imgSrc.width;
                    channel.height = paramEx.imgSrc.height;
                    if (paramEx.mode == BradadexNccProcessMode.BRADADEX_MATCHING_NCC)
                    {
                        // With no pattern file on record, the current pattern is saved to
                        // NCC_Temp.model first, because RestHandle reloads the pattern into the
                        // new handle from that file.
                        if (string.IsNullOrEmpty(readNccPatternStr))
                        {
                            tempModelString = System.IO.Directory.GetCurrentDirectory() +  "\\NCC_Temp.model";
                            bradadexWriteNccPatternParam(tempModelString);
                        }
                    }
                    RestHandle(paramEx.mode,channel);

                }
            }
            else
            {
                int needSize = 0;
                // needSize starts at 0, so any ROI with positive area is reported as the largest.
                int maxRoiIndex = GetMaxRoiIndex(paramEx.roi, ref needSize);
                if(needSize > _roiHeight * _roiWidth)
                {
                    // The handle takes the exact width and height of that single largest ROI, not
                    // a size covering all ROIs.
                    channel.width = paramEx.roi.rect[maxRoiIndex].width;
                    channel.height = paramEx.roi.rect[maxRoiIndex].height;
                    if (paramEx.mode == BradadexNccProcessMode.BRADADEX_MATCHING_NCC)
                    {
                        if (string.IsNullOrEmpty(readNccPatternStr))
                        {
                            tempModelString = System.IO.Directory.GetCurrentDirectory() + "\\NCC_Temp.model";
                            bradadexWriteNccPatternParam(tempModelString);
                        }
                    }
                    RestHandle(paramEx.mode,channel);
                }
                
            }
            BradadexNccProcessParam param = new BradadexNccProcessParam();
            param.mode = paramEx.mode;
            // The image structure is copied to unmanaged memory because the native parameter holds
            // only a pointer to it.
            BradadexImageStruct ims = paramEx.imgSrc.GetImageStruct();
            imgSrc = MarshalTool.MarshalStructureToPtr(ims);
            param.imgSrc = imgSrc;
            // A fresh 32-element reserved array replaces whatever the caller passed and is also
            // written back into paramEx.
            paramEx.reserved = new Int32[32];
            param.reserved = paramEx.reserved;
            // The ROIs are wrapped with a null mask; with zero ROIs a null pointer is passed
            // instead of an empty structure.
            BradadexMaskRoi mr = new BradadexMaskRoi();
            mr.mask = IntPtr.Zero;
            mr.maskRoi = paramEx.roi;
            if (mr.maskRoi.num == 0)
            {
                param.roi = IntPtr.Zero;
            }
            else
            {
                param.roi = MarshalTool.MarshalStructureToPtr(mr);
            }
            BradadexNccProcessResult result = new BradadexNccProcessResult();
            int ret = BradadexNccMatchingApi.bradadexNccProcess(handle, ref param, ref result);
            // Results are copied only on success; otherwise resultEx keeps its previous values,
            // and pMatching is also left untouched when nothing matched.
            if (ret == 0)
            {
                resultEx.nMatching = result.nMatching;
                if(result.nMatching != 0)
                {
                    resultEx.pMatching = MarshalTool.MarshalPtrToStructArray<BradadexNccMatchingInfo>(result.pMatching, result.nMatching).ToArray();
                }
            }
            // The ROI block is freed only when ROIs were given, mirroring the condition under
            // which it was allocated.
            Marshal.FreeHGlobal(imgSrc);
            if(mr.maskRoi.num != 0)
            {
                Marshal.FreeHGlobal(param.roi);
            }
            if(mr.mask != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(mr.mask);
            }
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Replaces the handle with one sized to the given channel. The order matters: the old
        /// configuration is read first, then the new handle is created, then the pattern is
        /// reloaded and the configuration applied, and only then is the old handle released. The
        /// new size is recorded before any reload, so the area check in bradadexReadNccPatternParam sees
        /// it and does not recurse.
        /// </summary>
        private void RestHandle(BradadexNccProcessMode mode, BradadexNccChannelParam channel)
        {
            _roiWidth = channel.width;
            _roiHeight = channel.height;

            IntPtr oldhandle = handle;
            BradadexNccConfigParam oldConfigParm = new BradadexNccConfigParam();
            BradadexNccMatchingApi.bradadexNccGetConfig(handle, ref oldConfigParm);
            int ret = BradadexNccMatchingApi.bradadexNccCreate(ref handle, ref channel);
            if(ret != 0)
            {
                BradadexAPI.ErrorMessage(ret);
            }
            // Only NCC matching mode reloads a pattern; bradadexReadNccPatternParam calls this
            // method with training mode, which skips this block in that nested call.
            if(mode == BradadexNccProcessMode.BRADADEX_MATCHING_NCC)
            {
                if (!string.IsNullOrEmpty(readNccPatternStr))
                {
                    // If reading the recorded file fails, the temporary model is tried instead.
                    ret = (int)bradadexReadNccPatternParam(readNccPatternStr);
                    if(ret != 0)
                    {
                        ret = (int)bradadexReadNccPatternParam(tempModelString);
                    }
                    BradadexAPI.ErrorMessage(ret);
                }
                else
                {
                    // Reading the temporary file records its name, so the name is cleared again so
                    // that the next rebuild saves a fresh copy.
                    ret = (int)bradadexReadNccPatternParam(tempModelString);
                    readNccPatternStr = "";
                    BradadexAPI.ErrorMessage(ret);
                }
            }
            // The saved configuration is applied before the old handle is released; the flag and
            // message below depend only on this step's result, not on the create or read calls.
            ret = BradadexNccMatchingApi.bradadexNccSetConfig(handle, ref oldConfigParm);
            BradadexNccMatchingApi.bradadexNccRelease(ref oldhandle);

            if (ret == 0)
            {
                _IsDisposed = false;
                BradadexAPI.ErrorMessage(ret);
            }
        }

        /// <summary>
        /// 取得Dll版本号
        /// </summary>
        /// <param name="version">dll版本号</param>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexNccGetVersion(ref string version)
        {

            IntPtr ptr = IntPtr.Zero;
            int ret = BradadexNccMatchingApi.bradadexNccGetVersion(handle, ref ptr);
            // PtrToStringAnsi returns null when the pointer is still zero.
            version = Marshal.PtrToStringAnsi(ptr);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;

        }

        /// <summary>
        /// 底层释放
        /// </summary>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        internal ErrorInfoEnum bradadexNccRelease()
        {
            int ret = BradadexNccMatchingApi.bradadexNccRelease(ref handle);


            // The disposed flag turns true only when the native release reports success.
            if (ret == 0)
            {
                _IsDisposed = true;
            }
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 读取NCC Model
        /// </summary>
        /// <param name="fileName">读取文件名</param>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexReadNccPatternParam(string fileName)
        {
            // The model's size is read from the file before loading so the handle can be grown to
            // fit; for example, a 400x400 model (160000) on a 320x240 handle (76800) triggers a
            // rebuild to 400x400.
            int modelWidth = BradadexNccMatchingApi.bradadexNccGetModelWidth(fileName);
            int modelHeight = BradadexNccMatchingApi.bradadexNccGetModelHeight(fileName);
            BradadexNccChannelParam channelParm;
            if (modelHeight * modelWidth > _roiWidth * _roiHeight)
            {
                channelParm = new BradadexNccChannelParam();
                channelParm.height = modelHeight;
                channelParm.width = modelWidth;
                RestHandle(BradadexNccProcessMode.BRADADEX_TRAINING_NCC, channelParm);
            }

            int ret = BradadexNccMatchingApi.bradadexReadNccPatternParam(handle, fileName);
            // The name is recorded whatever the read returns; RestHandle later reloads from it and
            // falls back to the temporary file if that fails.
            readNccPatternStr = fileName;
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 保存 NCC pattern
        /// </summary>
        /// <param name="fileName">要保存的 NCC Model文件名</param>
        /// <returns>成功value=0 
        /// <para>否则可以弹出MvpAPI中ErrorMessage()的错误信息提示</para>
        /// </returns>
        public ErrorInfoEnum bradadexWriteNccPatternParam(string fileName)
        {
            // Saves the pattern held by the current handle; bradadexNccProcess also uses this to
            // keep the pattern across a rebuild.
            int ret = BradadexNccMatchingApi.bradadexWriteNccPatternParam(handle, fileName);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }


        public void Dispose()
        {
            // SuppressFinalize runs even if the release fails, so the finalizer does not try
            // again.
            if (!_IsDisposed)
            {
                bradadexNccRelease();
            }
            GC.SuppressFinalize(this);
        }
    }


}
