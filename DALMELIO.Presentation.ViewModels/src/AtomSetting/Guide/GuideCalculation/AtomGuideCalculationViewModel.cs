/*
 * Builds the guide-calculation settings window as a wizard whose pages are step view models for
 * mode, train, data set, offset and limit. InitializeSettingItems creates the navigate bar over
 * the atom's setting and registers this object with the real-time interop service. It then creates
 * each step, seeds the data-set step with train-file availability and guide mode, builds the page
 * list and restores the saved page. UpdateStepViewModels shows or hides pages from the mode step's
 * flags. UpdateControlStatus locks editing while the running service is not idle, and OnClean
 * undoes the registration and cleans every step.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class AtomGuideCalculationViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Kept so OnClean can clear the back-reference that InitializeSettingItems sets on the
        /// service.
        /// </summary>
        IRealTimeInteropService _realTimeInteropService;

        /// <summary>
        /// Its Items are the pages currently shown, kept in ascending Sequence order by
        /// AddWizardItem.
        /// </summary>
        NavigateBarViewModel<StepViewModel> _wizardViewModel;

        /// <summary>
        /// The mode step's IsAssembleChecked, EnableOffset and EnableLimit decide which other pages
        /// appear.
        /// </summary>
        ModeViewModel _modeVM;
        TrainViewModel _trainVM;
        DataSetViewModel _dataSetVM;
        OffsetViewModel _offsetVM;
        LimitViewModel _limitVM;

        public AtomGuideCalculationViewModel(IAtom atom) : base(atom)
        {
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;

        public NavigateBarViewModel<StepViewModel> WizardViewModel
        {
            get => _wizardViewModel;
            set
            {
                if (_wizardViewModel == value)
                    return;

                _wizardViewModel = value;
                RaisePropertyChanged(nameof(WizardViewModel));
            }
        }

        /// <summary>
        /// Mode and data-set pages are always present; train is hidden when assemble is checked,
        /// and offset and limit follow their flags. For example, with assemble checked, offset off
        /// and limit on, the pages are mode, data set and limit. Can be called repeatedly, since
        /// AddWizardItem skips pages already present.
        /// </summary>
        public void UpdateStepViewModels()
        {
            AddWizardItem(_modeVM, true);
            AddWizardItem(_trainVM, !_modeVM.IsAssembleChecked);
            AddWizardItem(_dataSetVM, true);
            AddWizardItem(_offsetVM, _modeVM.EnableOffset);
            AddWizardItem(_limitVM, _modeVM.EnableLimit);

            // Renumbers after every add or remove so the shown step numbers run 1, 2, 3 with no
            // gaps.
            for (int i = 0; i < _wizardViewModel.Count; i++)
            {
                _wizardViewModel.Items[i].Index = i + 1;
            }
        }
        /// <summary>
        /// Inserts vm before the first page with a higher Sequence, so pages stay sorted however
        /// often they are toggled; a page already in the list is left where it is.
        /// </summary>
        void AddWizardItem(StepViewModel vm, bool isAdd)
        {
            if(isAdd)
            {
                if(!_wizardViewModel.Items.Contains(vm))
                {
                    // Example: if pages with Sequence 1 and 3 are shown and vm has Sequence 2,
                    // next is the Sequence 3 page and vm is inserted at its index, between the
                    // two.
                    StepViewModel next = _wizardViewModel.Items.FirstOrDefault(x => x.Sequence > vm.Sequence);

                    // No later page exists, so vm goes at the end.
                    if (next == null)
                        _wizardViewModel.Add(vm);
                    else
                        _wizardViewModel.Insert(_wizardViewModel.IndexOf(next), vm);
                }
            }
            else
            {
                _wizardViewModel.Remove(vm);
            }
        }

        public void UpdateDataSetGuideMode(GuideMode mode)
        {
            _dataSetVM.GuideMode = mode;
        }

        public void UpdateDataSetTrainFileEnabled(bool enabled)
        {
            _dataSetVM.IsTrainFileEnabled = enabled;
        }

        /// <summary>
        /// Mode, train and data-set editing is allowed only while the service status is Idle;
        /// offset and limit pages are not changed here.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();

            IZalnovioService zalnovio = DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>();

            _modeVM.IsControlEnabled = zalnovio.Status == RunningStatus.Idle;
            _trainVM.IsControlEnabled = zalnovio.Status == RunningStatus.Idle;
            _dataSetVM.IsControlEnabled = zalnovio.Status == RunningStatus.Idle;
            // The source-mode and rotate-direction selectors are separate view models, so they
            // copy the data-set page's flag.
            _dataSetVM.SourceModeVM.IsEnabled = _dataSetVM.IsControlEnabled;
            _dataSetVM.RotateDirectionVM.IsEnabled = _dataSetVM.IsControlEnabled;
        }

        /// <summary>
        /// Steps must exist before UpdateStepViewModels runs, and the page list must be built
        /// before the current index is restored.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            AtomGuideCalculationSetting setting = InputSetting as AtomGuideCalculationSetting;

            // This navigate bar writes each page change back into setting.CurrentIndex.
            _wizardViewModel = new GuideCalculationNavigateManagerViewModel("GuideCalculation", setting);

            _realTimeInteropService = DALMELIO.Core.ServiceManager.Instance.GetService<IRealTimeInteropService>();
            _realTimeInteropService.GuideCalculationViewModel = this;

            _modeVM = new ModeViewModel(Atom);
            _trainVM = new TrainViewModel(Atom);
            _dataSetVM = new DataSetViewModel(Atom);
            Setting_Train train = (Atom.Setting as AtomGuideCalculationSetting).SettingTrain;

            // The train file counts as available only when it is switched on and train data is
            // present.
            _dataSetVM.IsTrainFileEnabled = train.EnableTrainFile && train.TrainData != null;
            _dataSetVM.GuideMode = (Atom.Setting as AtomGuideCalculationSetting).SettingMode.GuidMode;

            _offsetVM = new OffsetViewModel(Atom);
            _limitVM = new LimitViewModel(Atom);

            // After this the saved index is applied if it is above -1; otherwise a previously
            // saved setting opens on the data-set page, and a new one opens on the first page.
            UpdateStepViewModels();

            // 导航历史索引
            if (setting.CurrentIndex > -1)
                _wizardViewModel.CurrentIndex = setting.CurrentIndex;
            else if (setting.HasSaved)
                _wizardViewModel.CurrentIndex = _wizardViewModel.IndexOf(_dataSetVM);
            else
                _wizardViewModel.CurrentIndex = 0;
        }

        /// <summary>
        /// Clears the service's reference to this object before cleaning the navigate bar and all
        /// five steps.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _realTimeInteropService.GuideCalculationViewModel = null;

            _wizardViewModel.Clean();
            _modeVM.Clean();
            _dataSetVM.Clean();
            _trainVM.Clean();
            _offsetVM.Clean();
            _limitVM.Clean();
        }
    }
}
