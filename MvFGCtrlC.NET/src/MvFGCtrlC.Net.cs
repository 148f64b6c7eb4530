using System;
using System.Runtime.InteropServices;

namespace MvFGCtrlC.NET
{
    /// <summary>
    /// Buffer 重组参数
    /// ．Parameters of Buffer Reconstruct
    /// </summary>
    public struct MV_FG_RECONSTRUCT_INFO
    {
        /// <summary>
        /// 输入图像信息
        /// ． Input Image Info
        /// </summary>
        public MV_FG_INPUT_IMAGE_INFO stInputImageInfo;

        /// <summary>
        /// 输出图像信息
        /// ． Output Image Info
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public MV_FG_OUTPUT_IMAGE_INFO[] stOutputImageInfo;

        /// <summary>
        /// 输入图像重建模式
        /// ．Input Image Reconstruct Mode
        /// </summary>
        public MV_FG_RECONSTRUCT_MODE enReconstructMode;

        /// <summary>
        /// 预留
        /// ． Reserved
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;

        /// <summary>
        /// 构造函数
        /// ．Constructor
        /// </summary>
        /// <param name="nAnyNum">参数重载占位</param>
        public MV_FG_RECONSTRUCT_INFO(uint nAnyNum)
        {
            // C# before version 10 does not allow a parameterless struct constructor. nAnyNum only
            // selects this overload and is never read.
            stInputImageInfo = new MV_FG_INPUT_IMAGE_INFO();
            // The arrays are created at exactly their SizeConst lengths, 8 and 4.
            // default(MV_FG_RECONSTRUCT_INFO) leaves them null, and a shorter by-value array makes
            // the marshaler throw. Build the struct with this constructor before passing it by
            // ref.
            stOutputImageInfo = new MV_FG_OUTPUT_IMAGE_INFO[8];
            enReconstructMode = new MV_FG_RECONSTRUCT_MODE();
            nReserved = new uint[4];
        }
    }

    /// <summary>
    /// Plain constants for flags and type codes. Nothing here is validated against the values the
    /// library accepts.
    /// </summary>
    public class CParamDefine
    {
        // Gev网口配置
        public const Int64 MV_FG_GEV_IFCONFIG_LLA_BIT = 0x4;
        /// <summary>
        /// The ifconfig values are single bits and are combined with OR, e.g. DHCP | PERSISTENT =
        /// 0x3. Int64 keeps 0x80000000 a positive constant. As Int32 that literal would not compile
        /// without an unchecked cast.
        /// </summary>
        public const Int64 MV_FG_GEV_IFCONFIG_DHCP_BIT = 0x2;
        public const Int64 MV_FG_GEV_IFCONFIG_PERSISTENT_BIT = 0x1;
        public const Int64 MV_FG_GEV_IFCONFIG_PR_BIT = 0x80000000;
        public const Int64 MV_FG_GEV_IFCONFIG_PG_BIT = 0x40000000;
        /// <summary>
        /// Each baud rate has its own bit, so one mask can list several rates, e.g. 9600 | 115200 =
        /// 0x11. AUTOMAX stands apart at bit 30.
        /// </summary>
        public const Int64 MV_FG_BAUDRATE_9600 = 0x00000001;
        public const Int64 MV_FG_BAUDRATE_19200 = 0x00000002;
        public const Int64 MV_FG_BAUDRATE_38400 = 0x00000004;
        public const Int64 MV_FG_BAUDRATE_57600 = 0x00000008;
        public const Int64 MV_FG_BAUDRATE_115200 = 0x00000010;
        public const Int64 MV_FG_BAUDRATE_230400 = 0x00000020;
        public const Int64 MV_FG_BAUDRATE_460800 = 0x00000040;
        public const Int64 MV_FG_BAUDRATE_921600 = 0x00000080;
        public const Int64 MV_FG_BAUDRATE_AUTOMAX = 0x40000000;
        /// <summary>
        /// 接口类型
        /// </summary>
        public const Int32 MV_FG_GEV_INTERFACE     = 0x00000001;
        public const Int32 MV_FG_U3V_INTERFACE     = 0x00000002;
        public const Int32 MV_FG_CAMERALINK_INTERFACE  = 0x00000004;
        public const Int32 MV_FG_CXP_INTERFACE   = 0x00000008;
        public const Int32 MV_FG_XoF_INTERFACE   = 0x00000010;
        /// <summary>
        /// 设备类型
        /// </summary>
        public const Int32 MV_FG_GEV_DEVICE     = 0x00000001;
        public const Int32 MV_FG_U3V_DEVICE     = 0x00000002;
        public const Int32 MV_FG_CAMERALINK_DEVICE  = 0x00000003;
        public const Int32 MV_FG_CXP_DEVICE    = 0x00000004;
        public const Int32 MV_FG_XoF_DEVICE     = 0x00000005;
    }

    /// <summary>
    /// 对相机数据流进行处理的类
    /// 包括图像显示、保存、转换等
    /// </summary>
    public class CImageProcess
    {
        /// <summary>
        /// Only the raw handle is copied, not the owning object, so this class does not keep the
        /// owner alive. If a CInterface is collected, its finalizer closes the handle stored here.
        /// A null argument leaves _hPort at IntPtr.Zero without an exception, and every later call
        /// passes zero to the native library.
        /// </summary>
        private IntPtr _hPort = IntPtr.Zero;

        /// <summary>
        /// Each of the three constructors takes its handle from a device, an interface or a stream.
        /// All methods then send that single handle as _hPort.
        /// </summary>
        public CImageProcess(CDevice cDevice)
        {
            if (cDevice == null)
            {
                return;
            }
            _hPort = cDevice.GetHandle();
        }

        public CImageProcess(CInterface cInterface)
        {
            if (cInterface == null)
            {
                return;
            }
            _hPort = cInterface.GetHandle();
        }

