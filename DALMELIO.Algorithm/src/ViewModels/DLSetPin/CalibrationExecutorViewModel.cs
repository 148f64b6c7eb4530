/*
 * Wraps a deep-learning set-pin calibration executor for the UI. It builds one record view model
 * from the executor's calibration record and registers it as the only and selected entry of a
 * record list. It also creates the inner setting view model that lists calibration files.
 * UpdateRecord rebuilds the record from the executor's current state. OnClean cleans the children,
 * then runs the base cleanup, then drops the executor reference.
 */
using DALMELIO.Algorithm.Models.DLSetPin;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.DLSetPin
{
    /// <summary>
    /// 深度学习设针校准执行ViewModel
    /// Deeping learning set pin executor ViewModel
    /// </summary>
    public class CalibrationExecutorViewModel : DLCalibrationExecutorViewModelBase
    {
        private CalibrationExecutor _executor;

        private InnerSettingViewModel _innerSettingVM;

        public VPRecordViewModel RecordVM { get; private set; }

        private VPRecordsViewModel _recordsVM = new VPRecordsViewModel();

        /// <summary>创建执行器</summary>
        /// <param name="atom"></param>
        /// <param name="executor"></param>
        public CalibrationExecutorViewModel(IAtom atom, DALMELIO.Models.Base.Specific.DLSetPin.ICalibrationExecutor executor)
            : base(atom)
        {
            _executor = executor as CalibrationExecutor;
            // RecordVM must exist before the inner setting view model is built, because that
            // constructor may select a saved calibration file and update this record through the
            // parent.
            RecordVM = new VPRecordViewModel(null, _executor.CreateCalibrationRecord(), true);
            _recordsVM.AddRecordVM(RecordVM);

            _recordsVM.SelectedRecordVM = RecordVM;

            // 设置界面ViewModel
            _innerSettingVM = new InnerSettingViewModel(atom, executor, this);
        }
        public override ViewModel RecordsVM
        {
            get => _recordsVM;
            // The as cast stores null for any value that is not a VPRecordsViewModel.
            set => _recordsVM = value as VPRecordsViewModel;
        }

        public override ViewModel InnerSettingVM => _innerSettingVM;

        public override void UpdateRecord()
        {
            RecordVM.UpdateRecord(_executor.CreateCalibrationRecord());
        }

        protected override void OnClean()
        {
            RecordVM.Clean();
            _recordsVM.Clean();
            _innerSettingVM.Clean();
            RecordVM = null;
            _recordsVM = null;
            _innerSettingVM = null;
            base.OnClean();
            _executor = null;
        }
    }
}
