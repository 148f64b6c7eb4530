/*
 * Binds the struct page to the setting's read-only struct data info. It shows the page only when
 * read-only structs are enabled and the model supports struct data.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcReadOnlyStructDataPageViewMode : PlcStructDataPageViewMode
    {
        public PlcReadOnlyStructDataPageViewMode(PlcViewModeBase plcVm)
            : base(plcVm)
        {
            // The base constructor leaves PlcStructDataInfoVm null, so it must be assigned here.
            PlcStructDataInfoVm = new PlcStructDataInfoViewModel(plcVm, PlcSetting.ReadOnlyStructDataInfo);
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
            IsVisible = PlcSetting.IsReadOnlyStructEnabled && PlcSetting.Model.IsSupportStructData();
        }
    }
}
