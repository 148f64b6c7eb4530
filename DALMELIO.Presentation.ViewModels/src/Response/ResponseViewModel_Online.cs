/*
 * Online response editor that adds only a fixed CurrentOnLineStatus of On to the shared TCP and
 * PLC device editors.
 */
namespace DALMELIO.Presentation.ViewModels.Response
{
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.GlobalSignal;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

    public class ResponseViewModel_Online : ResponseViewModel_DeviceBaseSettings
    {
        public ResponseViewModel_Online(
            DALMELIO.Models.Base.Specific.Response.IResponseSetting sourceSetting,
            Services.Zalnovio.Response.OnlineSetting cloneSetting)
            : base("Response.Online", sourceSetting, cloneSetting)
        {
        }

        public OnLineStatus CurrentOnLineStatus => OnLineStatus.On;
    }
}
