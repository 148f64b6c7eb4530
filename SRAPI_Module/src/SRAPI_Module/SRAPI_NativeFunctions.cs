/*
 * Declares the managed side of a native x64 library's C interface: four callback delegate types
 * and a set of static extern entry points. Each entry point is bound with the Cdecl calling
 * convention to the export of the same name. Most of them take an IntPtr handle (cd or sensorId)
 * first and return an int status. Values the library hands back arrive through caller-supplied
 * pointers, pinned arrays or a StringBuilder, not through return values. Several exports are
 * declared twice, once with raw IntPtr arguments and once with strings or arrays, so a caller can
 * either marshal memory itself or let the runtime copy it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Schema;

namespace SRAPI_Module
{
    /// <summary>
    /// With no access modifier the class is internal, and it holds no state. The runtime loads the
    /// library on the first call to one of the externs, not when the class is touched. A missing
    /// file raises DllNotFoundException, and a missing export raises EntryPointNotFoundException.
    /// No import sets SetLastError, so Marshal.GetLastWin32Error tells nothing after these calls;
    /// status comes only from the int results. The delegate types carry
    /// UnmanagedFunctionPointer(Cdecl), so native code calls them with the same convention, and
    /// their buffers arrive as raw IntPtrs that a handler reads itself, for example with
    /// Marshal.Copy.
    /// </summary>
    class SRAPI_NativeFunctions
    {
        #region Callback function handling for API
        /// <summary>
        /// Delegate used for user profile callback "SR_API_RegisterUserCB" with type "SR_API_CB_DefaultProfileData".
        /// </summary>
        /// <param name="cdPtr">Camera identifier.</param>
        /// <param name="dattyp">Data type of profile.</param>
        /// <param name="startX">Profile x position.</param>
        /// <param name="width">Number of returned data.</param>
        /// <param name="profile">Buffer with profile data (z values) in LSB.</param>
        /// <param name="intensity">Buffer with integrated laser line intensities. This data is only available in case of 3D profiles.</param>
        /// <param name="llt">Buffer with profile counters (z measurement range).</param>
        /// <param name="extDataLen">Number of bytes of extended data.</param>
        /// <param name="extData">Extended data attached to current profile in case of 3D profiles.</param>
        /// <returns>SR_API_RET_TRUE in case of success, SR_API_RET_FALSE otherwise.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 CBUserFunctionDefault(IntPtr cdPtr, Int32 dattyp, Int32 startX, Int32 height, Int32 width, IntPtr profile, IntPtr intensity, IntPtr llt, Int32 extDataLen, IntPtr extData);

        /// <summary>
        /// Delegate used for user profile callback "SR_API_RegisterUserCB" with type "SR_API_CB_ExtendedData".
        /// </summary>
        /// <param name="cdPtr">Camera identifier.</param>
        /// <param name="dattyp">Data type of profile.</param>
        /// <param name="startX">Profile x position.</param>
        /// <param name="width">Number of returned data.</param>
        /// <param name="sensorData">Buffer with profile data (z values) in LSB.</param>
        /// <returns>SR_API_RET_TRUE in case of success, SR_API_RET_FALSE otherwise.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 CBUserFunctionExtData(IntPtr cdPtr, Int32 dattyp, Int32 startX, Int32 height, Int32 width, IntPtr sensorData, Int32 extDataLen, IntPtr extData);

        /// <summary>
        /// Delegate used for user profile callback "SR_API_RegisterUserCB" with type "SR_API_CB_DefaultProfileData".
        /// </summary>
        /// <param name="cdPtr">Camera identifier.</param>
        /// <param name="dattyp">Data type of profile.</param>
        /// <param name="startX">Profile x position.</param>
        /// <param name="width">Number of returned data.</param>
        /// <param name="pdata">Buffer with profile data (z values) in LSB.</param>
        /// <returns>SR_API_RET_TRUE in case of success, SR_API_RET_FALSE otherwise.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 CBUserFunction(IntPtr cdPtr, Int32 dattyp, Int32 startX, Int32 height, Int32 width, IntPtr pdata);

        /// <summary>
        /// Delegate used for user message callback.
        /// </summary>
        /// <param name="cdPtr">Camera identifier.</param>
        /// <param name="msgType">Message Type ( SR_API_MSG_XXX).</param>
        /// <param name="msgdata1">Additional message specific data.</param>
        /// <param name="msgdata2">Additional message specific data.</param>
        /// <param name="msg">Message string.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 Del_MESSAGEHandler(IntPtr cdPtr, Int32 msgType, Int32 msgdata1, Int32 msgdata2, IntPtr msg);
        #endregion
        #region functions
        #region General Parameters

        /// <summary>
        /// Init receives a Del_MESSAGEHandler delegate directly, and the runtime builds a native
        /// thunk for it. That thunk stays valid only while the delegate object is reachable, so the
        /// caller keeps a reference, such as a field, for as long as the library may send messages.
        /// Otherwise the garbage collector can reclaim the delegate and a later message jumps into
        /// freed code. The msg argument is a raw pointer with no string marshaling, so the handler
        /// converts it to text itself.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Init(Del_MESSAGEHandler userCB_StatusMessage);

        /// <summary>
        /// Like Init, GetAPIVersion, RegisterUserCB and the logging and registration entries, this
        /// takes no handle, so it addresses no single sensor.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Exit();

        /// <summary>
        /// apiver is passed by reference, so the native side can write a pointer value back into
        /// the caller's variable instead of filling a caller buffer. The caller then turns that
        /// pointer into text with a Marshal.PtrToString method. SR_API_GetErrorString works the
        /// same way.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetAPIVersion(ref IntPtr apiver);

        /// <summary>
        /// userCB is a plain IntPtr. The caller obtains it with
        /// Marshal.GetFunctionPointerForDelegate from a CBUserFunctionDefault,
        /// CBUserFunctionExtData or CBUserFunction instance that matches CBtype. The pointer does
        /// not keep the delegate alive, so that instance must stay referenced while it is
        /// registered. No check can happen here that the delegate's signature fits CBtype, because
        /// the native side calls with its own argument list.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_RegisterUserCB(int CBtype,int command, IntPtr userCB);
        #endregion
        #region Sensor Specific Parameters
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Set3DLaserLineBrightnessThresholdMode(IntPtr cd, int mode);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Set3DLaserLineBrightnessThreshold(IntPtr cd, int threshold);

        /// <summary>
        /// Getters return their values through IntPtr arguments. The caller allocates unmanaged
        /// memory big enough for the native value, for instance with Marshal.AllocHGlobal, passes
        /// it in and reads it back after a success status, for instance with Marshal.ReadInt32. The
        /// caller then frees it. Passing IntPtr.Zero hands the library a null pointer.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Get3DLaserLineBrightnessThreshold(IntPtr cd, IntPtr threshold);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_IsCalibrationDataAvailableOnSensor(IntPtr cd, IntPtr available);

        /// <summary>
        /// Both resolutions travel as 32-bit floats, so a double such as 0.1 is rounded to the
        /// nearest float, about 0.100000001, before the call.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetZmapResolution(IntPtr cd, float lateralResolution, float verticalResolution);

        /// <summary>
        /// Each output needs its own buffer, or distinct offsets inside one allocation; passing the
        /// same pointer twice lets the second write overwrite the first.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetZmapResolution(IntPtr cd, IntPtr lateralResolution, IntPtr verticalResolution);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetExternalTriggerRate(IntPtr cd, IntPtr externalTriggerRate);

        /// <summary>
        /// The call writes two outputs, scanRate and triggerOverflow, so both pointers must refer
        /// to valid memory even if the caller wants only one of them.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetScanRate(IntPtr cd, IntPtr scanRate, IntPtr triggerOverflow);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetMaximumScanRate(IntPtr cd, IntPtr maxScanRate);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetTransmissionRate(IntPtr cd, IntPtr transmissionRate);

        /// <summary>
        /// min and max are separate output pointers and follow the same allocation rule as the
        /// other getters.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetMeasurementRange(IntPtr cd, IntPtr min, IntPtr max);

        /// <summary>
        /// The setter passes the pitch by value as a float; the matching getter below writes it
        /// through a pointer.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetTiltCorrectionPitch(IntPtr cd, float degree);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetTiltCorrectionPitch(IntPtr cd, IntPtr degree);

        /// <summary>
        /// The parameter is named degree, as in the pitch setter, and is passed as a 32-bit float.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetTransportResolution(IntPtr cd, float degree);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetTransportResolution(IntPtr cd, IntPtr degree);

        /// <summary>
        /// The output channel is chosen by value in both the setter and the getter; only enable
        /// changes between an int value here and a pointer in the getter.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetReadyForAcquisitionStatus(IntPtr cd, int outputChannel, int enable);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetReadyForAcquisitionStatus(IntPtr cd, int outputChannel, IntPtr enable);
        #endregion
        #region Internal logging
        /// <summary>
        /// The log level goes by value, and the call takes no handle.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_EnableApiConsoleLog(Int32 apiLogLevel);

        /// <summary>
        /// fileName has no MarshalAs or CharSet, so it is converted to the system ANSI code page.
        /// On Windows, characters that code page cannot hold are best-fit mapped or become '?', so
        /// such a path can name a different file or none. The same applies to every string
        /// parameter here.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_EnableApiFileLog(string fileName, Int32 apiLogLevel);

        /// <summary>
        /// Both results come back through pointers, one for the enabled flag and one for the level.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetApiLogSettings(IntPtr apiLogEnabled, IntPtr apiLogLevel);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_LogUserString(string logString);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetIpLogSettings(int ipLogEnable);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetIpLogSettings(IntPtr ipLogEnable);
        #endregion
        #region Scan Registration

        /// <summary>
        /// imageDetails is a raw pointer paired with the count numSensors, so the memory behind it
        /// must hold as many entries as numSensors states.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_CreateRegistrationFile(IntPtr imageDetails, Int32 numSensors, string filePath);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_EnableMultiSensorRegistration(int enable);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_LoadRegistrationFile(string filePath);
        #endregion
        #region Functions
        /// <summary>
        /// The error code passed in is the int status returned by any of the other entry points.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetErrorString(Int32 error_code, ref IntPtr errstr);

        /// <summary>
        /// Start and Stop take the same handle, so a caller pairs each start with a stop on the
        /// same cd.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_StartCameraConnectionManagement(IntPtr cd);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_StopCameraConnectionManagement(IntPtr cd);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_StartCam(IntPtr cd);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_StopCam(IntPtr cd);

        /// <summary>
        /// SetLaser and SetLaserParam have identical parameter lists but bind to different exports,
        /// so swapping one for the other calls a different native function without any compile
        /// error.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetLaser(IntPtr cd, Int32 pulse_mode, Int32 external_mode, Int32 enable, Int32 power);
        
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetLaserParam(IntPtr cd, Int32 pulse_mode, Int32 external_mode, Int32 enable, Int32 power);

        /// <summary>
        /// The four output pointers appear in the same order as the setter's value arguments.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetLaserParam(IntPtr cd, IntPtr pulse_mode, IntPtr external_mode, IntPtr enable, IntPtr power);
        #endregion
        #region LUT
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetLaserLineThresholdMode(IntPtr cd, Int32 inst, Int32 threshold, Int32 exposureIdx);

        /// <summary>
        /// The first argument is named sensorId here and cd in the neighbouring entries, but it
        /// takes the same position and type.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetLaserLineThreshold(IntPtr sensorId, Int32 instance, Int32 threshold, Int32 exposureIdx);

        /// <summary>
        /// instance and exposureIdx select the entry by value; only threshold is an output.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetLaserLineThreshold(IntPtr cd, Int32 instance, IntPtr threshold, Int32 exposureIdx);

        /// <summary>
        /// In this overload, filepath and info must already be null-terminated strings in unmanaged
        /// memory, for instance from Marshal.StringToHGlobalAnsi, and the caller frees them after
        /// the call. The compiler picks the overload from the argument types.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_LoadLutFromFile(IntPtr cd, IntPtr filepath, IntPtr info);

        /// <summary>
        /// The info text crosses as a null-terminated ANSI copy, valid only during the call.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_LoadLutFromFile(IntPtr cd, string filepath, string info);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SaveLutToFile(IntPtr cd, IntPtr filepath, IntPtr info);

        /// <summary>
        /// This string overload copies both strings to the ANSI code page for the duration of the
        /// call.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SaveLutToFile(IntPtr cd, string filepath, string info);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_ReadLutInfoFile(IntPtr cd, IntPtr filepath, IntPtr infoLut);

        /// <summary>
        /// The runtime passes a native buffer sized from infoLut.Capacity and, after the call,
        /// copies its contents back up to the first null. The native side learns no size from this
        /// signature, so Capacity must cover the longest text the library can write, including its
        /// terminator.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_ReadLutInfoFile(IntPtr cd, string filepath, StringBuilder infoLut);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_ReadCalibFileFromSensor(IntPtr cd, IntPtr user_data);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_IsCalibrationFilePresentOnSensor(IntPtr cd, IntPtr isPresent);

        /// <summary>
        /// startX and width go by value; profil and world are raw pointers whose sizes the caller
        /// must match to what the library expects for that width.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_CreateWorldData(IntPtr cd, Int32 startX, Int32 width, IntPtr profil, IntPtr world);

        /// <summary>
        /// This image form adds height to the single-profile call, so its buffers span height rows
        /// instead of one.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_CreateWorldData_Img(IntPtr cd, Int32 startX, Int32 width, Int32 height, IntPtr profil, IntPtr world);

        /// <summary>
        /// It takes only the world pointer, the same argument that both create calls receive, and
        /// no sensor handle.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_FreeCreatedWorldData(IntPtr world);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_WorldToImage(IntPtr cd, IntPtr world, IntPtr imgX, IntPtr imgY);

        /// <summary>
        /// Unlike most entries, this remap takes no sensor handle, and len is a signed int.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_RemapWorldToMatrix(IntPtr srW, IntPtr intens, int len, float range_start, float range_end, IntPtr iS, IntPtr zS, float offsetZ, float scaleZ);

        /// <summary>
        /// It takes the same startx, len, lat_resolution and z_resolution as
        /// RemapWorldToMatrix_ext, and both take a target_width pointer, so a caller can feed one
        /// set of values to both.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Get_RemapWorldToMatrixDimension(IntPtr cd, Int32 startx, Int32 len, float lat_resolution, float z_resolution, IntPtr target_width, IntPtr field_of_view_limits, IntPtr lateral_start_pos, IntPtr lateral_end_pos);

        /// <summary>
        /// len and number_of_lines are unsigned. In an unchecked context, casting a negative int
        /// wraps, so -1 becomes 4294967295.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_RemapWorldToMatrix_ext(IntPtr cd, IntPtr world, IntPtr intens, IntPtr llt, Int32 startx, uint len, uint number_of_lines, float lat_resolution, float z_resolution, IntPtr iS, IntPtr zS, IntPtr lS, IntPtr target_width);

        /// <summary>
        /// It accepts the same three iS, zS and lS pointers that RemapWorldToMatrix_ext receives,
        /// so a caller keeps those three values together from the remap call to this one.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_FreeRemappedData(IntPtr iS, IntPtr Zs, IntPtr lS);
        #endregion
        #region Configurations
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetOutput(IntPtr cd, Int32 channel, Int32 val);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetInput(IntPtr cd, Int32 channel, IntPtr val);

        /// <summary>
        /// This call takes only a file name, while SendParsToCam takes only a handle.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_ReadCamParsFromFile(string filename);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SendParsToCam(IntPtr cd);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetImager(IntPtr cd, Int32 inst, Int32 startx, Int32 starty, Int32 width, Int32 height, Int32 gainEnable, Int32 gain);

        /// <summary>
        /// The six output pointers mirror the setter's value arguments in order.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetImager(IntPtr cd, Int32 inst, IntPtr startx, IntPtr starty, IntPtr width, IntPtr height, IntPtr gainEnable, IntPtr gain);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetExposure(IntPtr cd, Int32 inst, Int32 enableDoubleExpo, Int32 expo_small, Int32 expo_large);

        /// <summary>
        /// These outputs follow the order of SetExposure's arguments.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetExposure(IntPtr cd, Int32 inst, IntPtr enableDoubleExpo, IntPtr expo_small, IntPtr expo_large);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetTrigger(IntPtr cd, Int32 inst, Int32 mode, Int32 source, Int32 edge, Int32 outputselect, Int32 trigfrq, Int32 trigcnt, Int32 trigoffset);

        /// <summary>
        /// The seven trigger outputs match SetTrigger's value arguments in order.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetTrigger(IntPtr cd, Int32 inst, IntPtr mode, IntPtr source, IntPtr edge, IntPtr outputselect, IntPtr trigfrq, IntPtr trigcnt, IntPtr trigoffset);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetReadInput(IntPtr cd, Int32 inst, IntPtr active, IntPtr condition);

        /// <summary>
        /// Int32 arrays are blittable, so the runtime pins them and passes a pointer to element
        /// zero. No length is passed, so each array must be at least as long as the native side
        /// reads.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetReadInput(IntPtr cd, Int32 inst, Int32[] active, Int32[] condition);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetReadInput(IntPtr cd, Int32 inst, IntPtr active, IntPtr condition);

        /// <summary>
        /// Because the arrays are pinned rather than copied, native writes land directly in the
        /// caller's arrays, even without an Out attribute.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetReadInput(IntPtr cd, Int32 inst, Int32[] active, Int32[] condition);

        /// <summary>
        /// nextName is a raw pointer, so the caller supplies and frees the unmanaged text.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetModule(IntPtr cd, Int32 rowNum, IntPtr nextName);

        /// <summary>
        /// Seven output pointers are filled for the row selected by rowNum; each needs its own
        /// buffer.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetModule(IntPtr cd, Int32 rowNum, IntPtr name, IntPtr methodName, IntPtr methodCode, IntPtr nextName, IntPtr inst, IntPtr numModule);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetParamProfile(IntPtr cd, Int32 inst, Int32 packetSize, Int32 numProfiles);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetParamProfile(IntPtr cd, Int32 inst, IntPtr packetSize, IntPtr numProfiles);

        /// <summary>
        /// num_of_profiles is a UInt16, so it holds only 0 to 65535. An unchecked cast of 70000
        /// arrives as 4464.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetAcquireParam(IntPtr cd, Int32 instance, Int32 captureType, Int32 contMode, UInt16 num_of_profiles);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetAcquireParam(IntPtr cd, Int32 instance, IntPtr captureTypeOut, IntPtr modeOut, IntPtr numProfilesOut);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetImageTypes(IntPtr cd, Int32 instance, Int32 imageType);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Update_Cam(IntPtr cd, IntPtr filename);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_Update_Cam(IntPtr cd, string filename);

        /// <summary>
        /// newport is a UInt16, so ports above 65535 cannot be expressed.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_ChangeIp(IntPtr cd, IntPtr newipadr, UInt16 newport);

        /// <summary>
        /// The byte array is pinned and passed as a pointer to its first byte. It must hold at
        /// least as many bytes as the native side reads.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_ChangeIp(IntPtr cd, Byte[] newipadr, UInt16 newport);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetMACAdr(IntPtr cd, IntPtr mac);

        /// <summary>
        /// Both version outputs are written through pointers, so each needs a buffer the size the
        /// native side writes.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetCamVersions(IntPtr cd, IntPtr version_sw, IntPtr version_hw);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetSensorType(IntPtr cd, IntPtr partNumber);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetSerial(IntPtr cd, IntPtr serial);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetSensorName(IntPtr cd, IntPtr productName);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetImagerSize(IntPtr cd, IntPtr width, IntPtr height);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetSensorCenterPosition(IntPtr cd, IntPtr centerX, IntPtr centerY);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetImagerGranularity(IntPtr cd, IntPtr stepSizeX, IntPtr stepSizeY);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetSensorSize(IntPtr cd, IntPtr width, IntPtr height);

        /// <summary>
        /// The setter passes mode, source and edge by value; the getter below writes them through
        /// pointers in the same order.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SetHWStartTrigger(IntPtr cd, Int32 inst, Int32 mode, Int32 source, Int32 edge);

        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_GetHWStartTrigger(IntPtr cd, Int32 inst, IntPtr modeOut, IntPtr souceOut, IntPtr edgeOut);

        /// <summary>
        /// This call takes no sensor handle. The SmoothingPresets value is marshaled as its
        /// underlying integral type, and width and height are unsigned, so negative ints wrap as in
        /// the remap call.
        /// </summary>
        [DllImport("SR_API-x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SR_API_SmoothenProfileImg(IntPtr profiledata, UInt32 width, UInt32 height, SmoothingPresets preset);
        #endregion
        #endregion
    }
}
