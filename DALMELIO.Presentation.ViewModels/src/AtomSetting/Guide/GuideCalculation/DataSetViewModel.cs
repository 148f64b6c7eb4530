/*
 * Data-set page of the guide-calculation wizard, with Sequence 3. It wraps the Setting_DataSet
 * section of the atom's setting. Three enum selectors read and write rotate direction, source mode
 * and rotation mode through getter and setter delegates. Four sub-view models (grab, move grab,
 * correct, assemble) each edit their own part of that section. GuideMode and IsTrainFileEnabled
 * are not stored in the setting; the parent wizard pushes them in.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class DataSetViewModel : StepViewModel
    {
        /// <summary>
        /// The live data-set section of the atom's setting, not a copy; the selectors write
        /// straight into it.
        /// </summary>
        Setting_DataSet _setting;

        EnumSettableRadiosHeaderViewModel _rotateDirectionVM;
        EnumSettableRadiosHeaderViewModel _sourceModeVM;
        EnumSettableChoiceHeaderViewModel _rotationModeVM;

        DataSet_GrabViewModel _grabVM;
        DataSet_CorrectViewModel _correctVM;
        DataSet_MoveGrabViewModel _moveGrabVM;
        DataSet_AssembleViewModel _assembleVM;

        /// <summary>
        /// Set by the parent at startup and through its UpdateDataSetTrainFileEnabled.
        /// </summary>
        bool _isTrainFileEnabled;

        /// <summary>
        /// Stays Grab until the parent assigns the saved mode during its own initialization.
        /// </summary>
        GuideMode _guideMode = GuideMode.Grab;

        public DataSetViewModel(IAtom atom) : base(atom)
        {
            // The parent uses Sequence to place this page after any page with a lower Sequence and
            // before any with a higher one.
            Sequence = 3;
            Header = TranslateHelper.GetTranslation("Atom.GuideCalculation.Step.Data", false);
            // Assigned before InitializeSettingItems so the selector delegates created there have
            // a setting to read and write.
            _setting = (atom.Setting as AtomGuideCalculationSetting).SettingData;

            InitializeSettingItems();
        }

        public EnumSettableRadiosHeaderViewModel RotateDirectionVM
        {
            get => _rotateDirectionVM;
            set
            {
                if (_rotateDirectionVM == value)
                    return;

                _rotateDirectionVM = value;
                RaisePropertyChanged(nameof(RotateDirectionVM));
            }
        }

        public EnumSettableRadiosHeaderViewModel SourceModeVM
        {
            get => _sourceModeVM;
            set
            {
                if (_sourceModeVM == value)
                    return;

                _sourceModeVM = value;
                RaisePropertyChanged(nameof(SourceModeVM));
            }
        }
        public EnumSettableChoiceHeaderViewModel RotationModeVM
        {
            get => _rotationModeVM;
            set
            {
                if (_rotationModeVM == value)
                    return;

                _rotationModeVM = value;
                RaisePropertyChanged(nameof(RotationModeVM));
            }
        }

        /// <summary>
        /// Reads and writes the setting directly. Going through this property rather than the field
        /// announces the change to bound views.
        /// </summary>
        public SourceMode SelectedSourceMode
        {
            get => _setting.SourceMode;
            set
            {
                if (_setting.SourceMode == value)
                    return;
                _setting.SourceMode = value;
                RaisePropertyChanged(nameof(SelectedSourceMode));

                _setting.SourceMode = value;
            }
        }
        /// <summary>
        /// Only notifies on change. The value is not saved to the setting here.
        /// </summary>
        public GuideMode GuideMode
        {
            get => _guideMode;
            set
            {
                if (_guideMode == value)
                    return;

                _guideMode = value;
                RaisePropertyChanged(nameof(GuideMode));
            }
        }
        public DataSet_GrabViewModel GrabViewModel
        {
            get => _grabVM;
            set
            {
                if (_grabVM == value)
                    return;

                _grabVM = value;
                RaisePropertyChanged(nameof(GrabViewModel));
            }
        }
        public DataSet_CorrectViewModel CorrectVM
        {
            get => _correctVM;
            set
            {
                if (_correctVM == value)
                    return;

                _correctVM = value;
                RaisePropertyChanged(nameof(CorrectVM));
            }
        }
        public DataSet_MoveGrabViewModel MoveGrabVM
        {
            get => _moveGrabVM;
            set
            {
                if (_moveGrabVM == value)
                    return;

                _moveGrabVM = value;
                RaisePropertyChanged(nameof(MoveGrabVM));
            }
        }
        public DataSet_AssembleViewModel AssembleVM
        {
            get => _assembleVM;
            set
            {
                if (_assembleVM == value)
                    return;

                _assembleVM = value;
                RaisePropertyChanged(nameof(AssembleVM));
            }
        }

        /// <summary>
        /// Only notifies when the value differs, so the parent can push the same value repeatedly
        /// at no cost.
        /// </summary>
        public bool IsTrainFileEnabled
        {
            get => _isTrainFileEnabled;
            set
            {
                if (value == _isTrainFileEnabled)
                    return;

                _isTrainFileEnabled = value;
                RaisePropertyChanged(nameof(IsTrainFileEnabled));
            }
        }
        /// <summary>
        /// Each selector gets a setter that casts the boxed enum value p back to its enum type, and
        /// a getter that reads the current value.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _rotateDirectionVM = new EnumSettableRadiosHeaderViewModel("Atom.GuideCalculation.Data.RotateDirection", typeof(RotateDirection),
                p => _setting.RotateDirection = (RotateDirection)p, () => _setting.RotateDirection);

            // Source mode goes through SelectedSourceMode instead of the setting so a
            // PropertyChanged is raised when the user changes it.
            _sourceModeVM = new EnumSettableRadiosHeaderViewModel("Atom.GuideCalculation.Data.SourceMode", typeof(SourceMode),
                p => SelectedSourceMode = (SourceMode)p, () => SelectedSourceMode);

            _rotationModeVM = new EnumSettableChoiceHeaderViewModel("Atom.GuideCalculation.Data.RotationMode", typeof(RotationMode),
                p => _setting.RotationMode = (RotationMode)p, () => _setting.RotationMode);

            // Each sub-view model reads its own part of SettingData from the atom's setting.
            _grabVM = new DataSet_GrabViewModel(Atom);
            _moveGrabVM = new DataSet_MoveGrabViewModel(Atom);
            _correctVM = new DataSet_CorrectViewModel(Atom);
            _assembleVM = new DataSet_AssembleViewModel(Atom);
        }
        /// <summary>
        /// Cleans the four sub-view models; the three selectors are not cleaned here.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _grabVM.Clean();
            _moveGrabVM.Clean();
            _correctVM.Clean();
            _assembleVM.Clean();
        }
    }
}