        public CImageProcess(CStream cStream)
        {
            if (cStream == null)
            {
                return;
            }
            _hPort = cStream.GetHandle();
        }

        /// <summary>
        /// 显示一帧图像
        /// ． Display one frame of image
        /// </summary>
        /// <param name="hWnd">[IN] 显示所在的窗口句柄</param>
        /// <param name="stFrameInfo">[IN] 图像数据信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int DisplayOneFrame(IntPtr hWnd, ref MV_FG_INPUT_IMAGE_INFO stFrameInfo)
        {
            return CMVFGRefC.MV_FG_DisplayOneFrame(_hPort, hWnd, ref stFrameInfo);
        }

        public int DrawRect(ref MVFG_RECT_INFO stRectInfo)
        {
            return CMVFGRefC.MV_FG_DrawRect(_hPort, ref stRectInfo);
        }

        public int DrawCircle(ref MVFG_CIRCLE_INFO stCircleInfo)
        {
            return CMVFGRefC.MV_FG_DrawCircle(_hPort, ref stCircleInfo);
        }

        public int DrawLines(ref MVFG_LINES_INFO stLinesInfo)
        {
            return CMVFGRefC.MV_FG_DrawLines(_hPort, ref stLinesInfo);
        }

        /// <summary>
        /// 保存bmp图像
        /// ． Save bitmap image
        /// />>>注意：请勿频繁调用保存Bitmap或Jpeg函数，如需要连续保存图像，请使用保存Raw函数保存。
        /// JPEG格式支持保存3通道彩色图像和8位黑白图像，其他格式图像要先调用转码函数进行转码，再保存。
        /// </summary>
        /// <param name="stSaveBitmapInfo">[IN] 输入请求保存的Bitmap信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int SaveBitmap(ref MV_FG_SAVE_BITMAP_INFO stSaveBitmapInfo)
        {
            return CMVFGRefC.MV_FG_SaveBitmap(_hPort, ref stSaveBitmapInfo);
        }

        /// <summary>
        /// 保存Jpeg图像
        /// ． Save Jpeg image
        /// </summary>
        /// <param name="stSaveJpegInfo">[IN][OUT] 保存的图片参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int SaveJpeg(ref MV_FG_SAVE_JPEG_INFO stSaveJpegInfo)
        {
            return CMVFGRefC.MV_FG_SaveJpeg(_hPort, ref stSaveJpegInfo);
        }

        /// <summary>
        /// 保存Tiff图像
        /// ． Save Tiff image
        /// </summary>
        /// <param name="stSaveTiffInfo">[IN] 输入请求保存的Tiff信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int SaveTiffToFile(ref MV_FG_SAVE_TIFF_TO_FILE_INFO stSaveTiffInfo)
        {
            return CMVFGRefC.MV_FG_SaveTiffToFile(_hPort, ref stSaveTiffInfo);
        }
       
        /// <summary>
        /// 保存Png图像
        /// ． Save Png image
        /// </summary>
        /// <param name="stSavePngInfo">[IN] 输入请求保存的Png信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int SavePngToFile(ref MV_FG_SAVE_PNG_TO_FILE_INFO stSavePngInfo)
        {
            return CMVFGRefC.MV_FG_SavePngToFile(_hPort, ref stSavePngInfo);
        }

        /// <summary>
        /// 像素格式转换
        /// ． Conversion of Pixel Format
        /// </summary>
        /// <param name="stConvertPixelInfo">[IN][OUT] 像素格式转换参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int ConvertPixelType(ref MV_FG_CONVERT_PIXEL_INFO stConvertPixelInfo)
        {
            return CMVFGRefC.MV_FG_ConvertPixelType(_hPort, ref stConvertPixelInfo);
        }

        /// <summary>
        /// 图像异或解码
        /// ． Image xor decoding
        /// </summary>
        /// <param name="stDecodeParam">[IN][OUT] 异或参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int HB_Decode(ref MV_FG_HB_DECODE_PARAM stDecodeParam)
        {
            return CMVFGRefC.MV_FG_HB_Decode(_hPort, ref stDecodeParam);
        }

        /// <summary>
        /// 解码Jpeg图像
        /// ． Decode Jpeg image
        /// </summary>
        /// <param name="stDecodeParam">[IN][OUT] 参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int DecodeJpeg(ref MV_FG_DECODE_JPEG_PARAM stDecodeParam)
        {
            return CMVFGRefC.MV_FG_DecodeJpeg(_hPort, ref stDecodeParam);
        }

        /// <summary>
        /// 重构图像
        /// ． Reconstruct image
        /// </summary>
        /// <param name="stReconstructInfo">[IN][OUT] Buffer重组参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int ReconstructImage(ref MV_FG_RECONSTRUCT_INFO stReconstructInfo)
        {
            return CMVFGRefC.MV_FG_ReconstructImage(_hPort, ref stReconstructInfo);
        }
    }

    /// <summary>
    /// The stored handle decides which object the callbacks are registered on. The parameterless
    /// constructor registers against IntPtr.Zero.
    /// </summary>
    public class CCallback
    {
        private GCHandle _handleCallbackUser;

        /// <summary>
        /// As in CImageProcess, only the raw handle is kept. The parameterless constructor and a
        /// null argument both leave it at IntPtr.Zero.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// 事件回调委托
        /// ．Event Callback Delegate
        /// </summary>
        /// <param name="stBufferInfo">[IN] 事件信息</param>
        /// <param name="pUser">[IN] 用户自定义参数</param>
        public delegate void EventDelegate(ref MV_FG_EVENT_INFO stBufferInfo, IntPtr pUser);
        /// <summary>
        /// 异常回调委托
        /// ．Exception Callback Delegate
        /// </summary>
        /// <param name="enExceptionType">[IN] 异常类型</param>
        /// <param name="pUser">[IN] 用户自定义参数</param>
        public delegate void ExceptionDelegate(MV_FG_EXCEPTION_TYPE enExceptionType, IntPtr pUser);

