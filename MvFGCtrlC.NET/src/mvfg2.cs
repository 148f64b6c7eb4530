/*
 * Binds the frame-grabber native libraries for managed code: CMVFGRefC declares the raw entry
 * points into MVFGControl.dll and MVMemAlloc.dll, CParam forwards node-parameter and port calls
 * through one stored handle, and the structs mirror native records by sequential layout. The
 * handles form a chain that the signatures show: an interface handle from the OpenInterface calls
 * feeds UpdateDeviceList, GetDeviceInfo and OpenDevice; a device handle feeds GetNumStreams and
 * OpenStream; and a stream handle feeds the buffer, queue and acquisition calls. Every native call
 * returns an int status, and the wrappers here pass it back untouched without throwing on failure.
 * Strings, including fixed text buffers inside structs, use the default ANSI marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace MvFGCtrlC.NET
{
    /// <summary>
    /// Holds only extern declarations. A ref parameter is marshaled by reference, so a struct or
    /// counter passed that way carries values both in and out of the call. A bool parameter crosses
    /// as a four-byte Win32 BOOL by default.
    /// </summary>
    internal class CMVFGRefC
    {
        /// <summary>
        /// The version comes back as a raw pointer rather than a marshaled value, so any reading of
        /// it happens at the call site.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern IntPtr MV_FG_GetSDKVersion();
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_Initialize();
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_Finalize();

        /// <summary>
        /// The transport layer type is a plain UInt32 and is passed through unchecked; bChanged is
        /// written back by the native side through its reference.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_UpdateInterfaceList(UInt32 nTLayerType, ref bool bChanged);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_ReleaseTLayerResource(UInt32 nTLayerType);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetNumInterfaces(ref UInt32 nNumIfaces);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetInterfaceInfo(UInt32 nIndex, ref MV_FG_INTERFACE_INFO stIfaceInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenInterface(UInt32 nIndex, ref IntPtr ptrIfHandle);
        
        /// <summary>
        /// The access mode is declared as Int32, so INTERFACE_ACCESS values are cast to int when
        /// passed here and to OpenInterfaceByID.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenInterfaceEx(UInt32 nIndex, Int32 nAccess, ref IntPtr ptrIfHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenInterfaceByID(string strInterfaceID, Int32 nAccess, ref IntPtr ptrIfHandle);

        /// <summary>
        /// The configuration file path is marshaled as an ANSI string.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenInterfaceWithConfig(UInt32 nIndex, string strConfigFile, ref IntPtr ptrIfHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_CloseInterface(IntPtr ptrIfHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_UpdateDeviceList(IntPtr hIface, ref bool bChanged);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetNumDevices(IntPtr hIface, ref UInt32 nNumDevices);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetDeviceInfo(IntPtr hIface, UInt32 nIndex, ref MV_FG_DEVICE_INFO stDevInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenDevice(IntPtr ptrIfHandle, UInt32 nIndex, ref IntPtr ptrDeviceHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenDeviceByID(IntPtr ptrIfHandle, string strDeviceID, ref IntPtr ptrDeviceHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_CloseDevice(IntPtr ptrDeviceHandle);
        
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetNumStreams(IntPtr ptrDeviceHandle, ref UInt32 nNumStreams);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_OpenStream(IntPtr ptrDeviceHandle, UInt32 nIndex,
                                                  ref IntPtr ptrStreamHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_CloseStream(IntPtr ptrStreamHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetBufferNum(IntPtr ptrStreamHandle, UInt32 nBufferNum);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetGrabStrategy(IntPtr ptrStreamHandle,
                                                       MV_FG_GRAB_STRATEGY enGrabStrategy,
                                                       bool bUseTrashBuffer);

        /// <summary>
        /// The marshaler keeps the delegate alive only for the duration of this call, so if the
        /// native side stores the callback, the delegate object must stay referenced from managed
        /// code for as long as it may be invoked.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_RegisterFrameCallBack(IntPtr ptrStreamHandle,
                                                             CStream.ImageDelegate cbFrame,
                                                             IntPtr pUser);

        /// <summary>
        /// Same as RegisterFrameCallBack with one extra flag, which crosses as a four-byte BOOL.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_RegisterFrameCallBackEx(IntPtr ptrStreamHandle,
                                                             CStream.ImageDelegate cbFrame,
                                                             IntPtr pUser, bool bBufferRelease);

        /// <summary>
        /// The buffer record filled here is the same struct handed back to ReleaseFrameBuffer and
        /// GetBufferChunkData, so it is kept between those calls.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetFrameBuffer(IntPtr ptrStreamHandle,
                                                      ref MV_FG_BUFFER_INFO stBufferInfo,
                                                      UInt32 nTimeout);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_ReleaseFrameBuffer(IntPtr ptrStreamHandle,
                                                          ref MV_FG_BUFFER_INFO stBufferInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetBufferChunkData(IntPtr ptrStreamHandle,
                                                          ref MV_FG_BUFFER_INFO stBufferInfo, uint nIndex,
                                                          ref MV_FG_CHUNK_DATA_INFO stChunkDataInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetPayloadSize(IntPtr ptrStreamHandle, ref UInt32 nPayloadSize);

        /// <summary>
        /// The caller supplies both the memory pointer and an opaque private value, and gets back a
        /// buffer handle through hBuffer.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_AnnounceBuffer(IntPtr ptrStreamHandle, IntPtr pBuffer, UInt32 nSize,
                                                      IntPtr pPrivate, ref IntPtr hBuffer);

        /// <summary>
        /// RevokeBuffer hands the announced pointer and private value back through its ref
        /// parameters, so whoever allocated that memory can release it afterwards, for example with
        /// MV_MEM_Free when it came from MV_MEM_Alloc.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_RevokeBuffer(IntPtr ptrStreamHandle, IntPtr ptrBufferHandle,
                                                    ref IntPtr pBuffer, ref IntPtr pPrivate);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_FlushQueue(IntPtr ptrStreamHandle, MV_FG_BUFFER_QUEUE_TYPE enQueueType);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_StartAcquisition(IntPtr ptrStreamHandle);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_StopAcquisition(IntPtr ptrStreamHandle);

        /// <summary>
        /// Returns an opaque buffer pointer through ptrBuffer; that same pointer is what
        /// GetBufferInfo reads and QueueBuffer takes.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetImageBuffer(IntPtr ptrStreamHandle, ref IntPtr ptrBuffer, UInt32 nTimeout);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetBufferInfo(IntPtr ptrBuffer, ref MV_FG_BUFFER_INFO stBufferInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_QueueBuffer(IntPtr ptrBuffer);

        /// <summary>
        /// Allocation and release live in a separate library from the grabber calls; memory from
        /// MV_MEM_Alloc goes back through MV_MEM_Free.
        /// </summary>
        [DllImport("MVMemAlloc.dll")]
        public static extern IntPtr MV_MEM_Alloc(UInt32 nSize, UInt32 nAlign);

        [DllImport("MVMemAlloc.dll")]
        public static extern void MV_MEM_Free(IntPtr ptrBuffer);

        /// <summary>
        /// The display, drawing, saving and conversion calls that follow all take a handle first
        /// and a parameter struct by reference, so any output fields in those structs are copied
        /// back after the call.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_DisplayOneFrame(IntPtr hPort, IntPtr hWnd,
            ref MV_FG_INPUT_IMAGE_INFO stInputFrameInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_DrawRect(IntPtr hPort, ref MVFG_RECT_INFO stRectInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_DrawCircle(IntPtr hPort, ref MVFG_CIRCLE_INFO stCircleInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_DrawLines(IntPtr hPort, ref MVFG_LINES_INFO stLinesInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SaveBitmap(IntPtr hPort, ref MV_FG_SAVE_BITMAP_INFO stSaveBitmapInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SaveJpeg(IntPtr hPort, ref MV_FG_SAVE_JPEG_INFO stSaveJpegInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SaveTiffToFile(IntPtr hPort, ref MV_FG_SAVE_TIFF_TO_FILE_INFO stSaveTiffInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SavePngToFile(IntPtr hPort, ref MV_FG_SAVE_PNG_TO_FILE_INFO stSavePngInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_ConvertPixelType(IntPtr hPort, ref MV_FG_CONVERT_PIXEL_INFO stConvertPixelInfo);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_HB_Decode(IntPtr hPort, ref MV_FG_HB_DECODE_PARAM stDecodeParam);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_DecodeJpeg(IntPtr hPort, ref MV_FG_DECODE_JPEG_PARAM stDecodeParam);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_ReconstructImage(IntPtr hPort, ref MV_FG_RECONSTRUCT_INFO stReconstructInfo);

        /// <summary>
        /// Takes a raw destination pointer and its size, and reports the produced length through
        /// nDataLen; CParam.GetXmlFile is the managed wrapper that pins an array for it.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetXMLFile(IntPtr hPort, IntPtr pData, UInt32 nDataSize, ref UInt32 nDataLen);

        /// <summary>
        /// Node names are marshaled as ANSI strings; the node functions below all follow this
        /// handle, name, value pattern.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetNodeAccessMode(IntPtr hPort, string pstrName, ref MV_FG_NODE_ACCESS_MODE pAccessMode);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetNodeInterfaceType(IntPtr hPort, string pstrName, ref MV_FG_NODE_INTERFACE_TYPE pInterfaceType);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetIntValue(IntPtr hPort, string strValue, ref MV_FG_INTVALUE pIntValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetIntValue(IntPtr hPort, string strValue, Int64 nValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetEnumValue(IntPtr hPort, string strValue, ref MV_FG_ENUMVALUE pEnumValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetEnumValue(IntPtr hPort, string strValue, UInt32 nValue);
        
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetEnumValueByString(IntPtr handle, string strValue, string sValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetFloatValue(IntPtr handle, string strValue, ref MV_FG_FLOATVALUE pFloatValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetFloatValue(IntPtr handle, string strValue, float fValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetBoolValue(IntPtr handle, string strValue, ref bool pBoolValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetBoolValue(IntPtr handle, string strValue, bool bValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_GetStringValue(IntPtr handle, string strKey, ref MV_FG_STRINGVALUE pStringValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetStringValue(IntPtr handle, string strKey, string sValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetCommandValue(IntPtr handle, string strValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_SetConfigIntValue(IntPtr handle, MV_FG_CONFIG_CMD enConfigCmd, Int64 nValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_FeatureLoad(IntPtr handle, string strValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_FeatureSave(IntPtr handle, string strValue);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_FileAccessRead(IntPtr handle, ref MV_FG_FILE_ACCESS stFileAccess);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_FileAccessWrite(IntPtr handle, ref MV_FG_FILE_ACCESS stFileAccess);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_InvalidateNodes(IntPtr handle);

        /// <summary>
        /// The buffer is an unmanaged pointer owned by the caller, and the count actually
        /// transferred comes back through pnOutLength.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_ReadPort(IntPtr handle, IntPtr pBuffer, Int64 nAddress, Int64 nLength, ref Int64 pnOutLength);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_WritePort(IntPtr handle, IntPtr pBuffer, Int64 nAddress, Int64 nLength, ref Int64 pnOutLength);

        /// <summary>
        /// The event and exception delegates have the same lifetime rule as the frame callbacks:
        /// they must stay referenced for as long as the native side may call them.
        /// </summary>
        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_RegisterEventCallBack(IntPtr ptrPort, string strEventName, CCallback.EventDelegate cbEvent, IntPtr pUser);

        [DllImport("MVFGControl.dll")]
        public static extern int MV_FG_RegisterExceptionCallBack(IntPtr ptrPort, CCallback.ExceptionDelegate cbException, IntPtr pUser);

    };

    /// <summary>
    /// Wraps node, feature-file, file-access and port calls around a single native handle taken
    /// from a device or an interface. Each method forwards its arguments unchanged and returns the
    /// native status code as is.
    /// </summary>
    public class CParam
    {
        /// <summary>
        /// Leaves the handle at IntPtr.Zero, and no member assigns it later, so calls on such an
        /// instance reach the native side with a zero handle.
        /// </summary>
        public CParam()
        {
        }

        /// <summary>
        /// A null device does not throw; the constructor returns early and the handle stays
        /// IntPtr.Zero.
        /// </summary>
        public CParam(CDevice cDevice)
        {
            if (cDevice == null)
            {
                return;
            }

            // The handle is an IntPtr value copied once here, so later changes to the device
            // object do not reach this instance.
            _handle = cDevice.GetHandle();
        }

        /// <summary>
        /// Same as the device constructor: a null interface leaves the handle at IntPtr.Zero
        /// without an exception.
        /// </summary>
        public CParam(CInterface cInterface)
        {
            if (cInterface == null)
            {
                return;
            }

            _handle = cInterface.GetHandle();
        }

        /// <summary>
        /// Pins the managed array so the native side can write into it directly, then frees the
        /// pin. xmlData is taken by ref but never reassigned. The size passed to native is
        /// nDataSize exactly as given, not xmlData.Length.
        /// </summary>
        public int GetXmlFile(ref byte[] xmlData, UInt32 nDataSize, ref UInt32 nDataLen)
        {
            // A null or empty array yields a default GCHandle, whose IsAllocated is false, so
            // nothing is pinned in that case.
            GCHandle hXmlData = ((xmlData == null) || (xmlData.Length == 0)) ? new GCHandle() : GCHandle.Alloc(xmlData, GCHandleType.Pinned);
            try
            {
                // With no pin, IntPtr.Zero is passed as the destination and only nDataLen can come
                // back meaningfully.
                IntPtr hPlayload = hXmlData.IsAllocated ? hXmlData.AddrOfPinnedObject() : IntPtr.Zero;
                return CMVFGRefC.MV_FG_GetXMLFile(_handle, hPlayload, nDataSize, ref nDataLen);
            }
            finally
            {
                // Runs even if the native call throws, so the array is never left pinned. The
                // IsAllocated check keeps Free from being called on the default handle.
                if (hXmlData.IsAllocated)
                {
                    hXmlData.Free();
                }
            }
        }

        public int GetNodeAccessMode(string pstrName, ref MV_FG_NODE_ACCESS_MODE pAccessMode)
        {
            return CMVFGRefC.MV_FG_GetNodeAccessMode(_handle, pstrName, ref pAccessMode);
        }

        public int GetNodeInterfaceType(string pstrName,
                                        ref MV_FG_NODE_INTERFACE_TYPE pInterfaceType)
        {
            return CMVFGRefC.MV_FG_GetNodeInterfaceType(_handle, pstrName, ref pInterfaceType);
        }

        /// <summary>
        /// The Get methods fill the caller's struct or bool through ref; the Set methods pass the
        /// value by value. Names are ANSI strings in both cases.
        /// </summary>
        public int GetIntValue(string strValue, ref MV_FG_INTVALUE pIntValue)
        {
            return CMVFGRefC.MV_FG_GetIntValue(_handle, strValue, ref pIntValue);
        }

        public int SetIntValue(string strValue, Int64 nValue)
        {
            return CMVFGRefC.MV_FG_SetIntValue(_handle, strValue, nValue);
        }

        public int GetEnumValue(string strValue, ref MV_FG_ENUMVALUE pEnumValue)
        {
            return CMVFGRefC.MV_FG_GetEnumValue(_handle, strValue, ref pEnumValue);
        }

        public int SetEnumValue(string strValue, UInt32 nValue)
        {
            return CMVFGRefC.MV_FG_SetEnumValue(_handle, strValue, nValue);
        }

        /// <summary>
        /// Selects an enumeration entry by its text rather than by numeric value; both strings are
        /// marshaled as ANSI.
        /// </summary>
        public int SetEnumValueByString(string strValue, string sValue)
        {
            return CMVFGRefC.MV_FG_SetEnumValueByString(_handle, strValue, sValue);
        }

        public int GetFloatValue(string strValue, ref MV_FG_FLOATVALUE pFloatValue)
        {
            return CMVFGRefC.MV_FG_GetFloatValue(_handle, strValue, ref pFloatValue);
        }

        public int SetFloatValue(string strValue, float fValue)
        {
            return CMVFGRefC.MV_FG_SetFloatValue(_handle, strValue, fValue);
        }

        public int GetBoolValue(string strValue, ref bool pBoolValue)
        {
            return CMVFGRefC.MV_FG_GetBoolValue(_handle, strValue, ref pBoolValue);
        }

        public int SetBoolValue(string strValue, bool bValue)
        {
            return CMVFGRefC.MV_FG_SetBoolValue(_handle, strValue, bValue);
        }

        public int GetStringValue(string strKey, ref MV_FG_STRINGVALUE pStringValue)
        {
            return CMVFGRefC.MV_FG_GetStringValue(_handle, strKey, ref pStringValue);
        }

        public int SetStringValue(string strKey, string sValue)
        {
            return CMVFGRefC.MV_FG_SetStringValue(_handle, strKey, sValue);
        }

        /// <summary>
        /// Takes no value: only the command node name is sent.
        /// </summary>
        public int SetCommandValue(string strValue)
        {
            return CMVFGRefC.MV_FG_SetCommandValue(_handle, strValue);
        }

        /// <summary>
        /// Unlike the node setters, the target is chosen by an MV_FG_CONFIG_CMD value, not by a
        /// node name.
        /// </summary>
        public int SetConfigIntValue(MV_FG_CONFIG_CMD enConfigCmd, Int64 nValue)
        {
            return CMVFGRefC.MV_FG_SetConfigIntValue(_handle, enConfigCmd, nValue);
        }

        /// <summary>
        /// Load and Save pass only a file path; reading or writing that file happens on the native
        /// side.
        /// </summary>
        public int FeatureLoad(string strFilePath)
        {
            return CMVFGRefC.MV_FG_FeatureLoad(_handle, strFilePath);
        }

        public int FeatureSave(string strFilePath)
        {
            return CMVFGRefC.MV_FG_FeatureSave(_handle, strFilePath);
        }

        /// <summary>
        /// The file-access struct goes both ways, so fields the native side sets are visible to the
        /// caller after return.
        /// </summary>
        public int FileAccessRead(ref MV_FG_FILE_ACCESS stFileAccess)
        {
            return CMVFGRefC.MV_FG_FileAccessRead(_handle, ref stFileAccess);
        }

        public int FileAccessWrite(ref MV_FG_FILE_ACCESS stFileAccess)
        {
            return CMVFGRefC.MV_FG_FileAccessWrite(_handle, ref stFileAccess);
        }

        /// <summary>
        /// Takes only the handle; no node name or value is involved.
        /// </summary>
        public int InvalidateNodes()
        {
            return CMVFGRefC.MV_FG_InvalidateNodes(_handle);
        }

        /// <summary>
        /// ReadPort and WritePort pass the caller's unmanaged buffer straight through; nothing is
        /// pinned or copied here, so the caller keeps the memory valid for at least nLength bytes.
        /// </summary>
        public int ReadPort(IntPtr pBuffer, Int64 nAddress, Int64 nLength, ref Int64 pnOutLength)
        {
            return CMVFGRefC.MV_FG_ReadPort(_handle, pBuffer, nAddress, nLength, ref pnOutLength);
        }

        public int WritePort(IntPtr pBuffer, Int64 nAddress, Int64 nLength, ref Int64 pnOutLength)
        {
            return CMVFGRefC.MV_FG_WritePort(_handle, pBuffer, nAddress, nLength, ref pnOutLength);
        }

        /// <summary>
        /// The only state of the class; every method reads it, and only the two handle-taking
        /// constructors write it.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;
    };

    // INTERFACE_ACCESS
    public enum INTERFACE_ACCESS : int
    {
        /// <summary>
        /// Values 0, 1 and 2 are the only ones defined; the enum's underlying type is int, matching
        /// the Int32 access parameter.
        /// </summary>
        MV_FG_ACCESS_UNKNOWN = 0,       // 未知
        MV_FG_ACCESS_READONLY = 1,      // 状态只读
        MV_FG_ACCESS_CONTROL = 2,       // 控制
    };

    // MVFG_POINTF结构体
    public struct MVFG_POINTF
    {
        /// <summary>
        /// Sequential layout with no padding: two floats plus four UInt32s give 24 bytes.
        /// </summary>
        public float fX;
        public float fY;

        /// <summary>
        /// Marshaled inline as exactly four 32-bit values, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] nReserved;                          // 预留
    };

    // MVFG_RECT_INFO
    public struct MVFG_RECT_INFO
    {
        /// <summary>
        /// Four floats (16 bytes), an embedded 32-byte color, a 4-byte line width and 16 reserved
        /// bytes give 68 bytes in total.
        /// </summary>
        public float fTop;                                  // 上
        public float fBottom;                               // 下
        public float fLeft;                                 // 左
        public float fRight;                                // 右
        /// <summary>
        /// MVFG_COLORF is embedded by value; declaring it further down the file does not affect
        /// layout.
        /// </summary>
        public MVFG_COLORF stColor;                         // 颜色
        public uint nLineWidth;                             // 线宽
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] nReserved;                          // 预留
    };

    // MVFG_COLORF 结构体
    public struct MVFG_COLORF
    {
        /// <summary>
        /// Four floats plus four reserved UInt32s give 32 bytes.
        /// </summary>
        public float fR;
        public float fG;
        public float fB;
        public float fAlpha;
        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] nReserved;                          // 预留
    };

    // MVFG_CIRCLE_INFO
    public struct MVFG_CIRCLE_INFO
    {
        /// <summary>
        /// A 24-byte center point, two 4-byte radii, a 32-byte color, a 4-byte width and 16
        /// reserved bytes give 84 bytes.
        /// </summary>
        public MVFG_POINTF stCenterPoint;               	// 圆心
        public float fR1;                               	// 半径1
        public float fR2;                               	// 半径2
        public MVFG_COLORF stColor;                     	// 颜色
        public uint nLineWidth;                         	// 线宽
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] nReserved;                      	// 预留
    };

    // MVFG_LINES_INFO
    public struct MVFG_LINES_INFO
    {
        /// <summary>
        /// Two 24-byte points, a 32-byte color, a 4-byte width and 16 reserved bytes give 100
        /// bytes.
        /// </summary>
        public MVFG_POINTF stStartPoint;                    // 起点
        public MVFG_POINTF stEndPoint;                      // 终点
        public MVFG_COLORF stColor;                         // 颜色
        public uint nLineWidth;                             // 线宽
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] nReserved;                          // 预留
    };

    // MV_CML_INTERFACE_INFO
    public struct MV_CML_INTERFACE_INFO
    {
        /// <summary>
        /// Each text field is an inline 64-character buffer, 64 bytes under ANSI, and a longer
        /// managed string is truncated when copied to native. Three strings take 192 bytes, so
        /// nPCIEInfo sits at offset 192, and the four strings after it bring the total to 452
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chInterfaceID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        /// <summary>
        /// The only numeric field here, and it has no reserved array after it, unlike the device
        /// records.
        /// </summary>
        public UInt32 nPCIEInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;
    };
    
    // MV_CML_DEVICE_INFO
    public struct MV_CML_DEVICE_INFO
    {
        /// <summary>
        /// Seven 64-byte text buffers (448 bytes) plus 48 reserved UInt32s (192 bytes) give 640
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chVendorName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturerInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceID;

        /// <summary>
        /// 48 four-byte values marshaled inline; the array is part of the record size and not a
        /// pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public UInt32[] nReserved;
    };
   
    // MV_CXP_INTERFACE_INFO
    public struct MV_CXP_INTERFACE_INFO
    {
        /// <summary>
        /// Field for field the same layout as MV_CML_INTERFACE_INFO, 452 bytes, so the two records
        /// can be read the same way.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chInterfaceID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        public UInt32 nPCIEInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;
    };
   
    // MV_CXP_DEVICE_INFO
    public struct MV_CXP_DEVICE_INFO
    {
        /// <summary>
        /// Same layout as MV_CML_DEVICE_INFO: seven 64-byte text buffers and 48 reserved UInt32s,
        /// 640 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chVendorName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturerInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public UInt32[] nReserved;
    };

}
