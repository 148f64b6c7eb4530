/*
 * Wraps a native barcode channel for managed callers. It owns the handle and sizes the channel to
 * the images it sees. For each decode it copies managed image and ROI data into unmanaged memory,
 * then turns the native results into managed lists and strings. The constructor creates the
 * channel, and bradadexBcProcess may replace it with a larger one before decoding, carrying the
 * old configuration over. Release is guarded by _IsDisposed and is reached from Dispose or else
 * from the finalizer, so after one release a second one is skipped unless a create succeeds in
 * between.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Recognition.BarCode.Params;
using BelreTra.Region;
using BelreTra.Region.Params;


namespace BelreTra.Recognition.BarCode
{
    public class BarCodeToolEx : IDisposable
    {
        /// <summary>
        /// 析构函数
        /// </summary>
        ~BarCodeToolEx()              
        {
            // Runs only when Dispose was not called, since Dispose suppresses finalization, and
            // frees the native channel when the object is collected.
            bradadexBcRelease();
        }

        /// <summary>
        /// Set false only when bradadexBcCreate succeeds and true after release, so a double release is
        /// skipped.
        /// </summary>
        private bool _IsDisposed = false;   //是否被释放
        /// <summary>
        /// Native channel handle, written by bradadexBcCreate through ref and swapped for a new one
        /// when Process grows the channel.
        /// </summary>
        private IntPtr handle = new IntPtr(0);    //BarCode模块句柄地址
        /// <summary>
        /// Filled by bradadexBcGetVersion through ref; not read anywhere else in this class.
        /// </summary>
        private IntPtr version = IntPtr.Zero;      //版本日期

        /// <summary>
        /// Size recorded for the current channel, taken as the constructor's arguments even when
        /// they are zero; Process compares each ROI against these to decide whether to recreate the
        /// channel.
        /// </summary>
        private int _width = 0;
        private int _height = 0;

        /// <summary>
        /// Zero for either size falls back to BradadexInitHandle dimensions for the native channel, but
        /// _width/_height keep the passed zeros, so the first Process call always recreates the
        /// channel at the image's real size.
        /// </summary>
        public BarCodeToolEx(int width = 0, int height = 0)
        {
            BradadexBcChannelParam param = new BradadexBcChannelParam();
            //在这里你需要根据实际传入数据，定义你的 param 参数，如果无法确定请大于或等与需要传入图像的最大值， 如果无法确认传入图像宽高，可以先假设最大 Width = Height = 8 ，然后再 Process 函数中重新比较后 根据需求再 create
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
            _width = width;
            _height = height;
            bradadexBcCreate(ref param);
        }

        /************************************************************************************
        * 函数              @brief创建通道
        * 参数:IN           @param为通道配置参数(绝大部分情况用默认参数)
        * 返回值描述:       参考ErrorInfoEnum
        * 说明:             在使用库中其他函数之前，必须创建通道
        ************************************************************************************/
        internal ErrorInfoEnum bradadexBcCreate(ref BradadexBcChannelParam param)
        {
            // handle is passed by ref, so calling this on an existing channel overwrites the
            // field; Process saves the old value first for that reason.
            int errorCode = BarCodeApi.bradadexBcCreate(ref handle, ref param);
            if (errorCode == 0)
            {
                _IsDisposed = false;
            }
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief获取通道配置参数
        * 参数:IN           @param为通道配置参数(绝大部分情况用默认参数)
        * 返回值描述:       参考ErrorInfoEnum
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcGetConfig(ref BradadexBcConfigParam param)
        {
            int errorCode = BarCodeApi.bradadexBcGetConfig(handle, ref param);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief设置通道配置参数
        * 参数:IN           @param为通道配置参数(绝大部分情况用默认参数)
        * 返回值描述:       参考ErrorInfoEnum
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcSetConfig(ref BradadexBcConfigParam param)
        {
            int errorCode = BarCodeApi.bradadexBcSetConfig(handle, ref param);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief条码识别处理函数
        * 函数参数:IN       @param 条码识别处理函数参数   
        * 函数参数:OUT      @result 条码识别处理函数结果
        * 返回值描述:       参考ErrorInfoEnum
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcProcess(ref BradadexBcProcessParamEx paramEx, ref BradadexBcProcessResultEx result)
        {
            // Checked before any unmanaged allocation, so this early return leaves nothing to
            // free.
            if (paramEx.img == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            //需要使用到的变量定义
            BradadexMaskRoi maskRoi = new BradadexMaskRoi();    //掩膜初始化
            // Set only when a native MaskRoi is built from the image domain, so that only that one
            // is released after processing.
            bool maskCreateBool = false;              //判断掩膜是否需要new一个出来
            int height = 0;
            int width = 0;
            int top = 0;
            int left = 0;
            BradadexRegionStruct region = new BradadexRegionStruct();
            unsafe
            {
                // The ROI count selects the size used to check channel capacity. One rectangle
                // gives its own size, none gives the bounding box of the image domain, and more
                // than one gives the full image size.
                if (paramEx.maskRoi.roi.num == 1)
                {
                    //如果roi 区域只有一个，那么直接将 roi 区域转换为实际参数
                    height = paramEx.maskRoi.roi.rect[0].height;
                    width = paramEx.maskRoi.roi.rect[0].width;
                }
                else if (paramEx.maskRoi.roi.num == 0)
                {
                    //获取实际的roi区域 top left width height
                    BradadexImageStruct domain = paramEx.img.GetImageStruct();
                    RegionApi.bradadexCreateEmptyRegion(ref region);
                    RegionApi.bradadexGetDomain(ref domain, ref region);
                    IntPtr topPtr = IntPtr.Zero;
                    IntPtr leftPtr = IntPtr.Zero;
                    IntPtr heightPtr = IntPtr.Zero;
                    IntPtr widthPtr = IntPtr.Zero;
                    int areaNum = 0;
                    // Returns four natively allocated int arrays of areaNum entries each; they are
                    // copied into managed arrays below and freed right after.
                    RegionApi.bradadexSmallestRectangle1(ref region, ref topPtr, ref leftPtr, ref heightPtr, ref widthPtr, ref areaNum);
                    int[] top_t = MarshalTool.MarshalPtrToStructArray1<int>(topPtr, areaNum);
                    int[] left_t = MarshalTool.MarshalPtrToStructArray1<int>(leftPtr, areaNum);
                    int[] height_t = MarshalTool.MarshalPtrToStructArray1<int>(heightPtr, areaNum);
                    int[] width_t = MarshalTool.MarshalPtrToStructArray1<int>(widthPtr, areaNum);
                    left = left_t[0];
                    top = top_t[0];
                    // The height and width outputs are used as the inclusive bottom row and right
                    // column, so left 10 with a returned width value of 109 gives width 100; only
                    // the first rectangle counts.
                    width = width_t[0] - left_t[0] + 1;
                    height = height_t[0] - top_t[0] + 1;
                    // Each tuple is freed once its values are copied; region itself stays alive
                    // for the mask built below and is cleared after the decode.
                    RegionApi.bradadexClearRegionTuple(topPtr);
                    RegionApi.bradadexClearRegionTuple(leftPtr);
                    RegionApi.bradadexClearRegionTuple(heightPtr);
                    RegionApi.bradadexClearRegionTuple(widthPtr);
                }
                else if(paramEx.maskRoi.roi.num > 1)
                {
                    height = paramEx.img.height;
                    width = paramEx.img.width;
                }

                BradadexBcProcessParam param = new BradadexBcProcessParam();
                //复制一份image
                IntPtr originalImgIntPrt = MarshalTool.MarshalStructureToPtr(paramEx.img.GetImageStruct());
                param.img = originalImgIntPrt;

                //创建ROI
                BradadexMaskRoi tempMaskRoi = new BradadexMaskRoi();
                // The mask is passed only when it has image data; otherwise the native side gets a
                // null mask pointer.
                if (paramEx.maskRoi.mask.imageData != IntPtr.Zero)
                {
                    tempMaskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
                }
                else
                {
                    tempMaskRoi.mask = IntPtr.Zero;
                }

                //这里需要初始化以下區域
                tempMaskRoi.maskRoi.rect = new BradadexRect2D32s[64];
                tempMaskRoi.maskRoi.num = paramEx.maskRoi.roi.num;
                for (int i = 0; i < paramEx.maskRoi.roi.num; i++)
                {
                    if (i < 64)
                    {
                        tempMaskRoi.maskRoi.rect[i] = paramEx.maskRoi.roi.rect[i];
                    }
                }
                // With no rectangles, the whole image domain becomes the ROI through a MaskRoi
                // that the native library allocates and bradadexReleaseMaskRoi frees later.
                if (tempMaskRoi.maskRoi.num == 0)
                {
                    maskCreateBool = true;
                    RegionApi.bradadexCreateEmptyMaskRoi(ref maskRoi);
                    RegionApi.bradadexRegionToMaskRoi(ref region, paramEx.img.height, paramEx.img.width, ref maskRoi);
                    param.roi = MarshalTool.MarshalStructureToPtr(maskRoi);
                }
                else
                {
                    param.roi = MarshalTool.MarshalStructureToPtr(tempMaskRoi);
                }
                param.reserved = new int[34];
                BradadexBcProcessResult resulBc = new BradadexBcProcessResult();
                //如果是新添加图像大于 预分配最大内存，或者是 无参构造方法则重新释放掉原来的句柄，重新new一个
                if (height > _height || width > _width)
                {
                    BradadexBcChannelParam barCode_param = new BradadexBcChannelParam();
                    barCode_param.imgHeight = height;
                    barCode_param.imgWidth = width;
                    //下面是记录原始参数
                    BradadexBcConfigParam bcConfigResult = new BradadexBcConfigParam();
                    bradadexBcGetConfig(ref bcConfigResult);
                    // The old handle is kept because bradadexBcCreate overwrites the field; it is
                    // released only after the new channel exists and has received the old
                    // configuration.
                    IntPtr hClrRef1 = handle;
                    if (bradadexBcCreate(ref barCode_param) == ErrorInfoEnum.BRADADEX_SYS_OK)
                    {
                        _height = height;
                        _width = width;
                        bradadexBcSetConfig(ref bcConfigResult);
                        BarCodeApi.bradadexBcRelease(ref hClrRef1);
                    }
                    else
                    {
                        // On failure the field is restored, so the old channel keeps serving this
                        // call and later ones.
                        handle = hClrRef1;
                    }
                }
                int errorCode = BarCodeApi.bradadexBcProcess(handle, ref param, ref resulBc);

                //释放内存
                if (originalImgIntPrt != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(originalImgIntPrt);
                }
                // param.roi always holds one fresh copy, either of tempMaskRoi or of maskRoi, and
                // the separately copied mask is freed along with it.
                if (param.roi != IntPtr.Zero)
                {
                    if (tempMaskRoi.mask != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(tempMaskRoi.mask);
                        tempMaskRoi.mask = IntPtr.Zero;
                    }
                    Marshal.FreeHGlobal(param.roi);
                    param.roi = IntPtr.Zero;
                }

                // Cleared on every path that reaches here, including when the region was only
                // created empty and never filled.
                RegionApi.bradadexClearRegion(ref region);
                if (maskCreateBool)
                {
                    RegionApi.bradadexReleaseMaskRoi(ref maskRoi);
                }
                // On a native error the caller's result is left unchanged.
                if (errorCode != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)errorCode;
                }
                result.nBarCode = resulBc.nBarCode;
                // With no codes, nBarCode is set to zero while pBarCode and reserved keep whatever
                // the caller passed in.
                if (resulBc.nBarCode == 0)
                {
                    return (ErrorInfoEnum)errorCode;
                }
                //解析传出的地址，将地址内容转换为结构体
                List<BradadexBcCodeInfo> pBarCode = MarshalTool.MarshalPtrToStructArray<BradadexBcCodeInfo>(resulBc.pBarCode, resulBc.nBarCode);
                List<BradadexBcCodeInfoEx> pBarCodeNew = new List<BradadexBcCodeInfoEx>();
                foreach (BradadexBcCodeInfo mbci in pBarCode)
                {
                    BradadexBcCodeInfoEx mbci1 = new BradadexBcCodeInfoEx();
                    mbci1.code = MarshalTool.PtrToStringUtf8(mbci.code, mbci.len);
                    mbci1.edgeContrast = mbci.edgeContrast;
                    mbci1.iso15416QE = MarshalTool.MarshalPtrToStruct<BradadexQeItemsISO15416>(mbci.iso15416QE);
                    mbci1.ppm = mbci.ppm;
                    mbci1.symbolIntegrity = mbci.symbolIntegrity;
                    mbci1.edgeContrast = mbci.edgeContrast;
                    mbci1.reserved = mbci.reserved;
                    mbci1.pts = mbci.pts;
                    mbci1.len = mbci.len;
                    mbci1.type = mbci.type;
                    pBarCodeNew.Add(mbci1);
                }
                result.pBarCode = pBarCodeNew;
                result.reserved = resulBc.reserved;

                ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
                return error_state;
            }
        }

        /************************************************************************************
        * 函数              @brief获取版本信息
        *
        * 函数参数:OUT      @version 算法版本号以及编译日期,
        * 返回值描述:       参考错误码
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcGetVersion()
        {
            // Writes the native version pointer into the version field.
            int errorCode = BarCodeApi.bradadexBcGetVersion(handle, ref this.version);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }
        /************************************************************************************
        * 函数              @brief释放一个引用
        * 返回值描述:       参考错误码
        * 说明:
        ************************************************************************************/
        internal ErrorInfoEnum bradadexBcRelease()
        {
            int errorCode = 0;
            // The flag makes every call after the first skip the native release; only a successful
            // create clears it again.
            if (!_IsDisposed)
            {
                errorCode = BarCodeApi.bradadexBcRelease(ref handle);
                _IsDisposed = true;
            }
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }
        public void Dispose()
        {
            bradadexBcRelease();
            // Once the channel is released here, the finalizer has nothing left to do, so it is
            // turned off.
            System.GC.SuppressFinalize(this);
        }
    }
}