        public CCallback()
        {

        }

        public CCallback(CInterface cInterface)
        {
            if (cInterface == null)
            {
                return;
            }
            _handle = cInterface.GetHandle();
        }

        public CCallback(CDevice cDevice)
        {
            if (cDevice == null)
            {
                return;
            }
            _handle = cDevice.GetHandle();
        }

        public CCallback(CStream cStream)
        {
            if (cStream == null)
            {
                return;
            }
            _handle = cStream.GetHandle();
        }

        ~CCallback()
        {
            // GCHandle.Free throws InvalidOperationException on a handle that is not allocated, so
            // it is checked first.
            if (_handleCallbackUser.IsAllocated)
            {
                _handleCallbackUser.Free();
            }
        }

        /// <summary>
        /// 注册事件回调函数
        /// ．Register Event Callback
        /// </summary>
        /// <param name="strEventName">[IN] 事件名称</param>
        /// <param name="eventDelegate">[IN] 事件回调函数</param>
        /// <param name="pUser">[IN] 用户自定义参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int RegisterEventCallBack(string strEventName, EventDelegate eventDelegate, IntPtr pUser)
        {
            // The delegate is handed to native code but is not stored in this object. The caller
            // must keep a reference to it for as long as events can arrive. Otherwise the garbage
            // collector may reclaim it while the native side still calls it.
            return CMVFGRefC.MV_FG_RegisterEventCallBack(_handle, strEventName, eventDelegate, pUser);
        }

        /// <summary>
        /// 注册异常回调函数
        /// ．Register Exception Callback
        /// </summary>
        /// <param name="exceptionDelegate">[IN] 异常回调函数</param>
        /// <param name="pUser">[IN] 用户自定义参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int RegisterExceptionCallBack(ExceptionDelegate exceptionDelegate, IntPtr pUser)
        {
            // The same lifetime rule applies here. Keep exceptionDelegate in a field that outlives
            // the registration, not in a local variable.
            return CMVFGRefC.MV_FG_RegisterExceptionCallBack(_handle, exceptionDelegate, pUser);
        }
    }

    /// <summary>
    /// 对取图数据流进行处理的类
    /// 包括：采集控制、buffer处理
    /// </summary>
    public class CStream
    {
        /// <summary>
        /// The stream handle is set once in the constructor and never cleared by this class.
        /// </summary>
        private IntPtr _streamHandle = IntPtr.Zero;

        /// <summary>
        /// 取图回调函数委托
        /// ． Frame Callback Delegate
        /// </summary>
        /// <param name="stBufferInfo">[IN] Buffer信息</param>
        /// <param name="pUser">[IN] 用户自定义参数</param>
        public delegate void ImageDelegate(ref MV_FG_BUFFER_INFO stBufferInfo, IntPtr pUser);

        /// <summary>
        /// The handle is stored as given, with no check for IntPtr.Zero.
        /// </summary>
        public CStream(IntPtr streamHandle)
        {
            _streamHandle = streamHandle;
        }

        /// <summary>
        /// The finalizer is empty, so a collected CStream leaves the native stream open. Only
        /// CloseStream closes it.
        /// </summary>
        ~CStream()
        {
        }

        public IntPtr GetHandle()
        {
            return _streamHandle;
        }

        /// <summary>
        /// 关闭相机取流
        /// ． Close stream
        /// </summary>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int CloseStream()
        {
            // Unlike CloseInterface, this keeps _streamHandle after closing, so GetHandle still
            // returns the old value.
            return CMVFGRefC.MV_FG_CloseStream(_streamHandle);
        }

        /// <summary>
        /// 设置采集buffer的个数
        /// ． Set the number of the capture buffer
        /// </summary>
        /// <param name="nBufferNum">[IN] buffer个数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int SetBufferNum(uint nBufferNum)
        {
            return CMVFGRefC.MV_FG_SetBufferNum(_streamHandle, nBufferNum);
        }

        /// <summary>
        /// 设置获取图像策略
        /// ． Set the strategy for obtaining frame images
        /// </summary>
        /// <param name="enGrabStrategy">[IN] 取图策略</param>
        /// <param name="bUseTrashBuffer">[IN] 采集buffer溢出时，是否采用策略：回收最早Buffer</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int SetGrabStrategy(MV_FG_GRAB_STRATEGY enGrabStrategy, [MarshalAs(UnmanagedType.Bool)]bool bUseTrashBuffer)
        {
            return CMVFGRefC.MV_FG_SetGrabStrategy(_streamHandle, enGrabStrategy, bUseTrashBuffer);
        }

        /// <summary>
        /// 获取一帧Buffer图像
        /// ． Get the information of one frame buffer image
        /// </summary>
        /// <param name="stBufferInfo">[IN][OUT] Buffer信息</param>
        /// <param name="nTimeout">[IN] 设置取Buffer超时</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetFrameBuffer(ref MV_FG_BUFFER_INFO stBufferInfo, uint nTimeout)
        {
            return CMVFGRefC.MV_FG_GetFrameBuffer(_streamHandle, ref stBufferInfo, nTimeout);
        }

        /// <summary>
        /// 释放一帧Buffer图像
        /// ． Release one frame buffer image
        /// </summary>
        /// <param name="stBufferInfo">[IN] Buffer信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int ReleaseFrameBuffer(MV_FG_BUFFER_INFO stBufferInfo)
        {
            // stBufferInfo is taken by value, so the native call receives a pointer to this
            // method's copy. Anything the call writes into it is not seen by the caller's
            // variable.
            return CMVFGRefC.MV_FG_ReleaseFrameBuffer(_streamHandle, ref stBufferInfo);
        }

