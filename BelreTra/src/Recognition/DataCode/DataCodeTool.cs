/*
 * Wraps the native data-code API in one instance that holds the tool handle. bradadexDcCreate
 * fills the handle field; the config, process and version calls pass that handle on;
 * bradadexDcRelease hands it back by reference. Create must therefore run before any other native
 * call. Each native int return is cast straight to ErrorInfoEnum without being inspected. The
 * three obsolete methods touch neither the handle nor any other state.
 */
using System;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Recognition.DataCode.Params;

namespace BelreTra.Recognition.DataCode
{
    /// <summary>
    /// 机器视觉二位码算法工具类
    /// </summary>
    internal class DataCodeTool
    {
        #region 变量

        //二位码工具句柄
        IntPtr handle;

        //算法版本句柄
        IntPtr version;

        #endregion

        #region 方法

        /// <summary>
        /// 获取字串对象
        /// </summary>
        /// <param name="param">二位码算法创建参数信息</param>
        public ErrorInfoEnum bradadexDcCreate(ref BradadexDcChannelParam param)
        {         
            // The handle field is passed by reference so the native create can write the new tool
            // handle into it, and every later call reads that handle.
            int err = DataCodeApi.bradadexDcCreate(ref handle, ref param);
            // A plain cast keeps the raw native code, so a value with no named enum member still
            // reaches the caller unchanged.
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 获取通道参数
        /// </summary>
        /// <param name="param">二位码获取参数</param>
        public ErrorInfoEnum bradadexDcGetConfig(ref BradadexDcConfigParam param)
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // param is filled by the native side through ref, and the caller reads the current
            // config from it after the call returns.
            int err = DataCodeApi.bradadexDcGetConfig(handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 设置通道参数
        /// </summary>
        /// <param name="param">二位码设置参数</param>
        public ErrorInfoEnum bradadexDcSetConfig(ref BradadexDcConfigParam param)
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // The native side reads the new config from param; because it goes by ref, anything
            // the native side writes back is visible to the caller.
            int err = DataCodeApi.bradadexDcSetConfig(handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)err;
            return result;
        }

        /// <summary>
        /// 二位码算法接口
        /// </summary>
        /// <param name="param">算法输入参数</param>
        /// <param name="result">算法输出结果</param>
        public ErrorInfoEnum bradadexDcProcess(ref BradadexDcProcessParam param, ref BradadexDcProcessResult result)
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // result receives the raw native output by reference, pointers included, unlike
            // DataCodeToolEx, which copies the codes into managed lists.
            int err = DataCodeApi.bradadexDcProcess(handle, ref param, ref result);
            ErrorInfoEnum result1 = (ErrorInfoEnum)err;
            return result1;
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        public ErrorInfoEnum bradadexDcGetVersion()
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // The version value lands in the version field through ref and is not handed back; the
            // caller gets only the status code.
            int err = DataCodeApi.bradadexDcGetVersion(handle, ref version);
            ErrorInfoEnum result = (ErrorInfoEnum)err;  
            return result;
        }

        /// <summary>
        /// 释放算法工具句柄
        /// </summary>
        public ErrorInfoEnum bradadexDcRelease()
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // The handle goes by reference so the native release can update the field itself.
            int err = DataCodeApi.bradadexDcRelease(ref handle);
            ErrorInfoEnum result = (ErrorInfoEnum)err;                     
            return result;
        }
        #endregion

        #region 废弃代码保留类库编译
        /// <summary>
        /// 训练
        /// </summary>
        /// <param name="image">训练图像</param>
        /// <param name="enable">是否训练的使能参数</param>
        /// <param name="resultEx">算法输出结果</param>
        [Obsolete("废弃接口不推荐使用")]
        public ErrorInfoEnum bradadexDcTrainning(ref BradadexImage image, ref BradadexDcConfigParam enable, ref BradadexDcProcessResultEx resultEx)
        {
            // Kept so the library still compiles against callers; it does nothing and always
            // reports BRADADEX_SYS_OK.
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            return result;
        }

        /// <summary>
        /// 读取二位码训练信息回调数据库
        /// </summary>
        /// <param name="fileName">读取文件名</param>
        [Obsolete("废弃接口不推荐使用")]
        public ErrorInfoEnum bradadexDcReadTrained(string fileName)
        {
            // Returns success without reading fileName or touching any state.
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            return result;
        }

        /// <summary>
        /// 保存训练结果文件
        /// <summary>
        /// <param name="fileName">保存文件名</param>
        [Obsolete("废弃接口不推荐使用")]
        public ErrorInfoEnum bradadexDcWriteTrained(string fileName)
        {
            // Returns success without writing anything to fileName.
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            return result;
        }
        #endregion
    }
}
