/*
 * An offline response that adds nothing beyond `DeviceResponse`.
 */
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class OfflineResponse : DeviceResponse, IOfflineResponse
    {
        public OfflineResponse() { }
    }
}
