/*
 * Setting view model for the record-creating atom with a single page: InitializeSettingItems
 * builds the page, the constructor adds and selects it, and the ROI and input-image hooks do
 * nothing.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Record;

namespace DALMELIO.Algorithm.ViewModels.Record.CreateRecord
{
    public class AtomCreateRecordSettingViewModel : AtomAlgoSettingViewModelBase
    {
        AtomCreateRecordSettingPageViewModel _settingVM;

        public AtomCreateRecordSettingViewModel(AtomAlgoBase atom)
            : base(atom)
        {
            PageVMs.Add(_settingVM);
            SelectedPageVM = _settingVM;
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _settingVM = new AtomCreateRecordSettingPageViewModel(this);
        }

        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {
        }
    }
}
