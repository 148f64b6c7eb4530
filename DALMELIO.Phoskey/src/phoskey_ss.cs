/*
 * Declares the native entry points and callback signatures of one line-laser library for platform
 * invoke, each with the StdCall convention. Devices are addressed by an integer id. Measurement
 * data is handled through raw pointers such as DataObj, profile and intensity buffers, which the
 * caller allocates and reads with Marshal or a pinned array. Settings are passed either as
 * separate Int32 fields or as a GLX8_TARGET_SETTING struct. Callback delegates and the
 * struct-based model and callback info are marshalled by the runtime.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Phoskey
{
    /// <summary>
    /// Native calls of the Phoskey line laser SDK.
    /// </summary>
    public class phoskey_ss
    {
        /// <summary>
        /// The runtime resolves this name through the normal native library search on the first
        /// call, so a missing library surfaces then as DllNotFoundException, not when the class
        /// loads.
        /// </summary>
        public const string dllname = "gl_linelaser_sdk.dll";

        #region Delegates

        /// <summary>
        /// A delegate passed to native code must be kept referenced by the caller for as long as
        /// native code may invoke it; otherwise the garbage collector can reclaim it and the call
        /// lands on freed memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void GLX8_2_HighSpeedDataCallBack(IntPtr buffer, uint size, uint count, uint notify, uint user);

        /// <summary>
        /// Both arguments arrive as raw pointers, so the handler has to read them with Marshal
        /// methods; the same lifetime rule for passed delegates applies.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void GLX8_2_BatchOneTimeCallBack(System.IntPtr info, System.IntPtr DataObj);

        #endregion

        #region Initialization

        //GLX8_2_INITALIZE
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_Initialize();

        //GLX8_2_OPEN_ETHERNET
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_EthernetOpen(Int32 lDeviceId, ref GLX8_2_ETHERNET_CONFIG pEthernetConfig);

        // GLX8_COMM_CLOSE
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_CommClose(Int32 lDeviceId);

        /// <summary>
        /// Int32 status codes from these calls are not translated here; the caller interprets them.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_StartMeasure(Int32 lDeviceId, Int32 Timeout);

        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_StartIOTriggerMeasure(Int32 lDeviceId, Int32 Timeout, Int32 restart);

        /// <summary>
        /// Internal, so only this assembly can stop a measurement, while the start calls are
        /// public.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_StopMeasure(Int32 lDeviceId);

        /// <summary>
        /// A pinned array's address, for example PinnedObject.Pointer, fits pProfileData because
        /// the pin stops the array from moving while native code writes into it; pEncoder is
        /// written back through the ref.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern int GLX8_2_GetSingleProfile(int lDeviceId, System.IntPtr pProfileData, ref uint pEncoder);

        //GLX8_2_RECEIVE_DATA
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_ReceiveData(int lDeviceId, System.IntPtr DataObj);

        /// <summary>
        /// Queries in this group take the same DataObj pointer and return their result directly
        /// rather than through an out buffer.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetCurrentEncoder(Int32 lDeviceId, System.IntPtr DataObj);

        //GLX8_GET_PROFILE_DATA_NUM_TWIN
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_ProfilePointSetCount(Int32 lDeviceId, System.IntPtr DataObj);
        /// <summary>
        /// Point count, as opposed to the point-set count declared just above; both read from
        /// DataObj.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_ProfilePointCount(Int32 lDeviceId, System.IntPtr DataObj);

        //GLX8_2_PROFILE_UNIT_X_TWIN
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_ProfileDataWidth(Int32 lDeviceId, System.IntPtr DataObj);

        //GLX8_PROFILE_UNIT_X_TWIN
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Double GLX8_2_ProfileData_XPitch(Int32 lDeviceId, System.IntPtr DataObj);
        /// <summary>
        /// Returns a Double directly, which StdCall returns in a floating-point register, so no
        /// buffer is involved.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Double GLX8_2_ProfileData_YPitch(Int32 lDeviceId, System.IntPtr DataObj);

        /// <summary>
        /// Encoder is a destination pointer the caller must supply; the int result is only a
        /// status.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern int GLX8_2_GetEncoder(Int32 lDeviceId, System.IntPtr DataObj, System.IntPtr Encoder);

        /// <summary>
        /// Batch times are returned as the Int32 result, not written into DataObj.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetBatchTimes(Int32 lDeviceId, System.IntPtr DataObj);

        //GLX8_2_GET_PROFILE_TWIN
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetProfileData(Int32 lDeviceId, IntPtr DataObj, System.IntPtr Profile);

        /// <summary>
        /// Intensity is a caller-allocated destination, filled in the same way as the profile
        /// buffer.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetIntensityData(Int32 lDeviceId, IntPtr DataObj, System.IntPtr Intensity);

        /// <summary>
        /// Timestamps are written to the caller-supplied pointer.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetTimestamps(Int32 lDeviceId, IntPtr DataObj, System.IntPtr timestamp);

        //GLX8_2_HIGH_SPEED_INITALIZE
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_HighSpeedDataEthernetCommunicationInitalize(Int32 lDeviceId, ref GLX8_2_ETHERNET_CONFIG pEthernetConfig
            , Int32 wHighSpeedPortNo, GLX8_2_HighSpeedDataCallBack pCallBack, UInt32 dwProfileCnt, UInt32 dwThreadId);

        #endregion

        #region Device Info

        /// <summary>
        /// Returns a raw pointer instead of a string, so the marshaller neither converts nor frees
        /// it; the caller reads it, for example with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GLX8_2_GetVersion();

        /// <summary>
        /// Same raw-pointer return as the version query, per device id.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GLX8_2_GetModels(Int32 lDeviceId);

        /// <summary>
        /// Head selects which sensor head's serial pointer is returned.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GLX8_2_GetHeaderSerial(Int32 lDeviceId, Int32 Head);
        #endregion

        #region Device Settings

        /// <summary>
        /// The device id is UInt32 here but Int32 in most other calls; the Int32[] Target is a
        /// blittable array, so it is pinned and passed as a pointer to its first element for the
        /// duration of the call.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_SetSetting(UInt32 lDeviceId, Int32 Depth, Int32 Type, Int32 Category, Int32 Item, Int32[] Target, System.IntPtr pData, Int32 DataSize);

        /// <summary>
        /// The eight-byte GLX8_TARGET_SETTING is passed by value, and the native error code is
        /// written back through pdwError.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_SetSetting(Int32 lDeviceId, byte byDepth, GLX8_TARGET_SETTING targetSetting,  System.IntPtr pData, UInt32 dwDataSize, ref UInt32 pdwError);

        /// <summary>
        /// The read counterpart of GLX8_2_SetSetting without a Depth argument; pData and DataSize
        /// describe the caller's destination buffer.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetSetting(UInt32 lDeviceId, Int32 Type, Int32 Category, Int32 Item, Int32[] Target, System.IntPtr pData, Int32 DataSize);

        /// <summary>
        /// Mirrors GLX8_SetSetting, with the struct again passed by value and the error returned
        /// through pdwError.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GLX8_GetSetting(int lDeviceId, byte byDepth, GLX8_TARGET_SETTING targetSetting,  System.IntPtr pData, UInt32 dwDataSize, ref UInt32 pdwError);

        #endregion

        #region New

        /// <summary>
        /// The delegate registered here must stay referenced after the call returns, since native
        /// code invokes it later.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GLX8_2_SetBatchOneTimeDataHandler(Int32 lDeviceId, GLX8_2_BatchOneTimeCallBack CallFunc);

        /// <summary>
        /// ImmediateBatch is a plain Int32 flag whose values are defined by the native side.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_StartMeasureWithCallback(Int32 lDeviceId, Int32 ImmediateBatch);

        /// <summary>
        /// Fires a single batch on demand; the result is an Int32 status.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_TriggerOneBatch(Int32 lDeviceId);

        //batchdataによって有り
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GLX8_2_GetBatchProfilePoint(IntPtr DataIndex, Int32 Head);

        /// <summary>
        /// These batch accessors return pointers into the batch data passed in, selected by Head,
        /// rather than copying values out.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GLX8_2_GetBatchIntensityPoint(IntPtr DataIndex, Int32 Head);

        /// <summary>
        /// Returns a pointer to encoder values for the given head.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GLX8_2_GetBatchEncoderPoint(IntPtr DataObj, Int32 Head);

        /// <summary>
        /// Parameter names are kept as declared; only the IntPtr and Int32 types matter to the
        /// marshaller.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GLX8_2_GetBatchTimestamps(IntPtr lDeviceId, Int32 infos);

        /// <summary>
        /// GLX8_2_ModelInfo holds strings, so it is not blittable; the marshaller copies it in and
        /// out, and each ByValTStr field is a fixed inline buffer of SizeConst characters, one of
        /// which is taken by the terminator.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_GetModelInfos(Int32 lDeviceId, ref GLX8_2_ModelInfo infos);

        /// <summary>
        /// info and encoderpoint are written back through ref, while batchdata and grays must point
        /// to caller-allocated buffers.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GLX8_2_ReceiveDataAuto(Int32 lDeviceId, ref GLX8_2_STR_CALLBACK_INFO info, IntPtr batchdata, IntPtr grays, ref uint encoderpoint);
        
        #endregion

        /// <summary>
        /// Returns a raw pointer; nothing in this declaration states its layout or who frees it.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GLX8_2_GET_EXTEND_CNF(Int32 lDeviceId);

        /// <summary>
        /// The enable flag travels as Int32, not bool, so the caller converts it.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_SET_EXTEND_EN(Int32 lDeviceId, Int32 en);

        /// <summary>
        /// Binning is sent as a single Int32.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_SET_EXTEND_X_Binning(Int32 lDeviceId, Int32 binning);

        /// <summary>
        /// Start and end of the X range are sent as two Int32 arguments in that order.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_SET_EXTEND_X_ROI(Int32 lDeviceId, Int32 start, Int32 end);

        /// <summary>
        /// Same start/end ordering as the X range.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_SET_EXTEND_Y_ROI(Int32 lDeviceId, Int32 start, Int32 end);

        /// <summary>
        /// offset points to a caller buffer of len elements.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_SET_EXTEND_Z_OFFSET(Int32 lDeviceId, IntPtr offset, Int32 len);

        /// <summary>
        /// The signature is identical to GLX8_2_SET_EXTEND_Z_OFFSET, so nothing in the marshalling
        /// tells the element type of the buffer behind offset; the caller must supply the layout
        /// this entry point reads.
        /// </summary>
        [DllImport(dllname, CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 GLX8_2_SET_EXTEND_Z_OFFSET_Double(Int32 lDeviceId, IntPtr offset, Int32 len);
    }
}
