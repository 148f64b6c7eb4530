/*
 * Wraps the native barcode channel calls in BarCodeApi behind one instance that owns the channel
 * handle. bradadexBcCreate fills handle through a ref argument. GetConfig, SetConfig, Process and
 * GetVersion then pass that handle by value, and bradadexBcRelease passes it by ref again so the
 * native side can write to it. Each method turns the native int result into ErrorInfoEnum by a
 * plain cast, so an unknown code becomes an unnamed enum value rather than an exception. The
 * zero-handle checks only print to the console, and the native call is made anyway.
 */
using System;
using BelreTra;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Recognition.BarCode.Params;

namespace BelreTra.Recognition.BarCode
{
    internal class BarCodeTool
    {
        /// <summary>
        /// Native channel handle, zero until bradadexBcCreate writes it; every other method hands
        /// it to the native library.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Receives the pointer written by bradadexBcGetVersion; nothing in this class reads it
        /// back.
        /// </summary>
        private IntPtr version;

        /************************************************************************************
        * 函数              @brief创建通道
        * 参数:IN           @param为通道配置参数(绝大部分情况用默认参数)
        * 返回值描述:       参考ErrorInfoEnum
        * 说明:             在使用库中其他函数之前，必须创建通道
        ************************************************************************************/
        internal ErrorInfoEnum bradadexBcCreate(ref BradadexBcChannelParam param)
        {
            // handle goes by ref so the native create can store the new channel in the field.
            int errorCode = BarCodeApi.bradadexBcCreate(ref handle, ref param);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief获取通道配置参数
        * 参数:IN           @param为通道配置参数(绝大部分情况用默认参数)
        * 返回值描述:       参考ErrorInfoEnum
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcGetConfig(ref BradadexBcConfigParam param)
        {
            // A zero handle means no channel exists yet; the message is only a console hint and
            // execution still reaches the native call.
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int errorCode = BarCodeApi.bradadexBcGetConfig(handle, ref param);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief设置通道配置参数
        * 参数:IN           @param为通道配置参数(绝大部分情况用默认参数)
        * 返回值描述:       参考ErrorInfoEnum
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcSetConfig(ref BradadexBcConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int errorCode = BarCodeApi.bradadexBcSetConfig(handle, ref param);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief条码识别处理函数
        * 函数参数:IN       @param 条码识别处理函数参数   
        * 函数参数:OUT      @result 条码识别处理函数结果
        * 返回值描述:       参考ErrorInfoEnum
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcProcess(ref BradadexBcProcessParam param, ref BradadexBcProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // param and result both go by ref, so the native side fills result in place.
            int errorCode = BarCodeApi.bradadexBcProcess(handle, ref param, ref result);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }

        /************************************************************************************
        * 函数              @brief获取版本信息
        *
        * 函数参数:OUT      @version 算法版本号以及编译日期,
        * 返回值描述:       参考错误码
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcGetVersion()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // version is never set before the first call, so this message prints on that call even
            // when the handle is valid.
            if (version == new IntPtr(0))
            {
                Console.WriteLine("version = 0");
            }
            int errorCode = BarCodeApi.bradadexBcGetVersion(handle, ref version);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }
        /************************************************************************************
        * 函数              @brief释放一个引用
        * 返回值描述:       参考错误码
        * 说明:
        ************************************************************************************/
        public ErrorInfoEnum bradadexBcRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // ref lets the native release write back into the handle field.
            int errorCode = BarCodeApi.bradadexBcRelease(ref handle);
            ErrorInfoEnum error_state = (ErrorInfoEnum)errorCode;
            return error_state;
        }
    }
}
