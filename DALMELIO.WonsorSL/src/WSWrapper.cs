/*
 * Declares P/Invoke bindings to a native camera library using the cdecl calling convention, and
 * adds small managed helpers on top of them. Most entry points return a uint status that callers
 * compare with a success code; getters fill ref parameters or structs that the caller supplies.
 * Devices are addressed by an int handle, which the calling code passes to every per-device call.
 * Calls that return strings come back as raw pointers and are turned into managed strings here.
 * The managed SL_INIT_CreateCam overload copies the native array of device-information structs
 * into a managed array.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.WonsorSL
{
    public class WSWrapper
    {
        /// <summary>
        /// A relative path with a subfolder, so the native library has to sit in a WonsorSL folder
        /// beneath the location the loader searches.
        /// </summary>
        const string DLL_FILE_NAME = "WonsorSL\\WonsorSL.dll";

        /// <summary>
        /// EntryPoint binds this private method to the native export name. That leaves the public
        /// name free for the wrapper that returns a string.
        /// </summary>
        [DllImport(DLL_FILE_NAME, EntryPoint = "SL_GET_Version", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SL_GET_VersionPtr();

        /// <summary>
        /// The returned pointer is read as a NUL-terminated ANSI string and is not freed here. A
        /// null pointer yields a null string.
        /// </summary>
        public static string SL_GET_Version()
        {
            return Marshal.PtrToStringAnsi(SL_GET_VersionPtr());
        }

        /// <summary>
        /// Raw form: the native side sets infosArrayPtr to a contiguous array of WSCAMInformation
        /// and sets devNum to its length. The I1 attribute marshals the flag as a single byte.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_INIT_CreateCam(ref IntPtr infosArrayPtr, ref int devNum, [MarshalAs(UnmanagedType.I1)] bool updataGData);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_UNINIT_CreateCam();

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_OpenByIndex(int handle, int ind);

        /// <summary>
        /// LPStr sends the serial as an ANSI, NUL-terminated string.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_OpenBySerial(int handle, [MarshalAs(UnmanagedType.LPStr)] string serial);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_ERA_Close(int handle);

        [DllImport(DLL_FILE_NAME, EntryPoint = "SL_GET_DevSerial", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SL_GET_DevSerialPtr(int handle);

        public static string SL_GET_DevSerial(int handle)
        {
            return Marshal.PtrToStringAnsi(SL_GET_DevSerialPtr(handle));
        }

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_DeviceInfo(int handle, ref WSCAMInformation CamInfo);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_MetaData(int handle, ref WS3DMetaData data);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_ERA_StartCapture(int handle);

        /// <summary>
        /// The struct is passed by value here, but by ref in SL_GET_CamParam. Callers therefore
        /// read the whole struct, change one field and send it back.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_CamParam(int handle, WSCamPara cameraParams);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_CamParam(int handle, ref WSCamPara cameraParams);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_SmoothParam(int handle, int smoothParam);

        /// <summary>
        /// Unlike most calls, this returns the value itself rather than a status code.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SL_GET_SmoothParam(int handle);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_ReconThreshold(int handle, int minThreshold, int maxThreshold);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_ReconThreshold(int handle, ref int minThreshold, ref int maxThreshold);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_DenoiseParameters(int handle, int fmr, float denoiseIndex1, float denoiseIndex2, float denoiseIndex3);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_DenoiseParameters(int handle, ref int fmr, ref float denoiseIndex1, ref float denoiseIndex2, ref float denoiseIndex3);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_HeightRange(int handle, float minHeight, float maxHeight);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_HeightRange(int handle, ref float minHeight, ref float maxHeight);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SL_GET_MaxExposureTime(int handle);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern float SL_GET_ZeroPlaneHeight(int handle);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern double SL_GET_ScanTime(int handle);

        /// <summary>
        /// With no MarshalAs attribute, the path is marshalled under the default DllImport
        /// character set, which is ANSI.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_LoadCamConfig(int handle, string fileFullPath);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_SaveCamConfig(int handle, string fileFullPath);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_ERA_StartCapture2D(int handle, ref WS3DImageData image);

        /// <summary>
        /// 2D拍图。
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="expTime">单位：微秒。</param>
        /// <param name="gain">增益。浮点型数，1.0为无增。越大，图片越亮。需要是1.0的倍数，也就是说实际使用中，1.x和1.0是一样的。</param>
        /// <returns></returns>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_CamParam2D(int handle, int expTime, double gain);

        /// <summary>
        /// Reads back the exposure time and gain that SL_SET_CamParam2D writes, in the same units.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_CamParam2D(int handle, ref int expTime, ref double gain);

        /// <summary>
        /// A bool with no MarshalAs is marshalled as a 4-byte Win32 BOOL. SL_INIT_CreateCam uses a
        /// 1-byte bool instead.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_NeedGridData(int handle, bool gridStatus);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_GridData(int handle, ref WS3DGridData userGridData);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern double SL_GET_TotalTime(int handle);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_SaveWSI(int handle, ref WS3DMetaData WS3DMeta, [MarshalAs(UnmanagedType.LPStr)] string filename);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_ReadWSI(int handle, ref WS3DMetaData WS3DMeta, [MarshalAs(UnmanagedType.LPStr)] string filename);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_SET_CropImageData(int handle, int cropW, int cropH, bool cropdata);

        [DllImport(DLL_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SL_GET_CropImageData(int handle, ref int cropW, ref int cropH, ref bool cropdata);

        /// <summary>
        /// 初始化创建相机。
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="devNum"></param>
        /// <param name="updataGData">是否需要重新获取Grid参数。当为false时，加载WSCam.xml配置文件中的GridInfo。</param>
        /// <returns></returns>
        public static uint SL_INIT_CreateCam(ref WSCAMInformation[] infos, ref int devNum, bool updataGData)
        {
            // Temporary outputs for the raw overload. The array pointer starts as Zero and is only
            // dereferenced after a successful call that reports at least one device.
            IntPtr tmpArrayPtr = IntPtr.Zero;
            int tmpDevNum = 0;

            //创建设备对象
            uint ret = WSWrapper.SL_INIT_CreateCam(ref tmpArrayPtr, ref tmpDevNum, updataGData);
            //输出设备个数
            devNum = tmpDevNum;
            // devNum is copied out even when the call fails. Entries are copied only when the
            // status is 0 and the count is positive.
            if (ret == 0 && devNum > 0)
            {
                infos = new WSCAMInformation[devNum];
                // The stride between entries is the marshalled size of one struct. For example,
                // with 3 devices and a 200-byte struct, the entries are read at offsets 0, 200 and
                // 400 from the native pointer.
                int structSize = Marshal.SizeOf(typeof(WSCAMInformation));

                for (int i = 0; i < devNum; i++)
                {
                    // 从非托管列表中读取每一个控制卡信息项
                    infos[i] = Marshal.PtrToStructure<WSCAMInformation>(IntPtr.Add(tmpArrayPtr, i * structSize));
                }
            }
            else
            {
                // Callers get null both on failure and on success with zero devices, so they must
                // test for null before using the array.
                infos = null;
            }
            return ret;
        }
    }
}
