using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 设备响应
    /// </summary>
    public class DeviceResponse : Response, IDeviceResponse
    {
        /// <summary>
        /// 设备对应响应类的响应设置
        /// </summary>
        public IResponseTypeSetting ResponseTypeSettings { get; set; }
    }
}
