/*
 * Drives the calibration wizard as an ordered list of step view models that share one
 * CalibManager. InitializeItems builds each step, wires the mode-change events to UpdateItems, and
 * then jumps to the step saved in the setting's LastIndex. Every later index change writes back to
 * LastIndex, so the position survives reopening. UpdateItems shows or hides the checkerboard and
 * feature steps based on the main camera stand's settings and renumbers what remains. On the first
 * step with load-from-file set, Next tears everything down, loads a calibration file into the
 * atom's setting and rebuilds the wizard around the setting's manager.
 */
using System;
using System.Linq;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public abstract class CalibrationNavigateManagerViewModel
       : NavigateBarViewModel<NavigateBarItemViewModel>
    {
        /// <summary>
        /// Passed to every step view model. DoOnClean clears it, and OnNextCommandExecuted assigns
        /// a fresh one before InitializeItems runs again.
        /// </summary>
        CalibManager _calibManager;
        /// <summary>
        /// Each step is also kept in its own field so UpdateItems can test membership, insert it
        /// relative to its neighbours, and remove it.
        /// </summary>
        NavigateStartStepViewModel _startStepVM;
        NavigateCameraModeStepViewModel _cameraModeStepVM;
        NavigateMotionDeviceModeStepViewModel _motionDeviceModeStepVM;
        NavigateCameraAssemblyModeStepViewModel _cameraAssemblyModeStepVM;
        NavigateIsManualStepViewModel _isManualStepVM;
        NavigateCalibTargetModeStepViewModel _calibTargetModeStepVM;
        NavigateCommandSourceModeStepViewModel _commandSourceModeStepVM;
        NavigateGeneralConfigStepViewModel _generalConfigStepVM;
        NavigateCommandStepViewModel _commandStepVM;
        NavigateCheckerboardStepViewModel _checkerboardStepVM;
        NavigateFeatureStepViewModel _featureStepVM;
        NavigateExecutingStepViewModel _executingStepVM;
        NavigateResultStepViewModel _resultStepVM;

        #region P/I

        /// <summary>
        /// Supplies the checkerboard step for the subclass. The base constructor calls
        /// InitializeItems, so this override runs before the derived constructor body. It can
        /// therefore rely only on the manager passed in and on fields set by initializers.
        /// </summary>
        abstract protected NavigateCheckerboardStepViewModel CreateNavigateCheckerboardStepViewModel(CalibManager calibManager);

        public CalibrationNavigateManagerViewModel(CalibManager calibManager)
           : base("Calibration")
        {
            _calibManager = calibManager;
            InitializeItems();
        }

        internal NavigateStartStepViewModel StartStepVM
        {
            get { return _startStepVM; }
        }

        internal NavigateCameraModeStepViewModel CameraModeStepVM
        {
            get { return _cameraModeStepVM; }
        }

        internal NavigateMotionDeviceModeStepViewModel MotionDeviceModeStepVM
        {
            get { return _motionDeviceModeStepVM; }
        }

        internal NavigateCameraAssemblyModeStepViewModel CameraAssemblyModeStepVM
        {
            get { return _cameraAssemblyModeStepVM; }
        }

        internal NavigateIsManualStepViewModel IsManualStepVM
        {
            get { return _isManualStepVM; }
        }

        internal NavigateCalibTargetModeStepViewModel CalibTargetModeStepVM
        {
            get { return _calibTargetModeStepVM; }
        }

        internal NavigateGeneralConfigStepViewModel GeneralConfigStepVM
        {
            get { return _generalConfigStepVM; }
        }

        internal NavigateCommandStepViewModel CommandStepVM
        {
            get { return _commandStepVM; }
        }

        internal NavigateCheckerboardStepViewModel CheckerboardStepVM
        {
            get { return _checkerboardStepVM; }
        }

        internal NavigateFeatureStepViewModel FeatureStepVM
        {
            get { return _featureStepVM; }
        }

        internal NavigateExecutingStepViewModel ExecutingStepVM
        {
            get { return _executingStepVM; }
        }

        internal NavigateResultStepViewModel ResultStepVM
        {
            get { return _resultStepVM; }
        }


        #endregion

        /// <summary>
        /// Releases the step view models and this class's handlers before the base class runs its
        /// own cleanup.
        /// </summary>
        protected override void OnClean()
        {
            DoOnClean();
            base.OnClean();
        }

        /// <summary>
        /// Also called by OnNextCommandExecuted to tear down before a file load while this view
        /// model stays alive. The manager is dropped first. Handlers are detached before each Clean
        /// so a late mode event cannot reach UpdateItems, which reads the now-null manager.
        /// </summary>
        void DoOnClean()
        {
            _calibManager = null;

            if (_startStepVM != null)
            {
                _startStepVM.Clean();
                _startStepVM = null;
            }

            if (_cameraModeStepVM != null)
            {
                _cameraModeStepVM.CameraModeChanged -= CameraModeStepVM_CameraModeChanged;
                _cameraModeStepVM.Clean();
                _cameraModeStepVM = null;
            }

            if (_motionDeviceModeStepVM != null)
            {
                _motionDeviceModeStepVM.Clean();
                _motionDeviceModeStepVM = null;
            }

            if (_cameraAssemblyModeStepVM != null)
            {
                _cameraAssemblyModeStepVM.Clean();
                _cameraAssemblyModeStepVM = null;
            }

            if (_isManualStepVM != null)
            {
                _isManualStepVM.Clean();
                _isManualStepVM = null;
            }

            if (_calibTargetModeStepVM != null)
            {
                _calibTargetModeStepVM.CalibTargetModeChanged -= CalibTargetModeStepVM_CalibTargetModeChanged;
                _calibTargetModeStepVM.NeedDistortionCorrectionChanged -= CalibTargetModeStepVM_NeedDistortionCorrectionChanged;
                _calibTargetModeStepVM.Clean();
                _calibTargetModeStepVM = null;
            }
             
            if (_generalConfigStepVM != null)
            {
                _generalConfigStepVM.Clean();
                _generalConfigStepVM = null;
            }

            if (_commandStepVM != null)
            {
                _commandStepVM.Clean();
                _commandStepVM = null;
            }

            if (_checkerboardStepVM != null)
            {
                _checkerboardStepVM.Clean();
                _checkerboardStepVM = null;
            }

            if (_featureStepVM != null)
            {
                _featureStepVM.Clean();
                _featureStepVM = null;
            }

            if (_executingStepVM != null)
            {
                _executingStepVM.Clean();
                _executingStepVM = null;
            }

            if (_resultStepVM != null)
            {
                _resultStepVM.Clean();
                _resultStepVM = null;
            }
        }

        /// <summary>
        /// Clear runs first so a rebuild after a file load starts from an empty list. The numbers
        /// passed to the constructors are only starting values, because UpdateItems renumbers every
        /// item in list order afterwards.
        /// </summary>
        protected override void InitializeItems()
        {
            Clear();

            _startStepVM = new NavigateStartStepViewModel(_calibManager, 1, Translate("StartStep"), string.Empty, true) { Tag = NavigateStepType.Start };
            Add(_startStepVM);

            _cameraModeStepVM = new NavigateCameraModeStepViewModel(_calibManager, 2, Translate("CameraModeStep"), string.Empty, true) { Tag = NavigateStepType.CameraMode };
            // Removing before adding keeps a single subscription of this handler even if the same
            // instance were wired again.
            _cameraModeStepVM.CameraModeChanged -= CameraModeStepVM_CameraModeChanged;
            _cameraModeStepVM.CameraModeChanged += CameraModeStepVM_CameraModeChanged;
            Add(_cameraModeStepVM);

            _motionDeviceModeStepVM = new NavigateMotionDeviceModeStepViewModel(_calibManager, 3, Translate("MotionDeviceModeStep"), string.Empty, true) { Tag = NavigateStepType.MotionDeviceMode };
            Add(_motionDeviceModeStepVM);

            _cameraAssemblyModeStepVM = new NavigateCameraAssemblyModeStepViewModel(_calibManager, 4, Translate("CameraAssemblyModeStep"), string.Empty, true) { Tag = NavigateStepType.CameraAssemblyMode };
            Add(_cameraAssemblyModeStepVM);

            _isManualStepVM = new NavigateIsManualStepViewModel(_calibManager, 5, Translate("IsManualStep"), string.Empty, true) { Tag = NavigateStepType.IsManual };
            Add(_isManualStepVM);

            _calibTargetModeStepVM = new NavigateCalibTargetModeStepViewModel(_calibManager, 6, Translate("CalibTargetModeStep"), string.Empty, true) { Tag = NavigateStepType.CalibTargetMode };
            _calibTargetModeStepVM.CalibTargetModeChanged -= CalibTargetModeStepVM_CalibTargetModeChanged;
            _calibTargetModeStepVM.CalibTargetModeChanged += CalibTargetModeStepVM_CalibTargetModeChanged;
            _calibTargetModeStepVM.NeedDistortionCorrectionChanged -= CalibTargetModeStepVM_NeedDistortionCorrectionChanged;
            _calibTargetModeStepVM.NeedDistortionCorrectionChanged += CalibTargetModeStepVM_NeedDistortionCorrectionChanged;
            Add(_calibTargetModeStepVM);

            _commandSourceModeStepVM = new NavigateCommandSourceModeStepViewModel(_calibManager, 7, Translate("CommandSourceModeStep"), string.Empty, true) { Tag = NavigateStepType.CommandSourceMode };
            Add(_commandSourceModeStepVM);

            _generalConfigStepVM = new NavigateGeneralConfigStepViewModel(_calibManager, 8, Translate("GeneralConfigStep"), string.Empty, true) { Tag = NavigateStepType.GeneralConfig };
            Add(_generalConfigStepVM);

            _commandStepVM = new NavigateCommandStepViewModel(_calibManager, 9, Translate("CommandStep"), string.Empty, true) { Tag = NavigateStepType.Command };
            Add(_commandStepVM);

            // Added right after the command step, which is where UpdateItems would insert it. Its
            // index and tag come from the subclass factory.
            _checkerboardStepVM = CreateNavigateCheckerboardStepViewModel(_calibManager);
            Add(_checkerboardStepVM);

            _featureStepVM = new NavigateFeatureStepViewModel(_calibManager, 10, Translate("FeatureStep"), string.Empty, true) { Tag = NavigateStepType.Feature };
            Add(_featureStepVM);

            _executingStepVM = new NavigateExecutingStepViewModel(_calibManager, 11, Translate("ExecutingStep"), string.Empty, true) { Tag = NavigateStepType.Executing };
            Add(_executingStepVM);

            _resultStepVM = new NavigateResultStepViewModel(_calibManager, 12, Translate("ResultStep"), string.Empty, true, true) { Tag = NavigateStepType.Result };
            Add(_resultStepVM);

            // Applies the current stand settings before navigating, so the restored index refers
            // to the list with the optional steps already added or removed.
            UpdateItems();

            // A negative LastIndex means no position was saved, so the wizard opens on the start
            // step. Otherwise the saved position is reopened; for example, LastIndex 3 restores
            // the fourth item, since the start step is index 0.
            if (_calibManager.Setting.LastIndex >= 0)
                OnGoCurrent(_calibManager.Setting.LastIndex);
            else
                OnGoCurrent(_startStepVM);

        }

        /// <summary>
        /// All three handlers ignore the new value and recompute from the main camera stand's
        /// current settings.
        /// </summary>
        void CameraModeStepVM_CameraModeChanged(DALMELIO.Core.HandEye.CameraMode newValue)
        {
            UpdateItems();
        }

        void CalibTargetModeStepVM_CalibTargetModeChanged(CalibTargetMode newValue)
        {
          UpdateItems();
        }

        void CalibTargetModeStepVM_NeedDistortionCorrectionChanged(bool newValue)
        {
            UpdateItems();
        }

        /// <summary>
        /// Only the first step with IsLoadFromFile set is intercepted. Every other case falls
        /// through to the normal Next.
        /// </summary>
        protected override void OnNextCommandExecuted(object obj)
        {
            if (CurrentIndex == 0 && _calibManager.Setting.IsLoadFromFile)
            {
                // The dialog opens on the desktop and filters by the calibration service's config
                // extension, which is used twice: once in the label and once as the pattern.
                string initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                string fileFullName;
                if (DialogUtilities.OpenFile(
                    $"Calib files(*{_calibManager.CalibrationService.GetConfigFileExtension()})|*{_calibManager.CalibrationService.GetConfigFileExtension()}"
                    , initialDirectory, out fileFullName))
                {
                    // Atom and setting are captured before DoOnClean clears _calibManager, because
                    // both are reached through it.
                    var atom = _calibManager.Atom;
                    var setting = _calibManager.Setting;
                    DoOnClean();
                    (atom.Setting as AtomHandEyeSetting).LoadFromFile(fileFullName);
                    // The manager is taken from the setting after the load, so the rebuilt steps
                    // bind to whatever manager the loaded setting now holds.
                    _calibManager = setting.CalibManager;
                    InitializeItems();
                    // Overrides the position InitializeItems restored, so a successful load always
                    // continues at the camera mode step.
                    OnGoCurrent(_cameraModeStepVM);
                }
              
                // Returning even when the dialog is cancelled keeps the wizard on the start step
                // instead of advancing.
                return;
            }

            base.OnNextCommandExecuted(obj);
        }

        protected override void OnCurrentIndexChanged()
        {
            // Persists every move, so a later InitializeItems returns to this step.
            _calibManager.Setting.LastIndex = CurrentIndex;
        }

        /// <summary>
        /// Keys are prefixed before lookup; for example, "StartStep" becomes
        /// "Atom.Calibration.StartStep".
        /// </summary>
        string Translate(string key)
        {
            return TranslateHelper.Translate($"Atom.Calibration.{key}");
        }


        /// <summary>
        /// Keeps the two optional steps in sync with the main stand. The checkerboard step sits
        /// right after the command step when distortion correction is needed, and the feature step
        /// sits right before the executing step when the target mode is Feature. The Contains
        /// checks make repeated calls harmless. Renumbering then makes Index one-based and
        /// gap-free: with neither optional step the result step is item 11, and with both it is 13.
        /// </summary>
        void UpdateItems()
        {
            if (_calibManager.MainCameraStand.NeedDistortionCorrection)
            {
                if (!Items.Contains(_checkerboardStepVM))
                {
                    // Inserting at the command step's position plus one puts it directly after
                    // that step wherever the list currently holds it.
                    Insert(IndexOf(_commandStepVM) + 1, _checkerboardStepVM);
                }
            }
            else
            {
                if (Items.Contains(_checkerboardStepVM))
                {
                    Remove(_checkerboardStepVM);
                }
            }

            if (_calibManager.MainCameraStand.CalibTargetMode == CalibTargetMode.Feature)
            {
                if (!Items.Contains(_featureStepVM))
                {
                    // Inserting before the executing step also places it after the checkerboard
                    // step when that step is present.
                    Insert(IndexOf(_executingStepVM), _featureStepVM);
                }
            }
            else
            {
                if (Items.Contains(_featureStepVM))
                {
                    Remove(_featureStepVM);
                }
            }

            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Index = i + 1;
            }
        }
    }
}
