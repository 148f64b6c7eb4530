using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 在线响应
    /// </summary>
    public class OnlineResponse : DeviceResponse, IOnlineResponse
    {
    }
}
