/*
 * Siemens PLC settings view model that only relabels Port with the PLC.RackPort description key.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcSiemensViewModel : PlcViewModeBase
    {
        public PlcSiemensViewModel(IDevice deviceEntity)
            : base(deviceEntity, PLCProfinetEnum.SIEMENS)
        {
            Port.Description = "PLC.RackPort";
        }
    }
}
