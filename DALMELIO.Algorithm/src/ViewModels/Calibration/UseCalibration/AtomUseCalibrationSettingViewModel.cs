/*
 * Settings view model of the use-calibration atom: besides the base pages it adds the file
 * selection page and a record view of the atom's calibration data, inserted at position 1 of the
 * records. The record is rebuilt after every run and when a file is picked on the page, and the
 * page's controls are editable only while the service status is Stop.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Calibration.UseCalibration
{
    /// <summary>
    /// 标定算子的设置ViewModel
    /// </summary>
    public class AtomUseCalibrationSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomUseCalibrationSettingPageViewModel _settingVM;
        private VPRecordViewModel _calibrationRecordVM;

        public AtomUseCalibrationSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _calibrationRecordVM =
                new VPRecordViewModel(Atom, (atom as AtomUseCalibration).CreateCalibrationRecord(), true);
            // _settingVM is assigned only in InitializeSettingItems, so this adds whatever page
            // that override created.
            PageVMs.Add(_settingVM);
            // Index 1 places the calibration record directly after the first existing record.
            RecordsVM.InsertRecordVM(1, _calibrationRecordVM);
            SelectedPageVM = _settingVM;
        }

        /// <summary>
        /// 标定参数记录
        /// </summary>
        public VPRecordViewModel CalibrationRecordVM => _calibrationRecordVM;

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _settingVM = new AtomUseCalibrationSettingPageViewModel(this)
            {
            };
        }

        // 这个界面，不需要ROI
        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {
        }

        protected override void AtomRan()
        {
            base.AtomRan();
            // Each run rebuilds the record from the atom, so the shown calibration data follows
            // the latest run.
            var record = (this.Atom as AtomUseCalibration).CreateCalibrationRecord();
            _calibrationRecordVM.UpdateRecord(record);
        }

        /// <summary>
        /// 运行中的状态不可编辑
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Guarded because _settingVM stays null until InitializeSettingItems assigns it.
            if (_settingVM != null)
            {
                // Editing is allowed only when the service reports RunningStatus.Stop, and the
                // space name box follows the same flag.
                _settingVM.IsControlEnabled = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stop;
                _settingVM.SpaceNameVM.IsEnabled = _settingVM.IsControlEnabled;
            }
        }
    }
}
