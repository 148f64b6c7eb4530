using System;
using BelreTra.Common;
using BelreTra.BradadexNccMatching.Params;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexNccMatching
{
    /// <summary>
    /// P/Invoke declarations for the native ncc64 library. Every call returns an int status code
    /// that the wrapper below casts to ErrorInfoEnum.
    /// </summary>
    class BradadexNccMatchingApi
    {
        const string dllName = "ncc64";
        /// <summary>
        /// 创建NCC通道
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="param"></param>通道创建参数
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccCreate(ref IntPtr handle, ref BradadexNccChannelParam param);

        /// <summary>
        /// 计算模板匹配过程中所申请的内存
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="memsize"></param>模板匹配所需内存
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccCalcMemSize(ref IntPtr handle, ref int memsize);

        /// <summary>
        /// 设置NCC模板匹配配置参数
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="param"></param>匹配参数
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccSetConfig(IntPtr handle, ref BradadexNccConfigParam param);

        /// <summary>
        /// 获取NCC模板匹配配置参数
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="param"></param>匹配参数
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccGetConfig(IntPtr handle, ref BradadexNccConfigParam param);

        /// <summary>
        /// 获取NCC模板匹配调试参数
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="param"></param>NCC模板匹配调试参数
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccGetDebug(IntPtr handle, ref BradadexNccDebugParam param);

        /// <summary>
        /// NCC模板匹配
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="param"></param>模板匹配处理参数
        /// <param name="result"></param>匹配结果
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccProcess(IntPtr handle, ref BradadexNccProcessParam param, ref BradadexNccProcessResult result);

        /// <summary>
        /// 获取ncc模块版本号
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="version"></param>ncc模块版本号
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccGetVersion(IntPtr handle, ref IntPtr version);

        /// <summary>
        /// 释放NCC通道
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccRelease(ref IntPtr handle);

        /// <summary>
        /// 读取ncc模板
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="fileName"></param>模板名称
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexReadNccPatternParam(IntPtr handle, string fileName);

        /// <summary>
        /// 保存ncc模板
        /// </summary>
        /// <param name="handle"></param>短指针
        /// <param name="fileName"></param>模板名称
        /// <returns>函数是否返回成功</returns>
        [DllImport(dllName)]
        public static extern int bradadexWriteNccPatternParam(IntPtr handle, string fileName);

        /// <summary>
        /// 获取NCC模板长度
        /// </summary>
        /// <param name="fileName"></param>模板名称
        /// <returns>NCC模板长度</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccGetModelHeight(string fileName);

        /// <summary>
        /// 获取NCC模板宽度
        /// </summary>
        /// <param name="fileName"></param>模板名称
        /// <returns>NCC模板宽度</returns>
        [DllImport(dllName)]
        public static extern int bradadexNccGetModelWidth(string fileName);
    }

    /// <summary>
    /// NCC模板匹配工具类
    /// </summary>
   class BradadexNccMatchingTool
    {
        /// <summary>
        /// The native channel. It stays IntPtr.Zero until creation writes it, and every method
        /// passes it on unchanged.
        /// </summary>
        IntPtr handle;

        /// <summary>
        /// 创建NCC通道
        /// </summary>
        /// <param name="param">通道创建参数</param>
        /// <param name="str">错误码</param>
        public BradadexNccMatchingTool(ref BradadexNccChannelParam param, ref ErrorInfoEnum str)
        {
            // The handle is zeroed before creation so a failed create leaves a known value. The
            // status is reported through str and not thrown, so callers must check it before using
            // the other methods.
            handle = IntPtr.Zero;
            int RetCode = BradadexNccMatchingApi.bradadexNccCreate(ref handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)RetCode;
            str = result;
        }

        /// <summary>
        /// 设置NCC模板匹配配置参数
        /// </summary>
        /// <param name="param">NCC模板匹配配置参数</param> 
        /// <returns>0表示成功 否则返回失败码</returns>
        public ErrorInfoEnum bradadexNccSetConfig(ref BradadexNccConfigParam param)
        {
            // No status check happens here; any native failure comes back only as the returned
            // enum.
            int RetCode = BradadexNccMatchingApi.bradadexNccSetConfig(handle, ref param);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// 获取NCC模板匹配配置参数
        /// </summary>
        public ErrorInfoEnum bradadexNccGetConfig(ref BradadexNccConfigParam param)
        {
            int RetCode = BradadexNccMatchingApi.bradadexNccGetConfig(handle, ref param);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// 获取NCC模板匹配调试参数
        /// </summary>
        public ErrorInfoEnum bradadexNccGetDebug(ref BradadexNccDebugParam param)
        {
            int RetCode = BradadexNccMatchingApi.bradadexNccGetDebug(handle, ref param);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// NCC模板匹配
        /// </summary>
        public ErrorInfoEnum bradadexNccProcess(ref BradadexNccProcessParam param, ref BradadexNccProcessResult result)
        {
            // Both structs are passed by ref. The native side reads param and fills result, so the
            // caller's result holds whatever it wrote even when a failure code is returned.
            int RetCode = BradadexNccMatchingApi.bradadexNccProcess(handle, ref param, ref result);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// 获取NCC版本
        /// </summary>
        public ErrorInfoEnum bradadexNccGetVersion(ref string version)
        {
            // The library writes a pointer to its own version string; the text is copied and the
            // string is left to the library.
            IntPtr ptr = IntPtr.Zero;
            int RetCode = BradadexNccMatchingApi.bradadexNccGetVersion(handle, ref ptr);
            version = Marshal.PtrToStringAnsi(ptr);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// 释放NCC通道
        /// </summary>
        public ErrorInfoEnum bradadexNccRelease()
        {
            // The handle field is passed by ref so the release call can write to it. Calls made
            // after release reuse whatever value it leaves.
            int RetCode = BradadexNccMatchingApi.bradadexNccRelease(ref handle);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// 读取NCC模板
        /// </summary>
        public ErrorInfoEnum bradadexReadNccPatternParam(string fileName)
        {
            // The template file is applied to this channel; the file name is passed straight to
            // the native library.
            int RetCode = BradadexNccMatchingApi.bradadexReadNccPatternParam(handle, fileName);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }

        /// <summary>
        /// 保存NCC模板
        /// </summary>
        public ErrorInfoEnum bradadexWriteNccPatternParam(string fileName)
        {
            // This writes the channel's current template to fileName, so it is meant to run after
            // a template has been loaded or configured.
            int RetCode = BradadexNccMatchingApi.bradadexWriteNccPatternParam(handle, fileName);
            ErrorInfoEnum strErr = (ErrorInfoEnum)RetCode;
            return strErr;
        }
    }
}
