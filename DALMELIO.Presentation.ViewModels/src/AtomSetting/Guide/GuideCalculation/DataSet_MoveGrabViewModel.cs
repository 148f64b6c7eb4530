/*
 * Builds the editing surface for the move-after-grab data set of a guide-calculation atom. The
 * constructor reads the MoveGrab block from the atom's guide-calculation setting. It wraps two
 * entries in reference-item view models and five in coordinate view models, each labelled with
 * resource keys for its description and tip. The seven children are exposed as change-notifying
 * properties, and OnClean runs the base cleanup and then cleans each of them.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    /// <summary>
    /// 抓取后移动
    /// </summary>
    public class DataSet_MoveGrabViewModel : StepViewModel
    {
        /// <summary>
        /// The StepViewModel base constructor assigns Atom before this body runs, so the atom
        /// parameter and the Atom property used below are the same object.
        /// </summary>
        public DataSet_MoveGrabViewModel(IAtom atom) : base(atom)
        {
            // The as cast yields null when the setting is another type, and the next line then
            // throws a NullReferenceException, so this view model works only with atoms carrying
            // an AtomGuideCalculationSetting.
            var atomSetting = Atom.Setting as AtomGuideCalculationSetting;
            var datas = atomSetting.SettingData.MoveGrab;

            // Workpiece and Train are shown as reference items tied to the atom and its setting.
            // Their Description strings are resource keys passed as they are, not run through
            // TranslateHelper here. Fields are assigned directly, so no PropertyChanged is raised
            // during construction.
            _workpieceVM = new AtomRefItemControlViewModel(atom, atomSetting, datas.Workpiece) { Description = "Atom.GuideCalculation.Data.MoveGrab.Workpiece" };
            _trainVM = new AtomRefItemControlViewModel(atom, atomSetting, datas.Train) { Description = "Atom.GuideCalculation.Data.MoveGrab.Train" };
            // The five coordinate entries share one pattern: each wraps the matching coordinate of
            // the MoveGrab data and gets a Description key plus a Tip key with the same prefix.
            _workpieceFeatureVM = new CoordinateViewModel(Atom, datas.WorkpieceFeature) {
                Description = "Atom.GuideCalculation.Data.MoveGrab.Workpiece.Feature",
                Tip = "Atom.GuideCalculation.Data.MoveGrab.Workpiece.FeatureTip"
            };
            _workpieceRobotVM = new CoordinateViewModel(Atom, datas.WorkpieceRobot) {
                Description = "Atom.GuideCalculation.Data.MoveGrab.Workpiece.Robot",
                Tip = "Atom.GuideCalculation.Data.MoveGrab.Workpiece.RobotTip"
            };
            _trainFeatureVM = new CoordinateViewModel(Atom, datas.TrainFeature) {
                Description = "Atom.GuideCalculation.Data.MoveGrab.Train.Feature",
                Tip = "Atom.GuideCalculation.Data.MoveGrab.Train.FeatureTip"
            };
            _trainRobotVM = new CoordinateViewModel(Atom, datas.TrainRobot) {
                Description = "Atom.GuideCalculation.Data.MoveGrab.Train.Robot",
                Tip = "Atom.GuideCalculation.Data.MoveGrab.Train.RobotTip"
            };
            _calibrateRobotVM = new CoordinateViewModel(Atom, datas.CalibrateRobot) {
                Description = "Atom.GuideCalculation.Data.MoveGrab.Calibrate.Robot",
                Tip = "Atom.GuideCalculation.Data.MoveGrab.Calibrate.RobotTip"
            };
        }

        #region 属性
        private DALMELIO.Presentation.ViewModels.Common.Reference.RefItemControlViewModel _workpieceVM;
        /// <summary>
        /// Typed as the base RefItemControlViewModel while the constructor stores an
        /// AtomRefItemControlViewModel. The setter compares references and raises PropertyChanged
        /// only on a real change. The replaced child is not cleaned by the setter.
        /// </summary>
        public DALMELIO.Presentation.ViewModels.Common.Reference.RefItemControlViewModel WorkpieceVM
        {
            get
            {
                return _workpieceVM;
            }

            set
            {
                if (_workpieceVM != value)
                {
                    _workpieceVM = value;
                    RaisePropertyChanged("WorkpieceVM");
                }
            }
        }

        private DALMELIO.Presentation.ViewModels.Common.Reference.RefItemControlViewModel _trainVM;
        public DALMELIO.Presentation.ViewModels.Common.Reference.RefItemControlViewModel TrainVM
        {
            get
            {
                return _trainVM;
            }

            set
            {
                if (_trainVM != value)
                {
                    _trainVM = value;
                    RaisePropertyChanged("TrainVM");
                }
            }
        }

        private CoordinateViewModel _workpieceFeatureVM;
        /// <summary>
        /// Same change-only notification pattern as WorkpieceVM, repeated by the other coordinate
        /// properties below.
        /// </summary>
        public CoordinateViewModel WorkpieceFeatureVM
        {
            get { return _workpieceFeatureVM; }
            set
            {
                if (_workpieceFeatureVM != value)
                {
                    _workpieceFeatureVM = value;
                    RaisePropertyChanged("WorkpieceFeatureVM");
                }
            }
        }

        private CoordinateViewModel _workpieceRobotVM;
        public CoordinateViewModel WorkpieceRobotVM
        {
            get { return _workpieceRobotVM; }
            set
            {
                if (_workpieceRobotVM != value)
                {
                    _workpieceRobotVM = value;
                    RaisePropertyChanged("WorkpieceRobotVM");
                }
            }
        }

        private CoordinateViewModel _trainFeatureVM;
        public CoordinateViewModel TrainFeatureVM
        {
            get { return _trainFeatureVM; }
            set
            {
                if (_trainFeatureVM != value)
                {
                    _trainFeatureVM = value;
                    RaisePropertyChanged("TrainFeatureVM");
                }
            }
        }

        private CoordinateViewModel _trainRobotVM;
        public CoordinateViewModel TrainRobotVM
        {
            get { return _trainRobotVM; }
            set
            {
                if (_trainRobotVM != value)
                {
                    _trainRobotVM = value;
                    RaisePropertyChanged("TrainRobotVM");
                }
            }
        }

        private CoordinateViewModel _calibrateRobotVM;
        public CoordinateViewModel CalibrateRobotVM
        {
            get { return _calibrateRobotVM; }
            set
            {
                if (_calibrateRobotVM != value)
                {
                    _calibrateRobotVM = value;
                    RaisePropertyChanged("CalibrateRobotVM");
                }
            }
        }
        #endregion

        /// <summary>
        /// After the base cleanup, each of the seven children is cleaned. Every field must be
        /// non-null at this point, since a null assigned through a setter would make its Clean call
        /// throw.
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
            _calibrateRobotVM.Clean();
        }
    }
}
