/*
 * Edits the grab part of the data-set settings. It holds reference-item editors for the workpiece
 * and train fields, and coordinate groups for workpiece feature, train feature and train robot.
 * Each is bound to the matching field of the DataSet_Grab object in the atom's setting. All are
 * created in the constructor and cleaned in OnClean.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class DataSet_GrabViewModel : StepViewModel
    {
        /// <summary>
        /// Single reference items bound to the workpiece and train fields.
        /// </summary>
        RefItemControlViewModel _workpieceVM;
        RefItemControlViewModel _trainVM;

        /// <summary>
        /// The workpiece has only a feature group here, while the train has both feature and robot
        /// groups.
        /// </summary>
        CoordinateViewModel _workpieceFeatureVM;
        CoordinateViewModel _trainFeatureVM;
        CoordinateViewModel _trainRobotVM;


        public DataSet_GrabViewModel(IAtom atom) : base(atom)
        {
            // The atom's setting must be an AtomGuideCalculationSetting; its grab section supplies
            // every bound field.
            AtomGuideCalculationSetting setting = atom.Setting as AtomGuideCalculationSetting;
            DataSet_Grab item = setting.SettingData.Grab;

            // The reference editors get the cast setting as their owner and a fixed description
            // key.
            _workpieceVM = new AtomRefItemControlViewModel(atom, setting, item.Workpiece) { Description = "Atom.GuideCalculation.Data.Grab.Workpiece" };
            _trainVM = new AtomRefItemControlViewModel(atom, setting, item.Train) { Description = "Atom.GuideCalculation.Data.Grab.Train" };

            // Each coordinate group builds its own X, Y and R editors with fixed Description and
            // Tip keys.
            _workpieceFeatureVM = new CoordinateViewModel(Atom, item.WorkpieceFeature) { Description = "Atom.GuideCalculation.Data.Grab.Workpiece.Feature", Tip = "Atom.GuideCalculation.Data.Grab.Workpiece.FeatureTip" };
            _trainFeatureVM = new CoordinateViewModel(Atom, item.TrainFeature) { Description = "Atom.GuideCalculation.Data.Grab.Train.Feature", Tip = "Atom.GuideCalculation.Data.Grab.Train.FeatureTip" };
            _trainRobotVM = new CoordinateViewModel(Atom, item.TrainRobot) { Description = "Atom.GuideCalculation.Data.Grab.Train.Robot", Tip = "Atom.GuideCalculation.Data.Grab.Train.RobotTip" };
        }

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
        /// Cleans both reference editors and all three coordinate groups after the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _workpieceVM.Clean();
            _trainVM.Clean();
            _workpieceFeatureVM.Clean();
            _trainFeatureVM.Clean();
            _trainRobotVM.Clean();
        }
    }
}
