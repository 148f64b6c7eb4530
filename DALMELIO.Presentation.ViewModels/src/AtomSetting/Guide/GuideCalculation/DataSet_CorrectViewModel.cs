/*
 * Edits the correct part of the data-set settings. It holds reference-item editors for the
 * workpiece and train fields. It also holds feature and robot coordinate groups for both the
 * workpiece and the train, four groups in all. Each is bound to the matching field of the
 * DataSet_Correct object in the atom's setting. Everything is built in the constructor and cleaned
 * in OnClean.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class DataSet_CorrectViewModel : StepViewModel
    {
        /// <summary>
        /// Single reference items for the workpiece and train values.
        /// </summary>
        RefItemControlViewModel _workpieceVM;
        RefItemControlViewModel _trainVM;

        /// <summary>
        /// Unlike the grab part, both the workpiece and the train have a robot coordinate group
        /// here.
        /// </summary>
        CoordinateViewModel _workpieceFeatureVM;
        CoordinateViewModel _workpieceRobotVM;
        CoordinateViewModel _trainFeatureVM;
        CoordinateViewModel _trainRobotVM;


        public DataSet_CorrectViewModel(IAtom atom) : base(atom)
        {
            // The atom's setting must be an AtomGuideCalculationSetting; it also serves as the
            // owning setting of the two reference editors.
            AtomGuideCalculationSetting setting = atom.Setting as AtomGuideCalculationSetting;

            // The correct section of the data set; every editor below binds to one of its fields.
            DataSet_Correct item = setting.SettingData.Correct;
            _workpieceVM = new AtomRefItemControlViewModel(atom, setting, item.Workpiece) { Description = "Atom.GuideCalculation.Data.Correct.Workpiece" };
            _trainVM = new AtomRefItemControlViewModel(atom, setting, item.Train) { Description = "Atom.GuideCalculation.Data.Correct.Train" };

            // Each group builds its own X, Y and R editors and gets fixed Description and Tip
            // keys.
            _workpieceFeatureVM = new CoordinateViewModel(Atom, item.WorkpieceFeature) { Description = "Atom.GuideCalculation.Data.Correct.Workpiece.Feature", Tip = "Atom.GuideCalculation.Data.Correct.Workpiece.FeatureTip" };
            _workpieceRobotVM = new CoordinateViewModel(Atom, item.WorkpieceRobot) { Description = "Atom.GuideCalculation.Data.Correct.Workpiece.Robot", Tip = "Atom.GuideCalculation.Data.Correct.Workpiece.RobotTip" };
            _trainFeatureVM = new CoordinateViewModel(Atom, item.TrainFeature) { Description = "Atom.GuideCalculation.Data.Correct.Train.Feature", Tip = "Atom.GuideCalculation.Data.Correct.Train.FeatureTip" };
            _trainRobotVM = new CoordinateViewModel(Atom, item.TrainRobot) { Description = "Atom.GuideCalculation.Data.Correct.Train.Robot", Tip = "Atom.GuideCalculation.Data.Correct.Train.RobotTip" };
        }

        /// <summary>
        /// Like every property here, the setter raises PropertyChanged only when the reference
        /// actually changes.
        /// </summary>
        public RefItemControlViewModel WorkpieceVM
        {
            get => _workpieceVM;
            set
            {
                if (_workpieceVM == value)
                    return;

                _workpieceVM = value;
                RaisePropertyChanged(nameof(WorkpieceVM));
            }
        }
        public RefItemControlViewModel TrainVM
        {
            get => _trainVM;
            set
            {
                if (_trainVM == value)
                    return;

                _trainVM = value;
                RaisePropertyChanged(nameof(TrainVM));
            }
        }

        public CoordinateViewModel WorkpieceFeatureVM
        {
            get => _workpieceFeatureVM;
            set
            {
                if (_workpieceFeatureVM == value)
                    return;

                _workpieceFeatureVM = value;
                RaisePropertyChanged(nameof(WorkpieceFeatureVM));
            }
        }
        public CoordinateViewModel WorkpieceRobotVM
        {
            get => _workpieceRobotVM;
            set
            {
                if (_workpieceRobotVM == value)
                    return;

                _workpieceRobotVM = value;
                RaisePropertyChanged(nameof(WorkpieceRobotVM));
            }
        }
        public CoordinateViewModel TrainFeatureVM
        {
            get => _trainFeatureVM;
            set
            {
                if (_trainFeatureVM == value)
                    return;

                _trainFeatureVM = value;
                RaisePropertyChanged(nameof(TrainFeatureVM));
            }
        }
        public CoordinateViewModel TrainRobotVM
        {
            get => _trainRobotVM;
            set
            {
                if (_trainRobotVM == value)
                    return;

                _trainRobotVM = value;
                RaisePropertyChanged(nameof(TrainRobotVM));
            }
        }

        /// <summary>
        /// Cleans the two reference editors and the four coordinate groups after the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _workpieceVM.Clean();
            _trainVM.Clean();

            _workpieceFeatureVM.Clean();
            _workpieceRobotVM.Clean();
            _trainFeatureVM.Clean();
            _trainRobotVM.Clean();
        }
    }
}
