/*
 * Computes a move-then-grab target by resolving the workpiece and taught poses from the setting's
 * references and passing them to GuideAlgorithm.Grab. In Simple mode the poses come from whole
 * WorkpieceData/TrainData items, and in Common mode from per-axis coordinate references. A
 * non-null trainData argument replaces the taught image and robot poses in either mode. Every
 * input read, including the calibration robot pose, is stored in the Temp properties for display.
 * Serialize and Deserialize round-trip the seven reference segments by name. ValidateRefItems
 * checks the same references that Calculate would read, using the mode and training-file state
 * held by the shared setting.
 */
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    /// <summary>
    /// Move-then-grab data set: it collects the workpiece robot pose and a calibration robot pose
    /// as well as the Grab inputs. However, only the workpiece image pose and the taught image and
    /// robot poses enter the calculation.
    /// </summary>
    public class DataSet_MoveGrab : ISerialize, IGuideCalculate,IValidate
    {
        #region Private Fields

        /// <summary>
        /// These names are the XML element names for both Serialize and Deserialize. Renaming one
        /// here changes both methods together, but settings saved under the old name would no
        /// longer load.
        /// </summary>
        private const string SegTrain = "Train";
        private const string SegWorkpiece = "Workpiece";
        private const string SegWorkpieceFeature = "WorkpieceFeature";
        private const string SegWorkpieceRobot = "WorkpieceRobot";
        private const string SegTrainFeature = "TrainFeature";
        private const string SegTrainRobot = "TrainRobot";
        private const string SegCalibrateRobot = "CalibrateRobot";
        /// <summary>
        /// Resolved only in Simple mode, and only when Calculate receives no trainData.
        /// </summary>
        private RefItem<TrainData> _train;
        private RefItem<WorkpieceData> _workpiece;
        /// <summary>
        /// Each Coordinate holds separate X, Y and R references, and each axis is resolved on its
        /// own through GetReferencedData&lt;double&gt;.
        /// </summary>
        private Coordinate _workpieceFeature;
        private Coordinate _workpieceRobot;
        private Coordinate _trainFeature;
        private Coordinate _trainRobot;
        private Coordinate _calibrateRobot;
        /// <summary>
        /// The owning setting creates every reference in the constructor and resolves them in
        /// Calculate. ValidateRefItems also reads its SourceMode and training-file state from it.
        /// </summary>
        private AtomGuideCalculationSetting _setting;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// All references are created here, and Deserialize fills these existing objects in place
        /// instead of replacing them.
        /// </summary>
        public DataSet_MoveGrab(AtomGuideCalculationSetting set)
        {
            _setting = set;
            _train = set.CreateRefItem<TrainData>();
            _workpiece = set.CreateRefItem<WorkpieceData>();
            _workpieceFeature = new Coordinate(set);
            _workpieceRobot = new Coordinate(set);
            _trainRobot = new Coordinate(set);
            _trainFeature = new Coordinate(set);
            _calibrateRobot = new Coordinate(set);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Calculate, Serialize and ValidateRefItems all read the backing field, so assigning a new
        /// object here changes what all three use.
        /// </summary>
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

        /// <summary>
        /// Read only in Common mode. In Simple mode the workpiece robot pose comes from the
        /// WorkpieceData item instead.
        /// </summary>
        public Coordinate WorkpieceRobot
        {
            get
            {
                return _workpieceRobot;
            }

            set
            {
                _workpieceRobot = value;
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
        /// Read in every source mode, but its value only reaches TempDataCalibRobot and never the
        /// calculated target.
        /// </summary>
        public Coordinate CalibrateRobot
        {
            get
            {
                return _calibrateRobot;
            }

            set
            {
                _calibrateRobot = value;
            }
        }

        #endregion Public Properties
        /// <summary>
        /// After a successful Calculate this holds the same taught robot pose as
        /// TempDataTrainRobot. When Calculate returns early with an error code, none of these
        /// properties are updated, so they keep the values from the previous call.
        /// </summary>
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point RobotPoint { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataFeature { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataRobot { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataTrainFeature { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataTrainRobot { get; set; }
        public DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point TempDataCalibRobot { get; set; }
        #region Public Methods

        /// <summary>
        /// Same contract as DataSet_Grab.Calculate. temp1 (workpiece robot) and temp2 (calibration
        /// robot) are stored in the Temp properties but are not passed to GuideAlgorithm.Grab.
        /// </summary>
        public Point Calculate(SourceMode sourceMode, TrainData trainData, DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point offset, RotateDirection rotateDirection, out DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point relativePoint, out string errorCode)
        {
            // Only a failed Simple-mode lookup changes this. Common mode and unknown modes always
            // return with it empty.
            errorCode = string.Empty;
            // Roles: temp1 workpiece robot, temp2 calibration robot, temp3 workpiece image, temp4
            // taught image, temp5 taught robot.
            var temp1 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();
            var temp2 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();
            var temp3 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();
            var temp4 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();
            var temp5 = new DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point();

            // An external trainData fills the taught image (temp4) and taught robot (temp5) poses,
            // and the referenced values are then skipped.
            if (trainData != null)
            {
                temp4.X = trainData.ImageX;
                temp4.Y = trainData.ImageY;
                temp4.Rotation = trainData.ImageR;
                temp5.X = trainData.RobotX;
                temp5.Y = trainData.RobotY;
                temp5.Rotation = trainData.RobotR;
            }

            // Any other mode leaves temp1 and temp3 at default, and also temp4 and temp5 when
            // there is no trainData, so Grab then runs on zero poses without reporting an error.
            // Example: in Simple mode with trainData supplied, the workpiece image pose goes to
            // temp3 and trainData supplies temp4 and temp5. The train reference is never resolved,
            // so an invalid train reference causes no error code.
            if (sourceMode == SourceMode.Simple)
            {
                // Both the robot and the image pose of the workpiece come from the same
                // WorkpieceData item.
                var dataWorkpiece = (_setting.GetReferencedData(_workpiece));
                // Returning here skips the calibration read and the Temp property updates.
                if (dataWorkpiece == null)
                {
                    // This shares its error code with DataSet_Grab, so callers cannot tell the two
                    // data sets apart by this code.
                    errorCode = "0x004112D0";
                    relativePoint = default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                    return default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                }
                // The robot pose goes into temp1, which is only recorded, while the image pose
                // goes into temp3, which drives the result. Swapping them would change the target.
                temp1.X = dataWorkpiece.RobotX;
                temp1.Y = dataWorkpiece.RobotY;
                temp1.Rotation = dataWorkpiece.RobotR;
                temp3.X = dataWorkpiece.ImageX;
                temp3.Y = dataWorkpiece.ImageY;
                temp3.Rotation = dataWorkpiece.ImageR;

                // This keeps a supplied trainData in place of the referenced train item.
                if (trainData == null)
                {
                    // This is reached only after the workpiece lookup succeeded. If both
                    // references are missing, the single error code reported is the same either
                    // way.
                    var dataTrain = _setting.GetReferencedData(_train);
                    if (dataTrain == null)
                    {
                        errorCode = "0x004112D0";
                        relativePoint = default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                        return default(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation.Point);
                    }
                    temp4.X = dataTrain.ImageX;
                    temp4.Y = dataTrain.ImageY;
                    temp4.Rotation = dataTrain.ImageR;
                    temp5.X = dataTrain.RobotX;
                    temp5.Y = dataTrain.RobotY;
                    temp5.Rotation = dataTrain.RobotR;
                }
            }
            else if (sourceMode == SourceMode.Common)
            {
                // There is no null or error check in this branch. ValidateRefItems is the only
                // place these coordinate references are checked.
                temp1.X = _setting.GetReferencedData<double>(_workpieceRobot.X);
                temp1.Y = _setting.GetReferencedData<double>(_workpieceRobot.Y);
                temp1.Rotation = _setting.GetReferencedData<double>(_workpieceRobot.R);
                temp3.X = _setting.GetReferencedData<double>(_workpieceFeature.X);
                temp3.Y = _setting.GetReferencedData<double>(_workpieceFeature.Y);
                temp3.Rotation = _setting.GetReferencedData<double>(_workpieceFeature.R);
                // As in Simple mode, a supplied trainData keeps these taught-pose reads from
                // overwriting temp4 and temp5.
                if (trainData == null)
                {
                    temp4.X = _setting.GetReferencedData<double>(_trainFeature.X);
                    temp4.Y = _setting.GetReferencedData<double>(_trainFeature.Y);
                    temp4.Rotation = _setting.GetReferencedData<double>(_trainFeature.R);
                    temp5.X = _setting.GetReferencedData<double>(_trainRobot.X);
                    temp5.Y = _setting.GetReferencedData<double>(_trainRobot.Y);
                    temp5.Rotation = _setting.GetReferencedData<double>(_trainRobot.R);
                }
            }
            // The calibration robot pose is read in every source mode, which is why validation
            // checks it outside the mode branches.
            temp2.X = _setting.GetReferencedData<double>(_calibrateRobot.X);
            temp2.Y = _setting.GetReferencedData<double>(_calibrateRobot.Y);
            temp2.Rotation = _setting.GetReferencedData<double>(_calibrateRobot.R);
            // temp5 is assigned to both RobotPoint and TempDataTrainRobot, mirroring DataSet_Grab.
            this.RobotPoint = temp5;
            this.TempDataFeature = temp3;
            this.TempDataRobot = temp1;
            this.TempDataTrainFeature = temp4;
            this.TempDataTrainRobot = temp5;
            this.TempDataCalibRobot = temp2;
            // Only temp3, temp4 and temp5 affect the result. Changing the inputs recorded above
            // does not change the target.
            return GuideAlgorithm.Grab(temp3,
                                       temp4,
                                       temp5,
                                       offset,
                                       rotateDirection,
                                       out relativePoint
                                      );
        }

        /// <summary>
        /// A missing segment, including CalibrateRobot from settings saved without it, leads to a
        /// null element being passed on.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            // Elements are found by name, so their order in the XML is irrelevant. Each wrapper is
            // expected to contain a RefItem or SegCoordinate child.
            _train.Deserialize(ele.Element(SegTrain).Element("RefItem"));
            _workpiece.Deserialize(ele.Element(SegWorkpiece).Element("RefItem"));
            _workpieceFeature.Deserialize(ele.Element(SegWorkpieceFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _workpieceRobot.Deserialize(ele.Element(SegWorkpieceRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
            _trainFeature.Deserialize(ele.Element(SegTrainFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _trainRobot.Deserialize(ele.Element(SegTrainRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
            _calibrateRobot.Deserialize(ele.Element(SegCalibrateRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
        }

        /// <summary>
        /// The root name SegDataMoveGrab differs from the one used by DataSet_Grab. Each wrapper
        /// nests the child's serialized element, which Deserialize looks up by name, so the nested
        /// root names must stay RefItem and SegCoordinate.
        /// </summary>
        public XElement Serialize()
        {
            var element = new XElement(Setting_DataSet.SegDataMoveGrab);
            element.Add(new XElement(SegTrain, _train.Serialize()));
            element.Add(new XElement(SegWorkpiece, _workpiece.Serialize()));
            element.Add(new XElement(SegWorkpieceFeature, _workpieceFeature.Serialize()));
            element.Add(new XElement(SegWorkpieceRobot, _workpieceRobot.Serialize()));
            element.Add(new XElement(SegTrainFeature, _trainFeature.Serialize()));
            element.Add(new XElement(SegTrainRobot, _trainRobot.Serialize()));
            element.Add(new XElement(SegCalibrateRobot, _calibrateRobot.Serialize()));
            return element;
        }

        /// <summary>
        /// In Common mode the workpiece robot coordinate is also required. The calibration
        /// coordinate is required in all modes.
        /// </summary>
        public bool ValidateRefItems(AtomBase atom)
        {
            // Once false, this stays false. Every check below still runs, so every invalid
            // reference gets its own message.
            bool isValid = true;
            // An attached training file replaces the train references, so their validation is
            // skipped.
            bool hasTrainData = _setting.SettingTrain.EnableTrainFile && _setting.SettingTrain.TrainData != null; // 外部训练文件已关联
            // The mode and the training-file state come from the setting here, whereas Calculate
            // receives sourceMode and trainData as arguments. Validation matches what Calculate
            // reads only when the caller passes those same values.
            if (_setting.SettingData.SourceMode == SourceMode.Simple)
            {
                // The Simple-mode failures share one message code. Only the translated label tells
                // the workpiece and train messages apart.
                if (!_setting.ValidateRefItem(_workpiece))
                {
                    isValid = false;
                    atom.AppendBuildMessage("0x0045009C",
                             $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Workpiece", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                             DALMELIO.Models.Base.Specific.InfoType.Error);
                }
                if (!hasTrainData && !_setting.ValidateRefItem(_train))
                {
                    isValid = false;
                    atom.AppendBuildMessage("0x0045009C",
                             $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Train", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                             DALMELIO.Models.Base.Specific.InfoType.Error);
                }
            }
            else if (_setting.SettingData.SourceMode == SourceMode.Common)
            {
                // Unlike the Simple branch, no message is appended here. The label and the atom
                // are handed to the coordinate's own check.
                if (!_workpieceFeature.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Workpiece.Feature", false), _setting, atom))
                {
                    isValid = false;
                }
                // Required even though the workpiece robot pose only feeds TempDataRobot and does
                // not affect the result.
                if (!_workpieceRobot.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Workpiece.Robot", false), _setting, atom))
                {
                    isValid = false;
                }
                // When a training file is attached, these taught-pose references are skipped, the
                // same way Calculate skips them when given trainData.
                if (!hasTrainData && !_trainFeature.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Train.Feature", false), _setting, atom))
                {
                    isValid = false;
                }
                if (!hasTrainData && !_trainRobot.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Train.Robot", false), _setting, atom))
                {
                    isValid = false;
                }
            }

            // This runs whatever the SourceMode is, matching the unconditional read in Calculate.
            if (!_calibrateRobot.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.MoveGrab.Calibrate.Robot", false), _setting, atom))
            {
                isValid = false;
            }

            // True only when no check above failed, including the calibration check, which runs in
            // every mode.
            return isValid;
        }

        #endregion Public Methods
    }
}