        /// <summary>
        /// 获取某个buffer的chunk数据块内容
        /// ． Get the chunk data of one buffer
        /// </summary>
        /// <param name="stBufferInfo">[IN] buffer信息</param>
        /// <param name="nIndex">[IN] buffer中chunk数据列表的索引值</param>
        /// <param name="stChunkData">[OUT] chunk数据</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetBufferChunkData(MV_FG_BUFFER_INFO stBufferInfo, uint nIndex, ref MV_FG_CHUNK_DATA_INFO stChunkData)
        {
            // stBufferInfo is again a copy; only stChunkData is written back to the caller.
            return CMVFGRefC.MV_FG_GetBufferChunkData(_streamHandle, ref stBufferInfo, nIndex, ref stChunkData);
        }

        /// <summary>
        /// 获取payload size
        /// ． Get the payload size
        /// </summary>
        /// <param name="nPayloadSize">[OUT] payload size</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetPayloadSize(ref uint nPayloadSize)
        {
            return CMVFGRefC.MV_FG_GetPayloadSize(_streamHandle, ref nPayloadSize);
        }

        public int AnnounceBuffer(IntPtr pBuffer, uint nSize, IntPtr pPrivate, out CBuffer cBuffer)
        {
            // cBuffer is assigned on every path because it is an out parameter. It is null exactly
            // when the returned code is not MV_FG_SUCCESS.
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr bufferHandle = IntPtr.Zero;

            nRet = CMVFGRefC.MV_FG_AnnounceBuffer(_streamHandle, pBuffer, nSize, pPrivate, ref bufferHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cBuffer = null;
                return nRet;
            }

            cBuffer = new CBuffer(bufferHandle);
            if (cBuffer == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }

        public int RevokeBuffer(CBuffer cBuffer, ref IntPtr pBuffer, ref IntPtr pPrivate)
        {
            // cBuffer must not be null. It is dereferenced before the native call, so null throws
            // NullReferenceException instead of returning an error code.
            int nRet = CMVFGRefC.MV_FG_RevokeBuffer(_streamHandle, cBuffer.GetHandle(), ref pBuffer, ref pPrivate);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                return nRet;
            }

            // The managed handle is cleared only after the native revoke succeeds. On failure
            // cBuffer still holds its handle and the revoke can be repeated.
            cBuffer.Rlease();
            return nRet;
        }

        public int FlushQueue(MV_FG_BUFFER_QUEUE_TYPE enQueueType)
        {
            return CMVFGRefC.MV_FG_FlushQueue(_streamHandle, enQueueType);
        }

        /// <summary>
        /// 注册一帧图像处理的回调函数
        /// ． Register Frame Processing Function
        /// </summary>
        /// <param name="imageDelegate">[IN] 取图回调函数</param>
        /// <param name="pUser">[IN] 用户自定义参数</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int RegisterImageCallBack(ImageDelegate imageDelegate, IntPtr pUser)
        {
            // This class does not keep the frame delegate either. The caller must keep it
            // referenced until acquisition has stopped and the callback can no longer fire.
            return CMVFGRefC.MV_FG_RegisterFrameCallBack(_streamHandle, imageDelegate, pUser);
        }

        public int RegisterImageCallBack(ImageDelegate imageDelegate, IntPtr pUser, bool bBufferRelease)
        {
            // This overload also forwards bBufferRelease to the extended native registration. The
            // delegate lifetime rule above applies unchanged.
            return CMVFGRefC.MV_FG_RegisterFrameCallBackEx(_streamHandle, imageDelegate, pUser, bBufferRelease);
        }

        /// <summary>
        /// 开启采集
        /// ． Start acquisition
        /// </summary>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int StartAcquisition()
        {
            return CMVFGRefC.MV_FG_StartAcquisition(_streamHandle);
        }

        /// <summary>
        /// 停止采集
        /// ． Stop acquisition
        /// </summary>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int StopAcquisition()
        {
            return CMVFGRefC.MV_FG_StopAcquisition(_streamHandle);
        }

        /// <summary>
        /// 获取一帧Buffer图像
        /// ． Get the information of one frame buffer image
        /// </summary>
        /// <param name="cBuffer">[IN][OUT] Buffer信息</param>
        /// <param name="nTimeout">[IN] 设置取Buffer超时</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetImageBuffer(out CBuffer cBuffer, uint nTimeout)
        {
            // As in AnnounceBuffer, cBuffer is null whenever the return value is not
            // MV_FG_SUCCESS. Check the code before using the buffer.
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr bufferHandle = IntPtr.Zero;

            nRet = CMVFGRefC.MV_FG_GetImageBuffer(_streamHandle, ref bufferHandle, nTimeout);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cBuffer = null;
                return nRet;
            }

            cBuffer = new CBuffer(bufferHandle);
            if (cBuffer == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }
    }

    /// <summary>
    /// This class owns its interface handle. The finalizer closes it, so handles copied out through
    /// GetHandle become unusable once this object is collected.
    /// </summary>
    public class CInterface
    {
        private IntPtr _ptrHandle = IntPtr.Zero;

        /// <summary>
        /// The handle is stored as given. A zero handle is still passed to the close call in the
        /// finalizer.
        /// </summary>
        public CInterface(IntPtr ptrHandle)
        {
            _ptrHandle = ptrHandle;
        }

        /// <summary>
        /// This runs when the object is collected, even if CloseInterface was never called. After a
        /// successful CloseInterface the handle is already IntPtr.Zero, so zero is passed rather
        /// than the same handle a second time.
        /// </summary>
        ~CInterface()
        {
            CMVFGRefC.MV_FG_CloseInterface(_ptrHandle);
            _ptrHandle = IntPtr.Zero;
        }

