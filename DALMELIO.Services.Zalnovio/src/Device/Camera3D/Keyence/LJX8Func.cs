/*
 * Declares the native entry points of two DLLs, LJX8_IF.dll and LJS8_IF.dll, plus LJFunc, which
 * callers use in place of either binding class. For operations both DLLs offer, LJFunc reads its
 * static LJType on every call. It forwards the arguments to LJX8Func when LJType equals LJ_X and
 * to LJS8Func otherwise. Operations that only one DLL offers are forwarded to that DLL with no
 * check of LJType. Both DLLs are bound with the same struct types for Ethernet config, target
 * settings and version data, which lets one wrapper signature serve both. Since LJType is read per
 * call, it has to stay the same from Initialize through Finalize for a session to keep talking to
 * one DLL.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence
{
    /// <summary>
    /// P/Invoke bindings for LJX8_IF.dll, the LJ-X counterpart of LJS8Func; the signatures are the
    /// ones LJFunc forwards to. Every call returns the native status code unchanged.
    /// </summary>
    internal static class LJX8Func
    {
        /// <summary>
        /// Externs have no body. The runtime resolves LJX8_IF.dll and each entry point by name when
        /// one is first called, so a missing DLL or entry point surfaces as an exception at that
        /// first call rather than when the class loads.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_Initialize();
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_Finalize();
        /// <summary>
        /// Returns the version struct by value, so the caller has nothing to allocate or free.
        /// LJS8Func.LJS8IF_GetVersion returns this same struct type, which is why LJFunc.GetVersion
        /// can return either one.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern LJX8IF_VERSION_INFO LJX8IF_GetVersion();
        /// <summary>
        /// The config is passed by ref, so native code gets a pointer to the caller's struct for
        /// the length of the call. lDeviceId picks one of DeviceCount slots, which are 0 to 5 with
        /// the count of 6 below.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_EthernetOpen(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_CommunicationClose(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_RebootController(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_ReturnToFactorySetting(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_ControlLaser(int lDeviceId, byte byState);
        /// <summary>
        /// pbyErrCount is written back through the ref. pwErrCode is a raw pointer to a
        /// caller-allocated buffer, and byReceivedMax is the only size information the call gets.
        /// Error codes are shorts in ClearError, so byReceivedMax = 10 needs a buffer of 10 * 2 =
        /// 20 bytes.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetError(int lDeviceId, byte byReceivedMax, ref byte pbyErrCount, IntPtr pwErrCode);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_ClearError(int lDeviceId, short wErrCode);
        /// <summary>
        /// pHeadModel points to a caller-owned unmanaged buffer. No length goes with it, so the
        /// buffer must already be large enough for what the DLL writes, and the caller frees it
        /// afterwards.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetHeadModel(int lDeviceId, IntPtr pHeadModel);
        /// <summary>
        /// Takes two separate output buffers. The LJS8 version takes only one, so
        /// LJFunc.GetSerialNumber drops one pointer in LJ-S mode.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetSerialNumber(int lDeviceId, IntPtr pControllerSerialNo, IntPtr pHeadSerialNo);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetAttentionStatus(int lDeviceId, ref ushort pwAttentionStatus);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_Trigger(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_ClearMemory(int lDeviceId);
        /// <summary>
        /// targetSetting is marshalled as a by-value copy, unlike the ref structs elsewhere. pData
        /// and dwDataSize describe the caller's settings block, and pdwError gets a detail code
        /// that is separate from the returned status.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_SetSetting(int lDeviceId, byte byDepth, LJX8IF_TARGET_SETTING targetSetting, IntPtr pData, uint dwDataSize, ref uint pdwError);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetSetting(int lDeviceId, byte byDepth, LJX8IF_TARGET_SETTING targetSetting, IntPtr pData, uint dwDataSize);
        /// <summary>
        /// Takes the target as a single byte rather than the LJX8IF_TARGET_SETTING struct that
        /// SetSetting and GetSetting use.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_InitializeSetting(int lDeviceId, byte byDepth, byte byTarget);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_ReflectSetting(int lDeviceId, byte byDepth, ref uint pdwError);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_RewriteTemporarySetting(int lDeviceId, byte byDepth);
        /// <summary>
        /// The busy flag comes back through pbyBusy. The returned int is the status of the query
        /// itself.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_CheckMemoryAccess(int lDeviceId, ref byte pbyBusy);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_ChangeActiveProgram(int lDeviceId, byte byProgramNo);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetActiveProgram(int lDeviceId, ref byte pbyProgramNo);
        /// <summary>
        /// The delegate is marshalled to a function pointer that native code calls later. That
        /// pointer does not keep the delegate object alive, so the caller must hold a reference to
        /// it until high-speed communication is finalized. Otherwise the callback could run on a
        /// collected delegate.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_InitializeHighSpeedDataCommunicationSimpleArray(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig, ushort wHighSpeedPortNo, HighSpeedDataCallBackForSimpleArray pCallBackSimpleArray, uint dwProfileCount, uint dwThreadId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_StartHighSpeedDataCommunication(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_StopHighSpeedDataCommunication(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_FinalizeHighSpeedDataCommunication(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetHeadTemperature(int lDeviceId, ref short pnSensorTemperature, ref short pnProcessorTemperature, ref short pnCaseTemperature);
        /// <summary>
        /// pProfileInfo is written during pre-start, and the LJS8 counterpart writes a different
        /// struct type.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_PreStartHighSpeedDataCommunication(int lDeviceId, ref LJX8IF_HIGH_SPEED_PRE_START_REQUEST pReq, ref LJX8IF_PROFILE_INFO pProfileInfo);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_TrgErrorReset(int lDeviceId);
        /// <summary>
        /// The trigger count comes back unsigned, while the encoder count is a signed int and so
        /// can be negative.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetTriggerAndPulseCount(int lDeviceId, ref uint pdwTriggerCount, ref int plEncoderCount);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_SetTimerCount(int lDeviceId, uint dwTimerCount);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetTimerCount(int lDeviceId, ref uint dwTimerCount);
        /// <summary>
        /// No length goes with pbyImageData, so the caller's buffer must already fit the whole
        /// image the DLL writes.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetLedLightImage(int lDeviceId, byte byLedBrightness, byte byLaserBrightness, IntPtr pbyImageData);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_StartMeasure(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_StopMeasure(int lDeviceId);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_SetXpitch(int lDeviceId, uint dwXpitch);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetXpitch(int lDeviceId, ref uint dwXpitch);
        /// <summary>
        /// dwDataSize tells the DLL how many bytes pdwProfileData can hold. The request, response
        /// and info structs go by ref, so the DLL can write into any of them.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetProfile(int lDeviceId, ref LJX8IF_GET_PROFILE_REQUEST pReq, ref LJX8IF_GET_PROFILE_RESPONSE pRsp, ref LJX8IF_PROFILE_INFO pProfileInfo, IntPtr pdwProfileData, uint dwDataSize);
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetBatchProfile(int lDeviceId, ref LJX8IF_GET_BATCH_PROFILE_REQUEST pReq, ref LJX8IF_GET_BATCH_PROFILE_RESPONSE pRsp, ref LJX8IF_PROFILE_INFO pProfileInfo, IntPtr pdwBatchData, uint dwDataSize);
        /// <summary>
        /// GetBatchProfile fills one buffer bounded by dwDataSize. This call instead writes three
        /// caller-owned arrays and takes no size for any of them, so each must already be large
        /// enough.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetBatchSimpleArray(int lDeviceId, ref LJX8IF_GET_BATCH_PROFILE_REQUEST pReq, ref LJX8IF_GET_BATCH_PROFILE_RESPONSE pRsp, ref LJX8IF_PROFILE_INFO pProfileInfo, IntPtr pProfileHeaderArray, IntPtr pHeightProfileArray, IntPtr pLuminanceProfileArray);
        /// <summary>
        /// Takes HighSpeedDataCallBack instead of the simple-array delegate and has no LJS8
        /// counterpart in this file. The same rule about keeping the delegate alive applies here.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_InitializeHighSpeedDataCommunication(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig, ushort wHighSpeedPortNo, HighSpeedDataCallBack pCallBack, uint dwProfileCount, uint dwThreadId);
        /// <summary>
        /// The Z unit comes back through the ref.
        /// </summary>
        [DllImport("LJX8_IF.dll")]
        internal static extern int LJX8IF_GetZUnitSimpleArray(int lDeviceId, ref ushort pwZUnit);

        /// <summary>
        /// The same figures as LJS8Func; LJFunc only forwards them.
        /// </summary>
        internal static int DeviceCount { get { return 6; } }
        /// <summary>
        /// Equal to LJS8Func.EnvironmentSettingSize, so LJFunc.EnvironmentSettingSize is 256
        /// whichever family LJType selects.
        /// </summary>
        internal static uint EnvironmentSettingSize { get { return 256; } }
        /// <summary>
        /// Also 64 in LJS8Func, so LJFunc returns 64 in both modes.
        /// </summary>
        internal static uint CommonSettingSize { get { return 64; } }
        /// <summary>
        /// Matches LJS8Func too, so switching LJType never changes the program settings size.
        /// </summary>
        internal static uint ProgramSettingSize { get { return 10980; } }
    }

    /// <summary>
    /// P/Invoke bindings for LJS8_IF.dll. Every call except GetVersion returns a native status code
    /// that is passed back unchanged, so callers must check it themselves.
    /// </summary>
    internal static class LJS8Func
    {
        /// <summary>
        /// Must succeed before any other call in this class, and must be paired with
        /// LJS8IF_Finalize when the DLL is no longer used.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_Initialize();
        /// <summary>
        /// LJFunc.Finalize reaches this only while LJType is not LJ_X.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_Finalize();
        /// <summary>
        /// Returns LJX8IF_VERSION_INFO even though the call goes to LJS8_IF.dll. This class reuses
        /// the LJX8IF struct types for the Ethernet config and target setting as well, so each
        /// struct has one layout for both DLLs.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern LJX8IF_VERSION_INFO LJS8IF_GetVersion();
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_EthernetOpen(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_CommunicationClose(int lDeviceId);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_Reboot(int lDeviceId);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_ReturnToFactorySetting(int lDeviceId);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_ControlLaser(int lDeviceId, byte byState);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetError(int lDeviceId, byte byReceivedMax, ref byte pbyErrCount, IntPtr pwErrCode);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_ClearError(int lDeviceId, short wErrCode);
        /// <summary>
        /// Reports five temperatures where the LJ-X call reports three. LJFunc therefore exposes
        /// each under its own name instead of behind one shared wrapper.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetHeadTemperature(int lDeviceId, ref short pnSensorTemperature, ref short pnProcessor1Temperature, ref short pnProcessor2Temperature, ref short pnCaseTemperature, ref short pnDriveUnitTemperature);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetHeadModel(int lDeviceId, IntPtr pHeadModel);
        /// <summary>
        /// Takes a single buffer. LJFunc.GetSerialNumber passes its pHeadSerialNo argument here.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetSerialNumber(int lDeviceId, IntPtr pSerialNo);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetAttentionStatus(int lDeviceId, ref ushort pwAttentionStatus);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_Trigger(int lDeviceId);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_ClearMemory(int lDeviceId);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_SetSetting(int lDeviceId, byte byDepth, LJX8IF_TARGET_SETTING targetSetting, IntPtr pData, uint dwDataSize, ref uint pdwError);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetSetting(int lDeviceId, byte byDepth, LJX8IF_TARGET_SETTING targetSetting, IntPtr pData, uint dwDataSize);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_InitializeSetting(int lDeviceId, byte byDepth, byte byTarget);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_ReflectSetting(int lDeviceId, byte byDepth, ref uint pdwError);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_RewriteTemporarySetting(int lDeviceId, byte byDepth);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_CheckMemoryAccess(int lDeviceId, ref byte pbyBusy);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_ChangeActiveProgram(int lDeviceId, byte byProgramNo);
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetActiveProgram(int lDeviceId, ref byte pbyProgramNo);
        /// <summary>
        /// Only for LJ-S. byUsePCImageFilter is passed through as a raw byte, and the three IntPtr
        /// arrays are caller-owned with no sizes passed.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_GetHeightImageSimpleArray(int lDeviceId, ref LJS8IF_GET_HEIGHT_IMAGE_PROFILE_REQUEST pReq, byte byUsePCImageFilter, ref LJS8IF_GET_HEIGHT_IMAGE_PROFILE_RESPONSE pRsp, ref LJS8IF_HEIGHT_IMAGE_INFO pHeightImageInfo, IntPtr pProfileHeaderArray, IntPtr pHeightProfileArray, IntPtr pLuminanceProfileArray);
        /// <summary>
        /// This is the only import that states its calling convention, and it uses Winapi. Unlike
        /// the LJ-X version, it takes no profile count.
        /// </summary>
        [DllImport("LJS8_IF.dll", CallingConvention = CallingConvention.Winapi)]
        internal static extern int LJS8IF_InitializeHighSpeedDataCommunicationSimpleArray(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig, ushort wHighSpeedPortNo, HighSpeedDataCallBackForSimpleArray pCallBackSimpleArray, uint dwThreadId);

        /// <summary>
        /// Must be called after initialize and before start. pHeightImageInfo returns the image
        /// geometry that the callback buffers depend on.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_PreStartHighSpeedDataCommunication(int lDeviceId, ref LJS8IF_HIGH_SPEED_PRE_START_REQUEST pReq, byte byUsePCImageFilter, ref LJS8IF_HEIGHT_IMAGE_INFO pHeightImageInfo);

        /// <summary>
        /// LJFunc.StartHighSpeedDataCommunication routes here whenever LJType is not LJ_X.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_StartHighSpeedDataCommunication(int lDeviceId);

        /// <summary>
        /// Stop comes before finalize. Finalize releases the high-speed session, after which the
        /// callback must no longer be in use.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_StopHighSpeedDataCommunication(int lDeviceId);

        /// <summary>
        /// LJFunc.FinalizeHighSpeedDataCommunication reaches this in LJ-S mode. It should see the
        /// same LJType that was in effect when the session was initialized.
        /// </summary>
        [DllImport("LJS8_IF.dll")]
        internal static extern int LJS8IF_FinalizeHighSpeedDataCommunication(int lDeviceId);

        /// <summary>
        /// The device ID passed to every call ranges from 0 to DeviceCount - 1.
        /// </summary>
        internal static int DeviceCount { get { return 6; } }
        /// <summary>
        /// Same value as in LJX8Func.
        /// </summary>
        internal static uint EnvironmentSettingSize { get { return 256; } }
        /// <summary>
        /// Same value as in LJX8Func.
        /// </summary>
        internal static uint CommonSettingSize { get { return 64; } }
        /// <summary>
        /// 10980 = 3660 * 3.
        /// </summary>
        internal static uint ProgramSettingSize { get { return 10980; } }//数据量 3660 * 3
    }

    //封装LJX8IF.dll/LJS8IF.dll，通过LJFunc：：LJType指定操作的dll
    internal static class LJFunc
    {
        /// <summary>
        /// One process-wide value that every shared wrapper reads at call time. Changing it sends
        /// the next shared call from any thread, for any device, to the other DLL.
        /// </summary>
        internal static KeyenceCameraType LJType { get; set; }
        /// <summary>
        /// Both classes return 6, so this is 6 in either mode; the branch only makes a difference
        /// if the two counts ever differ.
        /// </summary>
        internal static int DeviceCount { get { return LJType == KeyenceCameraType.LJ_X ? LJX8Func.DeviceCount : LJS8Func.DeviceCount; } }
        internal static uint EnvironmentSettingSize { get { return LJType == KeyenceCameraType.LJ_X ? LJX8Func.EnvironmentSettingSize : LJS8Func.EnvironmentSettingSize; } }
        internal static uint CommonSettingSize { get { return LJType == KeyenceCameraType.LJ_X ? LJX8Func.CommonSettingSize : LJS8Func.CommonSettingSize; } }
        internal static uint ProgramSettingSize { get { return LJType == KeyenceCameraType.LJ_X ? LJX8Func.ProgramSettingSize : LJS8Func.ProgramSettingSize; } }

        /// <summary>
        /// Toggles between the two families. Any other enum value is treated as not LJ_X and
        /// becomes LJ_X.
        /// </summary>
        internal static void SwitchLJType()
        {
            // Calling this between Initialize and Finalize sends Finalize to a different DLL than
            // the one that was initialized.
            if (LJType == KeyenceCameraType.LJ_X)
                LJType = KeyenceCameraType.LJ_S;
            else
                LJType = KeyenceCameraType.LJ_X;
        }

        /// <summary>
        /// Only the DLL that LJType selects at this moment gets initialized. Finalize must later
        /// see the same LJType to release that same DLL.
        /// </summary>
        internal static int Initialize()
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_Initialize();
            else
                return LJS8Func.LJS8IF_Initialize();
        }
        /// <summary>
        /// Routes by LJType as it is when Finalize is called, not by the value Initialize saw.
        /// </summary>
        internal static int Finalize()
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_Finalize();
            else
                return LJS8Func.LJS8IF_Finalize();
        }
        /// <summary>
        /// Both branches return the same struct type, so the caller cannot tell from the result
        /// which DLL answered.
        /// </summary>
        internal static LJX8IF_VERSION_INFO GetVersion()
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetVersion();
            else
                return LJS8Func.LJS8IF_GetVersion();
        }
        /// <summary>
        /// The config is forwarded by ref, so any fields the DLL writes end up in the caller's
        /// variable.
        /// </summary>
        internal static int EthernetOpen(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_EthernetOpen(lDeviceId, ref pEthernetConfig);
            else
                return LJS8Func.LJS8IF_EthernetOpen(lDeviceId, ref pEthernetConfig);
        }

        /// <summary>
        /// Closes the given device ID in whichever DLL LJType selects now, which should be the one
        /// EthernetOpen used.
        /// </summary>
        internal static int CommunicationClose(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_CommunicationClose(lDeviceId);
            else
                return LJS8Func.LJS8IF_CommunicationClose(lDeviceId);
        }
        /// <summary>
        /// The two DLLs name this operation differently: LJX8IF_RebootController for LJ-X and
        /// LJS8IF_Reboot for LJ-S.
        /// </summary>
        internal static int Reboot(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_RebootController(lDeviceId);
            else
                return LJS8Func.LJS8IF_Reboot(lDeviceId);
        }
        /// <summary>
        /// A straight forward with no confirmation step. The device ID goes to whichever DLL LJType
        /// selects.
        /// </summary>
        internal static int ReturnToFactorySetting(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_ReturnToFactorySetting(lDeviceId);
            else
                return LJS8Func.LJS8IF_ReturnToFactorySetting(lDeviceId);
        }
        /// <summary>
        /// byState is forwarded unchanged, and no range check happens here.
        /// </summary>
        internal static int ControlLaser(int lDeviceId, byte byState)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_ControlLaser(lDeviceId, byState);
            else
                return LJS8Func.LJS8IF_ControlLaser(lDeviceId, byState);
        }
        /// <summary>
        /// The count is forwarded by ref, so the value the DLL writes reaches the caller. The code
        /// buffer must be sized as the binding requires.
        /// </summary>
        internal static int GetError(int lDeviceId, byte byReceivedMax, ref byte pbyErrCount, IntPtr pwErrCode)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetError(lDeviceId, byReceivedMax, ref pbyErrCount, pwErrCode);
            else
                return LJS8Func.LJS8IF_GetError(lDeviceId, byReceivedMax, ref pbyErrCount, pwErrCode);
        }
        /// <summary>
        /// The short code is forwarded unchanged in both modes.
        /// </summary>
        internal static int ClearError(int lDeviceId, short wErrCode)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_ClearError(lDeviceId, wErrCode);
            else
                return LJS8Func.LJS8IF_ClearError(lDeviceId, wErrCode);
        }
        /// <summary>
        /// The buffer pointer is forwarded as given. Its size is the caller's responsibility in
        /// both modes.
        /// </summary>
        internal static int GetHeadModel(int lDeviceId, IntPtr pHeadModel)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetHeadModel(lDeviceId, pHeadModel);
            else
                return LJS8Func.LJS8IF_GetHeadModel(lDeviceId, pHeadModel);
        }
        /// <summary>
        /// In LJ-S mode pControllerSerialNo is ignored and only pHeadSerialNo is filled.
        /// </summary>
        internal static int GetSerialNumber(int lDeviceId, IntPtr pControllerSerialNo, IntPtr pHeadSerialNo)
        {
            // In LJ-S mode the DLL never writes pControllerSerialNo, so that buffer still holds
            // whatever it held before the call.
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetSerialNumber(lDeviceId, pControllerSerialNo, pHeadSerialNo);
            else
                return LJS8Func.LJS8IF_GetSerialNumber(lDeviceId, pHeadSerialNo);
        }
        /// <summary>
        /// The status word is written back through the ref in both branches.
        /// </summary>
        internal static int GetAttentionStatus(int lDeviceId, ref ushort pwAttentionStatus)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetAttentionStatus(lDeviceId, ref pwAttentionStatus);
            else
                return LJS8Func.LJS8IF_GetAttentionStatus(lDeviceId, ref pwAttentionStatus);
        }
        internal static int Trigger(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_Trigger(lDeviceId);
            else
                return LJS8Func.LJS8IF_Trigger(lDeviceId);
        }
        internal static int ClearMemory(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_ClearMemory(lDeviceId);
            else
                return LJS8Func.LJS8IF_ClearMemory(lDeviceId);
        }
        /// <summary>
        /// dwDataSize is forwarded as given. Nothing here compares it with EnvironmentSettingSize,
        /// CommonSettingSize or ProgramSettingSize.
        /// </summary>
        internal static int SetSetting(int lDeviceId, byte byDepth, LJX8IF_TARGET_SETTING targetSetting, IntPtr pData, uint dwDataSize, ref uint pdwError)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_SetSetting(lDeviceId, byDepth, targetSetting, pData, dwDataSize, ref pdwError);
            else
                return LJS8Func.LJS8IF_SetSetting(lDeviceId, byDepth, targetSetting, pData, dwDataSize, ref pdwError);
        }
        /// <summary>
        /// Reads into pData with the same unchecked size that SetSetting uses.
        /// </summary>
        internal static int GetSetting(int lDeviceId, byte byDepth, LJX8IF_TARGET_SETTING targetSetting, IntPtr pData, uint dwDataSize)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetSetting(lDeviceId, byDepth, targetSetting, pData, dwDataSize);
            else
                return LJS8Func.LJS8IF_GetSetting(lDeviceId, byDepth, targetSetting, pData, dwDataSize);
        }
        /// <summary>
        /// The target byte is forwarded unchanged to either DLL.
        /// </summary>
        internal static int InitializeSetting(int lDeviceId, byte byDepth, byte byTarget)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_InitializeSetting(lDeviceId, byDepth, byTarget);
            else
                return LJS8Func.LJS8IF_InitializeSetting(lDeviceId, byDepth, byTarget);
        }
        /// <summary>
        /// pdwError is forwarded by ref, so a detail code from the DLL reaches the caller next to
        /// the returned status.
        /// </summary>
        internal static int ReflectSetting(int lDeviceId, byte byDepth, ref uint pdwError)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_ReflectSetting(lDeviceId, byDepth, ref pdwError);
            else
                return LJS8Func.LJS8IF_ReflectSetting(lDeviceId, byDepth, ref pdwError);
        }
        /// <summary>
        /// The depth byte is forwarded unchanged to either DLL.
        /// </summary>
        internal static int RewriteTemporarySetting(int lDeviceId, byte byDepth)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_RewriteTemporarySetting(lDeviceId, byDepth);
            else
                return LJS8Func.LJS8IF_RewriteTemporarySetting(lDeviceId, byDepth);
        }
        /// <summary>
        /// The busy flag is written back through the ref in both modes.
        /// </summary>
        internal static int CheckMemoryAccess(int lDeviceId, ref byte pbyBusy)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_CheckMemoryAccess(lDeviceId, ref pbyBusy);
            else
                return LJS8Func.LJS8IF_CheckMemoryAccess(lDeviceId, ref pbyBusy);
        }
        /// <summary>
        /// The program number is forwarded as a raw byte. No range check is made here.
        /// </summary>
        internal static int ChangeActiveProgram(int lDeviceId, byte byProgramNo)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_ChangeActiveProgram(lDeviceId, byProgramNo);
            else
                return LJS8Func.LJS8IF_ChangeActiveProgram(lDeviceId, byProgramNo);
        }
        /// <summary>
        /// The current program number comes back through the ref.
        /// </summary>
        internal static int GetActiveProgram(int lDeviceId, ref byte pbyProgramNo)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_GetActiveProgram(lDeviceId, ref pbyProgramNo);
            else
                return LJS8Func.LJS8IF_GetActiveProgram(lDeviceId, ref pbyProgramNo);
        }

        /// <summary>
        /// In LJ-S mode dwProfileCount is ignored, because the LJ-S native call has no such
        /// parameter.
        /// </summary>
        internal static int InitializeHighSpeedDataCommunicationSimpleArray(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig, ushort wHighSpeedPortNo, HighSpeedDataCallBackForSimpleArray pCallBackSimpleArray, uint dwProfileCount, uint dwThreadId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_InitializeHighSpeedDataCommunicationSimpleArray(lDeviceId, ref pEthernetConfig, wHighSpeedPortNo, pCallBackSimpleArray, dwProfileCount, dwThreadId);
            else
                return LJS8Func.LJS8IF_InitializeHighSpeedDataCommunicationSimpleArray(lDeviceId, ref pEthernetConfig, wHighSpeedPortNo, pCallBackSimpleArray, dwThreadId);
        }

        /// <summary>
        /// Start should follow the matching initialize and pre-start calls made under the same
        /// LJType.
        /// </summary>
        internal static int StartHighSpeedDataCommunication(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_StartHighSpeedDataCommunication(lDeviceId);
            else
                return LJS8Func.LJS8IF_StartHighSpeedDataCommunication(lDeviceId);
        }

        /// <summary>
        /// Stop goes to whichever DLL LJType selects now.
        /// </summary>
        internal static int StopHighSpeedDataCommunication(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_StopHighSpeedDataCommunication(lDeviceId);
            else
                return LJS8Func.LJS8IF_StopHighSpeedDataCommunication(lDeviceId);
        }

        /// <summary>
        /// After finalize returns, the delegate held for the callback can be released by the
        /// caller.
        /// </summary>
        internal static int FinalizeHighSpeedDataCommunication(int lDeviceId)
        {
            if (LJType == KeyenceCameraType.LJ_X)
                return LJX8Func.LJX8IF_FinalizeHighSpeedDataCommunication(lDeviceId);
            else
                return LJS8Func.LJS8IF_FinalizeHighSpeedDataCommunication(lDeviceId);
        }

        /// <summary>
        /// The methods from here on are tied to one family and ignore LJType. Calling one while
        /// LJType is set to the other family still calls that family's DLL.
        /// </summary>
        internal static int LJX8IF_GetHeadTemperature(int lDeviceId, ref short pnSensorTemperature, ref short pnProcessorTemperature, ref short pnCaseTemperature)
        {
            // Calls LJX8_IF.dll even when LJType is LJ_S.
            return LJX8Func.LJX8IF_GetHeadTemperature(lDeviceId, ref pnSensorTemperature, ref pnProcessorTemperature, ref pnCaseTemperature);
        }

        internal static int LJS8IF_GetHeadTemperature(int lDeviceId, ref short pnSensorTemperature, ref short pnProcessor1Temperature, ref short pnProcessor2Temperature, ref short pnCaseTemperature, ref short pnDriveUnitTemperature)
        {
            // Calls LJS8_IF.dll even when LJType is LJ_X.
            return LJS8Func.LJS8IF_GetHeadTemperature(lDeviceId, ref pnSensorTemperature, ref pnProcessor1Temperature, ref pnProcessor2Temperature, ref pnCaseTemperature, ref pnDriveUnitTemperature);
        }

        /// <summary>
        /// The two families return different info structs: profile info for LJ-X and height image
        /// info for LJ-S. That is why there is no shared wrapper here.
        /// </summary>
        internal static int LJX8IF_PreStartHighSpeedDataCommunication(int lDeviceId, ref LJX8IF_HIGH_SPEED_PRE_START_REQUEST pReq, ref LJX8IF_PROFILE_INFO pProfileInfo)
        {
            // Writes LJ-X profile info through pProfileInfo.
            return LJX8Func.LJX8IF_PreStartHighSpeedDataCommunication(lDeviceId, ref pReq, ref pProfileInfo);
        }

        internal static int LJS8IF_PreStartHighSpeedDataCommunication(int lDeviceId, ref LJS8IF_HIGH_SPEED_PRE_START_REQUEST pReq, byte byUsePCImageFilter, ref LJS8IF_HEIGHT_IMAGE_INFO pHeightImageInfo)
        {
            // Writes height image info through pHeightImageInfo, with the filter byte passed
            // through unchanged.
            return LJS8Func.LJS8IF_PreStartHighSpeedDataCommunication(lDeviceId, ref pReq, byUsePCImageFilter, ref pHeightImageInfo);
        }

        /// <summary>
        /// LJ-X only, with no LJS8 counterpart in this file.
        /// </summary>
        internal static int LJX8IF_TrgErrorReset(int lDeviceId)
        {
            return LJX8Func.LJX8IF_TrgErrorReset(lDeviceId);
        }

        /// <summary>
        /// Returns both counts through refs, and the encoder count may be negative.
        /// </summary>
        internal static int LJX8IF_GetTriggerAndPulseCount(int lDeviceId, ref uint pdwTriggerCount, ref int plEncoderCount)
        {
            return LJX8Func.LJX8IF_GetTriggerAndPulseCount(lDeviceId, ref pdwTriggerCount, ref plEncoderCount);
        }

        /// <summary>
        /// Pairs with LJX8IF_GetTimerCount below. The value is forwarded unchanged.
        /// </summary>
        internal static int LJX8IF_SetTimerCount(int lDeviceId, uint dwTimerCount)
        {
            return LJX8Func.LJX8IF_SetTimerCount(lDeviceId, dwTimerCount);
        }

        /// <summary>
        /// Despite its name, dwTimerCount is a ref out value that the DLL writes.
        /// </summary>
        internal static int LJX8IF_GetTimerCount(int lDeviceId, ref uint dwTimerCount)
        {
            return LJX8Func.LJX8IF_GetTimerCount(lDeviceId, ref dwTimerCount);
        }

        /// <summary>
        /// pbyImageData must already be large enough for the image, because no size is passed.
        /// </summary>
        internal static int LJX8IF_GetLedLightImage(int lDeviceId, byte byLedBrightness, byte byLaserBrightness, IntPtr pbyImageData)
        {
            return LJX8Func.LJX8IF_GetLedLightImage(lDeviceId, byLedBrightness, byLaserBrightness, pbyImageData);
        }

        /// <summary>
        /// Pairs with LJX8IF_StopMeasure. LJ-X only.
        /// </summary>
        internal static int LJX8IF_StartMeasure(int lDeviceId)
        {
            return LJX8Func.LJX8IF_StartMeasure(lDeviceId);
        }

        /// <summary>
        /// LJ-X only.
        /// </summary>
        internal static int LJX8IF_StopMeasure(int lDeviceId)
        {
            return LJX8Func.LJX8IF_StopMeasure(lDeviceId);
        }

        /// <summary>
        /// The pitch is forwarded unchanged as a uint.
        /// </summary>
        internal static int LJX8IF_SetXpitch(int lDeviceId, uint dwXpitch)
        {
            return LJX8Func.LJX8IF_SetXpitch(lDeviceId, dwXpitch);
        }

        /// <summary>
        /// The pitch comes back through the ref.
        /// </summary>
        internal static int LJX8IF_GetXpitch(int lDeviceId, ref uint dwXpitch)
        {
            return LJX8Func.LJX8IF_GetXpitch(lDeviceId, ref dwXpitch);
        }

        /// <summary>
        /// dwDataSize bounds what the DLL may write into pdwProfileData.
        /// </summary>
        internal static int LJX8IF_GetProfile(int lDeviceId, ref LJX8IF_GET_PROFILE_REQUEST pReq, ref LJX8IF_GET_PROFILE_RESPONSE pRsp, ref LJX8IF_PROFILE_INFO pProfileInfo, IntPtr pdwProfileData, uint dwDataSize)
        {
            return LJX8Func.LJX8IF_GetProfile(lDeviceId, ref pReq, ref pRsp, ref pProfileInfo, pdwProfileData, dwDataSize);
        }

        /// <summary>
        /// dwDataSize bounds pdwBatchData in the same way.
        /// </summary>
        internal static int LJX8IF_GetBatchProfile(int lDeviceId, ref LJX8IF_GET_BATCH_PROFILE_REQUEST pReq, ref LJX8IF_GET_BATCH_PROFILE_RESPONSE pRsp, ref LJX8IF_PROFILE_INFO pProfileInfo, IntPtr pdwBatchData, uint dwDataSize)
        {
            return LJX8Func.LJX8IF_GetBatchProfile(lDeviceId, ref pReq, ref pRsp, ref pProfileInfo, pdwBatchData, dwDataSize);
        }

        /// <summary>
        /// The three arrays take no size, so each must already be large enough.
        /// </summary>
        internal static int LJX8IF_GetBatchSimpleArray(int lDeviceId, ref LJX8IF_GET_BATCH_PROFILE_REQUEST pReq, ref LJX8IF_GET_BATCH_PROFILE_RESPONSE pRsp, ref LJX8IF_PROFILE_INFO pProfileInfo, IntPtr pProfileHeaderArray, IntPtr pHeightProfileArray, IntPtr pLuminanceProfileArray)
        {
            return LJX8Func.LJX8IF_GetBatchSimpleArray(lDeviceId, ref pReq, ref pRsp, ref pProfileInfo, pProfileHeaderArray, pHeightProfileArray, pLuminanceProfileArray);
        }

        /// <summary>
        /// Hold a reference to pCallBack until high-speed communication is finalized, because
        /// native code calls it after this returns.
        /// </summary>
        internal static int LJX8IF_InitializeHighSpeedDataCommunication(int lDeviceId, ref LJX8IF_ETHERNET_CONFIG pEthernetConfig, ushort wHighSpeedPortNo, HighSpeedDataCallBack pCallBack, uint dwProfileCount, uint dwThreadId)
        {
            return LJX8Func.LJX8IF_InitializeHighSpeedDataCommunication(lDeviceId, ref pEthernetConfig, wHighSpeedPortNo, pCallBack, dwProfileCount, dwThreadId);
        }

        /// <summary>
        /// Z unit comes back through the ref.
        /// </summary>
        internal static int LJX8IF_GetZUnitSimpleArray(int lDeviceId, ref ushort pwZUnit)
        {
            return LJX8Func.LJX8IF_GetZUnitSimpleArray(lDeviceId, ref pwZUnit);
        }

        /// <summary>
        /// LJ-S only, so it bypasses LJType.
        /// </summary>
        internal static int LJS8IF_GetHeightImageSimpleArray(int lDeviceId, ref LJS8IF_GET_HEIGHT_IMAGE_PROFILE_REQUEST pReq, byte byUsePCImageFilter, ref LJS8IF_GET_HEIGHT_IMAGE_PROFILE_RESPONSE pRsp, ref LJS8IF_HEIGHT_IMAGE_INFO pHeightImageInfo, IntPtr pProfileHeaderArray, IntPtr pHeightProfileArray, IntPtr pLuminanceProfileArray)
        {
            // All three arrays are caller-owned and go without sizes.
            return LJS8Func.LJS8IF_GetHeightImageSimpleArray(lDeviceId, ref pReq, byUsePCImageFilter, ref pRsp, ref pHeightImageInfo, pProfileHeaderArray, pHeightProfileArray, pLuminanceProfileArray);
        }
    }
}
