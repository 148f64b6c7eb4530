/*
 * Holds the outcome of a light operation: a success flag, an error message, and an optional result
 * object. Only the constructor that takes just a result object sets success on its own.
 */
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class LightRunResult : ILightRunResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMsg { get; set; }

        public object Result { get; set; }

        /// <summary>
        /// Leaves IsSuccess false and both ErrorMsg and Result null until they are assigned.
        /// </summary>
        public LightRunResult()
        {
        }

        public LightRunResult(bool isSuccess)
        {
            this.IsSuccess = isSuccess;
        }

        public LightRunResult(object result)
        {
            this.Result = result;
            this.IsSuccess = true;
        }

        public LightRunResult(bool isSuccess, string errorMsg, object result)
        {
            this.IsSuccess = isSuccess;
            this.ErrorMsg = errorMsg;
            this.Result = result;
        }

        public LightRunResult(bool isSuccess, string errorMsg)
        {
            this.IsSuccess = isSuccess;
            this.ErrorMsg = errorMsg;
        }
    }
}