        public IntPtr GetHandle()
        {
            return _ptrHandle;
        }

        public int CloseInterface()
        {
            int nRet = CMVFGRefC.MV_FG_CloseInterface(_ptrHandle);
            if (nRet == CErrorCode.MV_FG_SUCCESS)
            {
                // The handle is cleared only on success. A failed close therefore keeps the handle
                // for a retry and for the finalizer.
                _ptrHandle = IntPtr.Zero;
            }

            return nRet;
        }

        public int UpdateDeviceList(ref bool bChanged)
        {
            return CMVFGRefC.MV_FG_UpdateDeviceList(_ptrHandle, ref bChanged);
        }

        public int GetNumDevices(ref uint nNumDevices)
        {
            return CMVFGRefC.MV_FG_GetNumDevices(_ptrHandle, ref nNumDevices);
        }

        public int GetDeviceInfo(uint nIndex, ref MV_FG_DEVICE_INFO stDevInfo)
        {
            return CMVFGRefC.MV_FG_GetDeviceInfo(_ptrHandle, nIndex, ref stDevInfo);
        }

        public int OpenDevice(uint nIndex, out CDevice cDevice)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr ptrDeviceHandle = IntPtr.Zero;

            // The returned CDevice does not close itself when collected. Pair every successful
            // open with CloseDevice.
            nRet = CMVFGRefC.MV_FG_OpenDevice(_ptrHandle, nIndex, ref ptrDeviceHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cDevice = null;
                return nRet;
            }

            cDevice = new CDevice(ptrDeviceHandle);
            if (cDevice == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }

        public int OpenDeviceByID(string strDeviceID, out CDevice cDevice)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr ptrDeviceHandle = IntPtr.Zero;

            nRet = CMVFGRefC.MV_FG_OpenDeviceByID(_ptrHandle, strDeviceID, ref ptrDeviceHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cDevice = null;
                return nRet;
            }

            cDevice = new CDevice(ptrDeviceHandle);
            if (cDevice == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }
    }

    /// <summary>
    /// Methods here are instance methods but keep no state. Several CSystem objects all act on the
    /// same library-wide state.
    /// </summary>
    public class CSystem
    {
        /// <summary>
        /// 获取SDK版本号
        /// ．Get SDK Version
        /// </summary>
        /// <returns>成功返回SDK的当前版本字符串，失败返回NULL</returns>
        public String GetSDKVersion()
        {
            // The native call returns a pointer to text rather than a managed string. The bytes
            // are copied into a managed array before decoding as UTF-8.
            IntPtr pReturn = CMVFGRefC.MV_FG_GetSDKVersion();

            byte[] byArr = new byte[1024];

            int nLen = 0;
            while (nLen < byArr.Length && Marshal.ReadByte(pReturn, nLen) != 0)
            {
                nLen++;
            }

            Marshal.Copy(pReturn, byArr, 0, nLen);
            return System.Text.Encoding.UTF8.GetString(byArr, 0, nLen);
        }

        /// <summary>
        /// 初始化系统
        /// ．System Initialization
        /// </summary>
        /// <returns>成功返回MV_FG_OK，失败返回其他</returns>
        public int Initialize()
        {
            return CMVFGRefC.MV_FG_Initialize();
        }

        /// <summary>
        /// 释放系统资源
        /// ．Release System Resources
        /// </summary>
        /// <returns>成功返回MV_FG_OK，失败返回其他</returns>
        public int Finalize()
        {
            return CMVFGRefC.MV_FG_Finalize();
        }

        /// <summary>
        /// 刷新枚举接口列表
        /// ． Refresh Enumeration Interface List
        /// </summary>
        /// <param name="nTLayerType">[IN] 加速库接口类型</param>
        /// <param name="bChanged">[OUT] 是否改变了发现的设备列表，如果改变，则应用程序需要更新本地缓存设备列表</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int UpdateInterfaceList(uint nTLayerType, ref bool bChanged)
        {
            // nTLayerType takes the MV_FG_*_INTERFACE values from CParamDefine. As bits, they can
            // name more than one transport layer at once.
            return CMVFGRefC.MV_FG_UpdateInterfaceList(nTLayerType, ref bChanged);
        }

        /// <summary>
        /// 获取接口数量
        /// ． Get the Number of Interface
        /// </summary>
        /// <param name="nNumIfaces">[OUT] 发现的接口数量</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetNumInterfaces(ref uint nNumIfaces)
        {
            return CMVFGRefC.MV_FG_GetNumInterfaces(ref nNumIfaces);
        }

        /// <summary>
        /// 获取接口信息
        /// ． Get Interface Information
        /// </summary>
        /// <param name="nIndex">[IN] 接口索引</param>
        /// <param name="stIfaceInfo">[IN] 接口索引对应的接口信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetInterfaceInfo(uint nIndex, ref MV_FG_INTERFACE_INFO stIfaceInfo)
        {
            return CMVFGRefC.MV_FG_GetInterfaceInfo(nIndex, ref stIfaceInfo);
        }

        /// <summary>
        /// 打开接口
        /// ． Open Interface
        /// </summary>
        /// <param name="nIndex">[IN] 接口索引，为枚举接口中字母序索引，从0开始。[0, 1, …, n-1]</param>
        /// <param name="cInterface">[OUT] 被打开的接口Handle</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int OpenInterface(uint nIndex, out CInterface cInterface)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            // new IntPtr() equals IntPtr.Zero. The native call fills it through the ref argument.
            IntPtr ifaceHandle = new IntPtr();

            nRet = CMVFGRefC.MV_FG_OpenInterface(nIndex, ref ifaceHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cInterface = null;
                return nRet;
            }

