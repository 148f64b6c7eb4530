/*
 * Three PLC view models share one base: each passes its protocol enum, relabels the Slot field and
 * adds the data format and string option items. Beckhoff and Allen-Bradley show Slot as a network
 * number. ModBus shows it as a station, hides the model field, and hides MultiConnections after
 * each base control-state update.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PLCBeckhoffViewModel : PlcViewModeBase
    {
        public PLCBeckhoffViewModel(IDevice deviceEntity) : base(deviceEntity, PLCProfinetEnum.BECKHOFF)
        {
            Slot.Description = "PLC.NetworkNumber";
            Items.Add(DataFormat);
            Items.Add(IsStringSeversal);
        }
    }

    public class PLCAllenBradleyViewModel : PlcViewModeBase
    {
        public PLCAllenBradleyViewModel(IDevice deviceEntity) : base(deviceEntity, PLCProfinetEnum.ALLENBRADLEY)
        {
            Slot.Description = "PLC.NetworkNumber";
            Items.Add(DataFormat);
            Items.Add(IsStringSeversal);
        }
    }

    public class PLCModBusViewModel : PlcViewModeBase
    {
        private Services.Zalnovio.Device.PLC.ModBus.PLCModBusSetting _setting;

        public PLCModBusViewModel(IDevice deviceEntity) : base(deviceEntity, PLCProfinetEnum.MODBUS)
        {
            // The cast yields null when the device setting is not a ModBus setting.
            _setting = deviceEntity.Setting as Services.Zalnovio.Device.PLC.ModBus.PLCModBusSetting;
            Slot.Description = "PLC.Station";
            Model.IsVisible = false;
            Items.Add(DataFormat);
            Items.Add(IsStringSeversal);
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
            // Runs after the base update, so whatever the base sets, MultiConnections ends up
            // hidden for ModBus.
            MultiConnections.IsVisible = false;
        }
    }
}
