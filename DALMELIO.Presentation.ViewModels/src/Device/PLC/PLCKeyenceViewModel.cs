/*
 * Keyence PLC settings view model: takes the Slot property out of the item list and hides it again
 * on every control-state update.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PLCKeyenceViewModel : PlcViewModeBase
    {
        public PLCKeyenceViewModel(IDevice deviceEntity)
            : base(deviceEntity, PLCProfinetEnum.KEYENCE)
        {
            Items.Remove(Slot);
        }

        public override void UpdateControlState()
        {
            // Slot is hidden before the base update runs.
            Slot.IsVisible = false;
            base.UpdateControlState();
        }
    }
}
