/*
 * Binds the totalmeasure64 circle-finding entry points and wraps them in FindCircleTool, which
 * stores no handle of its own. The constructor creates one into the caller's variable, and each
 * method takes that handle as an argument. Creation throws on a nonzero status, while the other
 * methods only print a console line for a zero handle and still make the native call. Version text
 * comes back as a raw native pointer that the caller must convert.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Location.FindCircle.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Location.FindCircle
{
    internal class FindCircleApi // 定位--圆
    {
        /// <summary>
        /// FindLineApi names this same library.
        /// </summary>
        const string dllName = "totalmeasure64";

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFcCreate")]
        public static extern int bradadexFcCreate(ref IntPtr handle, ref BradadexFcChannelParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFcSetConfig")]
        public static extern int bradadexFcSetConfig(IntPtr handle, ref BradadexFcConfigParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFcGetConfig")]
        public static extern int bradadexFcGetConfig(IntPtr handle, ref BradadexFcConfigParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFcProcess")]
        public static extern int bradadexFcProcess(IntPtr handle, ref BradadexFcProcessParam param, ref BradadexFcProcessResult result);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFcGetVersion")]
        public static extern int bradadexFcGetVersion(IntPtr handle, ref IntPtr version);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFcRelease")]
        public static extern int bradadexFcRelease(ref IntPtr handle);

    }

    /// <summary>
    /// Holds no state, so one instance can serve any number of handles, and the caller decides when
    /// to release each one.
    /// </summary>
    internal class FindCircleTool
    {
        /// <summary>
        /// 检测圆初始化
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="param"></param>
        /// <exception cref="TypeInitializationException"></exception>
        public FindCircleTool(ref IntPtr handle, ref BradadexFcChannelParam param)
        {
            // The handle goes out through the caller's ref variable. On failure a
            // TypeInitializationException carrying only the type name is thrown, so the native
            // status code is lost.
            int ret = FindCircleApi.bradadexFcCreate(ref handle, ref param);
            if(ret != 0)throw new TypeInitializationException("BelreTra.Location.FindCircle.FindCircleTool", null);
        }

        /// <summary>
        /// 检测圆设置参数
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexFcSetConfig(IntPtr handle, ref BradadexFcConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = FindCircleApi.bradadexFcSetConfig(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// 检测圆获取参数
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexFcGetConfig(IntPtr handle, ref BradadexFcConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // param is filled by the native call through ref.
            int ret = FindCircleApi.bradadexFcGetConfig(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// 检测圆算法处理
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="param"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexFcProcess(IntPtr handle, ref BradadexFcProcessParam param, ref BradadexFcProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // The result struct is filled through ref, and the native status is returned unchanged
            // as ErrorInfoEnum.
            int ret = FindCircleApi.bradadexFcProcess(handle, ref param, ref result);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// version is an out pointer that the native call overwrites, so the zero check only sees
        /// the value the caller passed in, and the text is not converted to a string here.
        /// </summary>
        public ErrorInfoEnum bradadexFcGetVersion(IntPtr handle, ref IntPtr version)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            if (version == new IntPtr(0))
            {
                Console.WriteLine("version = 0");
            }
            int ret = FindCircleApi.bradadexFcGetVersion(handle, ref version);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// 检测圆释放资源
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexFcRelease(ref IntPtr handle)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // The handle is passed by ref so the native release can update the caller's variable.
            int ret = FindCircleApi.bradadexFcRelease(ref handle);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }
    }
}