            // The new CInterface owns the handle, and its finalizer closes it on collection. Keep
            // the object referenced while handles taken from it are still in use.
            cInterface = new CInterface(ifaceHandle);
            if (cInterface == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }

        /// <summary>
        /// nAccess is forwarded unchanged to the extended open call and is not validated here.
        /// </summary>
        public int OpenInterface(uint nIndex, int nAccess, out CInterface cInterface)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr ifaceHandle = new IntPtr();

            nRet = CMVFGRefC.MV_FG_OpenInterfaceEx(nIndex, nAccess, ref ifaceHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cInterface = null;
                return nRet;
            }

            // The ownership rule is the same as in the first overload: the finalizer of the
            // returned object closes the interface.
            cInterface = new CInterface(ifaceHandle);
            if (cInterface == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }

        /// <summary>
        /// strConfigFile is passed through as given. A null or unreadable path is reported only
        /// through the native return code, if at all.
        /// </summary>
        public int OpenInterface(uint nIndex, String strConfigFile, out CInterface cInterface)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr ifaceHandle = new IntPtr();

            nRet = CMVFGRefC.MV_FG_OpenInterfaceWithConfig(nIndex, strConfigFile, ref ifaceHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cInterface = null;
                return nRet;
            }

            // Same ownership rule. The finalizer of the returned object closes this interface too.
            cInterface = new CInterface(ifaceHandle);
            if (cInterface == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }

        /// <summary>
        /// 打开接口
        /// ． Open Interface by ID
        /// </summary>
        /// <param name="strInterfaceID">[IN] 连接设备(相机)的接口全局唯一ID</param>
        /// <param name="nAccess">[IN] 访问模式</param>
        /// <param name="cInterface">[OUT] 被打开的接口信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int OpenInterfaceByID(String strInterfaceID, int nAccess, out CInterface cInterface)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr ifaceHandle = new IntPtr();

            nRet = CMVFGRefC.MV_FG_OpenInterfaceByID(strInterfaceID, nAccess, ref ifaceHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cInterface = null;
                return nRet;
            }

            // Same ownership rule as the index-based overloads.
            cInterface = new CInterface(ifaceHandle);
            if (cInterface == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }

        /// <summary>
        /// 释放加速库资源
        /// ． Release resources of the accelerator library
        /// </summary>
        /// <param name="nTLayer">[IN] 待释放加速库的传输层类型，Release USB:MV_FG_U3V_INTERFACE Release GigE:MV_FG_GEV_INTERFACE Release All:0xffffffff</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int ReleaseTLayerResource(uint nTLayer)
        {
            return CMVFGRefC.MV_FG_ReleaseTLayerResource(nTLayer);
        }

        /// <summary>
        /// 内部接口，SDK内部申请内存
        /// </summary>
        public static IntPtr MV_MEM_Alloc(uint nSize, uint nAlign)
        {
            return CMVFGRefC.MV_MEM_Alloc(nSize, nAlign);
        }

        /// <summary>
        /// 内部接口，SDK内部释放内存
        /// </summary>
        public static void MV_MEM_Free(IntPtr ptrBuffer)
        {
            CMVFGRefC.MV_MEM_Free(ptrBuffer);
        }
    }

    /// <summary>
    /// Failure codes lie in the 0x8019xxxx range. The unchecked cast makes them negative Int32
    /// values, e.g. 0x80190001 becomes -2145845247. The wrappers in this file test for success only
    /// with == or != MV_FG_SUCCESS, never by sign.
    /// </summary>
    public class CErrorCode
    {
        /// <summary>
        /// 成功，无错误
        /// ．Successed, no error
        /// </summary>
        public const Int32 MV_FG_SUCCESS = 0x00000000;

