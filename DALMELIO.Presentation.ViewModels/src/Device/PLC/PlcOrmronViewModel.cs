/*
 * OMRON PLC settings view model: relabels Slot with the PLC.NetworkNumber key and appends
 * DataFormat and IsStringSeversal to the item list.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PLCOrmronViewModel : PlcViewModeBase
    {
        public PLCOrmronViewModel(IDevice deviceEntity)
            : base(deviceEntity, PLCProfinetEnum.OMRON)
        {
            Slot.Description = "PLC.NetworkNumber";
            Items.Add(DataFormat);
            Items.Add(IsStringSeversal);
        }
    }
}
