using BelreTra.ToolInterface;
using System;
using System.Diagnostics;
using System.Reflection;


namespace BelreTra.Common
{
    /// <summary>
    /// Shared error handling; one static tool instance resolves error codes to text for all
    /// callers.
    /// </summary>
    public class BradadexAPI
    {
        private static BelreTra.ToolInterface.ToolInterfaceTool tool = new BelreTra.ToolInterface.ToolInterfaceTool();
        /// <summary>
        /// 抛出异常设置开关 
        /// </summary>
        public static bool IsOpenException = true;
        /// <summary>
        /// 是否有错误的错误码
        /// </summary>
        internal static bool IsError(int err)
        {
            // Every code other than BRADADEX_SYS_OK, including positive ones, counts as an error.
            if (err!=(int)ErrorInfoEnum.BRADADEX_SYS_OK ) return true;
            return false;
           
        }
        /// <summary>
        /// 获取错误码对应的信息
        /// </summary>
        /// <param name="err">错误码</param>
        internal static string GetErrorMessage(int err)
        {
            String sInfo = ""; 
            tool.bradadexGetErrorInfo(err, ref sInfo);
            return sInfo;
        }
        /// <summary>
        ///  当前调用的方法名
        /// </summary>
        internal static string GetLocalName(int index=1)
        {
            string name = System.Reflection.MethodBase.GetCurrentMethod().Name;
            System.Diagnostics.StackTrace stactTrace1 = new System.Diagnostics.StackTrace(true);//参数true表示读取调试信息，否则只能读取Method信息             
            // index 1 is the direct caller of this method; the name read from GetCurrentMethod
            // above is overwritten.
            System.Reflection.MethodBase targetMethodBase = stactTrace1.GetFrame(index).GetMethod();//index表示获取调用者方法信息，1：调用者，2：调用者的调用者（爷爷级别的方法）...依次类推
            return name = targetMethodBase.Name;
        }
        /// <summary>
        /// 抛出异常 并跟踪相应的错误信息 只能记录当前的方法名
        /// </summary>
        /// <param name="method"></param>
        public static void ErrorMessage(Func<ErrorInfoEnum> method)
        {
            MOperatorException.throwOperator(method());
        }
        /// <summary>
        /// 抛出异常
        /// </summary>
        /// <param name="errCode">返回的错误码</param>
        public static void ErrorMessage(ErrorInfoEnum errCode)
        {
            MOperatorException.throwOperator(errCode);
        }
        /// <summary>
        /// 抛出异常
        /// </summary>
        /// <param name="errCode">错误码</param>
        public static void ErrorMessage(int errCode)
        {
            MOperatorException.throwOperator(errCode);
        }
    }
}
