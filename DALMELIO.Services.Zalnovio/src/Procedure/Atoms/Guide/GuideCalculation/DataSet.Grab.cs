/*
 * Stores the references used by the grab guide calculation (a train data item, a workpiece data
 * item and three coordinate sets) and turns them into a robot grab target. Calculate takes the
 * current image pose, the taught image pose and the taught robot pose from the ref items in Simple
 * mode or from the per-axis coordinates in Common mode. An explicitly supplied TrainData takes
 * precedence for the taught values. Calculate then records the three poses on public properties
 * and hands them to GuideAlgorithm.Grab. Serialize and Deserialize round-trip the five references
 * under fixed child element names. ValidateRefItems checks only the references that the configured
 * source mode reads.
 */
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    /// <summary>
    /// Every lookup goes through the single AtomGuideCalculationSetting given to the constructor.
    /// The property setters can swap the references but never that setting.
    /// </summary>
    public class DataSet_Grab : ISerialize,IGuideCalculate,IValidate
    {
        #region Private Fields

        /// <summary>
        /// Serialize and Deserialize both use these child element names. If a value changes,
        /// Deserialize no longer finds elements written under the old name.
        /// </summary>
        private const string SegTrain = "Train";
        private const string SegWorkpiece = "Workpiece";
        private const string SegWorkpieceFeature = "WorkpieceFeature";
        private const string SegTrainFeature = "TrainFeature";
        private const string SegTrainRobot = "TrainRobot";
        /// <summary>
        /// _train and _workpiece are read only in Simple mode. The three Coordinate fields are read
        /// only in Common mode, both in Calculate and in ValidateRefItems.
        /// </summary>
        private RefItem<TrainData> _train;
        private RefItem<WorkpieceData> _workpiece;
        private Coordinate _workpieceFeature;
        private Coordinate _trainFeature;
        private Coordinate _trainRobot;
        private AtomGuideCalculationSetting _setting;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Every field is created here, so none of them is null before Deserialize, Serialize or
        /// Calculate calls into it directly.
        /// </summary>
        public DataSet_Grab(AtomGuideCalculationSetting set)
        {
            _setting = set;
            _train = set.CreateRefItem<TrainData>();
            _workpiece = set.CreateRefItem<WorkpieceData>();
            _workpieceFeature = new Coordinate(set);
            _trainRobot = new Coordinate(set);
            _trainFeature = new Coordinate(set);
        }

        #endregion Public Constructors

        #region Public Properties

        public RefItem<TrainData> Train
        {
            get
            {
                return _train;
            }

            set
            {
                _train = value;
            }
        }

        public RefItem<WorkpieceData> Workpiece
        {
            get
            {
                return _workpiece;
            }

            set
            {
                _workpiece = value;
            }
        }

        public Coordinate WorkpieceFeature
        {
            get
            {
                return _workpieceFeature;
            }

            set
            {
                _workpieceFeature = value;
            }
        }

        public Coordinate TrainFeature
        {
            get
            {
                return _trainFeature;
            }

            set
            {
                _trainFeature = value;
            }
        }

        public Coordinate TrainRobot
        {
            get
            {
                return _trainRobot;
            }

            set
            {
                _trainRobot = value;
            }
        }

        /// <summary>
        /// These are written only when Calculate reaches GuideAlgorithm.Grab, so an error return
        /// leaves the previous values. RobotPoint and TempDataTrainRobot both receive the taught
        /// robot pose.
        /// </summary>
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point RobotPoint { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataFeature { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataTrainFeature { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataTrainRobot { get; set; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the absolute grab target and, through relativePoint, the difference from the
        /// taught robot pose. errorCode stays empty on success. It is set only when the Simple-mode
        /// workpiece or train data cannot be resolved, and then both results are default.
        /// </summary>
        public Point Calculate(SourceMode sourceMode, TrainData trainData, DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point offset, RotateDirection rotateDirection, out DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point relativePoint, out string errorCode)
        {
            errorCode = string.Empty;
            // temp1 is the current workpiece image pose, temp2 the taught image pose and temp3 the
            // taught robot pose. They feed the first three parameters of GuideAlgorithm.Grab in
            // that order. If sourceMode is neither Simple nor Common, they keep their new Point()
            // values, except where trainData fills temp2 and temp3.
            var temp1 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();
            var temp2 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();
            var temp3 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();

            // A supplied trainData fills the taught image and robot poses first. Both mode
            // branches then skip their own train lookup, so this argument overrides the configured
            // train references.
            if (trainData != null)
            {
                temp2.X = trainData.ImageX;
                temp2.Y = trainData.ImageY;
                temp2.Rotation = trainData.ImageR;
                temp3.X = trainData.RobotX;
                temp3.Y = trainData.RobotY;
                temp3.Rotation = trainData.RobotR;
            }
            if (sourceMode == SourceMode.Simple)
            {
                // Only ImageX, ImageY and ImageR of the resolved workpiece data are used. Its
                // robot fields are ignored.
                var dataWorkpiece = _setting.GetReferencedData(_workpiece);
                if (dataWorkpiece == null)
                {
                    // A missing train reference in the same branch is reported the same way below.
                    errorCode = "0x004112D0";
                    relativePoint = default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                    return default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                }
                temp1.X = dataWorkpiece.ImageX;
                temp1.Y = dataWorkpiece.ImageY;
                temp1.Rotation = dataWorkpiece.ImageR;
                if (trainData == null)
                {
                    var dataTrain = _setting.GetReferencedData(_train);
                    if (dataTrain == null)
                    {
                        errorCode = "0x004112D0";
                        relativePoint = default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                        return default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                    }
                    temp2.X = dataTrain.ImageX;
                    temp2.Y = dataTrain.ImageY;
                    temp2.Rotation = dataTrain.ImageR;
                    temp3.X = dataTrain.RobotX;
                    temp3.Y = dataTrain.RobotY;
                    temp3.Rotation = dataTrain.RobotR;
                }
            }
            else if (sourceMode == SourceMode.Common)
            {
                // Each axis is resolved separately as a double and nothing here checks the result.
                // Whatever GetReferencedData returns goes straight into the calculation.
                temp1.X = _setting.GetReferencedData<double>(_workpieceFeature.X);
                temp1.Y = _setting.GetReferencedData<double>(_workpieceFeature.Y);
                temp1.Rotation = _setting.GetReferencedData<double>(_workpieceFeature.R);
                if (trainData == null)
                {
                    temp2.X = _setting.GetReferencedData<double>(_trainFeature.X);
                    temp2.Y = _setting.GetReferencedData<double>(_trainFeature.Y);
                    temp2.Rotation = _setting.GetReferencedData<double>(_trainFeature.R);
                    temp3.X = _setting.GetReferencedData<double>(_trainRobot.X);
                    temp3.Y = _setting.GetReferencedData<double>(_trainRobot.Y);
                    temp3.Rotation = _setting.GetReferencedData<double>(_trainRobot.R);
                }
            }
            this.RobotPoint = temp3;
            this.TempDataFeature = temp1;
            this.TempDataTrainFeature = temp2;
            this.TempDataTrainRobot = temp3;
            // Example, CCW with zero offset: current (100, 50, 30°), taught image (0, 0, 10°) and
            // taught robot (10, 0, 0°) give a target of about (109.40, 53.42, 20°). relativePoint
            // is then about (99.40, 53.42, 20°).
            return GuideAlgorithm.Grab(temp1,
                                       temp2,
                                       temp3,
                                       offset,
                                       rotateDirection,
                                       out relativePoint
                                      );
        }

        /// <summary>
        /// All five child elements must be present. If one is missing, ele.Element returns null and
        /// the chained Element call throws NullReferenceException.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _train.Deserialize(ele.Element(SegTrain).Element("RefItem"));
            _workpiece.Deserialize(ele.Element(SegWorkpiece).Element("RefItem"));
            _workpieceFeature.Deserialize(ele.Element(SegWorkpieceFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _trainFeature.Deserialize(ele.Element(SegTrainFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _trainRobot.Deserialize(ele.Element(SegTrainRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
        }

        /// <summary>
        /// The root is named by Setting_DataSet.SegDataGrab, which is the name
        /// Setting_DataSet.Deserialize uses to find this block again. Each reference sits in its
        /// own named wrapper element.
        /// </summary>
        public XElement Serialize()
        {
            var element = new XElement(Setting_DataSet.SegDataGrab);
            element.Add(new XElement(SegTrain, _train.Serialize()));
            element.Add(new XElement(SegWorkpiece, _workpiece.Serialize()));
            element.Add(new XElement(SegWorkpieceFeature, _workpieceFeature.Serialize()));
            element.Add(new XElement(SegTrainFeature, _trainFeature.Serialize()));
            element.Add(new XElement(SegTrainRobot, _trainRobot.Serialize()));
            return element;
        }

        /// <summary>
        /// Reads the source mode from _setting.SettingData, not from the argument passed to
        /// Calculate. A failure does not stop the loop, so all invalid references are reported in
        /// one pass. A source mode other than Simple or Common returns true. When an external train
        /// file is enabled and its TrainData is loaded, the train references are not checked.
        /// </summary>
        public bool ValidateRefItems(AtomBase atom)
        {
            bool isValid = true;
            bool hasTrainData = _setting.SettingTrain.EnableTrainFile && _setting.SettingTrain.TrainData != null; // 外部训练文件已关联
            if (_setting.SettingData.SourceMode == SourceMode.Simple)
            {
                // Both Simple-mode failures use code 0x0045009C, and only the translated item name
                // in the message tells them apart.
                if (!_setting.ValidateRefItem(_workpiece))
                {
                    isValid = false;
                    atom.AppendBuildMessage("0x0045009C",
                             $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Grab.Workpiece", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                             DALMELIO.Models.Base.Specific.InfoType.Error);
                }
                if (!hasTrainData && !_setting.ValidateRefItem(_train))
                {
                    isValid = false;
                    atom.AppendBuildMessage("0x0045009C",
                             $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Grab.Train", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                             DALMELIO.Models.Base.Specific.InfoType.Error);
                }
            }
            else if (_setting.SettingData.SourceMode == SourceMode.Common)
            {
                // No message is added here on failure. The translated label and the atom are
                // passed on to the coordinate's own check, and this method only combines the
                // results.
                if (!_workpieceFeature.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Grab.Workpiece.Feature", false), _setting, atom))
                {
                    isValid = false;
                }
                if (!hasTrainData && !_trainFeature.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Grab.Train.Feature", false), _setting, atom))
                {
                    isValid = false;
                }
                if (!hasTrainData && !_trainRobot.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Grab.Train.Robot", false), _setting, atom))
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        #endregion Public Methods
    }
}
