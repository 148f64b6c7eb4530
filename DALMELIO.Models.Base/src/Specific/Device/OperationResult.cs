/*
 * Reports the outcome of an operation as a success flag, an error code and a message. A generic
 * subclass also carries a result value. A new result counts as failed, with ErrorCode -10000 and a
 * default message, until its fields are set or one of the static factories builds it.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Preview基本的返回类
    /// </summary>
    public class OperationResult :IOperationResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode { get; set; } = -10000;
        /// <summary>
        /// 错误说明
        /// </summary>
        public string Message { get; set; } = "Unkown Error";

        public OperationResult()
        {
        }
        /// <summary>
        /// This overload and the next leave IsSuccess false, and this one also keeps the default
        /// error code.
        /// </summary>
        public OperationResult(string msg)
        {
            Message = msg;
        }
        public OperationResult(int errCode, string msg)
        {
            ErrorCode = errCode;
            Message = msg;
        }
        public static IOperationResult<T> CreateFailedResult<T>(OperationResult result)
        {
            // Only the code and message are copied, so IsSuccess stays false and Result is
            // default(T).
            return new OperationResult<T> { ErrorCode = result.ErrorCode, Message = result.Message };
        }
        public static IOperationResult CreateSuccessResult()
        {
            return new OperationResult { IsSuccess = true, ErrorCode = 0, Message = string.Empty };
        }
        public static IOperationResult<T> CreateSuccessResult<T>(T value)
        {
            return new OperationResult<T> { IsSuccess = true, ErrorCode = 0, Result = value };
        }

        public override string ToString()
        {
            // A result from CreateSuccessResult() prints as "Success:True,ErrorCode:0,Message:".
            return string.Format("Success:{0},ErrorCode:{1},Message:{2}", IsSuccess, ErrorCode, Message);
        }
    }
    /// <summary>
    /// Preview基本的返回类,带结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OperationResult<T> : OperationResult, IOperationResult<T>
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public T Result { get; set; }

        public OperationResult()
        {
        }

        public OperationResult(string msg)
            : base(msg)
        {
        }

        public OperationResult(int errCode, string msg)
            : base(errCode, msg)
        {
        }
    }
}
