/*
 * Inovance PLC settings view model: relabels Slot with the PLC.Station key and appends DataFormat
 * and IsStringSeversal to the item list.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.PLC.Inovance;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcInovanceViewModel : PlcViewModeBase
    {
        private PLCInovanceSetting _setting;

        public PlcInovanceViewModel(IDevice deviceEntity)
            : base(deviceEntity, PLCProfinetEnum.INOVANCE)
        {
            // The as cast leaves this null when the device setting is not a PLCInovanceSetting.
            _setting = deviceEntity.Setting as PLCInovanceSetting;
            Slot.Description = "PLC.Station";
            Items.Add(DataFormat);
            Items.Add(IsStringSeversal);
        }
    }
}