        /// <summary>
        /// 通用错误
        /// ．Common error
        /// </summary>
        public const Int32 MV_FG_ERR_ERROR = unchecked((Int32)(0x80190001));
        /// <summary>
        /// 资源未初始化
        /// ．Resource not initialized
        /// </summary>
        public const Int32 MV_FG_ERR_NOT_INITIALIZED = unchecked((Int32)(0x80190002));
        /// <summary>
        /// 未实现
        /// ．Not implemented
        /// </summary>
        public const Int32 MV_FG_ERR_NOT_IMPLEMENTED = unchecked((Int32)(0x80190003));
        /// <summary>
        /// 资源已被占用
        /// ．Resource already in use
        /// </summary>
        public const Int32 MV_FG_ERR_RESOURCE_IN_USE = unchecked((Int32)(0x80190004));
        /// <summary>
        /// 没有访问权限
        /// ．Access denied
        /// </summary>
        public const Int32 MV_FG_ERR_ACCESS_DENIED = unchecked((Int32)(0x80190005));
        /// <summary>
        /// 无效句柄
        /// ．Invalid handle
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_HANDLE = unchecked((Int32)(0x80190006));
        /// <summary>
        /// 无效Id(枚举数据或名称时)
        /// ．Invalid natural id(when enumerating or referring to by name)
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_ID = unchecked((Int32)(0x80190007));
        /// <summary>
        /// 缓冲区中没有数据
        /// ．No data in the buffer
        /// </summary>
        public const Int32 MV_FG_ERR_NO_DATA = unchecked((Int32)(0x80190008));
        /// <summary>
        /// 传入参数无效
        /// ．Invalid parameter value
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_PARAMETER = unchecked((Int32)(0x80190009));
        /// <summary>
        /// 发送/接收 数据时通信错误
        /// ．IO Exception
        /// </summary>
        public const Int32 MV_FG_ERR_IO = unchecked((Int32)(0x80190010));
        /// <summary>
        /// 超时后资源无效
        /// ．Timeout reached
        /// </summary>
        public const Int32 MV_FG_ERR_TIMEOUT = unchecked((Int32)(0x80190011));
        /// <summary>
        /// 操作中断错误
        /// ．Operation aborted
        /// </summary>
        public const Int32 MV_FG_ERR_ABORT = unchecked((Int32)(0x80190012));
        /// <summary>
        /// 无效的图像缓冲区
        /// ．Invalid buffer
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_BUFFER = unchecked((Int32)(0x80190013));
        /// <summary>
        /// 功能不可用
        /// ．Capability is currently not available
        /// </summary>
        public const Int32 MV_FG_ERR_NOT_AVAILABLE = unchecked((Int32)(0x80190014));
        /// <summary>
        /// 地址无效
        /// ．Invalid address
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_ADDRESS = unchecked((Int32)(0x80190015));
        /// <summary>
        /// 寄存器缓冲区太小
        /// ．Buffer size for register is to small
        /// </summary>
        public const Int32 MV_FG_ERR_BUFFER_TOO_SMALL = unchecked((Int32)(0x80190016));
        /// <summary>
        /// 传入无效索引
        /// ．Invalid index
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_INDEX = unchecked((Int32)(0x80190017));
        /// <summary>
        /// 解析块数据时发生异常
        /// ．Parsing chunk data error
        /// </summary>
        public const Int32 MV_FG_ERR_PARSING_CHUNK_DATA = unchecked((Int32)(0x80190018));
        /// <summary>
        /// 传入无效值
        /// ．Invalid value
        /// </summary>
        public const Int32 MV_FG_ERR_INVALID_VALUE = unchecked((Int32)(0x80190019));
        /// <summary>
        /// 资源被用尽(内存等)
        /// ．Allocating a resource failed
        /// </summary>
        public const Int32 MV_FG_ERR_RESOURCE_EXHAUSTED = unchecked((Int32)(0x80190020));
        /// <summary>
        /// 内存不足
        /// ．Out of memory
        /// </summary>
        public const Int32 MV_FG_ERR_OUT_OF_MEMORY = unchecked((Int32)(0x80190021));
        /// <summary>
        /// 忙
        /// ．Busy Error
        /// </summary>
        public const Int32 MV_FG_ERR_BUSY = unchecked((Int32)(0x80190022));
        /// <summary>
        /// 动态链接库加载失败
        /// ．Load Library Error
        /// </summary>
        public const Int32 MV_FG_ERR_LOADLIBRARY = unchecked((Int32)(0x80190023));
        /// <summary>
        /// 函数调用顺序错
        /// ．Function Calling Order Error
        /// </summary>
        public const Int32 MV_FG_ERR_CALLORDER = unchecked((Int32)(0x80190024));

        // GenICam相关
        /// <summary>
        /// 未知GenApi Error
        /// ．Unkown GeneraApi Error
        /// </summary>
        public const Int32 MV_FG_ERR_GC_GENERIC = unchecked((Int32)(0x80190100));
        /// <summary>
        /// ArgumentInvalidException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_ARGUMENT = unchecked((Int32)(0x80190101));
        /// <summary>
        /// OutOfRangeException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_RANGE = unchecked((Int32)(0x80190102));
        /// <summary>
        /// PropertyException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_PROPERTY = unchecked((Int32)(0x80190103));
        /// <summary>
        /// RunTimeException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_RUNTIME = unchecked((Int32)(0x80190104));
        /// <summary>
        /// LogicalException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_LOGICAL = unchecked((Int32)(0x80190105));
        /// <summary>
        /// AccessException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_ACCESS = unchecked((Int32)(0x80190106));
        /// <summary>
        /// TimeOutException
        /// </summary>
        public const Int32 MV_FG_ERR_GC_TIMEOUT = unchecked((Int32)(0x80190107));
        /// <summary>
        /// DynamicCast 类转换异常
        /// ．Dynamic Cast Type Error
        /// </summary>
        public const Int32 MV_FG_ERR_GC_DYNAMICCAST = unchecked((Int32)(0x80190108));
        /// <summary>
        /// 未知异常
        /// ．Unknown Error
        /// </summary>
        public const Int32 MV_FG_ERR_GC_UNKNOW = unchecked((Int32)(0x801901FF));

        // Image Acquisition相关
        /// <summary>
        /// 无效的转换图像句柄
        /// ．Invalid Image Handle
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_HANDLE = unchecked((Int32)(0x80190200));
        /// <summary>
        /// 不支持的图像格式
        /// ．Unspported Image Format
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_SUPPORT = unchecked((Int32)(0x80190201));
        /// <summary>
        /// 图像处理参数设置错误
        /// ．Image Handle Parameter Error
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_PARAMETER = unchecked((Int32)(0x80190202));
        /// <summary>
        /// 图片数据宽或高大于TIFF最大支持范围4張4 4(float类型4張4大小，4 bytes)
        /// ．Image Data Overflow(Width of height out of the range of TIFF maximum support range of 4張4 4(float type 4張4 size, 4 bytes)
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_OVERFLOW = unchecked((Int32)(0x80190203));
        /// <summary>
        /// 无效的图像处理句柄
        /// ．Corresponding Image Handle Not Initialized 
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_INITIALIZED = unchecked((Int32)(0x80190204));
        /// <summary>
        /// APP传入的缓存大小小于数据实际大小(图像信息宽 高等数据实际图像大小)
        /// ．App Frame Buffer Size out of Actual Size(actual size is related to image para Width Height...)
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_RESOURCE = unchecked((Int32)(0x80190205));
        /// <summary>
        /// 加密图像不支持
        /// ．Encrypted Image Not Support
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_ENCRYPT = unchecked((Int32)(0x80190206));
        /// <summary>
        /// 无效的图像像素格式
        /// ．Invalid Image Pixel Format
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_FORMAT = unchecked((Int32)(0x80190207));
        /// <summary>
        /// 传入图像宽或高值小于实际
        /// ．input Image Height or Width less than actual value
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_SIZE = unchecked((Int32)(0x80190208));
        /// <summary>
        /// 图像步长计算错误
        /// ．Calculate Image Step Error
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_STEP = unchecked((Int32)(0x80190209));
        /// <summary>
        /// 图像数据指针为NULL
        /// ．Source Data Pointer or Destination Data is Null
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_DATA_NULL = unchecked((Int32)(0x80190210));
        /// <summary>
        /// 当前Image能力参数不支持
        /// ．Image Function Abilitycurrently out of range
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_ABILITY_ARG = unchecked((Int32)(0x80190211));
        /// <summary>
        /// 通用Image Error
        /// ．Image Error Common
        /// </summary>
        public const Int32 MV_FG_ERR_IMG_UNKNOW = unchecked((Int32)(0x801902FF));
    }

