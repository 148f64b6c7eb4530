using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 心跳
    /// </summary>
    public class HeartbeatResponse : DeviceResponse, IHeartbeatResponse
    {
    }
}
