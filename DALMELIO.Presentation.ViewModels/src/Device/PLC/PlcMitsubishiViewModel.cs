/*
 * Mitsubishi PLC settings view model that drops the Slot item, labels MultiConnections as
 * unsupported and keeps it disabled.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PLCMitsubishiViewModel : PlcViewModeBase
    {
        public PLCMitsubishiViewModel(IDevice deviceEntity)
            : base(deviceEntity, PLCProfinetEnum.MITSUBISHI)
        {
            Items.Remove(Slot);
            MultiConnections.Description = TranslateHelper.Translate("PLC.MultiConnectionsNotSupport");
        }

        public override void UpdateControlState()
        {
            // The base update runs first, so the disabled state set next is the one that remains.
            base.UpdateControlState();
            MultiConnections.IsEnabled = false;
        }
    }
}
