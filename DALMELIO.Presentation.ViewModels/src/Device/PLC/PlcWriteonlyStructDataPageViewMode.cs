/*
 * Binds the struct page to the write-only struct data info and shows it only when the setting
 * enables write-only structs.
 */
namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcWriteOnlyStructDataPageViewMode : PlcStructDataPageViewMode
    {
        public PlcWriteOnlyStructDataPageViewMode(PlcViewModeBase plcVm)
            : base(plcVm)
        {
            PlcStructDataInfoVm = new PlcStructDataInfoViewModel(plcVm, PlcSetting.WriteOnlyStructDataInfo);
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
            // Visibility is set after the base update has computed the command states.
            IsVisible = PlcSetting.IsWriteOnlyStructEnabled;
        }
    }
}
