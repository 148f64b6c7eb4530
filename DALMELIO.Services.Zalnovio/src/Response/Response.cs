/*
 * Base result type that carries a ResponseStatus. Fail is a shortcut that builds a plain Response
 * with Status set to Failed, not one of the device response subtypes.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 响应类
    /// </summary>
    public class Response : IResponse
    {
        /// <summary>
        /// 指令处理结果
        /// </summary>
        public ResponseStatus Status { get; set; }

        /// <summary>
        /// 返回一个失败的处理结果
        /// </summary>
        public static Response Fail()
        {
            return new Response() { Status = ResponseStatus.Failed };
        }
    }
}
