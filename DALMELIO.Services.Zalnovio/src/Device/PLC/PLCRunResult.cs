using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// PLC运行结果
    /// </summary>
    public class PLCRunResult : IPLCRunResult, IDeviceRunResult
    {
        /// <summary>
        /// 指示操作是否成功的标志
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 当操作失败时，包含详细的错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// PLC结果
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// 实例化
        /// </summary>
        public PLCRunResult() { }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="result">PLC结果</param>
        public PLCRunResult(object result)
        {
            // Supplying a result alone marks the run as successful, with ErrorMsg left null.
            Result = result;
            IsSuccess = true;
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="isSuccess">指示操作是否成功的标志</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="result">PLC结果</param>
        public PLCRunResult(bool isSuccess, string errorMsg, object result)
        {
            IsSuccess = isSuccess;
            ErrorMsg = errorMsg;
            Result = result;
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="isSuccess">指示操作是否成功的标志</param>
        /// <param name="errorMsg">错误信息</param>
        public PLCRunResult(bool isSuccess, string errorMsg)
        {
            // Result stays null; use this overload for failures that have no data.
            IsSuccess = isSuccess;
            ErrorMsg = errorMsg;
        }
    }
}
