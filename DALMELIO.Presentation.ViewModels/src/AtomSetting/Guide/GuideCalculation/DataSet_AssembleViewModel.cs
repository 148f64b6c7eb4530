/*
 * Edits the assemble part of the data-set settings. It holds two reference-item editors for source
 * and target, and three coordinate groups for source feature, source robot and target feature.
 * Each is bound to the matching field of the DataSet_Assemble object in the atom's setting. All
 * five are created in the constructor and cleaned in OnClean.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class DataSet_AssembleViewModel : StepViewModel
    {
        /// <summary>
        /// Single reference-item editors bound to the source and target fields.
        /// </summary>
        RefItemControlViewModel _sourceVM;
        RefItemControlViewModel _targetVM;

        /// <summary>
        /// Only the target has a feature group; there is no target robot group in this part.
        /// </summary>
        CoordinateViewModel _targetFeatureVM;
        CoordinateViewModel _sourceFeatureVM;
        CoordinateViewModel _sourceRobotVM;

        public DataSet_AssembleViewModel(IAtom atom) : base(atom)
        {
            // The atom's setting must be an AtomGuideCalculationSetting; it is cast once and
            // reused for every editor.
            AtomGuideCalculationSetting setting = atom.Setting as AtomGuideCalculationSetting;
            DataSet_Assemble item = setting.SettingData.Assemble;

            // Each editor is bound to one field of the assemble section and given a fixed
            // description key.
            _sourceVM = new AtomRefItemControlViewModel(atom, setting, item.Source) { Description = "Atom.GuideCalculation.Data.Assemble.Source" };
            _targetVM = new AtomRefItemControlViewModel(atom, setting, item.Target) { Description = "Atom.GuideCalculation.Data.Assemble.Target" };
            // Coordinate groups take the base class's Atom and build their own X, Y and R editors;
            // Description and Tip are fixed key strings.
            _sourceFeatureVM = new CoordinateViewModel(Atom, item.SourceFeature) { Description = "Atom.GuideCalculation.Data.Assemble.Source.Feature", Tip= "Atom.GuideCalculation.Data.Assemble.Source.FeatureTip" };
            _sourceRobotVM = new CoordinateViewModel(Atom, item.SourceRobot) { Description= "Atom.GuideCalculation.Data.Assemble.Source.Robot", Tip = "Atom.GuideCalculation.Data.Assemble.Source.RobotTip" };
            _targetFeatureVM = new CoordinateViewModel(Atom, item.TargetFeature) { Description = "Atom.GuideCalculation.Data.Assemble.Target.Feature", Tip = "Atom.GuideCalculation.Data.Assemble.Target.FeatureTip" };
        }

        public RefItemControlViewModel SourceVM
        {
            get => _sourceVM;
            set
            {
                if (_sourceVM == value)
                    return;

                _sourceVM = value;
                RaisePropertyChanged(nameof(SourceVM));
            }
        }
        public RefItemControlViewModel TargetVM
        {
            get => _targetVM;
            set
            {
                if (_targetVM == value)
                    return;

                _targetVM = value;
                RaisePropertyChanged(nameof(TargetVM));
            }
        }

        public CoordinateViewModel TargetFeatureVM
        {
            get => _targetFeatureVM;
            set
            {
                if (_targetFeatureVM == value)
                    return;

                _targetFeatureVM = value;
                RaisePropertyChanged(nameof(TargetFeatureVM));
            }
        }
        public CoordinateViewModel SourceFeatureVM
        {
            get => _sourceFeatureVM;
            set
            {
                if (_sourceFeatureVM == value)
                    return;

                _sourceFeatureVM = value;
                RaisePropertyChanged(nameof(SourceFeatureVM));
            }
        }
        public CoordinateViewModel SourceRobotVM
        {
            get => _sourceRobotVM;
            set
            {
                if (_sourceRobotVM == value)
                    return;

                _sourceRobotVM = value;
                RaisePropertyChanged(nameof(SourceRobotVM));
            }
        }

        /// <summary>
        /// Cleans both reference editors and all three coordinate groups after the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _sourceVM.Clean();
            _targetVM.Clean();

            _targetFeatureVM.Clean();
            _sourceFeatureVM.Clean();
            _sourceRobotVM.Clean();
        }
    }
}
