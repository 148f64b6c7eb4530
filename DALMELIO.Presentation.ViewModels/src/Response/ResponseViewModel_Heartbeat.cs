/*
 * Heartbeat response editor: all TCP and PLC controls come from the device base class, and the
 * constructor only keeps the clone typed as HeartbeatSetting.
 */
namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseViewModel_Heartbeat : ResponseViewModel_DeviceBaseSettings
    {
        private Services.Zalnovio.Response.HeartbeatSetting heartbeatSetting;

        public ResponseViewModel_Heartbeat(
            DALMELIO.Models.Base.Specific.Response.IResponseSetting sourceSetting,
            Services.Zalnovio.Response.HeartbeatSetting cloneSetting)
            : base("Response.Heartbeat", sourceSetting, cloneSetting)
        {
            this.heartbeatSetting = cloneSetting;
        }
    }
}
