using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BraveTro
{
    public class ObvoToS
    {
        private const String DLL_NAME = "ObvoToS_API.dll";            // 动态库名

        # region 版本和DLL依赖关系 Version and DLL Dependencies

        /// <summary>
        /// Must equal the value the native GetAPIVersion returns, or the dependency check refuses
        /// to create an instance.
        /// </summary>
        private static float MP_SIZECTOR_S_DOT_NET_VER = 2.7f;             // 版本号

        /// <summary>
        /// 获取API版本号 Get API Version
        /// </summary>
        /// <returns>返回API版本号 The API version number</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private float GetAPIVersion();

        /// <summary>
        /// 获取SDK版本号 Get SDK Version
        /// </summary>
        /// <returns>返回SDK版本号 The SDK version number</returns>
        public static float GetSDKVersion()
        {
            return MP_SIZECTOR_S_DOT_NET_VER;
        }

        /// <summary>
        /// 检查DotNet依赖关系 DotNet DLL Dependency Check
        /// </summary>
        /// <returns>依赖检查是否通过 Whether DLL Dependency Check passed</returns>
        private static bool DependencyCheck()
        {
            String ErrorFile = "";
            //检查依赖项
            bool ErrorFlag1 = !File.Exists("OpenTK.dll");
            bool ErrorFlag2 = !File.Exists("OpenTK.GLControl.dll");
            bool ErrorFlag4 = (Environment.Is64BitProcess && !File.Exists("x64/ObvoToS_API.dll")) || (!Environment.Is64BitProcess && !File.Exists("x86/ObvoToS_API.dll"));
            float ObvoToAPIVersion = 0;
            float ObvoToVersion;
            bool CatchException = false;
            ErrorFile += ErrorFlag1 ? "OpenTK.dll  " : "";
            ErrorFile += ErrorFlag2 ? "OpenTK.GLControl.dll  " : "";
            ErrorFile += ErrorFlag4 ? (Environment.Is64BitProcess ? "x64/ObvoToS_API.dll" : "x86/ObvoToS_API.dll") + "  " : "";
            if (ErrorFlag1 || ErrorFlag2 || ErrorFlag4)
            {
                MessageBox.Show("Cannot find following library file: \n\n" + ErrorFile + "\n\nPlease copy those file to current folder.", "BraveTro Dependency Check", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // 检查版本是否一致 / Check whether version are the same
            ObvoToVersion = GetSDKVersion();
            // A missing or incompatible native library surfaces here as an exception from the
            // P/Invoke. It is reported as a version check failure.
            try
            {
                ObvoToAPIVersion = GetAPIVersion();
            }
            catch { CatchException = true; }

            if (CatchException)
            {
                MessageBox.Show("API version check failed, Please copy correct library file " + "ObvoToS_API.dll" + " to current folder.", "ObvoToDotNet Dependency Check", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The versions must match exactly. Any difference, even in a minor version, is
            // refused.
            if (ObvoToAPIVersion != ObvoToVersion)
            {
                MessageBox.Show("ObvoToAPI.dll has a different version with ObvoToDotNet.dll \n\n" +
                                "ObvoToAPI.dll : V" + ObvoToAPIVersion.ToString() + "\n" +
                                "ObvoToDotNet.dll : V" + ObvoToVersion.ToString() + "\n\n" +
                                "Please copy library file of same version to current folder."
                                , "ObvoToDotNet Dependency Check", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int AddDllDirectory(string NewDirectory);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDefaultDllDirectories(uint DirectoryFlags);

        private static bool m_LoadedDll = false;
        private const uint LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000;
        /// <summary>
        /// Runs once per process. Setting the default DLL search directories and then adding the
        /// x64 or x86 subfolder of the current directory lets the plain DLL name resolve to the
        /// right architecture. The GetAPIVersion call forces the load now.
        /// </summary>
        public static void LoadDll()
        {
            if (!m_LoadedDll)
            {
                // Paths are based on the current directory, not the executable's folder, so
                // changing the working directory before the first use changes where the library is
                // looked for.
                var CurrentDirectory = Environment.CurrentDirectory;
                SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS);
                if (Environment.Is64BitProcess)
                    AddDllDirectory(CurrentDirectory + "\\x64");
                else
                    AddDllDirectory(CurrentDirectory + "\\x86");
                GetAPIVersion();
                m_LoadedDll = true;
            }
        }

        #endregion 版本和DLL依赖关系

        # region SizectorS SDK定义 ObvoToSAPI defines (for reference only)

        #region 通用定义 Common defines

        #region  头信息 Head Info

        private const int MP_PRODUCT_NAME_MAX_LEN = 32;                    // 产品名称最大长度 / Max product name length
        private const int MP_PRODUCT_SERIAL_NUMBER_MAX_LEN = 32;               // 产品序列号最大长度 / Max product serial number length

        #endregion  头信息 Head Info

        #region 设备状态 Device states

        #endregion 设备状态 Device states

        #region 返回值 Return values

        #endregion 返回值 Return values

        #region 日志 log

        private const int OBVOTOS_MAX_LOG_STRING_LEN = 256;                  // 日志最大长度
        private const int OBVOTOS_DEBUG_STATES_SIZE = 32;                      // debugStates 最大长度

        #endregion 日志 log

        #region 版本 version

        #endregion 版本 version

        #region 工作模式 WorkingMode

        #endregion 工作模式 WorkingMode

        #region Hold模式 HoldState

        #endregion Hold模式 HoldState

        #region Pattern时序模式 PatternControlState

        #endregion Pattern时序模式 PatternControlState

        #region 曝光参数服务 Exposure Parameter Service

        #endregion 曝光参数服务 Exposure Parameter Service

        #region 扫描ROI区域 X0，Y0，Width，Height Ratio

        #endregion 扫描ROI区域 X0，Y0，Width，Height Ratio

        #region 投射模式 ProjectionMode

        #endregion 投射模式 ProjectionMode

        #region BinningMode

        #endregion BinningMode

        #region Trigger Source

        #endregion Trigger Source

        #region 普通基本参数 Normal Basic Setting

        #endregion 普通基本参数 Normal Basic Setting

        #region 输出数据格式 DataOurMode

        #endregion 输出数据格式 DataOurMode

        #region UserRTMatrixEnableState

        #endregion UserRTMatrixEnableState

        #region PointScaleSetting

        #endregion PointScaleSetting

        #region RangeCheckEnableState

        #endregion RangeCheckEnableState

        #region RangeCheckSetting

        #endregion RangeCheckSetting

        #region PostProcessSettings

        #endregion PostProcessSettings

        #region EXTIOOutput

        #endregion EXTIOOutput

        #region Hardware Trigger

        #endregion Hardware Trigger

        #region IOSettings

        #endregion IOSettings

        #region SettingsStructType

        #endregion SettingsStructType

        #region 自动休眠模式 AutoSleepEnableState

        #endregion 自动休眠模式 AutoSleepEnableState

        #region 系统延时 GeneralSettings

        #endregion 系统延时 GeneralSettings

        #region  常规设置 CalibParam

        #endregion  Calib常规设置 CalibParam

        #region 掉线重连往返数据包标记位 DataTag

        #endregion 掉线重连往返数据包标记位 DataTag

        #region 专家模式 Expert Settings

        #endregion 专家模式 Expert Settings

        #region 流水线指令集 MacroStepCommand

        #endregion 流水线指令集 MacroStepCommand

        #endregion 通用定义 Common defines

        #region 异常 exceptions

        #endregion 异常 exceptions

        #region 内部数据结构 Inner DataStructures (for reference only)

        #endregion 内部数据结构 Inner DataStructures (for reference only)

        #endregion SizectorS SDK定义 ObvoToSAPI defines (for reference only)

        # region SizectorS SDK方法 Extern Api (for reference only)

        #region ObvoToS SDK方法 Extern Api-1
        /// <summary>
        /// 创建ObvoToS Create ObvoToS Object
        /// </summary>
        /// <param name="LogMedia">日志输出设备 Log Output Device</param>
        /// <param name="BufferRate">数据缓存频率 Data Buffer Frequency</param>
        /// <returns>返回创建的ObvoToS对象指针 Returns ObvoToS Object's Instance Pointer</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private IntPtr ObvoToS_Create(LogMediaType LogMedia, Int32 BufferRate);

        /// <summary>
        /// 删除ObvoToS Delete ObvoToS Object
        /// </summary>
        /// <param name="PIObvoToS">要删除的ObvoToS对象实例 ObvoToS Object's Instance Want to Delete</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_Delete(IntPtr PIObvoToS);

        /// <summary>
        /// 更新ObvoTo设备表 Update ObvoTo Device List
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>返回更新成功 Whether update successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_UpdateDeviceList(IntPtr PIObvoToS);

        /// <summary>
        /// 获取设备个数 Get Device Count
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>返回设备数量 Returns Device Count</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private Int32 ObvoToS_GetDeviceCount(IntPtr PIObvoToS);
        #endregion

        #region ObvoToS SDK方法 Extern Api-2
        /// <summary>
        /// 获取设备表中的设备信息 Get Device Info by index from Device List
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="pDeviceInfo">设备信息结构 Device Info Struct</param>
        /// <param name="Index">指定要获取设备编号 Device Index</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_GetDeviceInfo(IntPtr PIObvoToS, out DeviceInfoStructType pDeviceInfo, Int32 Index);
        /// <summary>
        /// 获取当前设备信息 Get Current Device Info
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="pDeviceInfo">设备信息结构 Device Info Struct</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_GetCurrentDeviceInfo(IntPtr PIObvoToS, out DeviceInfoStructType pDeviceInfo);

        /// <summary>
        /// 打开相机设备 Open SizectorS Device by device info
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DeviceInfo">设备信息 Device Info Struct</param>
        /// <returns>是否成功 If Open Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_Open(IntPtr PIObvoToS, DeviceInfoStructType DeviceInfo);

        /// <summary>
        /// 重新连接设备 Reconnect Device
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Reconnect Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_Reconnect(IntPtr PIObvoToS);

        /// <summary>
        /// 关闭相机设备 Close device
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_Close(IntPtr PIObvoToS);

        /// <summary>
        /// 获取设备状态 Get Device State
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>返回当前设备状态 Returns Current Device State</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private DeviceStateType ObvoToS_GetDeviceState(IntPtr PIObvoToS);

        /// <summary>
        /// 设置设备是否自动重连 Set whether open AutoReconnect
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_SetAutoReconnect(IntPtr PIObvoToS, bool AutoReconnect);

        /// <summary>
        /// 相机触发 Trigger Cam
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If TGigger Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_FireSoftwareTrigger(IntPtr PIObvoToS);

        /// <summary>
        /// 采像 Scan Image
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SoftwareTrigger">是否需要软件触发 If SoftwareTrigger is necessary</param>
        /// <param name="DataFormat">图像格式 Data Format</param>
        /// <param name="Data">采集的图片结构 Scanned Iamge Data Struct</param>
        /// <param name="TimeOutMS">最长等待时间 MAX Scan Time</param>
        /// <returns>是否成功 If Scan Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_Snap(IntPtr PIObvoToS, bool SoftwareTrigger, out DataFormatType DataFormat, out UnmanagedDataFrameUndefinedStruct Data, UInt32 TimeOutMS);
        #endregion

        #region ObvoToS SDK方法 Extern Api-3

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_SetLogCallBack(IntPtr PIObvoToS, InternalLogCallBackType CallBackFn);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_SetDeviceStateChangeCallBack(IntPtr PIObvoToS, DeviceStateChangeCallBackType CallBackFn);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_SetDataCallBack(IntPtr PIObvoToS, DataCallBackType CallBackFn);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private void ObvoToS_SetHeadPackCallBack(IntPtr PIObvoToS, HeadPackCallBackType CallBackFn);

        /// <summary>
        /// 获取工作模式 Get ObvoToS Working Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="WorkingMode">工作模式 ObvoToS Working Mode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetWorkingMode(IntPtr PIObvoToS, out WorkingModeType WorkingMode);

        /// <summary>
        /// 设置工作模式 Set ObvoToS Working Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="WorkingMode">希望设置的工作模式 Want to Set ObvoToS Working Mode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetWorkingMode(IntPtr PIObvoToS, WorkingModeType WorkingMode);

        /// <summary>
        /// 获取 Hold 状态 Get Hold State
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HoldState">hold状态 Hold State</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetHoldState(IntPtr PIObvoToS, out byte HoldState);

        /// <summary>
        /// 设置 Hold 状态 Set Hold State
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HoldState">希望设置的hold状态 Want to Set Hold State</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetHoldState(IntPtr PIObvoToS, byte HoldState);

        /// <summary>
        /// 获取 Binning 模式 Get Binning Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BinningState">是否2倍合并像素 是0，否则1 Weather 2x2 merge pixell 1: No, Others: Yes</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetBinningState(IntPtr PIObvoToS, out byte BinningState);

        /// <summary>
        /// 设置 Binning 模式 Set Binning Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BinningState">希望设置是否2倍合并像素 Set 2x2 merge pixell</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetBinningState(IntPtr PIObvoToS, byte BinningState);

        /// <summary>
        /// 获取ROIX0Ratio模式 Get ROIX0Ratio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIX0Ratio">ROIX0Ratio值 ROIX0Ratio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetROIX0Ratio(IntPtr PIObvoToS, out byte ROIX0Ratio);

        /// <summary>
        /// 设置ROIX0Ratio模式 Set ROIX0Ratio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIX0Ratio">ROIX0Ratio值 ROIX0Ratio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetROIX0Ratio(IntPtr PIObvoToS, byte ROIX0Ratio);

        /// <summary>
        /// 获取ROIY0Ratio模式 Get ROIY0Ratio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIY0Ratio">ROIY0Ratio值 ROIY0Ratio Value</param>
        /// <returns>是否成功 Whether Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetROIY0Ratio(IntPtr PIObvoToS, out byte ROIY0Ratio);

        /// <summary>
        /// 设置ROIY0Ratio模式 Set ROIY0Ratio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIY0Ratio">ROIY0Ratio值 ROIY0Ratio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetROIY0Ratio(IntPtr PIObvoToS, byte ROIY0Ratio);

        /// <summary>
        /// 获取ROIWidthRatio模式 Get ROIWidthRatio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIWidthRatio">ROIWidthRatio值 ROIWidthRatio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetROIWidthRatio(IntPtr PIObvoToS, out byte ROIWidthRatio);

        /// <summary>
        /// 设置ROIWidthRatio模式 Set ROIWidthRatio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIWidthRatio">ROIWidthRatio值 ROIWidthRatio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetROIWidthRatio(IntPtr PIObvoToS, byte ROIWidthRatio);

        /// <summary>
        /// 获取ROIHeightRatio模式 Get ROIHeightRatio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIHeightRatio">ROIHeightRatio值 ROIHeightRatio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetROIHeightRatio(IntPtr PIObvoToS, out byte ROIHeightRatio);

        /// <summary>
        /// 设置ROIHeightRatio模式 Set ROIHeightRatio Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ROIHeightRatio">ROIHeightRatio值 ROIHeightRatio Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetROIHeightRatio(IntPtr PIObvoToS, byte ROIHeightRatio);

        /// <summary>
        /// 获取普通基本参数 Get Normal Basic Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BasicSettings">普通基本参数结构 Struct of Basic Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetBasicSettings(IntPtr PIObvoToS, out BasicSettingsStructType BasicSettings);

        /// <summary>
        /// 设置普通基本参数 Set Normal Basic Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BasicSettings">普通基本参数结构 Struct of Basic Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetBasicSettings(IntPtr PIObvoToS, BasicSettingsStructType BasicSettings);

        /// <summary>
        /// 获取触发模式 Get Trigger Source Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="TriggerSource">触发模式 Get Trigger Source Mode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTriggerSource(IntPtr PIObvoToS, out TriggerSourceType TriggerSource);

        /// <summary>
        /// 设置触发模式 Set Trigger Source Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="TriggerSource">希望触发模式 Want To Set Trigger Source Mode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetTriggerSource(IntPtr PIObvoToS, TriggerSourceType TriggerSource);

        /// <summary>
        /// 获取曝光基本参数 Get Basic Exposure Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureBasicSetting">曝光基本参数结构 Struct of Basic Exposure Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExposureBasicSetting(IntPtr PIObvoToS, out ExposureBasicSettingStructType ExposureBasicSetting);

        /// <summary>
        /// 设置曝光 Set Basic Exposure Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureBasicSetting">希望设置的曝光基本参数结构 Want to set Basic Exposure Basic SettingStruct</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExposureBasicSetting(IntPtr PIObvoToS, ExposureBasicSettingStructType ExposureBasicSetting);

        /// <summary>
        /// 获取用户增益 Get User Gain
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="UserGain">用户增益值 User Gain Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetUserGain(IntPtr PIObvoToS, out byte UserGain);

        /// <summary>
        /// 设置用户增益 Set User Gain
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="UserGain">希望设置的用户增益 Want to set User Gain Value</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetUserGain(IntPtr PIObvoToS, byte UserGain);

        /// <summary>
        /// 3D第一次曝光强度 Get 3D First Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity3D_1st">3D第一次曝光强度 3D First Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExposureIntensity3D_1st(IntPtr PIObvoToS, out float ExposureIntensity3D_1st);

        /// <summary>
        /// 3D第一次曝光强度 Set 3D First Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity3D_1st">希望设置的3D第一次曝光强度 Want to Set 3D First Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExposureIntensity3D_1st(IntPtr PIObvoToS, float ExposureIntensity3D_1st);

        /// <summary>
        /// 3D第二次曝光强度 Get 3D Second Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity3D_2nd">3D第二次曝光强度 3D Second Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExposureIntensity3D_2nd(IntPtr PIObvoToS, out float ExposureIntensity3D_2nd);

        /// <summary>
        /// 3D第二次曝光强度 Set 3D Second Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity3D_2nd">希望3D第二次曝光强度 Want to Set 3D Second Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExposureIntensity3D_2nd(IntPtr PIObvoToS, float ExposureIntensity3D_2nd);

        /// <summary>
        /// 3D第三次曝光强度 Get 3D Third Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity3D_3rd">3D第三次曝光强度 3D Third Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExposureIntensity3D_3rd(IntPtr PIObvoToS, out float ExposureIntensity3D_3rd);

        /// <summary>
        /// 设置3D第三次曝光强度 Set 3D Third Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity3D_3rd">希望设置的3D第三次曝光强度 Want to Set 3D Third Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExposureIntensity3D_3rd(IntPtr PIObvoToS, float ExposureIntensity3D_3rd);

        /// <summary>
        /// 获取2D曝光强度 Get 2D Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity2D">2D曝光强度 2D Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExposureIntensity2D(IntPtr PIObvoToS, out float ExposureIntensity2D);

        /// <summary>
        /// 设置2D曝光强度 Set 2D Intensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity2D">希望设置的2D曝光强度 Want to Set 2D Intensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExposureIntensity2D(IntPtr PIObvoToS, float ExposureIntensity2D);
        #endregion

        #region ObvoToS SDK方法 Extern Api-4

        /// <summary>
        /// 获取多头干涉模式 Get MultiHead Influence Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadExpoVarMode">多头干涉模式 MultiHead Influence Mode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMultiHeadExpoVarMode(IntPtr PIObvoToS, out byte MultiHeadExpoVarMode);

        /// <summary>
        /// 设置多头干涉模式 Set MultiHead Influence Mode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadExpoVarMode">希望设置的多头干涉模式 Want to Set MultiHead Influence Mode</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMultiHeadExpoVarMode(IntPtr PIObvoToS, byte MultiHeadExpoVarMode);

        /// <summary>
        /// 获取原本曝光强度的比例 Get Origin Intensity Ratio
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadExpoVarRatio">原本曝光强度的比例 Origin Intensity Ratio</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMultiHeadExpoVarRatio(IntPtr PIObvoToS, out byte MultiHeadExpoVarRatio);

        /// <summary>
        /// 设置原本曝光强度的比例 Set Origin Intensity Ratio
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadExpoVarRatio">希望设置的原本曝光强度的比例 Want to Set Origin Intensity Ratio</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMultiHeadExpoVarRatio(IntPtr PIObvoToS, byte MultiHeadExpoVarRatio);

        /// <summary>
        /// 获取曝光设置 Get Basic Exposure Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureSettings">曝光设置结构 Struct of Exposure Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExposureSettings(IntPtr PIObvoToS, out ExposureSettingsStructType ExposureSettings);

        /// <summary>
        /// 设置曝光 Set Basic Exposure Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureSettings">希望设置的曝光设置结构 Want to set Exposure Setting Struct</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExposureSettings(IntPtr PIObvoToS, ExposureSettingsStructType ExposureSettings);

        /// <summary>
        /// 获取激光切换时序外部曝光使能状态 Get External Exposure Enable State
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureEnable">激光切换时序外部曝光使能状态 External Exposure Enable State</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureEnable(IntPtr PIObvoToS, out byte ExternalExposureEnable);

        /// <summary>
        /// 设置激光切换时序外部曝光使能状态 Set External Exposure Enable State
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureEnable">希望激光切换时序外部曝光使能状态 Want to Set Exteranl Exposure Enable State</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureEnable(IntPtr PIObvoToS, byte ExternalExposureEnable);

        /// <summary>
        /// 获取激光切换时序外部曝光RGB通道补偿增益 Get External Exposure Gain
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureGain(IntPtr PIObvoToS, out UInt16 ExternalExposureGain);

        /// <summary>
        /// 设置激光切换时序外部曝光RGB通道补偿增益 Set External Exposure Gain
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureGain(IntPtr PIObvoToS, UInt16 ExternalExposureGain);

        /// <summary>
        /// 获取激光切换时序外部白光曝光时间 Get External Exposure Time White(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeWhite_us">激光切换时序外部白光曝光时间 External Exposure Time White(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureTimeWhite_us(IntPtr PIObvoToS, out UInt16 ExternalExposureTimeWhite_us);

        /// <summary>
        /// 设置激光切换时序外部白光曝光时间 Set External Exposure Time White(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeWhite_us">激光切换时序外部白光曝光时间 External Exposure Time White(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureTimeWhite_us(IntPtr PIObvoToS, UInt16 ExternalExposureTimeWhite_us);

        /// <summary>
        /// 获取激光切换时序外部红光曝光时间 Get External Exposure Time Red(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeRed_us">激光切换时序外部红光曝光时间 External Exposure Time Red(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureTimeRed_us(IntPtr PIObvoToS, out UInt16 ExternalExposureTimeRed_us);

        /// <summary>
        /// 设置激光切换时序外部红光曝光时间 Set External Exposure Time Red(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeRed_us">希望激光切换时序外部红光曝光时间 External Exposure Time Red(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureTimeRed_us(IntPtr PIObvoToS, UInt16 ExternalExposureTimeRed_us);

        /// <summary>
        /// 获取激光切换时序外部绿光曝光时间 Get External Exposure Time Green(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeGreen_us">激光切换时序外部绿光曝光时间 External Exposure Time Green(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureTimeGreen_us(IntPtr PIObvoToS, out UInt16 ExternalExposureTimeGreen_us);

        /// <summary>
        /// 设置激光切换时序外部绿光曝光时间 Set External Exposure Time Green(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeGreen_us">希望激光切换时序外部绿光曝光时间 External Exposure Time Green(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureTimeGreen_us(IntPtr PIObvoToS, UInt16 ExternalExposureTimeGreen_us);

        /// <summary>
        /// 获取激光切换时序外部蓝光曝光时间 Get External Exposure Time Blue(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeBlue_us">激光切换时序外部蓝光曝光时间 External Exposure Time Blue(us)</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureTimeBlue_us(IntPtr PIObvoToS, out UInt16 ExternalExposureTimeBlue_us);

        /// <summary>
        /// 设置激光切换时序外部蓝光曝光时间 Set External Exposure Time Blue(us)
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureTimeBlue_us">希望设置蓝光曝光时间 External Exposure Time Blue(us)</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureTimeBlue_us(IntPtr PIObvoToS, UInt16 ExternalExposureTimeBlue_us);

        /// <summary>
        /// 获取激光切换时序外部曝光设置结构 Get External Exposure Setting Struct
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureSettings">激光切换时序外部曝光设置结构 External Exposure Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExternalExposureSettings(IntPtr PIObvoToS, out ExternalExposureSettingsStructType ExternalExposureSettings);

        /// <summary>
        /// 设置激光切换时序外部曝光设置结构 Set External Exposure Setting Struct
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExternalExposureSettings">希望设置的激光切换时序外部曝光设置结构 External Exposure Setting Struct Want to Set</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExternalExposureSettings(IntPtr PIObvoToS, ExternalExposureSettingsStructType ExternalExposureSettings);

        /// <summary>
        /// 获取过曝探测点个数阈值 Get OverExposure Filter Threshold
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="OverExposureFilterThreshold">过曝探测点个数阈值 OverExposure Filter Threshold</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetOverExposureFilterThreshold(IntPtr PIObvoToS, out byte OverExposureFilterThreshold);

        /// <summary>
        /// 设置过曝探测点个数阈值 Set OverExposure Filter Threshold
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="OverExposureFilterThreshold">希望设置的过曝探测点个数阈值 Want to Set OverExposure Filter Threshold</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetOverExposureFilterThreshold(IntPtr PIObvoToS, byte OverExposureFilterThreshold);

        /// <summary>
        /// 获取无点判定灰度阈值Preset模式 Get ObvoToS_GetValidPointThreshold_PresetMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Mode">无点判定灰度阈值Preset模式 ValidPointThreshold_PresetMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetValidPointThreshold_PresetMode(IntPtr PIObvoToS, out ObvoToS_HardwarePreprocessModeType Mode);

        /// <summary>
        /// 设置无点判定灰度阈值Preset模式 Set ValidPointThreshold_PresetMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Mode">希望设置的无点判定灰度阈值Preset模式 Want to Set ValidPointThreshold_PresetMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetValidPointThreshold_PresetMode(IntPtr PIObvoToS, ObvoToS_HardwarePreprocessModeType Mode);

        /// <summary>
        /// 获取无点判定灰度阈值0 Get ValidPointThreshold0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ValidPointThreshold0">无点判定灰度阈值0 ValidPointThreshold0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetValidPointThreshold0(IntPtr PIObvoToS, out byte ValidPointThreshold0);

        /// <summary>
        /// 设置无点判定灰度阈值0 Set ValidPointThreshold0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ValidPointThreshold0">希望设置无点判定灰度阈值0 Want to Set ValidPointThreshold0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetValidPointThreshold0(IntPtr PIObvoToS, byte ValidPointThreshold0);

        /// <summary>
        /// 获取无点判定灰度阈值1 Get ValidPointThreshold1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ValidPointThreshold1">无点判定灰度阈值1 ValidPointThreshold1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetValidPointThreshold1(IntPtr PIObvoToS, out byte ValidPointThreshold1);

        /// <summary>
        /// 设置无点判定灰度阈值1 Set ValidPointThreshold1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ValidPointThreshold1">希望设置无点判定灰度阈值1 Want to Set ValidPointThreshold1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetValidPointThreshold1(IntPtr PIObvoToS, byte ValidPointThreshold1);

        /// <summary>
        /// 获取去毛刺灰度阈值选项Preset Get BurrFilter_PresetMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Mode">去毛刺灰度阈值选项Preset BurrFilter_PresetMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetBurrFilter_PresetMode(IntPtr PIObvoToS, out ObvoToS_HardwarePreprocessModeType Mode);

        /// <summary>
        /// 设置去毛刺灰度阈值选项Preset Set BurrFilter_PresetMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Mode">希望设置去毛刺灰度阈值选项Preset BurrFilter_PresetMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetBurrFilter_PresetMode(IntPtr PIObvoToS, ObvoToS_HardwarePreprocessModeType Mode);

        /// <summary>
        /// 获取去毛刺灰度阈值0 Get BurrFilterThreshold0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BurrFilterThreshold0">去毛刺灰度阈值0 BurrFilterThreshold0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetBurrFilterThreshold0(IntPtr PIObvoToS, out byte BurrFilterThreshold0);

        /// <summary>
        /// 设置去毛刺灰度阈值0 Set BurrFilterThreshold0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BurrFilterThreshold0">希望设置去毛刺灰度阈值0 Want to Set BurrFilterThreshold0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetBurrFilterThreshold0(IntPtr PIObvoToS, byte BurrFilterThreshold0);

        /// <summary>
        /// 获取去毛刺灰度阈值1 Get BurrFilterThreshold1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BurrFilterThreshold1">去毛刺灰度阈值1 BurrFilterThreshold1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetBurrFilterThreshold1(IntPtr PIObvoToS, out byte BurrFilterThreshold1);

        #endregion

        #region ObvoToS SDK方法 Extern Api-5

        /// <summary>
        /// 设置去毛刺灰度阈值1 Set BurrFilterThreshold1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="BurrFilterThreshold1">希望设置去毛刺灰度阈值1 Want to Set BurrFilterThreshold1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetBurrFilterThreshold1(IntPtr PIObvoToS, byte BurrFilterThreshold1);

        /// <summary>
        /// 获取前处理Preset模式 Get PreProcess_PresetMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Mode">前处理Preset模式 PreProcess_PresetMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPreProcess_PresetMode(IntPtr PIObvoToS, out ObvoToS_HardwarePreprocessModeType Mode);

        /// <summary>
        /// 设置前处理Preset模式 Set PreProcess_PresetMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Mode">希望设置前处理Preset模式 Want to Set PreProcess_PresetMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPreProcess_PresetMode(IntPtr PIObvoToS, ObvoToS_HardwarePreprocessModeType Mode);


        /// <summary>
        /// 获取前处理内核循环次数 Get PreProcessLoopNum
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PreProcessLoopNum">前处理内核循环次数 PreProcessLoopNum</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPreProcessLoopNum(IntPtr PIObvoToS, out byte PreProcessLoopNum);

        /// <summary>
        /// 设置前处理内核循环次数 Set PreProcessLoopNum
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PreProcessLoopNum">希望设置的前处理内核循环次数 Want to Set PreProcessLoopNum</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPreProcessLoopNum(IntPtr PIObvoToS, byte PreProcessLoopNum);

        /// <summary>
        /// 获取投影前预处理灰度阈值小于此值的灰度将被置0 Get PreProcessThreshold
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PreProcessThreshold">投影前预处理灰度阈值小于此值的灰度将被置0 PreProcessThreshold</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPreProcessThreshold(IntPtr PIObvoToS, out byte PreProcessThreshold);

        /// <summary>
        /// 设置投影前预处理灰度阈值小于此值的灰度将被置0 Set PreProcessThreshold
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PreProcessThreshold">希望设置投影前预处理灰度阈值小于此值的灰度将被置0 Want to Set PreProcessThreshold</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPreProcessThreshold(IntPtr PIObvoToS, byte PreProcessThreshold);

        /// <summary>
        /// 获取 3D，3D FAST 参数 Get ReconstructionSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ReconstructionSettings">3D，3D FAST 参数 ReconstructionSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetReconstructionSettings(IntPtr PIObvoToS, out ReconstructionSettingsStructType ReconstructionSettings);

        /// <summary>
        /// 设置 3D，3D FAST 参数 Set ReconstructionSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ReconstructionSettings">希望设置 3D，3D FAST 参数 Want to Set ReconstructionSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetReconstructionSettings(IntPtr PIObvoToS, ReconstructionSettingsStructType ReconstructionSettings);

        /// <summary>
        /// 获取投影模式4路 Get ProjectionMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ProjectionMode">投影模式4路 ProjectionMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetProjectionMode(IntPtr PIObvoToS, out byte ProjectionMode);

        /// <summary>
        /// 设置投影模式4路 Set ProjectionMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ProjectionMode">希望设置4路 Want to Set ProjectionMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetProjectionMode(IntPtr PIObvoToS, byte ProjectionMode);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Get MergeParam0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam0">频域提取滤波器截止频率排序值 MergeParam0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMergeParam0(IntPtr PIObvoToS, out byte MergeParam0);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Set MergeParam0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam0">希望设置频域提取滤波器截止频率排序值 Want to Set MergeParam0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMergeParam0(IntPtr PIObvoToS, byte MergeParam0);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Get MergeParam1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam1">频域提取滤波器截止频率排序值 MergeParam1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMergeParam1(IntPtr PIObvoToS, out byte MergeParam1);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Set MergeParam1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam1">希望设置频域提取滤波器截止频率排序值 Want to Set MergeParam1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMergeParam1(IntPtr PIObvoToS, byte MergeParam1);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Get MergeParam2
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam2">频域提取滤波器截止频率排序值 MergeParam2</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMergeParam2(IntPtr PIObvoToS, out byte MergeParam2);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Set MergeParam2
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam2">希望设置频域提取滤波器截止频率排序值 Want to Set MergeParam2</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMergeParam2(IntPtr PIObvoToS, byte MergeParam2);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Get MergeParam3
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam3">频域提取滤波器截止频率排序值 MergeParam3</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMergeParam3(IntPtr PIObvoToS, out byte MergeParam3);

        /// <summary>
        /// 频域提取滤波器截止频率排序值 Set MergeParam3
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeParam3">希望设置 频域提取滤波器截止频率排序值 Want to Set MergeParam3</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMergeParam3(IntPtr PIObvoToS, byte MergeParam3);

        /// <summary>
        /// 频带融合阈值 Get MergeThreshold
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeThreshold">频带融合阈值 MergeThreshold</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMergeThreshold(IntPtr PIObvoToS, out byte MergeThreshold);

        /// <summary>
        /// 频带融合阈值 Set MergeThreshold
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeThreshold">希望设置频带融合阈值 Want to Set MergeThreshold</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMergeThreshold(IntPtr PIObvoToS, byte MergeThreshold);

        /// <summary>
        /// 频带融合数目 Get MergeParam
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeNumber">频带融合数目 MergeParam</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMergeNumber(IntPtr PIObvoToS, out byte MergeNumber);

        /// <summary>
        /// 频带融合数目 Set MergeParam
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MergeNumber">希望频带融合数目 Want to Set MergeParam</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMergeNumber(IntPtr PIObvoToS, byte MergeNumber);

        /// <summary>
        /// 获取多头设置 Get MultiHeadSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadSettings">多头千涉模式下的相关配置参数 MultiHeadSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMultiHeadSettings(IntPtr PIObvoToS, out MultiHeadSettingsStructType MultiHeadSettings);

        /// <summary>
        /// 设置多头设置 Set MultiHeadSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadSettings">希望设置多头千涉模式下的相关配置参数 Want to Set MultiHeadSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMultiHeadSettings(IntPtr PIObvoToS, MultiHeadSettingsStructType MultiHeadSettings);

        /// <summary>
        /// 获取数据输出格式 Get OutMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DataOutMode">输出数据格式 DataOutMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetDataOutMode(IntPtr PIObvoToS, out DataOutModeType DataOutMode);

        /// <summary>
        /// 设置数据输出格式 Set OutMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DataOutMode">希望设置数据格式 Want to Set DataOutMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetDataOutMode(IntPtr PIObvoToS, DataOutModeType DataOutMode);

        /// <summary>
        /// 获取自定义点云生成矩阵使能标志 Get UserRTMatrixEnableState
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="UserRTMatrixEnableState"> 自定义点云生成矩阵使能标志 UserRTMatrixEnableState</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetUserRTMatrixEnableState(IntPtr PIObvoToS, out byte UserRTMatrixEnableState);

        /// <summary>
        /// 设置自定义点云生成矩阵使能标志 Set UserRTMatrixEnableState
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="UserRTMatrixEnableState">希望设置自定义点云生成矩阵使能标志 Want to Set UserRTMatrixEnableState</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetUserRTMatrixEnableState(IntPtr PIObvoToS, byte UserRTMatrixEnableState);

        /// <summary>
        /// 获取自定义点云生成矩阵 Get UserRTMatrix
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="UserRTMatrix">自定义点云生成矩阵 UserRTMatrix</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetUserRTMatrix(IntPtr PIObvoToS, out RTMatrixStructType UserRTMatrix);

        /// <summary>
        /// 设置自定义点云生成矩阵 Set UserRTMatrix
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="UserRTMatrix">希望设置自定义点云生成矩阵 Want to Set UserRTMatrix</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetUserRTMatrix(IntPtr PIObvoToS, RTMatrixStructType UserRTMatrix);

        /// <summary>
        /// 获取点缩放范围 Get PointScaleSetting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PointScaleSetting">点缩放范围设置 PointScaleSetting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPointScaleSetting(IntPtr PIObvoToS, out PointScaleSettingStructType PointScaleSetting);

        /// <summary>
        /// 设置点缩放范围 Set PointScaleSetting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PointScaleSetting">希望设置点缩放范围设置 Want to Set PointScaleSetting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPointScaleSetting(IntPtr PIObvoToS, PointScaleSettingStructType PointScaleSetting);

        /// <summary>
        /// 获取点阈值范围检查使能题 Get RangeCheckEnableState
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="RangeCheckEnableState">点阈值范围检查使能题 RangeCheckEnableState</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetRangeCheckEnableState(IntPtr PIObvoToS, out byte RangeCheckEnableState);

        /// <summary>
        /// 设置点阈值范围检查使能题 Set RangeCheckEnableState
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="RangeCheckEnableState">希望设置点阈值范围检查使能题 Want to Set RangeCheckEnableState</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetRangeCheckEnableState(IntPtr PIObvoToS, byte RangeCheckEnableState);

        /// <summary>
        /// 获取点阈值检查范围 Get RangeCheckSetting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="RangeCheckSetting">点阈值检查范围 RangeCheckSetting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetRangeCheckSetting(IntPtr PIObvoToS, out RangeCheckSettingStructType RangeCheckSetting);

        /// <summary>
        /// 设置点阈值检查范围 Set RangeCheckSetting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="RangeCheckSetting">希望点阈值检查范围 Want to Set RangeCheckSetting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetRangeCheckSetting(IntPtr PIObvoToS, RangeCheckSettingStructType RangeCheckSetting);

        /// <summary>
        /// 获取后处理参数设置 Get PostProcessSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PostProcessSettings">后处理参数设置 PostProcessSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPostProcessSettings(IntPtr PIObvoToS, out PostProcessSettingsStructType PostProcessSettings);

        /// <summary>
        /// 设置后处理参数设置 Set PostProcessSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PostProcessSettings">希望设置后处理参数设置 Want to Set PostProcessSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPostProcessSettings(IntPtr PIObvoToS, PostProcessSettingsStructType PostProcessSettings);

        /// <summary>
        /// 获取EXTIO输出 Get EXTIOOutput
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOOutput">EXTIO输出 EXTIOOutput</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetEXTIOOutput(IntPtr PIObvoToS, out byte EXTIOOutput);

        /// <summary>
        /// 设置EXTIO输出 Set EXTIOOutput
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOOutput">希望设置EXTIO输出 Want to Set EXTIOOutput</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetEXTIOOutput(IntPtr PIObvoToS, byte EXTIOOutput);

        /// <summary>
        /// 获取EXTIO0设置 Get EXTIOO0Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOO0Setting">EXTIO0设置 EXTIOO0Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetEXTIO0Setting(IntPtr PIObvoToS, out OutputPinSettingStructType EXTIOO0Setting);

        /// <summary>
        /// 设置EXTIO0设置 Set EXTIOO0Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOO0Setting">EXTIO0设置 EXTIOO0Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetEXTIO0Setting(IntPtr PIObvoToS, OutputPinSettingStructType EXTIOO0Setting);

        /// <summary>
        /// 获取EXTIO1设置 Get EXTIOO1Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOO1Setting">EXTIO1设置 EXTIOO1Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetEXTIO1Setting(IntPtr PIObvoToS, out OutputPinSettingStructType EXTIOO1Setting);

        /// <summary>
        /// 设置EXTIO1设置 Set EXTIOO1Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOO1Setting">EXTIO1设置 EXTIOO1Setting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetEXTIO1Setting(IntPtr PIObvoToS, OutputPinSettingStructType EXTIOO1Setting);

        /// <summary>
        /// 获取硬触发设置 Get HWTriggerSeting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HWTriggerSeting">硬触发设置 HWTriggerSeting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetHWTriggerSetting(IntPtr PIObvoToS, out HWTriggerSettingStructType HWTriggerSeting);

        /// <summary>
        /// 设置硬触发设置 Set HWTriggerSeting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HWTriggerSeting">硬触发设置 HWTriggerSeting</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetHWTriggerSetting(IntPtr PIObvoToS, HWTriggerSettingStructType HWTriggerSeting);

        /// <summary>
        /// 获取IO功能设置 Get IOSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="IOSettings">IO功能设置 IOSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetIOSettings(IntPtr PIObvoToS, out IOSettingsStructType IOSettings);

        /// <summary>
        /// 设置IO功能设置 Set IOSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="IOSettings">希望设置IO功能设置 Want to Set IOSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetIOSettings(IntPtr PIObvoToS, IOSettingsStructType IOSettings);
        #endregion

        #region ObvoToS SDK方法 Extern Api-6

        /// <summary>
        /// 获取全部设置 Get Settings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Settings">全部设置 Settings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSettings(IntPtr PIObvoToS, out SettingsStructType Settings);

        /// <summary>
        /// 设置全部设置 Set Settings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetSettings(IntPtr PIObvoToS, SettingsStructType Settings);

        /// <summary>
        /// 获取自动休眠模式 Get AutoSleepEnableState
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoSleepEnableState">自动休眠模式 AutoSleepEnableState</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetAutoSleepEnableState(IntPtr PIObvoToS, out byte AutoSleepEnableState);

        /// <summary>
        /// 设置自动休眠模式 Set AutoSleepEnableState
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoSleepEnableState"> 希望设置自动休眠模式 Want to Set AutoSleepEnableState</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetAutoSleepEnableState(IntPtr PIObvoToS, byte AutoSleepEnableState);

        /// <summary>
        /// 获取自动休眠时间 Get AutoSleepDelayMS
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoSleepDelayMS">自动休眠时间 AutoSleepDelayMS</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetAutoSleepDelayMS(IntPtr PIObvoToS, out UInt16 AutoSleepDelayMS);

        /// <summary>
        /// 设置自动休眠时间 Set AutoSleepDelayMS
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoSleepDelayMS">希望设置自动休眠时间 Want to Set AutoSleepDelayMS</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetAutoSleepDelayMS(IntPtr PIObvoToS, UInt16 AutoSleepDelayMS);

        /// <summary>
        /// 获取系统延时 Get GeneralSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="GeneralSettings">系统延时 GeneralSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetGeneralSettings(IntPtr PIObvoToS, out GeneralSettingsStructType GeneralSettings);

        /// <summary>
        /// 设置系统延时 Set GeneralSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="GeneralSettings">希望设置系统延时 Want to Set GeneralSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetGeneralSettings(IntPtr PIObvoToS, GeneralSettingsStructType GeneralSettings);

        /// <summary>
        /// 获取设备保存的 Get DefaultSettings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Settings">设备保存的 DefaultSettings</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetDefaultSettings(IntPtr PIObvoToS, out SettingsStructType Settings);

        /// <summary>
        /// 保存当前参数至设备 Save current Setting as Default
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SaveSettingsAsDefault(IntPtr PIObvoToS);

        /// <summary>
        /// 加载默认参数 Load Default Setting
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_LoadDefaultSettings(IntPtr PIObvoToS);

        /// <summary>
        /// 获取 Calib常规设置 Get CalibParamStruct
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="CalibParam">Calib常规设置 CalibParamStruct</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetCalibParamStruct(IntPtr PIObvoToS, out CalibParamStructType CalibParam);
        #endregion

        #region ObvoToS SDK方法 Extern Api-7

        /// <summary>
        /// 获取掉线重连往返数据包标记位 Get FrameTag
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DataTag">掉线重连往返数据包标记位 FrameTag</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetDataTag(IntPtr PIObvoToS, out UInt16 DataTag);

        /// <summary>
        /// 设置掉线重连往返数据包标记位 Set FrameTag
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DataTag">希望设置掉线重连往返数据包标记位  Want to Set FrameTag</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetDataTag(IntPtr PIObvoToS, UInt16 DataTag);

        /// <summary>
        /// 获取EXTIO输入 Get EXTIOInput
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="EXTIOInput">EXTIO输入 EXTIOInput</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetEXTIOInput(IntPtr PIObvoToS, out byte EXTIOInput);

        /// <summary>
        /// 获取核心温度 Get Temp Core
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="TempCore">核心温度 Temp Core</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTempCore(IntPtr PIObvoToS, out TemperatureFeedbackStructType TempCore);

        /// <summary>
        /// 获取上相机温度 Get Temp 0
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Temp0">上相机温度 Temp 0</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTemp0(IntPtr PIObvoToS, out TemperatureFeedbackStructType Temp0);

        /// <summary>
        /// 获取下相机温度 Get Temp 1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Temp1">下相机温度 Temp 1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTemp1(IntPtr PIObvoToS, out TemperatureFeedbackStructType Temp1);

        /// <summary>
        /// 获取保留 Get Temp 2
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Temp2">保留 Temp 2</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTemp2(IntPtr PIObvoToS, out TemperatureFeedbackStructType Temp2);

        /// <summary>
        /// 获取从上代电接通以来启动到工作状态的时间 GetStartUpTimeMS
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="StartUpTimeMS">从上代电接通以来启动到工作状态的时间 StartUpTimeMS</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetStartUpTimeMS(IntPtr PIObvoToS, out UInt32 StartUpTimeMS);

        /// <summary>
        /// 获取连接的时间 GetConnectionTimeMS
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ConnectionTimeMS">连接的时间 ConnectionTimeMS</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetConnectionTimeMS(IntPtr PIObvoToS, out UInt32 ConnectionTimeMS);

        /// <summary>
        /// 获取已采图总数（仅含有效图）- HB GetSnapCnt
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SnapCnt">已采图总数（仅含有效图）- HB SnapCnt</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSnapCnt(IntPtr PIObvoToS, out UInt32 SnapCnt);

        /// <summary>
        /// 获取传输重传总数计数值 Get Total Transfer Retry Num
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="TotalTransferRetryNum">传输重传总数计数值 Total Transfer Retry Num</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTotalTransferRetryNum(IntPtr PIObvoToS, out UInt16 TotalTransferRetryNum);

        /// <summary>
        /// 获取传输重传计数值 Get Current Transfer Retry Num
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="CurrentTransferRetryNum">传输重传计数值 Current Transfer Retry Num</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetCurrentTransferRetryNum(IntPtr PIObvoToS, out UInt16 CurrentTransferRetryNum);

        /// <summary>
        /// 获取采集重试计数值 Get Total Capture Retry Num
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="TotalCaptureRetryNum">采集重试计数值 Total Capture Retry Num</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetTotalCaptureRetryNum(IntPtr PIObvoToS, out UInt16 TotalCaptureRetryNum);

        /// <summary>
        /// 获取当前TSN trigger source used ONLY
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="CurrentTSN">当前TSN </param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetCurrentTSN(IntPtr PIObvoToS, out TSNStructType CurrentTSN);

        /// <summary>
        /// 获取软件TSN trigger source software
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SoftwareTSN">软件TSN </param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSoftwareTSN(IntPtr PIObvoToS, out TSNStructType SoftwareTSN);

        /// <summary>
        /// 获取自动TSN not used
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoTSN">自动TSN </param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetAutoTSN(IntPtr PIObvoToS, out TSNStructType AutoTSN);

        /// <summary>
        /// 获取硬件TSN trigger source hardware
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HardwareTSN">硬件TSN </param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetHardwareTSN(IntPtr PIObvoToS, out TSNStructType HardwareTSN);

        /// <summary>
        /// 获取调试信息 Get DebugInfoStruct
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DebugRegisters">调试信息 DebugInfoStruct</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetDebugRegisters(IntPtr PIObvoToS, out DebugInfoStruct DebugRegisters);

        /// <summary>
        /// 获取扫描状态 Get StatesStructType
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="States">扫描状态 StatesStructType</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetStates(IntPtr PIObvoToS, out StatesStructType States);

        /// <summary>
        /// 获取硬件时间戳 Get HardwareTimeStamps
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HardwareTimeStamps">硬件时间戳 HardwareTimeStamps</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetHardwareTimeStamps(IntPtr PIObvoToS, out HardwareTimeStampsStructType HardwareTimeStamps);

        /// <summary>
        /// 获取头个数 Get MultiHeadConfig
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="MultiHeadConfig">头个数 MultiHeadConfig</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMultiHeadConfig(IntPtr PIObvoToS, out UInt32 MultiHeadConfig);

        /// <summary>
        /// 获取专家模式设置 Get Expert Settings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExpertSettings">专家设置结构 Expert Settings Struct</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExpertSettings(IntPtr PIObvoToS, out ExpertSettingsStructType ExpertSettings);

        /// <summary>
        /// 设置专家模式设置 Set Expert Settings
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExpertSettings">希望设置专家设置结构 Want to Set Expert Settings Struct</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExpertSettings(IntPtr PIObvoToS, ExpertSettingsStructType ExpertSettings);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ObvoToS_GetExpROINum(IntPtr PIObvoToS, out byte ExpROINum);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_SetExpROINum(IntPtr PIObvoToS, byte ExpROINum);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_GetExpROIXCenter(IntPtr PIObvoToS, out UInt16 ExpROIX, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_SetExpROIXCenter(IntPtr PIObvoToS, UInt16 ExpROIX, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_GetExpROIYCenter(IntPtr PIObvoToS, out UInt16 ExpROIY, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_SetExpROIYCenter(IntPtr PIObvoToS, UInt16 ExpROIY, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_GetExpROIWidth(IntPtr PIObvoToS, out UInt16 ExpROIWidth, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_SetExpROIWidth(IntPtr PIObvoToS, UInt16 ExpROIWidth, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_GetExpROIHeight(IntPtr PIObvoToS, out UInt16 ExpROIHeight, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_SetExpROIHeight(IntPtr PIObvoToS, UInt16 ExpROIHeight, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExpROIShape(IntPtr PIObvoToS, out byte ExpROIShape, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExpROIShape(IntPtr PIObvoToS, byte ExpROIShape, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_GetExpROIBaseEnable(IntPtr PIObvoToS, out byte ExpROIBaseEnable, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ObvoToS_SetExpROIBaseEnable(IntPtr PIObvoToS, byte ExpROIBaseEnable, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetExpROIPolarity(IntPtr PIObvoToS, out byte ExpROIPolarity, int Index);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetExpROIPolarity(IntPtr PIObvoToS, byte ExpROIPolarity, int Index);

        /// <summary>
        /// 获取高光区分图案使能 Get SuppressExpo1Enable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SuppressExpo1Enable">高光区分图案使能 SuppressExpo1Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSuppressExpo1Enable(IntPtr PIObvoToS, out byte SuppressExpo1Enable);

        /// <summary>
        /// 设置高光区分图案使能 Set SuppressExpo1Enable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SuppressExpo1Enable">希望设置高光区分图案使能 Want to Set SuppressExpo1Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetSuppressExpo1Enable(IntPtr PIObvoToS, byte SuppressExpo1Enable);

        /// <summary>
        /// 设置高光区分图案使能 Set SuppressExpo2Enable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SuppressExpo2Enable">希望设置高光区分图案使能 Want to Set SuppressExpo2Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetSuppressExpo2Enable(IntPtr PIObvoToS, byte SuppressExpo2Enable);

        /// <summary>
        /// 获取高光区分图案使能 Get SuppressExpo2Enable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SuppressExpo2Enable">高光区分图案使能 SuppressExpo2Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSuppressExpo2Enable(IntPtr PIObvoToS, out byte SuppressExpo2Enable);

        /// <summary>
        /// 设置高光区分图案使能 Set SuppressExpo3Enable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SuppressExpo3Enable">希望设置高光区分图案使能 Want to Set SuppressExpo3Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetSuppressExpo3Enable(IntPtr PIObvoToS, byte SuppressExpo3Enable);

        /// <summary>
        /// 获取高光区分图案使能 Get SuppressExpo3Enable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SuppressExpo3Enable">高光区分图案使能 SuppressExpo3Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSuppressExpo3Enable(IntPtr PIObvoToS, out byte SuppressExpo3Enable);

        /// <summary>
        /// 获取自动HDR高级设置是否使能 Get AutoHDRAdvanceSettingsEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoHDRAdvanceSettingsEnable">自动HDR高级设置使能 AutoHDRAdvanceSettingsEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetAutoHDRAdvanceSettingsEnable(IntPtr PIObvoToS, out byte AutoHDRAdvanceSettingsEnable);

        /// <summary>
        /// 设置自动HDR高级设置是否使能 Set AutoHDRAdvanceSettingsEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AutoHDRAdvanceSettingsEnable">希望设置自动HDR高级设置使能 AutoHDRAdvanceSettingsEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetAutoHDRAdvanceSettingsEnable(IntPtr PIObvoToS, byte AutoHDRAdvanceSettingsEnable);

        /// <summary>
        /// 获取差分探测图案使能 Get DiffPrejudgePatternEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DiffPrejudgePatternEnable">差分探测图案使能 DiffPrejudgePatternEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetDiffPrejudgePatternEnable(IntPtr PIObvoToS, out byte DiffPrejudgePatternEnable);

        /// <summary>
        /// 设置差分探测图案使能 Set DiffPrejudgePatternEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="DiffPrejudgePatternEnable">希望设置差分探测图案使能 DiffPrejudgePatternEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetDiffPrejudgePatternEnable(IntPtr PIObvoToS, byte DiffPrejudgePatternEnable);

        /// <summary>
        /// 获取差分探测图案反差调节 Get PrejudgePatternGain
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PrejudgePatternGain">差分探测图案反差调节 PrejudgePatternGain</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPrejudgePatternGain(IntPtr PIObvoToS, out byte PrejudgePatternGain);

        /// <summary>
        /// 设置差分探测图案反差调节 Set PrejudgePatternGain
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PrejudgePatternGain">差分探测图案反差调节 PrejudgePatternGain</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPrejudgePatternGain(IntPtr PIObvoToS, byte PrejudgePatternGain);
        #endregion

        #region ObvoToS SDK方法 Extern Api-8

        /// <summary>
        /// 获取X轴是否对称 GetFlipXEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="FlipXEnable">X轴是否对称 FlipXEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetFlipXEnable(IntPtr PIObvoToS, out byte FlipXEnable);

        /// <summary>
        /// 设置X轴是否对称 SetFlipXEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="FlipXEnable">希望设置X轴是否对称 FlipXEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetFlipXEnable(IntPtr PIObvoToS, byte FlipXEnable);

        /// <summary>
        /// 获取Y轴是否对称 GetFlipYEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="FlipYEnable">Y轴是否对称 FlipYEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetFlipYEnable(IntPtr PIObvoToS, out byte FlipYEnable);

        /// <summary>
        /// 设置Y轴是否对称 SetFlipYEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="FlipYEnable">希望设置Y轴是否对称 FlipYEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetFlipYEnable(IntPtr PIObvoToS, byte FlipYEnable);

        /// <summary>
        /// 获取1280X720分辨率下是否启用XY反转 GetFlipNextBinningStateEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="FlipNextBinningStateEnable">1280X720分辨率下是否启用XY反转 FlipNextBinningStateEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetFlipNextBinningStateEnable(IntPtr PIObvoToS, out byte FlipNextBinningStateEnable);

        /// <summary>
        /// 设置1280X720分辨率下是否启用XY反转 SetFlipNextBinningStateEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="FlipNextBinningStateEnable">希望设置1280X720分辨率下是否启用XY反转 FlipNextBinningStateEnable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetFlipNextBinningStateEnable(IntPtr PIObvoToS, byte FlipNextBinningStateEnable);

        /// <summary>
        /// 抗萤光工频设置
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetAntilampFlickerMode(IntPtr PIObvoToS, byte AntilampFlickerMode);

        /// <summary>
        /// 获取抗萤光工频
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetAntilampFlickerMode(IntPtr PIObvoToS, out byte AntilampFlickerMode);

        /// <summary>
        /// 获取窗体位置 GetMonitorPosition
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Position">窗体位置 Position</param>
        /// <param name="X">X</param>
        /// <param name="Y">Y</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetMonitorPosition(IntPtr PIObvoToS, byte Position, out UInt16 X, out UInt16 Y);

        /// <summary>
        /// 设置窗体位置 SetMonitorPosition
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="position">希望设置窗口位置 position</param>
        /// <param name="X">X值</param>
        /// <param name="Y">Y值</param>
        /// <returns>是否成功 If Using Successfully</returns>        
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetMonitorPosition(IntPtr PIObvoToS, byte position, UInt16 X, UInt16 Y);

        /// <summary>
        /// 获取当前深度 GetLastZAt
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Position">当前第几个路（0 上 1 下）</param>
        /// <param name="Head">当前第几个头（0 左 1 右）</param>
        /// <param name="LastZAt">当前深度 LastZAt</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetLastZAt(IntPtr PIObvoToS, byte Position, byte Head, out float LastZAt);

        /// <summary>
        /// 保存校正参数 SaveCorrectionParams
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SaveCorrectionParams(IntPtr PIObvoToS);

        /// <summary>
        /// 获取校正模式 GetCorrectionMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="CorrectionMode">校正模式 CorrectionMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetCorrectionMode(IntPtr PIObvoToS, out UInt32 CorrectionMode);

        /// <summary>
        /// 设置校正模式 SetCorrectionMode
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="CorrectionMode">希望设置校正模式 CorrectionMode</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetCorrectionMode(IntPtr PIObvoToS, UInt32 CorrectionMode);

        /// <summary>
        /// 获取校准参数 GetCorrectionParam
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HeadIndex">第几个头的参数</param>
        /// <param name="ParamIndex">第几个头的第几个参数</param>
        /// <param name="Param">校准参数</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetCorrectionParam(IntPtr PIObvoToS, Int32 HeadIndex, Int32 ParamIndex, out float Param);

        /// <summary>
        /// 设置校准参数 SetCorrectionParam
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="HeadIndex">第几个头的参数</param>
        /// <param name="ParamIndex">第几个头的第几个参数</param>
        /// <param name="Param">希望设置校准参数</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetCorrectionParam(IntPtr PIObvoToS, Int32 HeadIndex, Int32 ParamIndex, float Param);

        /// <summary>
        /// 获取曝光时间 GetSensorExpBaseTime
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SensorExpBaseTime">曝光时间 SensorExpBaseTime</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetSensorExpBaseTime(IntPtr PIObvoToS, out UInt32 SensorExpBaseTime);

        /// <summary>
        /// 设置曝光时间 SetSensorExpBaseTime
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="SensorExpBaseTime">希望设置曝光时间 SensorExpBaseTime</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetSensorExpBaseTime(IntPtr PIObvoToS, UInt32 SensorExpBaseTime);

        /// <summary>
        /// 获取抗相干噪声等级 GetAntiNoiseLevel
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AntiNoiseLevel">抗相干噪声等级 AntiNoiseLevel</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetAntiNoiseLevel(IntPtr PIObvoToS, out byte AntiNoiseLevel);

        /// <summary>
        /// 设置抗相干噪声等级 SetAntiNoiseLevel
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="AntiNoiseLevel">希望设置抗相干噪声等级 AntiNoiseLevel</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetAntiNoiseLevel(IntPtr PIObvoToS, byte AntiNoiseLevel);

        /// <summary>
        /// 获取投射图案1周期 GetPatternPeriod1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PatternPeriod1">投射图案1周期 PatternPeriod1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPatternPeriod1(IntPtr PIObvoToS, out byte PatternPeriod1);

        /// <summary>
        /// 设置投射图案1周期 SetPatternPeriod1
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PatternPeriod1">投射图案1周期 PatternPeriod1</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPatternPeriod1(IntPtr PIObvoToS, byte PatternPeriod1);

        /// <summary>
        /// 获取投射图案2周期 GetPatternPeriod2
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PatternPeriod2">投射图案2周期 PatternPeriod2</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPatternPeriod2(IntPtr PIObvoToS, out byte PatternPeriod2);

        /// <summary>
        /// 设置投射图案2周期 SetPatternPeriod2
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PatternPeriod2">希望设置投射图案2周期 PatternPeriod2</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetPatternPeriod2(IntPtr PIObvoToS, byte PatternPeriod2);

        /// <summary>
        /// 重构区间 ZMin 下界 GetReconZMin
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ZMin">重构区间 ZMin 下界 ZMin</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetReconZMin(IntPtr PIObvoToS, out float ZMin);

        /// <summary>
        /// 重构区间 ZMin 下界 SetReconZMin
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ZMin">希望设置重构区间 ZMin 下界 ZMin</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetReconZMin(IntPtr PIObvoToS, float ZMin);

        /// <summary>
        /// 重构区间 ZMax 上界 GetReconZMax
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ZMax">重构区间 ZMax 上界 ZMax</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetReconZMax(IntPtr PIObvoToS, out float ZMax);

        /// <summary>
        /// 重构区间 ZMax 上界 SetReconZMax
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ZMax">希望设置重构区间 ZMax 上界 ZMax</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetReconZMax(IntPtr PIObvoToS, float ZMax);

        /// <summary>
        /// 重连实例 PhyReconnect
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_PhyReconnect(IntPtr PIObvoToS);

        /// <summary>
        /// 重置实例物理连接 PhyReset
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_PhyReset(IntPtr PIObvoToS);

        /// <summary>
        /// 关闭实例物理连接 PhyDisconnect
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private bool ObvoToS_PhyDisconnect(IntPtr PIObvoToS);

        /// <summary>
        /// 获取系统ID GetPhyInstanceID
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="InstanceID">系统ID InstanceID</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPhyInstanceID(IntPtr PIObvoToS, out UInt32 InstanceID);

        /// <summary>
        /// 获取固件版本 GetPhyFWVersion
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="PhyFWVersion">固件版本 PhyFWVersion</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetPhyFWVersion(IntPtr PIObvoToS, out float PhyFWVersion);

        /// <summary>
        /// 重启 CoreHardReset
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_CoreHardReset(IntPtr PIObvoToS);

        /// <summary>
        /// 初始化设备 CoreSoftReset
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_CoreSoftReset(IntPtr PIObvoToS);

        /// <summary>
        /// 获取日志级别 GetLogImportanceLevel
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="LogImportanceLevel">日志级别 LogImportanceLevel</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetLogImportanceLevel(IntPtr PIObvoToS, out byte LogImportanceLevel);

        /// <summary>
        /// 设置日志级别 SetLogImportanceLevel
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="LogImportanceLevel">希望设置日志级别 LogImportanceLevel</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetLogImportanceLevel(IntPtr PIObvoToS, byte LogImportanceLevel);

        /// <summary>
        /// 获取日志类型级别 GetLogTypeLevel
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="LogTypeLevel">日志级别 LogTypeLevel</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_GetLogTypeLevel(IntPtr PIObvoToS, out byte LogTypeLevel);

        /// <summary>
        /// 设置日志类型级别 SetLogTypeLevel
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="LogTypeLevel">希望设置日志级别 LogTypeLevel</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetLogTypeLevel(IntPtr PIObvoToS, byte LogTypeLevel);

        /// <summary>
        /// 清除内存中的预处理 SoftwarePreprocessClear
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SoftwarePreprocessClear(IntPtr PIObvoToS);
        #endregion

        #region ObvoToS SDK方法 Extern Api-9
        /// <summary>
        /// 软件预处理使能 SetSoftwarePreprocessEnable
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="Enable">希望设置软件预处理使能 Enable</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_SetSoftwarePreprocessEnable(IntPtr PIObvoToS, byte Enable);
        #endregion

        #region ObvoToS SDK方法 Extern Api-10
        /// <summary>
        /// 曝光强度换算曝光时间 TransferExpoIntensityToExpoTime
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExposureIntensity">曝光强度 ExposureIntensity</param>
        /// <param name="WorkingMode">工作模式 WorkingMode</param>
        /// <param name="ExposureTime">曝光时间结果 ExposureTime</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_TransferExpoIntensityToExpoTime(IntPtr PIObvoToS, float ExposureIntensity, WorkingModeType WorkingMode, out float ExposureTime);

        /// <summary>
        /// 曝光时间换算曝光强度 TransferExpoTimeToExpoIntensity
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="ExpositureTime">曝光时间 ExpositureTime</param>
        /// <param name="WorkingMode">工作模式 WorkingMode</param>
        /// <param name="ExposureIntensity">曝光强度 ExposureIntensity</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private byte ObvoToS_TransferExpoTimeToExpoIntensity(IntPtr PIObvoToS, float ExpositureTime, WorkingModeType WorkingMode, out float ExposureIntensity);

        /// <summary>
        /// 保存参数 Dump
        /// </summary>
        /// <param name="PIObvoToS">ObvoToS对象实例指针 ObvoToS Object's Instance Pointer</param>
        /// <param name="TargetPath">保存参数路径 TargetPath</param>
        /// <param name="Content">保存参数 Content</param>
        /// <returns>是否成功 If Using Successfully</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private bool ObvoToS_Dump(IntPtr PIObvoToS, String TargetPath, DumpContentType Content = DumpContentType.Normal);

        /// <summary>
        /// 读取参数
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private bool ObvoToS_ReadSettingsFromFile(IntPtr PIObvoToS, String TargetPath);

        /// <summary>
        /// 导入参数
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        static extern private bool ObvoToS_WriteSettingsToFile(IntPtr PIObvoToS, String TargetPath);

        /// <summary>
        /// 自动寻找达到目标灰度的2D曝光强度
        /// </summary>
        public bool GetExpIByTargetGray(out float ExpI, Byte TargerGrayValue, Byte GrayValueTH = 10, Int32 GrayWinSize = 100)
        {
            //记录现在的状态
            var ModifiedHoldState = HoldState;
            // Each of these reads goes to the device and throws IOException if the read fails,
            // before anything has been changed.
            var ModifiedWorkingMode = WorkingMode;
            var ModifiedTriggerSource = TriggerSource;
            var ModifiedBasicSettings_ROIX0Ratio = ROIX0Ratio;
            var ModifiedBasicSettings_ROIY0Ratio = ROIY0Ratio;
            var ModifiedBasicSettings_ROIWidthRatio = ROIWidthRatio;
            var ModifiedBasicSettings_ROIHeightRatio = ROIHeightRatio;
            var ModifiedBasicSettings_ProjectionMode = ProjectionMode;
            var ModifiedBasicSettings_BinningState = BinningState;
            var ModifiedExpI = ExposureIntensity2D;

            //设置状态为自动曝光寻找状态
            ExpI = 1;
            // Software trigger, hold 0 and White2D mode are set before waiting for StandBy, so the
            // later snaps run in 2D under software control.
            TriggerSource = TriggerSourceType.SoftTriggerOnly;
            HoldState = 0;
            WorkingMode = WorkingModeType.White2D;
            int DeviceStadyCounter = 0;
            // Polls every 100 ms and gives up after about 10 s (100 polls). An early return here
            // skips the restore block below, so the trigger, hold and mode changes made above stay
            // on the device.
            while (DeviceState != DeviceStateType.StandBy)
            {
                Thread.Sleep(100);
                DeviceStadyCounter += 1;
                if (DeviceStadyCounter > 100)
                {
                    return false;
                }
            }

            //根据投影机头数开启所有的投影通路
            int HeadCount = 0;
            int Config = (int)MultiHeadConfig;
            // MultiHeadConfig 1 means two heads and 2 means four. Any other value is treated as a
            // single head, and the saved ProjectionMode is forced to 1 so that mode is what gets
            // restored.
            if (Config == 1) { HeadCount = 2; }
            else if (Config == 2) { HeadCount = 4; }
            else { ModifiedBasicSettings_ProjectionMode = 1; HeadCount = 1; }   //强制投射到左图像
            //根据头个数选择开启的投影通路数目
            for (byte HeadIndex = 0; HeadIndex < HeadCount; HeadIndex++)
            {
                // ORs in one bit per head on top of whatever bits are already set. With four
                // heads, bits 0 to 3 end up set (mask 0x0F).
                ProjectionMode = (Byte)(ProjectionMode | (1 << HeadIndex));  //投影全部通路的左图像
            }

            //使mini截图系统无效化
            if (CurrentDeviceInfo.FWVersion > 100.7 || (CurrentDeviceInfo.FWVersion > 15 && CurrentDeviceInfo.FWVersion < 100))
            {
                BinningState = 0;
                ROIX0Ratio = 0;
                ROIY0Ratio = 0;
                ROIWidthRatio = 255;
                ROIHeightRatio = 255;
            }

            //自动曝光盲点修正
            if (ModifiedBasicSettings_ProjectionMode == 0) ModifiedBasicSettings_ProjectionMode = 1;

            //获取图像并寻找满足条件的最符合要求的曝光时间
            ExpI = ModifiedExpI;
            var DataFormat = DataFormatType.Undefined;
            UnmanagedDataFrameUndefinedStruct Image;
            bool SuccessFind = false;
            Int32 MaxIter = 40;
            var Counter = 0;
            // The search only multiplies the intensity, so a start value of zero would never move.
            // It is seeded with 2 instead.
            if (ExposureIntensity2D == 0) ExposureIntensity2D = 2;
            while (SuccessFind == false)
            {
                // A failed snap ends the search and falls through to the restore below.
                bool result = SnapUnmanaged(true, out DataFormat, out Image, 5000);
                if (!result) break;
                var TempImage = Image.ToManaged2D();
                Int64 TempGray = 0;
                var CenterWidth = TempImage.FrameInfo.DataInfo.XPixResolution;
                var CenterHeight = TempImage.FrameInfo.DataInfo.YPixResolution;
                // The window is GrayWinSize square and centred on the frame. For example, a height
                // of 1024 and a window of 100 give rows 462 up to, but not including, 562.
                int TrimLength = CenterHeight / 2 - GrayWinSize / 2;
                int Trimmed = CenterHeight / 2 + GrayWinSize / 2;
                // Same centring on the column axis, using the frame width.
                int TrimmedW = CenterWidth / 2 - GrayWinSize / 2;
                int TrimWWW = CenterWidth / 2 + GrayWinSize / 2;
                int GrayCounter = 0;
                for (int i = TrimLength; i < Trimmed; i++)
                {
                    for (int j = TrimmedW; j < TrimWWW; j++)
                    {
                        // Frame data is row-major: row i times the width, plus column j.
                        var ID = i * CenterWidth + j;
                        TempGray += TempImage.Data[ID];
                        GrayCounter++;
                    }
                }

                // Integer average over the window, narrowed to a byte. GrayWinSize must be at
                // least 2 and the window must fit inside the frame, otherwise GrayCounter stays
                // zero or the index runs past the data.
                Byte AvgGray = (Byte)(TempGray / GrayCounter);
                if (Math.Abs(AvgGray - TargerGrayValue) <= GrayValueTH)
                {
                    SuccessFind = true;
                    // On success ExpI gets the intensity that produced the matching frame. The
                    // device itself is reset to the saved intensity further down.
                    ExpI = ExposureIntensity2D;
                    break;
                }

                Counter++;
                // Counter rises once per miss and the loop stops once it passes MaxIter, so at
                // most 41 frames are snapped before giving up with SuccessFind still false.
                if (Counter > MaxIter)
                {
                    break;
                }

                // Proportional step that assumes gray scales linearly with intensity. For example,
                // a target of 128 and a measured average of 64 give a gain of 2, so the next snap
                // uses twice the intensity.
                if (AvgGray == 0) break;
                float ProportionalGain = (float)TargerGrayValue / AvgGray;
                ExposureIntensity2D *= ProportionalGain;
            }

            //恢复状态
            HoldState = ModifiedHoldState;
            WorkingMode = ModifiedWorkingMode;
            TriggerSource = ModifiedTriggerSource;
            ROIX0Ratio = ModifiedBasicSettings_ROIX0Ratio;
            ROIY0Ratio = ModifiedBasicSettings_ROIY0Ratio;
            ROIWidthRatio = ModifiedBasicSettings_ROIWidthRatio;
            ROIHeightRatio = ModifiedBasicSettings_ROIHeightRatio;
            ProjectionMode = ModifiedBasicSettings_ProjectionMode;
            BinningState = ModifiedBasicSettings_BinningState;
            ExposureIntensity2D = ModifiedExpI;

            //返回是否成功找到
            if (SuccessFind) { return true; }
            else { return false; }
        }

        /// <summary>
        /// 自动设置专家模式
        /// </summary>
        public bool AutoSetExpertModeParam(WorkingModeType WorkingMode, UInt32 NoiseLevel, float ZLowerRange, float ZUpperRange)
        {
            const int CAM_X_WIDTH = 5328;
            const int CAM_Y_WIDTH = 3040;
            const int PRO_X_WIDTH = 2856;
            const int PRO_Y_WIDTH = 2848;
            // A NaN bound would make every projected separation meaningless, so the method stops
            // before touching the device.
            if (float.IsNaN(ZLowerRange) || float.IsNaN(ZUpperRange)) return false;
            // Only the two super modes have limits below. Any other mode is treated as
            // SuperFast3D.
            if (WorkingMode != WorkingModeType.SuperFast3D && WorkingMode != WorkingModeType.SuperDynamic3D) WorkingMode = WorkingModeType.SuperFast3D;

            DeviceInfoStructType DeviceInfo = CurrentDeviceInfo;
            CalibParamStructType Calib = CalibParam;

            int CamWidth = (int)DeviceInfo.SensorWidth;
            int CamHeight = (int)DeviceInfo.SensorHeight;
            // Six sample points on the sensor: the four corners and the middle of the left and
            // right edges.
            double[] CamX = { 0, 0, 0, CamWidth, CamWidth, CamWidth };
            double[] CamY = { 0, CamHeight / 2, CamHeight, 0, CamHeight / 2, CamHeight };

            InternalCalibParam CameraParam = new InternalCalibParam() {
                F1 = Calib.CF1,
                F2 = Calib.CF2,
                C1 = Calib.CC1,
                C2 = Calib.CC2,
                F_physical = Calib.CSx * Calib.CF1,
                Kappa = 0,
                R = new Mat3(Calib.CR00, Calib.CR01, Calib.CR02, Calib.CR10, Calib.CR11, Calib.CR12, Calib.CR20, Calib.CR21, Calib.CR22),
                T = new Point3(Calib.CT0, Calib.CT1, Calib.CT2)
            };

            // Largest horizontal shift, in projector pixels, that any sample point shows between
            // ZLowerRange and ZUpperRange, taken over every projector head.
            int MaxAbseparation = 0;
            // The head count comes from the length of the calibration arrays, not from
            // MultiHeadConfig.
            for (int HeadIndex = 0; HeadIndex < Calib.PC1.Length; HeadIndex++)
            {
                InternalCalibParam ProjectorHead = new InternalCalibParam()
                {
                    F1 = Calib.PF1[HeadIndex],
                    F2 = Calib.PF2[HeadIndex],
                    C1 = Calib.PC1[HeadIndex],
                    C2 = Calib.PC2[HeadIndex],
                    F_physical = Calib.PSx[HeadIndex] * Calib.PC1[HeadIndex],
                    Kappa = 0,
                    R = new Mat3(Calib.PR00[HeadIndex], Calib.PR01[HeadIndex], Calib.PR02[HeadIndex], Calib.PR10[HeadIndex], Calib.PR11[HeadIndex], Calib.PR12[HeadIndex], Calib.PR20[HeadIndex], Calib.PR21[HeadIndex], Calib.PR22[HeadIndex]),
                    T = new Point3(Calib.PT0[HeadIndex], Calib.PT1[HeadIndex], Calib.PT2[HeadIndex])
                };

                for (int i = 0; i < CamX.Length; i++)
                {
                    double X = CamX[i];
                    double Y = CamY[i];
                    Utils.CalculateProjPixel(CameraParam, ProjectorHead, X, Y, ZLowerRange, ZUpperRange, out Point3 PointL, out Point3 PointH);
                    // Truncated to whole pixels before comparing.
                    int Deltay = (int)Math.Abs(PointL.X - PointH.X);
                    if (Deltay > MaxAbseparation) MaxAbseparation = Deltay;
                }
            }

            //计算最小需要条纹数
            float FWVersion = CurrentDeviceInfo.FWVersion;
            // Firmware newer than 102.19 relaxes the lower bound on the second period from 6 to 4.
            // SuperDynamic3D always uses 6.
            UInt16 TargetConstraint=(UInt16)((FWVersion > 102.19) ? 4 : 6);
            UInt16 ConstraintK3 = (ushort)(WorkingMode == WorkingModeType.SuperDynamic3D ? 6 : TargetConstraint);
            // Upper limits for the first and second period: 23 and 25 in SuperDynamic3D, and 40
            // for both otherwise.
            UInt16 MAX1 = (UInt16)(WorkingMode == WorkingModeType.SuperDynamic3D ? 23 : 40);
            UInt16 MAX2 = (UInt16)(WorkingMode == WorkingModeType.SuperDynamic3D ? 25 : 40);

            // The required span is 1.5 times the largest separation. For example, a separation of
            // 100 pixels gives MinK3 = 150.
            UInt16 MinK3 = (UInt16)(MaxAbseparation * 1.5f);
            // Starts the first period near the square root of MinK3. For MinK3 = 150, sqrt is
            // 12.25, floor(11.25) + 1 = 12, then at least ConstraintK3.
            UInt16 Lower_Limit_Period1 = Math.Max((UInt16)(Math.Floor(Math.Sqrt(MinK3) - 1) + 1), ConstraintK3);
            UInt16 Lower_Limit_Period2 = MAX1;

            //搜索
            float DecayRatio = (NoiseLevel + 2) * 0.1f;
            if (WorkingMode == WorkingModeType.SuperDynamic3D)
            {
                // In SuperDynamic3D, higher noise levels push the first period up to at least 12,
                // 16 or 20.
                if (NoiseLevel == 1) Lower_Limit_Period1 = Math.Max(Lower_Limit_Period1, (UInt16)12);
                else if (NoiseLevel == 2) Lower_Limit_Period1 = Math.Max(Lower_Limit_Period1, (UInt16)16);
                else if (NoiseLevel >= 3) Lower_Limit_Period1 = Math.Max(Lower_Limit_Period1, (UInt16)20);
            }
            for (UInt16 TargetPeriod1 = Lower_Limit_Period1; TargetPeriod1 <= Lower_Limit_Period2; TargetPeriod1++)
            {
                if (WorkingMode == WorkingModeType.SuperDynamic3D)
                    DecayRatio = 6.28318f * (0.2f * (NoiseLevel + 1)) / TargetPeriod1;
                // The denominator below, 1 - 2D/(π - D), stays positive only while 3D < π. Periods
                // that break that are skipped.
                if (3 * DecayRatio >= 3.14159f) continue;
                // Smallest second period the first period allows. For example, period 12 with D =
                // 0.3: 2 × 0.3 / 2.8416 ≈ 0.211, 12 / 0.789 ≈ 15.2, so FT = 16.
                UInt16 FT = (UInt16)(Math.Floor((double)(TargetPeriod1 / (1f - 2f * DecayRatio / (3.14159f - DecayRatio)))) + 1);
                FT = Math.Max(FT, ConstraintK3);
                // Largest second period for which the pair still covers MinK3, from P × MinK3 /
                // (MinK3 − P). For example, P = 12 and MinK3 = 150 give floor(13.04) = 13. If P
                // already covers MinK3, the upper limit alone applies.
                UInt16 F2U = (MinK3 > TargetPeriod1) ? (UInt16)Math.Floor(TargetPeriod1 * (float)MinK3 / (MinK3 - TargetPeriod1)) : MAX2;
                F2U = Math.Min(F2U, MAX2);
                //合格，设置参数并返回
                if (FT <= F2U && F2U <= MAX2)
                {
                    this.ZMin = ZLowerRange;
                    this.ZMax = ZUpperRange;
                    PatternPeriod1 = (byte)TargetPeriod1;
                    // SuperDynamic3D takes the smallest admissible second period. The other mode
                    // takes the largest.
                    PatternPeriod2 = (byte)(WorkingMode == WorkingModeType.SuperDynamic3D ? FT : F2U);
                    AntiNoiseLevel = (byte)NoiseLevel;
                    // The base time is chosen from the sensor dimensions. Any sensor size not
                    // listed gets 1000.
                    if (CurrentDeviceInfo.SensorWidth == CAM_X_WIDTH && CurrentDeviceInfo.SensorHeight == CAM_Y_WIDTH) SensorExpBaseTime= 3617;
                    else if (CurrentDeviceInfo.SensorWidth == PRO_X_WIDTH && CurrentDeviceInfo.SensorHeight == PRO_Y_WIDTH) SensorExpBaseTime= 5764;
                    else SensorExpBaseTime = 1000;
                    return true;
                }
            }

            // No period in range satisfied the bounds, so nothing on the device was changed.
            return false;
        }

        /// <summary>
        /// Maps a camera exposure rectangle, given as centre and size, to a projector rectangle at
        /// depth Z. Only head 0's calibration is used. With Reverse set, camera and projector swap
        /// roles.
        /// </summary>
        public void GetProjectorExpRegionInfoFromCamExpRegion(double CamExpXCenter, double CamExpYCenter, double CamExpWidth,
            double CamExpHeight, double Z, out double ProjectionExpXCenter, out double ProjectionExpYCenter, out double ProjectionExpWidth, out double ProjectionExpHeight,bool Reverse=false)
        {
            var Calib = CalibParam;
            // These reads refresh the cached ZMin and ZMax. The locals shadow the properties and
            // are not used for the mapping.
            double ZMin = this.ZMin;
            double ZMax = this.ZMax;

            //入射计算
            InternalCalibParam CameraParam = new InternalCalibParam()
            {
                F1 = Calib.CF1,
                F2 = Calib.CF2,
                C1 = Calib.CC1,
                C2 = Calib.CC2,
                F_physical = Calib.CSx * Calib.CF1,
                Kappa = 0,
                R = new Mat3(Calib.CR00, Calib.CR01, Calib.CR02, Calib.CR10, Calib.CR11, Calib.CR12, Calib.CR20, Calib.CR21, Calib.CR22),
                T = new Point3(Calib.CT0, Calib.CT1, Calib.CT2)
            };
            //出射计算
            InternalCalibParam ProjectorHead = new InternalCalibParam()
            {
                F1 = Calib.PF1[0],
                F2 = Calib.PF2[0],
                C1 = Calib.PC1[0],
                C2 = Calib.PC2[0],
                F_physical = Calib.PSx[0] * Calib.PC1[0],
                Kappa = 0,
                R = new Mat3(Calib.PR00[0], Calib.PR01[0], Calib.PR02[0], Calib.PR10[0], Calib.PR11[0], Calib.PR12[0], Calib.PR20[0], Calib.PR21[0], Calib.PR22[0]),
                T = new Point3(Calib.PT0[0], Calib.PT1[0], Calib.PT2[0])
            };

            Point3 PointL, PointH;
            if (!Reverse)
            {
                PointL = Utils.CalculateProjPixelFromCamPixelAndZ(CameraParam, ProjectorHead, CamExpXCenter, CamExpYCenter, Z);
                // The second point is the camera corner half a width and half a height from the
                // centre, so the distance between the two mapped points is a half-extent.
                PointH = Utils.CalculateProjPixelFromCamPixelAndZ(CameraParam, ProjectorHead, CamExpXCenter + CamExpWidth / 2, CamExpYCenter + CamExpHeight / 2, Z);              
                // The forward direction halves projector Y. The reverse branch doubles the
                // incoming Y to undo this.
                PointL.Y = PointL.Y / 2;
                PointH.Y=PointH.Y/2;
            }
            else
            {
                PointL = Utils.CalculateProjPixelFromCamPixelAndZ(ProjectorHead, CameraParam, CamExpXCenter, CamExpYCenter*2, Z);
                // The reverse branch offsets by the full height rather than half, because Y is
                // doubled first.
                PointH = Utils.CalculateProjPixelFromCamPixelAndZ(ProjectorHead, CameraParam, CamExpXCenter + CamExpWidth / 2, CamExpYCenter * 2+CamExpHeight, Z);
            }

            // The smaller coordinates are reported as the centre values.
            ProjectionExpXCenter = Math.Min(PointL.X, PointH.X);
            ProjectionExpYCenter = Math.Min(PointL.Y, PointH.Y);
            // Half-extents are doubled back to full width and height.
            ProjectionExpWidth = Math.Abs(PointH.X - PointL.X) * 2;
            ProjectionExpHeight = Math.Abs(PointH.Y - PointL.Y) * 2;
        }

        /// <summary>
        /// Least-squares fit of Z as a full cubic in the two pixel coordinates, solved with normal
        /// equations. The ten coefficients come back in the order of the basis functions below: 1,
        /// x, y, x², xy, y², x³, x²y, xy², y³. Callers store them per head in this order, so the
        /// order must not change.
        /// </summary>
        private double[] FitPoly(double[][] XY,double[] Z)
        {
            var Results = MathNet.Numerics.Fit.LinearMultiDim(XY.ToArray(), Z.ToArray(),
                 MathNet.Numerics.LinearRegression.DirectRegressionMethod.NormalEquations,
                 new Func<double[], double>(d => 1), // Each observation has a 1 for the constant
                 new Func<double[], double>(d => d[0]),
                 new Func<double[], double>(d => d[1]),
                 new Func<double[], double>(d => d[0] * d[0]),
                 new Func<double[], double>(d => d[0] * d[1]),
                 new Func<double[], double>(d => d[1] * d[1]),
                 new Func<double[], double>(d => d[0] * d[0] * d[0]),
                 new Func<double[], double>(d => d[0] * d[0] * d[1]),
                 new Func<double[], double>(d => d[0] * d[1] * d[1]),
                 new Func<double[], double>(d => d[1] * d[1] * d[1])
                 );
            return Results;
        }

        /// <summary>
        /// 自动矫正PhaseA畸变
        /// </summary>
        public bool CorrectDistortion(float ExpI, WorkingModeType SnapWorkingMode = WorkingModeType.SuperPrecise3D, Boolean EnableSaveToDevice = true)
        {
            bool Catched = false;
            String CatchStr = "";

            // Only every 16th pixel in each direction is sampled. For a 2048 × 1536 frame that is
            // 128 × 96 candidates before invalid points are dropped.
            const int Grain= 16;        //探测粒度

            // Devices reporting firmware below 14 are refused before any setting changes.
            if (CurrentDeviceInfo.FWVersion < 14) return false;     //appfeature中11-12前的版本FWVersion一直显示14，所以这样判断没问题

            var ModifiedHoldState = HoldState;
            var ModifiedProjectionMode = ProjectionMode;
            var ModifiedWorkingMode = WorkingMode;
            var ModifiedBinningState = BinningState;
            var ModifiedTriggerSource = TriggerSource;
            var ModifiedDataOutMode = DataOutMode;
            var ModifiedBasicSettings_ROIX0Ratio = ROIX0Ratio;
            var ModifiedBasicSettings_ROIY0Ratio = ROIY0Ratio;
            var ModifiedBasicSettings_ROIWidthRatio = ROIWidthRatio;
            var ModifiedBasicSettings_ROIHeightRatio = ROIHeightRatio;
            var ModifiedExpI = ExposureIntensity3D_1st;
            
            int HeadCount = 0;
            int Config = (int)MultiHeadConfig;
            if (Config == 1) { HeadCount = 2; }
            else if (Config == 2) { HeadCount = 4; }
            else { HeadCount = 1; }

            // Ten polynomial coefficients per head, laid out head after head.
            double[] Params = new double[HeadCount * 10];
            float[] CorrectionGroup = new float[Params.Length];
            // Hold is raised before waiting for StandBy. An early return from the wait leaves hold
            // at 1 and skips the restore block.
            HoldState = 1;
            int DeviceStadyCounter = 0;
            while (DeviceState != DeviceStateType.StandBy)
            {
                Thread.Sleep(100);
                DeviceStadyCounter += 1;
                if (DeviceStadyCounter > 100)
                {
                    return false;
                }
            }

            //使mini截图系统无效化
            if (CurrentDeviceInfo.FWVersion > 100.7 || (CurrentDeviceInfo.FWVersion > 15 && CurrentDeviceInfo.FWVersion < 100))
            {
                BinningState = 0;
                ROIX0Ratio = 0;
                ROIY0Ratio = 0;
                ROIWidthRatio = 255;
                ROIHeightRatio = 255;
            }

            //设定校准参数并采图拟合出多项式系数
            CorrectionMode = 0;
            DataOutMode = DataOutModeType.FloatPointCloud;
            WorkingMode = SnapWorkingMode;
            TriggerSource = TriggerSourceType.SoftTriggerOnly;
            ExposureIntensity3D_1st = ExpI;
            HoldState = 0;

            int HeadIndex2 = 0;
            bool Success = true;
            for (int HeadIndex = 0; HeadIndex < HeadCount; HeadIndex++)
            {
                // Exactly one head's bit is set per snap, so each fit sees one projector alone.
                ProjectionMode = (byte)(1<<HeadIndex);
                bool result = SnapUnmanaged(true, out DataFormatType Format, out UnmanagedDataFrameUndefinedStruct Image, 10000);
                if (!result)
                {
                    // A failed snap fails the calibration and leaves the loop, so the restore
                    // block below still runs.
                    Success = false;
                    break;
                }
                var Temp3DImage = Image.ToManagedFloat3D();
                var XYL = new List<double[]>();
                var Z = new List<double>();
                for (int i = 0; i < Temp3DImage.FrameInfo.DataInfo.XPixResolution; i += Grain)
                {
                    for (int j = 0; j < Temp3DImage.FrameInfo.DataInfo.YPixResolution; j += Grain)
                    {
                        // Here i is the column and j the row, so the index is column plus row
                        // times width.
                        int ID = i + j * Temp3DImage.FrameInfo.DataInfo.XPixResolution;
                        var Z0 = Temp3DImage.Data[ID].Z;
                        if (Temp3DImage.Data[ID].IsValid)     
                        {
                            XYL.Add(new double[] { i, j });
                            Z.Add(Z0);
                        }
                    }
                }

                // Fewer valid samples than the ten unknowns cannot determine the cubic. This fails
                // the whole calibration and no parameters are written.
                if (Z.Count < 10)
                {
                    Success = false;
                    break;
                }

                try
                {
                    var CurrPara = FitPoly(XYL.ToArray(), Z.ToArray());
                    // HeadIndex2 advances only after a successful fit, so it always equals
                    // HeadIndex when it is used.
                    Array.Copy(CurrPara, 0, Params, HeadIndex2 * 10, 10);
                }
                catch (Exception e)
                {
                    Catched = true;
                    CatchStr = e.ToString();
                    Success = false;
                    break;
                }
                HeadIndex2++;
            }

            if (Success)
            {
                bool result = true;
                int CNT = 0;
                // i and CNT advance together, so each coefficient goes to head i / 10 at parameter
                // slot i % 10. The first failed write stops the loop.
                for (int i = 0; i < HeadCount * 10 && CNT < Params.Length; i++)
                {
                    CorrectionGroup[CNT] = (float)Params[CNT];
                    int HeadIndex = i / 10;
                    int CorrectionIndex = i % 10;
                    result = result && SetCorrectionParam(HeadIndex, CorrectionIndex, CorrectionGroup[CNT]);
                    if (!result) break;
                    CNT += 1;
                }

                if (!result) Success = false;

                // Saving happens only if every write above succeeded.
                if (EnableSaveToDevice && Success)
                {
                    SaveCorrectionParams();
                }
            }

            //结束拟合，恢复原状
            CorrectionMode = 170;
            ProjectionMode = ModifiedProjectionMode;
            WorkingMode = ModifiedWorkingMode;
            BinningState = ModifiedBinningState;
            DataOutMode = ModifiedDataOutMode;
            TriggerSource = ModifiedTriggerSource;

            ROIX0Ratio = ModifiedBasicSettings_ROIX0Ratio;
            ROIY0Ratio = ModifiedBasicSettings_ROIY0Ratio;
            ROIWidthRatio = ModifiedBasicSettings_ROIWidthRatio;
            ROIHeightRatio = ModifiedBasicSettings_ROIHeightRatio;

            HoldState = ModifiedHoldState;

            ExposureIntensity3D_1st = ModifiedExpI;

            //被动垃圾回收
            System.GC.Collect();

            // The exception message from the fit is carried in InvalidDataException after the
            // device has been restored.
            if (Catched)
            {
                throw new System.IO.InvalidDataException(CatchStr);
            }
            if (Success) return true;
            else return false;
        }

        /// <summary>
        /// 多头误差
        /// </summary>
        public bool TestMultiHeadError(out ManagedDataFrameFixZMapSimpleStruct Error3D, out double StandardDeviation, float ExpI, WorkingModeType SnapWorkingMode = WorkingModeType.SuperPrecise3D)
        {
            //0. 首先保存当前设置
            bool Success = false;
            bool Catched = false;
            String CatchStr = "";
            StandardDeviation = 0;

            var ModifiedHoldState = HoldState;
            var ModifiedProjectionMode = ProjectionMode;
            var ModifiedWorkingMode = WorkingMode;
            var ModifiedBinningState = BinningState;
            var ModifiedTriggerSource = TriggerSource;
            var ModifiedDataOutMode = DataOutMode;
            var ModifiedBasicSettings_ROIX0Ratio = ROIX0Ratio;
            var ModifiedBasicSettings_ROIY0Ratio = ROIY0Ratio;
            var ModifiedBasicSettings_ROIWidthRatio = ROIWidthRatio;
            var ModifiedBasicSettings_ROIHeightRatio = ROIHeightRatio;
            var ModifiedExpI = ExposureIntensity3D_1st;

            //1.初始化一个返回值为negative状态
            Int32 Width = 0;
            Int32 Height = 0;
            double zPos0 = 0;
            double zInc = 0;

            ManagedDataFrameFixZMapSimpleStruct Result3D = new ManagedDataFrameFixZMapSimpleStruct();
            // Error3D starts as an empty frame so callers get a value even if the method returns
            // early.
            Error3D = Result3D;
            try
            {
                HoldState = 1;
                int DeviceStadyCounter = 0;
                while (DeviceState != DeviceStateType.StandBy)
                {
                    Thread.Sleep(100);
                    DeviceStadyCounter += 1;
                    if (DeviceStadyCounter > 100)
                    {
                        // This early return happens inside the try, before restore, so hold stays
                        // at 1.
                        return false;
                    }
                }

                //使mini截图系统无效化
                if (CurrentDeviceInfo.FWVersion > 100.7 || (CurrentDeviceInfo.FWVersion > 15 && CurrentDeviceInfo.FWVersion < 100))
                {
                    BinningState = 0;
                    ROIX0Ratio = 0;
                    ROIY0Ratio = 0;
                    ROIWidthRatio = 255;
                    ROIHeightRatio = 255;
                }

                int ProjectionNum = 0;
                List<ManagedDataFrameFloat3DStruct> Frame3Ds = new List<ManagedDataFrameFloat3DStruct>();
                int Config = (int)MultiHeadConfig;
                if (Config == 1) { ProjectionNum = 2; }
                else if (Config == 2) { ProjectionNum = 4; }
                else { ProjectionNum = 1; }

                //3.生成误差图像
                ExposureIntensity3D_1st = ExpI;
                DataOutMode = DataOutModeType.FloatPointCloud;
                WorkingMode = SnapWorkingMode;
                TriggerSource = TriggerSourceType.SoftTriggerOnly;
                HoldState = 0;
                var DataFormat = DataFormatType.Undefined;
                UnmanagedDataFrameUndefinedStruct Image;
                for (int i = 0; i < ProjectionNum; i++)
                {
                    ProjectionMode = (byte)(1 << i);
                    // Snap results are not checked. A failed snap surfaces as an exception in the
                    // conversion or indexing and is turned into InvalidDataException after
                    // restore.
                    bool result = SnapUnmanaged(true, out DataFormat, out Image, 5000);
                    ManagedDataFrameFloat3DStruct Temp3D = Image.ToManagedFloat3D();
                    Frame3Ds.Add(Temp3D);
                }

                // Width and height come from the first head. All frames are indexed with this
                // size.
                Width = Frame3Ds[0].FrameInfo.DataInfo.XPixResolution;
                Height = Frame3Ds[0].FrameInfo.DataInfo.YPixResolution;

                Result3D.FrameInfo = Frame3Ds[0].FrameInfo;
                // The result reuses the first frame's header, but its data format is relabelled as
                // a 16-bit Z map.
                Result3D.FrameInfo.DataInfo.DataFormat = DataFormatType.FixZMapSimple;
                Result3D.Z = new ushort[Width * Height];

                // The point scale of the captured frame defines how float errors become 16-bit
                // codes.
                zPos0 = Result3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
                zInc = Result3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

                //4.开始生成映射图
                double[] errorMaxArray = new double[Width * Height];
                double[] CorrectionGroup = new double[ProjectionNum * 10];
                for (int i = 0; i < CorrectionGroup.Length; i++)
                {
                    int HeadIndex = i / 10;
                    int CorrectionIndex = i % 10;
                    float CorrectionParam;
                    GetCorrectionParam(HeadIndex, CorrectionIndex, out CorrectionParam);
                    CorrectionGroup[i] = CorrectionParam;
                }
                // Each parallel iteration owns one column, so every id is written by exactly one
                // thread. The shared lists are only read.
                Parallel.For(0, Width, x =>
                {
                    for (int y = 0; y < Height; y++)
                    {
                        int id = x + y * Width;
                        double errorMax = 0;

                        for (int HeadIndex = 0; HeadIndex < ProjectionNum; HeadIndex++)
                        {
                            //按照头来计算映射图
                            double zReal = Frame3Ds[HeadIndex].Data[id].Z;

                            // Absolute Z is used as the error, so the target is expected to sit at
                            // Z = 0.
                            double error = Frame3Ds[HeadIndex].Data[id].IsValid ? Math.Abs(zReal) : 0;


                            if (error > errorMax) errorMax = error;
                        }

                        errorMaxArray[id] = errorMax;

                        // Quantised as (error − Z0Pos) / ZIncrement, then truncated to ushort. For
                        // example, Z0Pos 0, increment 0.01 and error 0.25 give code 25.
                        Result3D.Z[id] = (ushort)((errorMax - zPos0) / zInc);
                    }
                });

                StandardDeviation = Utils.GetStandardDeviation(errorMaxArray);
                Error3D = Result3D;

                Success = true;
            }
            catch (Exception)
            {
                Catched = true;
                Success = false;
            }

            HoldState = ModifiedHoldState;
            ProjectionMode = ModifiedProjectionMode;
            WorkingMode = ModifiedWorkingMode;
            BinningState = ModifiedBinningState;
            DataOutMode = ModifiedDataOutMode;
            TriggerSource = ModifiedTriggerSource;

            ROIX0Ratio = ModifiedBasicSettings_ROIX0Ratio;
            ROIY0Ratio = ModifiedBasicSettings_ROIY0Ratio;
            ROIWidthRatio = ModifiedBasicSettings_ROIWidthRatio;
            ROIHeightRatio = ModifiedBasicSettings_ROIHeightRatio;

            ExposureIntensity3D_1st = ModifiedExpI;
            if (Catched)
            {
                throw new System.IO.InvalidDataException(CatchStr);
            }
            if (Success) return true;
            else return false;
        }
        #endregion

        #endregion SizectorS SDK方法 Extern Api (for reference only)

        #region 实例与接口封装 Instance and Public Api

        /// <summary>
        /// The delegates handed to native code are kept in fields so the garbage collector cannot
        /// reclaim them while the native side may still call them.
        /// </summary>
        private DeviceStateChangeCallBackType m_DeviceStateChangeCallBackDg;
        private InternalLogCallBackType m_InternalLogCallBackDg;
        private LogCallBackType m_LogCallBackDg;
        private DataCallBackType m_DataCallBackDg;
        private HeadPackCallBackType m_HeadPackCallBackDg;
        private CalibParamStructType mCalibParam;

        public IntPtr m_SizectorS_Instance = IntPtr.Zero;             // ObvoToS对象实例指针
        private String curSerialNumber = "";
        private bool isZMinChanged = true;
        private float curZMin = 0;
        private bool isZMaxChanged = true;
        private float curZMax = 0;

        /// <summary>
        /// The native layer signals failure with 0. Property getters turn that into IOException
        /// instead of returning an unset value.
        /// </summary>
        private static void CheckRead(byte Result)
        {
            if (Result == 0) throw new IOException("Communication Read Failed");
        }

        private static void CheckWrite(byte Result)
        {
            if (Result == 0) throw new IOException("Communication Write Failed");
        }

        /// <summary>
        /// 创建ObvoToS Create ObvoToS Object
        /// </summary>
        public ObvoToS(LogMediaType LogMedia = LogMediaType.Off, Int32 BufferRate = 1, bool EnableDependencyCheck = true)
        {
            // DLL search paths must be set up before the first P/Invoke into ObvoToS_API.dll,
            // or the architecture subfolder is not searched.
            if (!m_LoadedDll) LoadDll();
            if (EnableDependencyCheck)
            {
                // When the dependency check fails, the user has already seen a message box and the
                // constructor throws FileNotFoundException with no native instance created.
                if (DependencyCheck()) m_SizectorS_Instance = ObvoToS_Create(LogMedia, BufferRate);
                else throw new FileNotFoundException();
            }
            else m_SizectorS_Instance = ObvoToS_Create(LogMedia, BufferRate);
        }

        /// <summary>
        /// The native instance is freed only by the finalizer. There is no Dispose, so its lifetime
        /// follows garbage collection.
        /// </summary>
        ~ObvoToS()
        {
            ObvoToS_Delete(m_SizectorS_Instance);
        }

        public bool UpdateDeviceList()
        {
            return ObvoToS_UpdateDeviceList(m_SizectorS_Instance) != 0;
        }

        public Int32 GetDeviceCount()
        {
            return ObvoToS_GetDeviceCount(m_SizectorS_Instance);
        }

        public DeviceInfoStructType GetDeviceInfo(Int32 Index)
        {
            DeviceInfoStructType DeviceInfo;
            ObvoToS_GetDeviceInfo(m_SizectorS_Instance, out DeviceInfo, Index);
            return DeviceInfo;
        }

        public DeviceInfoStructType CurrentDeviceInfo
        {
            get
            {
                DeviceInfoStructType DeviceInfo;
                ObvoToS_GetCurrentDeviceInfo(m_SizectorS_Instance, out DeviceInfo);
                return DeviceInfo;
            }
        }

        public bool Open(DeviceInfoStructType DeviceInfo)
        {
            return ObvoToS_Open(m_SizectorS_Instance, DeviceInfo) != 0;
        }

        public bool Reconnect()
        {
            return ObvoToS_Reconnect(m_SizectorS_Instance) != 0;
        }

        public void Close()
        {
            ObvoToS_Close(m_SizectorS_Instance);
        }

        public DeviceStateType DeviceState
        {
            get { return ObvoToS_GetDeviceState(m_SizectorS_Instance); }
        }

        public void SetAutoReconnect(bool AutoReconnect)
        {
            ObvoToS_SetAutoReconnect(m_SizectorS_Instance, AutoReconnect);
        }

        public bool FireSoftwareTrigger()
        {
            return ObvoToS_FireSoftwareTrigger(m_SizectorS_Instance) != 0;
        }

        /// <summary>
        /// Returns false on failure or timeout. The out structs are then whatever the native side
        /// filled in.
        /// </summary>
        public bool SnapUnmanaged(bool SoftwareTrigger, out DataFormatType DataFormat, out UnmanagedDataFrameUndefinedStruct Data, UInt32 TimeOutMS)
        {
            return ObvoToS_Snap(m_SizectorS_Instance, SoftwareTrigger, out DataFormat, out Data, TimeOutMS) != 0;
        }

        /// <summary>
        /// Always copies OBVOTOS_MAX_LOG_STRING_LEN bytes from the native pointer and decodes
        /// them with the system ANSI code page. Bytes after the terminator, including NULs, stay in
        /// the string.
        /// </summary>
        private void LocalLogCallBackHandler(IntPtr Log)
        {
            byte[] Buffer = new byte[OBVOTOS_MAX_LOG_STRING_LEN];
            Marshal.Copy(Log, Buffer, 0, OBVOTOS_MAX_LOG_STRING_LEN);
            String LogString = Encoding.Default.GetString(Buffer);
            if (m_LogCallBackDg != null) m_LogCallBackDg(LogString);
        }

        public void SetLogCallBack(LogCallBackType CallBackFn)
        {
            m_LogCallBackDg = CallBackFn;
            // The internal wrapper is created only when a callback is given. Passing null
            // unregisters on the native side.
            if (CallBackFn != null)
            {
                m_InternalLogCallBackDg = new InternalLogCallBackType(LocalLogCallBackHandler);
                ObvoToS_SetLogCallBack(m_SizectorS_Instance, m_InternalLogCallBackDg);
            }
            else ObvoToS_SetLogCallBack(m_SizectorS_Instance, null);
        }

        public void SetDeviceStateChangeCallBack(DeviceStateChangeCallBackType CallBackFn)
        {
            m_DeviceStateChangeCallBackDg = CallBackFn;
            ObvoToS_SetDeviceStateChangeCallBack(m_SizectorS_Instance, CallBackFn);
        }

        public void SetDataCallBack(DataCallBackType CallBackFn)
        {
            m_DataCallBackDg = CallBackFn;
            ObvoToS_SetDataCallBack(m_SizectorS_Instance, CallBackFn);
        }

        public void SetHeadPackCallBack(HeadPackCallBackType CallBackFn)
        {
            m_HeadPackCallBackDg = CallBackFn;
            ObvoToS_SetHeadPackCallBack(m_SizectorS_Instance, CallBackFn);
        }

        public WorkingModeType WorkingMode
        {
            // All simple properties follow the same pattern: each get or set is a native round
            // trip that throws IOException when the call reports failure.
            get { WorkingModeType Value; CheckRead(ObvoToS_GetWorkingMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetWorkingMode(m_SizectorS_Instance, value)); }
        }

        public byte HoldState
        {
            get { byte Value; CheckRead(ObvoToS_GetHoldState(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetHoldState(m_SizectorS_Instance, value)); }
        }

        public byte BinningState
        {
            get { byte Value; CheckRead(ObvoToS_GetBinningState(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetBinningState(m_SizectorS_Instance, value)); }
        }

        public byte ROIX0Ratio
        {
            get { byte Value; CheckRead(ObvoToS_GetROIX0Ratio(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetROIX0Ratio(m_SizectorS_Instance, value)); }
        }

        public byte ROIY0Ratio
        {
            get { byte Value; CheckRead(ObvoToS_GetROIY0Ratio(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetROIY0Ratio(m_SizectorS_Instance, value)); }
        }

        public byte ROIWidthRatio
        {
            get { byte Value; CheckRead(ObvoToS_GetROIWidthRatio(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetROIWidthRatio(m_SizectorS_Instance, value)); }
        }

        public byte ROIHeightRatio
        {
            get { byte Value; CheckRead(ObvoToS_GetROIHeightRatio(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetROIHeightRatio(m_SizectorS_Instance, value)); }
        }

        public BasicSettingsStructType BasicSettings
        {
            get { BasicSettingsStructType Value; CheckRead(ObvoToS_GetBasicSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetBasicSettings(m_SizectorS_Instance, value)); }
        }

        public TriggerSourceType TriggerSource
        {
            get { TriggerSourceType Value; CheckRead(ObvoToS_GetTriggerSource(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetTriggerSource(m_SizectorS_Instance, value)); }
        }

        public ExposureBasicSettingStructType ExposureBasicSetting
        {
            get { ExposureBasicSettingStructType Value; CheckRead(ObvoToS_GetExposureBasicSetting(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExposureBasicSetting(m_SizectorS_Instance, value)); }
        }

        public byte UserGain
        {
            get { byte Value; CheckRead(ObvoToS_GetUserGain(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetUserGain(m_SizectorS_Instance, value)); }
        }

        public float ExposureIntensity3D_1st
        {
            get { float Value; CheckRead(ObvoToS_GetExposureIntensity3D_1st(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExposureIntensity3D_1st(m_SizectorS_Instance, value)); }
        }

        public float ExposureIntensity3D_2nd
        {
            get { float Value; CheckRead(ObvoToS_GetExposureIntensity3D_2nd(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExposureIntensity3D_2nd(m_SizectorS_Instance, value)); }
        }

        public float ExposureIntensity3D_3rd
        {
            get { float Value; CheckRead(ObvoToS_GetExposureIntensity3D_3rd(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExposureIntensity3D_3rd(m_SizectorS_Instance, value)); }
        }

        public float ExposureIntensity2D
        {
            get { float Value; CheckRead(ObvoToS_GetExposureIntensity2D(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExposureIntensity2D(m_SizectorS_Instance, value)); }
        }

        public byte MultiHeadExpoVarMode
        {
            get { byte Value; CheckRead(ObvoToS_GetMultiHeadExpoVarMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMultiHeadExpoVarMode(m_SizectorS_Instance, value)); }
        }

        public byte MultiHeadExpoVarRatio
        {
            get { byte Value; CheckRead(ObvoToS_GetMultiHeadExpoVarRatio(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMultiHeadExpoVarRatio(m_SizectorS_Instance, value)); }
        }

        public ExposureSettingsStructType ExposureSettings
        {
            get { ExposureSettingsStructType Value; CheckRead(ObvoToS_GetExposureSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExposureSettings(m_SizectorS_Instance, value)); }
        }

        public byte ExternalExposureEnable
        {
            get { byte Value; CheckRead(ObvoToS_GetExternalExposureEnable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureEnable(m_SizectorS_Instance, value)); }
        }

        public UInt16 ExternalExposureGain
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetExternalExposureGain(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureGain(m_SizectorS_Instance, value)); }
        }

        public UInt16 ExternalExposureTimeWhite_us
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetExternalExposureTimeWhite_us(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureTimeWhite_us(m_SizectorS_Instance, value)); }
        }

        public UInt16 ExternalExposureTimeRed_us
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetExternalExposureTimeRed_us(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureTimeRed_us(m_SizectorS_Instance, value)); }
        }

        public UInt16 ExternalExposureTimeGreen_us
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetExternalExposureTimeGreen_us(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureTimeGreen_us(m_SizectorS_Instance, value)); }
        }

        public UInt16 ExternalExposureTimeBlue_us
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetExternalExposureTimeBlue_us(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureTimeBlue_us(m_SizectorS_Instance, value)); }
        }

        public ExternalExposureSettingsStructType ExternalExposureSettings
        {
            get { ExternalExposureSettingsStructType Value; CheckRead(ObvoToS_GetExternalExposureSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExternalExposureSettings(m_SizectorS_Instance, value)); }
        }

        public byte OverExposureFilterThreshold
        {
            get { byte Value; CheckRead(ObvoToS_GetOverExposureFilterThreshold(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetOverExposureFilterThreshold(m_SizectorS_Instance, value)); }
        }

        public ObvoToS_HardwarePreprocessModeType ValidPointThreshold_PresetMode
        {
            get { ObvoToS_HardwarePreprocessModeType Value; CheckRead(ObvoToS_GetValidPointThreshold_PresetMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetValidPointThreshold_PresetMode(m_SizectorS_Instance, value)); }
        }

        public byte ValidPointThreshold0
        {
            get { byte Value; CheckRead(ObvoToS_GetValidPointThreshold0(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetValidPointThreshold0(m_SizectorS_Instance, value)); }
        }

        public byte ValidPointThreshold1
        {
            get { byte Value; CheckRead(ObvoToS_GetValidPointThreshold1(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetValidPointThreshold1(m_SizectorS_Instance, value)); }
        }

        public ObvoToS_HardwarePreprocessModeType BurrFilter_PresetMode
        {
            get { ObvoToS_HardwarePreprocessModeType Value; CheckRead(ObvoToS_GetBurrFilter_PresetMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetBurrFilter_PresetMode(m_SizectorS_Instance, value)); }
        }

        public byte BurrFilterThreshold0
        {
            get { byte Value; CheckRead(ObvoToS_GetBurrFilterThreshold0(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetBurrFilterThreshold0(m_SizectorS_Instance, value)); }
        }

        public byte BurrFilterThreshold1
        {
            get { byte Value; CheckRead(ObvoToS_GetBurrFilterThreshold1(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetBurrFilterThreshold1(m_SizectorS_Instance, value)); }
        }

        public ObvoToS_HardwarePreprocessModeType PreProcess_PresetMode
        {
            get { ObvoToS_HardwarePreprocessModeType Value; CheckRead(ObvoToS_GetPreProcess_PresetMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPreProcess_PresetMode(m_SizectorS_Instance, value)); }
        }

        public byte PreProcessLoopNum
        {
            get { byte Value; CheckRead(ObvoToS_GetPreProcessLoopNum(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPreProcessLoopNum(m_SizectorS_Instance, value)); }
        }

        public byte PreProcessThreshold
        {
            get { byte Value; CheckRead(ObvoToS_GetPreProcessThreshold(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPreProcessThreshold(m_SizectorS_Instance, value)); }
        }

        public ReconstructionSettingsStructType ReconstructionSettings
        {
            get { ReconstructionSettingsStructType Value; CheckRead(ObvoToS_GetReconstructionSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetReconstructionSettings(m_SizectorS_Instance, value)); }
        }

        public byte ProjectionMode
        {
            get { byte Value; CheckRead(ObvoToS_GetProjectionMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetProjectionMode(m_SizectorS_Instance, value)); }
        }

        public byte MergeParam0
        {
            get { byte Value; CheckRead(ObvoToS_GetMergeParam0(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMergeParam0(m_SizectorS_Instance, value)); }
        }

        public byte MergeParam1
        {
            get { byte Value; CheckRead(ObvoToS_GetMergeParam1(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMergeParam1(m_SizectorS_Instance, value)); }
        }

        public byte MergeParam2
        {
            get { byte Value; CheckRead(ObvoToS_GetMergeParam2(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMergeParam2(m_SizectorS_Instance, value)); }
        }

        public byte MergeParam3
        {
            get { byte Value; CheckRead(ObvoToS_GetMergeParam3(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMergeParam3(m_SizectorS_Instance, value)); }
        }

        public byte MergeThreshold
        {
            get { byte Value; CheckRead(ObvoToS_GetMergeThreshold(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMergeThreshold(m_SizectorS_Instance, value)); }
        }

        public byte MergeNumber
        {
            get { byte Value; CheckRead(ObvoToS_GetMergeNumber(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMergeNumber(m_SizectorS_Instance, value)); }
        }

        public MultiHeadSettingsStructType MultiHeadSettings
        {
            get { MultiHeadSettingsStructType Value; CheckRead(ObvoToS_GetMultiHeadSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetMultiHeadSettings(m_SizectorS_Instance, value)); }
        }

        public DataOutModeType DataOutMode
        {
            get { DataOutModeType Value; CheckRead(ObvoToS_GetDataOutMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetDataOutMode(m_SizectorS_Instance, value)); }
        }

        public byte UserRTMatrixEnableState
        {
            get { byte Value; CheckRead(ObvoToS_GetUserRTMatrixEnableState(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetUserRTMatrixEnableState(m_SizectorS_Instance, value)); }
        }

        public RTMatrixStructType UserRTMatrix
        {
            get { RTMatrixStructType Value; CheckRead(ObvoToS_GetUserRTMatrix(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetUserRTMatrix(m_SizectorS_Instance, value)); }
        }

        public PointScaleSettingStructType PointScaleSetting
        {
            get { PointScaleSettingStructType Value; CheckRead(ObvoToS_GetPointScaleSetting(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPointScaleSetting(m_SizectorS_Instance, value)); }
        }

        public byte RangeCheckEnableState
        {
            get { byte Value; CheckRead(ObvoToS_GetRangeCheckEnableState(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetRangeCheckEnableState(m_SizectorS_Instance, value)); }
        }

        public RangeCheckSettingStructType RangeCheckSetting
        {
            get { RangeCheckSettingStructType Value; CheckRead(ObvoToS_GetRangeCheckSetting(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetRangeCheckSetting(m_SizectorS_Instance, value)); }
        }

        public PostProcessSettingsStructType PostProcessSettings
        {
            get { PostProcessSettingsStructType Value; CheckRead(ObvoToS_GetPostProcessSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPostProcessSettings(m_SizectorS_Instance, value)); }
        }

        public byte EXTIOOutput
        {
            get { byte Value; CheckRead(ObvoToS_GetEXTIOOutput(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetEXTIOOutput(m_SizectorS_Instance, value)); }
        }

        public OutputPinSettingStructType EXTIO0Setting
        {
            get { OutputPinSettingStructType Value; CheckRead(ObvoToS_GetEXTIO0Setting(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetEXTIO0Setting(m_SizectorS_Instance, value)); }
        }

        public OutputPinSettingStructType EXTIO1Setting
        {
            get { OutputPinSettingStructType Value; CheckRead(ObvoToS_GetEXTIO1Setting(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetEXTIO1Setting(m_SizectorS_Instance, value)); }
        }

        public HWTriggerSettingStructType HWTriggerSeting
        {
            get { HWTriggerSettingStructType Value; CheckRead(ObvoToS_GetHWTriggerSetting(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetHWTriggerSetting(m_SizectorS_Instance, value)); }
        }

        public IOSettingsStructType IOSettings
        {
            get { IOSettingsStructType Value; CheckRead(ObvoToS_GetIOSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetIOSettings(m_SizectorS_Instance, value)); }
        }

        public SettingsStructType Settings
        {
            get { SettingsStructType Value; CheckRead(ObvoToS_GetSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetSettings(m_SizectorS_Instance, value)); }
        }

        public byte AutoSleepEnableState
        {
            get { byte Value; CheckRead(ObvoToS_GetAutoSleepEnableState(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetAutoSleepEnableState(m_SizectorS_Instance, value)); }
        }

        public UInt16 AutoSleepDelayMS
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetAutoSleepDelayMS(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetAutoSleepDelayMS(m_SizectorS_Instance, value)); }
        }

        public GeneralSettingsStructType GeneralSettings
        {
            get { GeneralSettingsStructType Value; CheckRead(ObvoToS_GetGeneralSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetGeneralSettings(m_SizectorS_Instance, value)); }
        }

        public SettingsStructType DefaultSettings
        {
            get { SettingsStructType Value; CheckRead(ObvoToS_GetDefaultSettings(m_SizectorS_Instance, out Value)); return Value; }
        }

        public bool SaveSettingsAsDefault()
        {
            return ObvoToS_SaveSettingsAsDefault(m_SizectorS_Instance) != 0;
        }

        public bool LoadDefaultSettings()
        {
            return ObvoToS_LoadDefaultSettings(m_SizectorS_Instance) != 0;
        }

        /// <summary>
        /// 标定参数，按设备序列号缓存 Calibration parameters, cached per device serial number
        /// </summary>
        public CalibParamStructType CalibParam
        {
            // Calibration is fetched again only when the open device's serial number differs from
            // the cached one. Switching devices refreshes it, but calibration changed on the same
            // device is not picked up.
            get
            {
                var SerialNumber = CurrentDeviceInfo.DeviceSerialNumber;
                if (SerialNumber != curSerialNumber)
                {
                    CalibParamStructType Value;
                    CheckRead(ObvoToS_GetCalibParamStruct(m_SizectorS_Instance, out Value));
                    mCalibParam = Value;
                    // The serial is stored only after a successful read, so a failed read leaves
                    // the old cache and the next call tries again.
                    curSerialNumber = SerialNumber;
                }
                return mCalibParam;
            }
        }

        public UInt16 DataTag
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetDataTag(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetDataTag(m_SizectorS_Instance, value)); }
        }

        public byte EXTIOInput
        {
            get { byte Value; CheckRead(ObvoToS_GetEXTIOInput(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TemperatureFeedbackStructType TempCore
        {
            get { TemperatureFeedbackStructType Value; CheckRead(ObvoToS_GetTempCore(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TemperatureFeedbackStructType Temp0
        {
            get { TemperatureFeedbackStructType Value; CheckRead(ObvoToS_GetTemp0(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TemperatureFeedbackStructType Temp1
        {
            get { TemperatureFeedbackStructType Value; CheckRead(ObvoToS_GetTemp1(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TemperatureFeedbackStructType Temp2
        {
            get { TemperatureFeedbackStructType Value; CheckRead(ObvoToS_GetTemp2(m_SizectorS_Instance, out Value)); return Value; }
        }

        public UInt32 StartUpTimeMS
        {
            get { UInt32 Value; CheckRead(ObvoToS_GetStartUpTimeMS(m_SizectorS_Instance, out Value)); return Value; }
        }

        public UInt32 ConnectionTimeMS
        {
            get { UInt32 Value; CheckRead(ObvoToS_GetConnectionTimeMS(m_SizectorS_Instance, out Value)); return Value; }
        }

        public UInt32 SnapCnt
        {
            get { UInt32 Value; CheckRead(ObvoToS_GetSnapCnt(m_SizectorS_Instance, out Value)); return Value; }
        }

        public UInt16 TotalTransferRetryNum
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetTotalTransferRetryNum(m_SizectorS_Instance, out Value)); return Value; }
        }

        public UInt16 CurrentTransferRetryNum
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetCurrentTransferRetryNum(m_SizectorS_Instance, out Value)); return Value; }
        }

        public UInt16 TotalCaptureRetryNum
        {
            get { UInt16 Value; CheckRead(ObvoToS_GetTotalCaptureRetryNum(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TSNStructType CurrentTSN
        {
            get { TSNStructType Value; CheckRead(ObvoToS_GetCurrentTSN(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TSNStructType SoftwareTSN
        {
            get { TSNStructType Value; CheckRead(ObvoToS_GetSoftwareTSN(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TSNStructType AutoTSN
        {
            get { TSNStructType Value; CheckRead(ObvoToS_GetAutoTSN(m_SizectorS_Instance, out Value)); return Value; }
        }

        public TSNStructType HardwareTSN
        {
            get { TSNStructType Value; CheckRead(ObvoToS_GetHardwareTSN(m_SizectorS_Instance, out Value)); return Value; }
        }

        public DebugInfoStruct DebugRegisters
        {
            get { DebugInfoStruct Value; CheckRead(ObvoToS_GetDebugRegisters(m_SizectorS_Instance, out Value)); return Value; }
        }

        public StatesStructType States
        {
            get { StatesStructType Value; CheckRead(ObvoToS_GetStates(m_SizectorS_Instance, out Value)); return Value; }
        }

        /// <summary>
        /// Returns the raw native status byte instead of throwing, so 0 means the out value is not
        /// valid.
        /// </summary>
        public byte GetHardwareTimeStamps(out HardwareTimeStampsStructType HardwareTimeStamps)
        {
            return ObvoToS_GetHardwareTimeStamps(m_SizectorS_Instance, out HardwareTimeStamps);
        }

        /// <summary>
        /// Returns false instead of throwing. The MultiHeadConfig property turns that into
        /// IOException.
        /// </summary>
        private bool GetMultiHeadConfig(out UInt32 MultiHeadConfig)
        {
            return ObvoToS_GetMultiHeadConfig(m_SizectorS_Instance, out MultiHeadConfig) != 0;
        }

        public UInt32 MultiHeadConfig
        {
            get
            {
                UInt32 Value;
                if (!GetMultiHeadConfig(out Value)) throw new IOException("Communication Read Failed");
                return Value;
            }
        }

        public ExpertSettingsStructType ExpertSettings
        {
            get { ExpertSettingsStructType Value; CheckRead(ObvoToS_GetExpertSettings(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetExpertSettings(m_SizectorS_Instance, value)); }
        }

        /// <summary>
        /// Public overload that takes the typed enum and converts to and from the byte form the
        /// native export uses.
        /// </summary>
        public static byte ObvoToS_GetExpROIShape(IntPtr PIObvoToS, out ExpROIShapeType ExpROIShape, int Index)
        {
            byte Shape;
            byte Result = ObvoToS_GetExpROIShape(PIObvoToS, out Shape, Index);
            ExpROIShape = (ExpROIShapeType)Shape;
            return Result;
        }

        public static byte ObvoToS_SetExpROIShape(IntPtr PIObvoToS, ExpROIShapeType ExpROIShape, int Index)
        {
            return ObvoToS_SetExpROIShape(PIObvoToS, (byte)ExpROIShape, Index);
        }

        public static byte ObvoToS_GetExpROIPolarity(IntPtr PIObvoToS, out ExpROIPropertyType ExpROIPolarity, int Index)
        {
            byte Polarity;
            byte Result = ObvoToS_GetExpROIPolarity(PIObvoToS, out Polarity, Index);
            ExpROIPolarity = (ExpROIPropertyType)Polarity;
            return Result;
        }

        public static byte ObvoToS_SetExpROIPolarity(IntPtr PIObvoToS, ExpROIPropertyType ExpROIPolarity, int Index)
        {
            return ObvoToS_SetExpROIPolarity(PIObvoToS, (byte)ExpROIPolarity, Index);
        }

        public byte SuppressExpo1Enable
        {
            get { byte Value; CheckRead(ObvoToS_GetSuppressExpo1Enable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetSuppressExpo1Enable(m_SizectorS_Instance, value)); }
        }

        public byte SuppressExpo2Enable
        {
            get { byte Value; CheckRead(ObvoToS_GetSuppressExpo2Enable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetSuppressExpo2Enable(m_SizectorS_Instance, value)); }
        }

        public byte SuppressExpo3Enable
        {
            get { byte Value; CheckRead(ObvoToS_GetSuppressExpo3Enable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetSuppressExpo3Enable(m_SizectorS_Instance, value)); }
        }

        public byte AutoHDRAdvanceSettingsEnable
        {
            get { byte Value; CheckRead(ObvoToS_GetAutoHDRAdvanceSettingsEnable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetAutoHDRAdvanceSettingsEnable(m_SizectorS_Instance, value)); }
        }

        public byte DiffPrejudgePatternEnable
        {
            get { byte Value; CheckRead(ObvoToS_GetDiffPrejudgePatternEnable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetDiffPrejudgePatternEnable(m_SizectorS_Instance, value)); }
        }

        public byte PrejudgePatternGain
        {
            get { byte Value; CheckRead(ObvoToS_GetPrejudgePatternGain(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPrejudgePatternGain(m_SizectorS_Instance, value)); }
        }

        public byte FlipXEnable
        {
            get { byte Value; CheckRead(ObvoToS_GetFlipXEnable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetFlipXEnable(m_SizectorS_Instance, value)); }
        }

        public byte FlipYEnable
        {
            get { byte Value; CheckRead(ObvoToS_GetFlipYEnable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetFlipYEnable(m_SizectorS_Instance, value)); }
        }

        public byte FlipNextBinningStateEnable
        {
            get { byte Value; CheckRead(ObvoToS_GetFlipNextBinningStateEnable(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetFlipNextBinningStateEnable(m_SizectorS_Instance, value)); }
        }

        /// <summary>
        /// Converts the enum to the byte the native export expects.
        /// </summary>
        private static byte ObvoToS_SetAntilampFlickerMode(IntPtr PIObvoToS, AntiLampFlickerModeType AntilampFlickerMode)
        {
            return ObvoToS_SetAntilampFlickerMode(PIObvoToS, (byte)AntilampFlickerMode);
        }

        public AntiLampFlickerModeType AntiLampFlickerMode
        {
            get { byte Value; CheckRead(ObvoToS_GetAntilampFlickerMode(m_SizectorS_Instance, out Value)); return (AntiLampFlickerModeType)Value; }
            set { CheckWrite(ObvoToS_SetAntilampFlickerMode(m_SizectorS_Instance, value)); }
        }

        public bool GetMonitorPosition(byte Position, out UInt16 X, out UInt16 Y)
        {
            return ObvoToS_GetMonitorPosition(m_SizectorS_Instance, Position, out X, out Y) != 0;
        }

        public bool SetMonitorPosition(byte Position, UInt16 X, UInt16 Y)
        {
            return ObvoToS_SetMonitorPosition(m_SizectorS_Instance, Position, X, Y) != 0;
        }

        public float GetLastZAt(byte Position, byte Head)
        {
            float Value;
            CheckRead(ObvoToS_GetLastZAt(m_SizectorS_Instance, Position, Head, out Value));
            return Value;
        }

        public bool SaveCorrectionParams()
        {
            return ObvoToS_SaveCorrectionParams(m_SizectorS_Instance) != 0;
        }

        public UInt32 CorrectionMode
        {
            get { UInt32 Value; CheckRead(ObvoToS_GetCorrectionMode(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetCorrectionMode(m_SizectorS_Instance, value)); }
        }

        public bool GetCorrectionParam(Int32 HeadIndex, Int32 ParamIndex, out float Param)
        {
            return ObvoToS_GetCorrectionParam(m_SizectorS_Instance, HeadIndex, ParamIndex, out Param) != 0;
        }

        public bool SetCorrectionParam(Int32 HeadIndex, Int32 ParamIndex, float Param)
        {
            return ObvoToS_SetCorrectionParam(m_SizectorS_Instance, HeadIndex, ParamIndex, Param) != 0;
        }

        public UInt32 SensorExpBaseTime
        {
            get { UInt32 Value; CheckRead(ObvoToS_GetSensorExpBaseTime(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetSensorExpBaseTime(m_SizectorS_Instance, value)); }
        }

        public byte AntiNoiseLevel
        {
            get { byte Value; CheckRead(ObvoToS_GetAntiNoiseLevel(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetAntiNoiseLevel(m_SizectorS_Instance, value)); }
        }

        public byte PatternPeriod1
        {
            get { byte Value; CheckRead(ObvoToS_GetPatternPeriod1(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPatternPeriod1(m_SizectorS_Instance, value)); }
        }

        public byte PatternPeriod2
        {
            get { byte Value; CheckRead(ObvoToS_GetPatternPeriod2(m_SizectorS_Instance, out Value)); return Value; }
            set { CheckWrite(ObvoToS_SetPatternPeriod2(m_SizectorS_Instance, value)); }
        }

        public float ZMin
        {
            get
            {
                // Cached value, reread when the serial number differs or after a set. The serial
                // comparison uses curSerialNumber, which only CalibParam updates.
                if (CurrentDeviceInfo.DeviceSerialNumber != curSerialNumber || isZMinChanged)
                {
                    float Value;
                    CheckRead(ObvoToS_GetReconZMin(m_SizectorS_Instance, out Value));
                    curZMin = Value;
                    isZMinChanged = false;
                }
                return curZMin;
            }
            set
            {
                // The flag is raised before the write, so even a failed write makes the next get
                // reread from the device.
                isZMinChanged = true;
                CheckWrite(ObvoToS_SetReconZMin(m_SizectorS_Instance, value));
            }
        }

        public float ZMax
        {
            get
            {
                if (CurrentDeviceInfo.DeviceSerialNumber != curSerialNumber || isZMaxChanged)
                {
                    float Value;
                    CheckRead(ObvoToS_GetReconZMax(m_SizectorS_Instance, out Value));
                    curZMax = Value;
                    isZMaxChanged = false;
                }
                return curZMax;
            }
            set
            {
                // Same invalidation rule as ZMin.
                isZMaxChanged = true;
                CheckWrite(ObvoToS_SetReconZMax(m_SizectorS_Instance, value));
            }
        }

        public bool PhyRecconect()
        {
            return ObvoToS_PhyReconnect(m_SizectorS_Instance) != 0;
        }

        public bool PhyReset()
        {
            return ObvoToS_PhyReset(m_SizectorS_Instance) != 0;
        }

        public bool PhyDisconnect()
        {
            return ObvoToS_PhyDisconnect(m_SizectorS_Instance);
        }

        public UInt32 GetPhyInstanceID()
        {
            UInt32 Value;
            CheckRead(ObvoToS_GetPhyInstanceID(m_SizectorS_Instance, out Value));
            return Value;
        }

        public float GetPhyFWVersion()
        {
            float Value;
            CheckRead(ObvoToS_GetPhyFWVersion(m_SizectorS_Instance, out Value));
            return Value;
        }

        public bool CoreHardReset()
        {
            return ObvoToS_CoreHardReset(m_SizectorS_Instance) != 0;
        }

        public bool CoreSoftReset()
        {
            return ObvoToS_CoreSoftReset(m_SizectorS_Instance) != 0;
        }

        public byte GetLogImportanceLevel()
        {
            byte Value;
            CheckRead(ObvoToS_GetLogImportanceLevel(m_SizectorS_Instance, out Value));
            return Value;
        }

        /// <summary>
        /// Throws IOException when the native call returns 0, otherwise always returns true.
        /// </summary>
        public bool SetLogImportanceLevel(byte LogImportanceLevel)
        {
            CheckRead(ObvoToS_SetLogImportanceLevel(m_SizectorS_Instance, LogImportanceLevel));
            return true;
        }

        public byte GetLogTypeLevel()
        {
            byte Value;
            CheckRead(ObvoToS_GetLogTypeLevel(m_SizectorS_Instance, out Value));
            return Value;
        }

        /// <summary>
        /// Throws IOException when the native call returns 0, otherwise always returns true.
        /// </summary>
        public bool SetLogTypeLevel(byte LogTypeLevel)
        {
            CheckRead(ObvoToS_SetLogTypeLevel(m_SizectorS_Instance, LogTypeLevel));
            return true;
        }

        /// <summary>
        /// Throws IOException when the native call returns 0, otherwise always returns true.
        /// </summary>
        public bool SoftwarePreprocessClear()
        {
            CheckRead(ObvoToS_SoftwarePreprocessClear(m_SizectorS_Instance));
            return true;
        }

        /// <summary>
        /// The bool is sent as 1 or 0. Throws IOException when the native call returns 0.
        /// </summary>
        public bool SetSoftwarePreprocessEnable(bool Enable)
        {
            CheckRead(ObvoToS_SetSoftwarePreprocessEnable(m_SizectorS_Instance, Enable ? (byte)1 : (byte)0));
            return true;
        }

        public byte TransferExpoIntensityToExpoTime(float ExposureIntensity, WorkingModeType WorkingMode, out float ExposureTime)
        {
            return ObvoToS_TransferExpoIntensityToExpoTime(m_SizectorS_Instance, ExposureIntensity, WorkingMode, out ExposureTime);
        }

        public byte TransferExpoTimeToExpoIntensity(float ExposureTime, WorkingModeType WorkingMode, out float ExposureIntensity)
        {
            return ObvoToS_TransferExpoTimeToExpoIntensity(m_SizectorS_Instance, ExposureTime, WorkingMode, out ExposureIntensity);
        }

        /// <summary>
        /// The path and content go straight to the native layer. The result is the native bool.
        /// </summary>
        public bool Dump(String TargetPath, DumpContentType Content = DumpContentType.Normal)
        {
            return ObvoToS_Dump(m_SizectorS_Instance, TargetPath, Content);
        }

        public bool ReadSettingsFromFile(String TargetPath)
        {
            return ObvoToS_ReadSettingsFromFile(m_SizectorS_Instance, TargetPath);
        }

        public bool WriteSettingsToFile(String TargetPath)
        {
            return ObvoToS_WriteSettingsToFile(m_SizectorS_Instance, TargetPath);
        }

        #endregion 实例与接口封装 Instance and Public Api

        #region 回调类型 CallBack Types

        /// <summary>
        /// Cdecl delegates matching the native callback signatures. Instances passed to native code
        /// must stay referenced, as the fields above do.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DataCallBackType(DataFormatType DataFormat, UnmanagedDataFrameUndefinedStruct DataFrame);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DeviceStateChangeCallBackType(DeviceStateType DeviceState);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void HeadPackCallBackType(HeadPackStructType HeadPack);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void InternalLogCallBackType(IntPtr Log);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LogCallBackType(String Log);

        #endregion 回调类型 CallBack Types
    }
}