    /// <summary>
    /// 设备基类
    /// 主要包含：设备的基本属性、属性读写、控制命令读写、读写实际数据包、设备的高级事件等
    /// </summary>
    public class CDevice
    {
        protected IntPtr _ptrDevice = IntPtr.Zero;

        /// <summary>
        /// CDevice has no finalizer. The device stays open until CloseDevice, and CloseDevice does
        /// not clear _ptrDevice.
        /// </summary>
        public CDevice(IntPtr ptrDevcie)
        {
            _ptrDevice = ptrDevcie;
        }

        public IntPtr GetHandle()
        {
            return _ptrDevice;
        }

        /// <summary>
        /// 关闭相机设备
        /// ． Close Camera Device
        /// </summary>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int CloseDevice()
        {
            return CMVFGRefC.MV_FG_CloseDevice(_ptrDevice);
        }

        /// <summary>
        /// 枚举数据流通道
        /// ． Enumerate data flow channel
        /// </summary>
        /// <param name="nNumStreams">[OUT] 枚举数据流通道</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetNumStreams(ref uint nNumStreams)
        {
            return CMVFGRefC.MV_FG_GetNumStreams(_ptrDevice, ref nNumStreams);
        }

        /// <summary>
        /// 开启取图数据流
        /// ． Start frame acquisition
        /// </summary>
        /// <param name="nIndex">[IN] 数据流通道索引，为枚举通道中枚举索引，idx 一般设置为0，从0开始。[0, 1, …, n-1]</param>
        /// <param name="cStream">[OUT] 流取图对象</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int OpenStream(uint nIndex, out CStream cStream)
        {
            int nRet = CErrorCode.MV_FG_SUCCESS;
            IntPtr streamHandle = new IntPtr();

            nRet = CMVFGRefC.MV_FG_OpenStream(_ptrDevice, nIndex, ref streamHandle);
            if (nRet != CErrorCode.MV_FG_SUCCESS)
            {
                cStream = null;
                return nRet;
            }

            // The returned CStream does no native cleanup on collection. Close it with
            // CloseStream.
            cStream = new CStream(streamHandle);
            if (cStream == null)
            {
                return CErrorCode.MV_FG_ERR_RESOURCE_EXHAUSTED;
            }

            return nRet;
        }
    }

    /// <summary>
    /// This class is a thin holder for a native buffer handle obtained from AnnounceBuffer or
    /// GetImageBuffer. It neither frees nor revokes the buffer by itself.
    /// </summary>
    public class CBuffer
    {
        /// <summary>
        /// The handle stays valid only until RevokeBuffer succeeds, which zeroes it through Rlease.
        /// </summary>
        private IntPtr _bufferHandle = IntPtr.Zero;

        /// <summary>
        /// The handle is stored as given, so wrapping the same handle twice gives two independent
        /// holders.
        /// </summary>
        public CBuffer(IntPtr bufferHandle)
        {
            _bufferHandle = bufferHandle;
        }

        public IntPtr GetHandle()
        {
            return _bufferHandle;
        }

        /// <summary>
        /// This only zeroes the stored handle and releases nothing natively. Afterwards,
        /// GetBufferInfo and QueueBuffer pass IntPtr.Zero.
        /// </summary>
        public void Rlease()
        {
            _bufferHandle = IntPtr.Zero;
        }

        /// <summary>
        /// 获取一帧Buffer图像
        /// ． Get the information of one frame buffer image
        /// </summary>
        /// <param name="stBufferInfo">[IN][OUT] Buffer信息</param>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int GetBufferInfo(ref MV_FG_BUFFER_INFO stBufferInfo)
        {
            return CMVFGRefC.MV_FG_GetBufferInfo(_bufferHandle, ref stBufferInfo);
        }

        /// <summary>
        /// 将buffer重新放入采集队列中
        /// ． Put buffer back to the queue waiting for acquiring
        /// </summary>
        /// <returns>成功，返回MV_FG_SUCCESS；失败，返回错误码</returns>
        public int QueueBuffer()
        {
            return CMVFGRefC.MV_FG_QueueBuffer(_bufferHandle);
        }
    }

    public class CAdditional
    {
        /// <summary>
        /// Marshal.SizeOf gives the unmanaged size, which counts ByValArray fields at their
        /// SizeConst length. The method returns null when bytes is shorter than that. Extra
        /// trailing bytes are ignored, e.g. an 8-byte struct read from a 12-byte array uses bytes 0
        /// to 7. The caller casts the returned object to type.
        /// </summary>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }

            // PtrToStructure reads only from a pointer, so the bytes are staged in unmanaged
            // memory first. That memory is freed right after the struct is built.
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.Copy(bytes, 0, structPtr, size);

            object obj = Marshal.PtrToStructure(structPtr, type);

            Marshal.FreeHGlobal(structPtr);
            return obj;
        }
    }
}
