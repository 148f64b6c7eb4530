/*
 * Holds the reference settings for a guide-calculation step and turns them into a guided point.
 * Coordinate bundles three double references (X, Y, rotation) created from an
 * AtomInputSettingBase. DataSet_Assemble and DataSet_Correct each hold several such coordinates
 * plus whole workpiece or train references, all created through and resolved by a shared
 * AtomGuideCalculationSetting. Calculate reads either the whole records (SourceMode.Simple) or the
 * individual coordinate values (SourceMode.Common), stores the resolved inputs in public
 * properties and passes them to GuideAlgorithm.Assemble or GuideAlgorithm.Place. ValidateRefItems
 * checks only the references the current source mode uses and appends one build error per invalid
 * reference, while Serialize and Deserialize write and read the same nested XML layout.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    /// <summary>
    /// Three references to double values, one each for X, Y and rotation. They are turned into
    /// numbers only when a caller passes them to the setting's GetReferencedData.
    /// </summary>
    public class Coordinate : ISerialize
    {
        /// <summary>
        /// Child element names. Serialize writes these names and Deserialize reads them back, so
        /// changing one stops previously saved settings from loading.
        /// </summary>
        private const string SegX = "X";
        private const string SegY = "Y";
        private const string SegR = "R";

        RefItem<double> _x;
        RefItem<double> _y;
        RefItem<double> _r;

        /// <summary>
        /// Creates three new references through the setting, each starting from null, so this
        /// Coordinate owns its own items rather than sharing them.
        /// </summary>
        public Coordinate(AtomInputSettingBase set)
        {
            _x = set.CreateRefItem<double>(null);
            _y = set.CreateRefItem<double>(null);
            _r = set.CreateRefItem<double>(null);
        }

        /// <summary>
        /// Stores the given references as they are, so the Coordinate shares them with the caller.
        /// Null arguments are kept as null.
        /// </summary>
        public Coordinate(RefItem<double> x, RefItem<double> y, RefItem<double> r)
        {
            _x = x;
            _y = y;
            _r = r;
        }

        public RefItem<double> X
        {
            get => _x;
            set => _x = value;
        }

        public RefItem<double> Y
        {
            get => _y;
            set => _y = value;
        }

        public RefItem<double> R
        {
            get => _r;
            set => _r = value;
        }

        /// <summary>
        /// Checks all three references without stopping at the first failure, so each invalid one
        /// gets its own error message. The message is prefixed with title, for example "Feature.Y"
        /// followed by the translated invalid text. Returns true only if all three pass.
        /// </summary>
        public bool ValidateRefItems(string title, AtomInputSettingBase setting, AtomBase atom)
        {
            bool isAll = true;

            if (!setting.ValidateRefItem(_x))
            {
                atom.AppendBuildMessage("0x0045009C",
                    $"\"{title}.X\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                    InfoType.Error);

                isAll = false;
            }

            if (!setting.ValidateRefItem(_y))
            {
                atom.AppendBuildMessage("0x0045009C",
                    $"\"{title}.Y\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                    InfoType.Error);

                isAll = false;
            }

            if (!setting.ValidateRefItem(_r))
            {
                atom.AppendBuildMessage("0x0045009C",
                    $"\"{title}.R\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                    InfoType.Error);

                isAll = false;
            }

            return isAll;
        }

        /// <summary>
        /// Deserialize the <see cref="ISerialize"/> object from a <see cref="XElement"/> object.
        /// </summary>
        /// <param name="ele">The element deserializable.</param>
        public void Deserialize(XElement ele)
        {
            // Expects ele to be the coordinate element itself, with X, Y and R children that each
            // wrap a RefItem element. XContainer.Element returns null for a missing child, so a
            // missing X, Y or R throws NullReferenceException here.
            _x.Deserialize(ele.Element(SegX).Element("RefItem"));
            _y.Deserialize(ele.Element(SegY).Element("RefItem"));
            _r.Deserialize(ele.Element(SegR).Element("RefItem"));
        }

        /// <summary>
        /// Serialize this <see cref="ISerialize"/> object as a <see cref="XElement"/> object.
        /// </summary>
        /// <returns>The serialized <see cref="ISerialize"/> object.</returns>
        public XElement Serialize()
        {
            // The root is named AtomGuideCalculationSetting.SegCoordinate, the same name the data
            // sets look up when they deserialize a coordinate.
            var xCoord = new XElement(AtomGuideCalculationSetting.SegCoordinate);
            xCoord.Add(new XElement(SegX, _x.Serialize()));
            xCoord.Add(new XElement(SegY, _y.Serialize()));
            xCoord.Add(new XElement(SegR, _r.Serialize()));
            return xCoord;
        }
    }

    /// <summary>
    /// Reference set for the assemble calculation. In Simple mode it uses the whole source and
    /// target workpiece records; in Common mode it uses nine separate double references from the
    /// three coordinates.
    /// </summary>
    public class DataSet_Assemble : ISerialize, IGuideCalculate, IValidate
    {
        private const string SegSource = "Source";
        private const string SegTarget = "Target";
        private const string SegTargetFeature = "TargetFeature";
        private const string SegSourceRobot = "SourceRobot";
        private const string SegSourceFeature = "SourceFeature";


        RefItem<WorkpieceData> _source;
        RefItem<WorkpieceData> _target;
        Coordinate _targetFeature;
        Coordinate _sourceRobot;
        Coordinate _sourceFeature;

        /// <summary>
        /// Owner setting used to create the references, to resolve them in Calculate and to read
        /// the current source mode in ValidateRefItems.
        /// </summary>
        AtomGuideCalculationSetting _setting;

        public DataSet_Assemble(AtomGuideCalculationSetting set)
        {
            _setting = set;
            _source = set.CreateRefItem<WorkpieceData>(null);
            _target = set.CreateRefItem<WorkpieceData>(null);
            _targetFeature = new Coordinate(set);
            _sourceRobot = new Coordinate(set);
            _sourceFeature = new Coordinate(set);
        }

        public RefItem<WorkpieceData> Source
        {
            get => _source;
            set => _source = value;
        }

        public RefItem<WorkpieceData> Target
        {
            get => _target;
            set => _target = value;
        }

        public Coordinate TargetFeature
        {
            get => _targetFeature;
            set => _targetFeature = value;
        }

        public Coordinate SourceRobot
        {
            get => _sourceRobot;
            set => _sourceRobot = value;
        }

        public Coordinate SourceFeature
        {
            get => _sourceFeature;
            set => _sourceFeature = value;
        }

        /// <summary>
        /// RobotPoint and the Temp properties hold the resolved inputs of the last Calculate call
        /// that got past the reference checks. An early error return leaves them as they were.
        /// </summary>
        public Point RobotPoint { get; set; }

        public Point TempDataGrabFeature { get; set; }

        public Point TempDataGrabRobot { get; set; }

        public Point TempDataTargetFeature { get; set; }

        /// <summary>
        /// errorCode stays empty unless a referenced workpiece record is missing. If sourceMode is
        /// neither Simple nor Common, all three inputs stay default points and are still passed to
        /// GuideAlgorithm.Assemble.
        /// </summary>
        public Point Calculate(SourceMode sourceMode, TrainData trainData, Point offset, RotateDirection rotateDirection, out Point relativePoint,
            out string errorCode)
        {
            errorCode = string.Empty;
            Point dataGrabFeature = new Point(), dataTargetFeature = new Point(), dataGrabRobot = new Point();
            if (sourceMode == SourceMode.Simple)
            {
                WorkpieceData refwpData = _setting.GetReferencedData(_source);
                WorkpieceData refTargetData = _setting.GetReferencedData(_target);

                // A missing record on either side aborts with the error code. Both the result and
                // relativePoint are then zero points, and no property is updated.
                if (refwpData == null || refTargetData == null)
                {
                    errorCode = "0x004112D0";
                    relativePoint = new Point();
                    return new Point();
                }

                // Example: a source record with image (120.5, 80, 1.5) and robot (300, 200, 90)
                // gives dataGrabFeature (120.5, 80, 1.5) and dataGrabRobot (300, 200, 90). The
                // target record supplies only its image values, as dataTargetFeature.
                dataGrabFeature.X = refwpData.ImageX;
                dataGrabFeature.Y = refwpData.ImageY;
                dataGrabFeature.Rotation = refwpData.ImageR;
                dataTargetFeature.X = refTargetData.ImageX;
                dataTargetFeature.Y = refTargetData.ImageY;
                dataTargetFeature.Rotation = refTargetData.ImageR;
                dataGrabRobot.X = refwpData.RobotX;
                dataGrabRobot.Y = refwpData.RobotY;
                dataGrabRobot.Rotation = refwpData.RobotR;
            }
            else if (sourceMode == SourceMode.Common)
            {
                // Common mode resolves each component separately and has no null check, so every
                // value comes straight from GetReferencedData.
                dataGrabFeature.X = _setting.GetReferencedData(_sourceFeature.X);
                dataGrabFeature.Y = _setting.GetReferencedData(_sourceFeature.Y);
                dataGrabFeature.Rotation = _setting.GetReferencedData(_sourceFeature.R);
                dataTargetFeature.X = _setting.GetReferencedData(_targetFeature.X);
                dataTargetFeature.Y = _setting.GetReferencedData(_targetFeature.Y);
                dataTargetFeature.Rotation = _setting.GetReferencedData(_targetFeature.R);
                dataGrabRobot.X = _setting.GetReferencedData(_sourceRobot.X);
                dataGrabRobot.Y = _setting.GetReferencedData(_sourceRobot.Y);
                dataGrabRobot.Rotation = _setting.GetReferencedData(_sourceRobot.R);
            }

            // RobotPoint receives the same grab robot position that is also stored under
            // TempDataGrabRobot.
            RobotPoint = dataGrabRobot;
            TempDataGrabFeature = dataGrabFeature;
            TempDataGrabRobot = dataGrabRobot;
            TempDataTargetFeature = dataTargetFeature;
            return GuideAlgorithm.Assemble(dataGrabFeature, dataTargetFeature, dataGrabRobot, offset, rotateDirection, out relativePoint);
        }

        /// <summary>
        /// Deserialize the <see cref="ISerialize"/> object from a <see cref="XElement"/> object.
        /// </summary>
        /// <param name="ele">The element deserializable.</param>
        public void Deserialize(XElement ele)
        {
            // Reads the layout Serialize writes: Source and Target each wrap a RefItem element,
            // and each of the three coordinate elements wraps a coordinate element. A missing
            // child throws NullReferenceException.
            _source.Deserialize(ele.Element(SegSource).Element("RefItem"));
            _target.Deserialize(ele.Element(SegTarget).Element("RefItem"));
            _targetFeature.Deserialize(ele.Element(SegTargetFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _sourceRobot.Deserialize(ele.Element(SegSourceRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
            _sourceFeature.Deserialize(ele.Element(SegSourceFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
        }

        /// <summary>
        /// Serialize this <see cref="ISerialize"/> object as a <see cref="XElement"/> object.
        /// </summary>
        /// <returns>The serialized <see cref="ISerialize"/> object.</returns>
        public XElement Serialize()
        {
            // The root is named by Setting_DataSet.SegDataAssemble. Deserialize does not check the
            // root name and only reads its children.
            var xguideData = new XElement(Setting_DataSet.SegDataAssemble);
            xguideData.Add(new XElement(SegSource, _source.Serialize()));
            xguideData.Add(new XElement(SegTarget, _target.Serialize()));
            xguideData.Add(new XElement(SegTargetFeature, _targetFeature.Serialize()));
            xguideData.Add(new XElement(SegSourceRobot, _sourceRobot.Serialize()));
            xguideData.Add(new XElement(SegSourceFeature, _sourceFeature.Serialize()));

            return xguideData;
        }

        /// <summary>
        /// Validates only the references the current SettingData.SourceMode uses: the two workpiece
        /// references in Simple mode and the nine coordinate references in Common mode. Every check
        /// runs even after a failure, so all invalid references are reported. Any other mode
        /// returns true with no messages.
        /// </summary>
        public bool ValidateRefItems(AtomBase atom)
        {
            bool isAll = true;

            if (_setting.SettingData.SourceMode == SourceMode.Simple)
            {
                if (!_setting.ValidateRefItem(_source))
                {
                    isAll = false;

                    atom.AppendBuildMessage("0x0045009C",
                                            $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Assemble.Source", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                                            InfoType.Error);
                }

                if (!_setting.ValidateRefItem(_target))
                {
                    isAll = false;

                    atom.AppendBuildMessage("0x0045009C",
                                            $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Assemble.Target", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                                            InfoType.Error);
                }
            }
            else if (_setting.SettingData.SourceMode == SourceMode.Common)
            {
                // Coordinate.ValidateRefItems appends its own messages, so only the result is
                // recorded here.
                if (!_sourceFeature.ValidateRefItems(
                    TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Assemble.Source.Feature", false),
                    _setting,
                    atom))
                {
                    isAll = false;
                }

                if (!_sourceRobot.ValidateRefItems(
                    TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Assemble.Source.Robot", false),
                    _setting,
                    atom))
                {
                    isAll = false;
                }

                if (!_targetFeature.ValidateRefItems(
                    TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Assemble.Target.Feature", false),
                    _setting,
                    atom))
                {
                    isAll = false;
                }
            }

            return isAll;
        }
    }

    /// <summary>
    /// Reference set for the correction calculation, which combines current workpiece data with
    /// train data. Train values come from the trainData argument, from the Train reference or from
    /// the train coordinates, depending on mode and argument.
    /// </summary>
    public class DataSet_Correct : ISerialize, IGuideCalculate, IValidate
    {
        private const string SegTrain = "Train";
        private const string SegWorkpiece = "Workpiece";
        private const string SegWorkpieceFeature = "WorkpieceFeature";
        private const string SegWorkpieceRobot = "WorkpieceRobot";
        private const string SegTrainFeature = "TrainFeature";
        private const string SegTrainRobot = "TrainRobot";


        RefItem<TrainData> _train;
        RefItem<WorkpieceData> _workpiece;
        Coordinate _workpieceFeature;
        Coordinate _workpieceRobot;
        Coordinate _trainFeature;
        Coordinate _trainRobot;

        AtomGuideCalculationSetting _setting;

        public DataSet_Correct(AtomGuideCalculationSetting set)
        {
            _setting = set;
            _train = set.CreateRefItem<TrainData>(null);
            _workpiece = set.CreateRefItem<WorkpieceData>(null);
            _workpieceFeature = new Coordinate(set);
            _workpieceRobot = new Coordinate(set);
            _trainRobot = new Coordinate(set);
            _trainFeature = new Coordinate(set);
        }

        public RefItem<TrainData> Train
        {
            get => _train;
            set => _train = value;
        }

        public RefItem<WorkpieceData> Workpiece
        {
            get => _workpiece;
            set => _workpiece = value;
        }

        public Coordinate WorkpieceFeature
        {
            get => _workpieceFeature;
            set => _workpieceFeature = value;
        }

        public Coordinate WorkpieceRobot
        {
            get => _workpieceRobot;
            set => _workpieceRobot = value;
        }

        public Coordinate TrainFeature
        {
            get => _trainFeature;
            set => _trainFeature = value;
        }

        public Coordinate TrainRobot
        {
            get => _trainRobot;
            set => _trainRobot = value;
        }

        /// <summary>
        /// As in DataSet_Assemble, these hold the resolved inputs of the last Calculate call that
        /// got past the reference checks.
        /// </summary>
        public Point RobotPoint { get; set; }

        public Point TempDataFeature { get; set; }

        public Point TempDataRobot { get; set; }

        public Point TempDataTrainFeature { get; set; }

        public Point TempDataTrainRobot { get; set; }

        /// <summary>
        /// When trainData is not null, it supplies the train image and robot values and takes
        /// precedence over both the Train reference and the train coordinates in every mode.
        /// </summary>
        public Point Calculate(SourceMode sourceMode, TrainData trainData, Point offset, RotateDirection rotateDirection, out Point relativePoint,
            out string errorCode)
        {
            errorCode = string.Empty;
            Point dataFeature = new Point(),
                  dataRobot = new Point(),
                  dataTrainFeature = new Point(),
                  dataTrainRobot = new Point();

            // Example: trainData with image (50, 40, 0) and robot (10, 20, 0) gives
            // dataTrainFeature (50, 40, 0) and dataTrainRobot (10, 20, 0), and no train reference
            // is resolved.
            if (trainData != null)
            {
                dataTrainFeature.X = trainData.ImageX;
                dataTrainFeature.Y = trainData.ImageY;
                dataTrainFeature.Rotation = trainData.ImageR;

                dataTrainRobot.X = trainData.RobotX;
                dataTrainRobot.Y = trainData.RobotY;
                dataTrainRobot.Rotation = trainData.RobotR;
            }

            if (sourceMode == SourceMode.Simple)
            {
                WorkpieceData refwpData = _setting.GetReferencedData(_workpiece);

                // The workpiece is checked first, so a missing workpiece returns the error even
                // when train data was passed in.
                if (refwpData == null)
                {
                    errorCode = "0x004112D0";
                    relativePoint = new Point();
                    return new Point();
                }

                dataFeature.X = refwpData.ImageX;
                dataFeature.Y = refwpData.ImageY;
                dataFeature.Rotation = refwpData.ImageR;
                dataRobot.X = refwpData.RobotX;
                dataRobot.Y = refwpData.RobotY;
                dataRobot.Rotation = refwpData.RobotR;

                // The Train reference is resolved only when no trainData argument was given.
                if (trainData == null)
                {
                    // As with the workpiece reference, a missing train reference sets the error
                    // code and returns zero points.
                    TrainData refTrainData = _setting.GetReferencedData(_train);

                    if (refTrainData == null)
                    {
                        errorCode = "0x004112D0";
                        relativePoint = new Point();
                        return new Point();
                    }

                    dataTrainFeature.X = refTrainData.ImageX;
                    dataTrainFeature.Y = refTrainData.ImageY;
                    dataTrainFeature.Rotation = refTrainData.ImageR;

                    dataTrainRobot.X = refTrainData.RobotX;
                    dataTrainRobot.Y = refTrainData.RobotY;
                    dataTrainRobot.Rotation = refTrainData.RobotR;
                }
            }
            else if (sourceMode == SourceMode.Common)
            {
                // Common mode has no null checks. The workpiece coordinates are always resolved;
                // the train coordinates are resolved only when trainData is null.
                dataFeature.X = _setting.GetReferencedData(_workpieceFeature.X);
                dataFeature.Y = _setting.GetReferencedData(_workpieceFeature.Y);
                dataFeature.Rotation = _setting.GetReferencedData(_workpieceFeature.R);

                dataRobot.X = _setting.GetReferencedData(_workpieceRobot.X);
                dataRobot.Y = _setting.GetReferencedData(_workpieceRobot.Y);
                dataRobot.Rotation = _setting.GetReferencedData(_workpieceRobot.R);

                if (trainData == null)
                {
                    dataTrainFeature.X = _setting.GetReferencedData(_trainFeature.X);
                    dataTrainFeature.Y = _setting.GetReferencedData(_trainFeature.Y);
                    dataTrainFeature.Rotation = _setting.GetReferencedData(_trainFeature.R);

                    dataTrainRobot.X = _setting.GetReferencedData(_trainRobot.X);
                    dataTrainRobot.Y = _setting.GetReferencedData(_trainRobot.Y);
                    dataTrainRobot.Rotation = _setting.GetReferencedData(_trainRobot.R);
                }
            }

            RobotPoint = dataRobot;
            TempDataFeature = dataFeature;
            TempDataRobot = dataRobot;
            TempDataTrainFeature = dataTrainFeature;
            TempDataTrainRobot = dataTrainRobot;
            return GuideAlgorithm.Place(dataFeature, dataRobot, dataTrainFeature, dataRobot, dataTrainRobot, offset, rotateDirection, out relativePoint);
        }

        /// <summary>
        /// Deserialize the <see cref="ISerialize"/> object from a <see cref="XElement"/> object.
        /// </summary>
        /// <param name="ele">The element deserializable.</param>
        public void Deserialize(XElement ele)
        {
            // Reads the layout Serialize writes: Train and Workpiece each wrap a RefItem element,
            // and each of the four coordinate elements wraps a coordinate element.
            _train.Deserialize(ele.Element(SegTrain).Element("RefItem"));
            _workpiece.Deserialize(ele.Element(SegWorkpiece).Element("RefItem"));
            _workpieceFeature.Deserialize(ele.Element(SegWorkpieceFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _workpieceRobot.Deserialize(ele.Element(SegWorkpieceRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
            _trainFeature.Deserialize(ele.Element(SegTrainFeature).Element(AtomGuideCalculationSetting.SegCoordinate));
            _trainRobot.Deserialize(ele.Element(SegTrainRobot).Element(AtomGuideCalculationSetting.SegCoordinate));
        }

        /// <summary>
        /// Serialize this <see cref="ISerialize"/> object as a <see cref="XElement"/> object.
        /// </summary>
        /// <returns>The serialized <see cref="ISerialize"/> object.</returns>
        public XElement Serialize()
        {
            // The root is named by Setting_DataSet.SegDataCorrect. Deserialize does not check the
            // root name and only reads its children.
            var xguideData = new XElement(Setting_DataSet.SegDataCorrect);

            xguideData.Add(new XElement(SegTrain, _train.Serialize()));
            xguideData.Add(new XElement(SegWorkpiece, _workpiece.Serialize()));
            xguideData.Add(new XElement(SegWorkpieceFeature, _workpieceFeature.Serialize()));
            xguideData.Add(new XElement(SegWorkpieceRobot, _workpieceRobot.Serialize()));
            xguideData.Add(new XElement(SegTrainFeature, _trainFeature.Serialize()));
            xguideData.Add(new XElement(SegTrainRobot, _trainRobot.Serialize()));

            return xguideData;
        }

        public bool ValidateRefItems(AtomBase atom)
        {
            bool isAll = true;
            // Train references need no validation only when a train file is enabled and its
            // TrainData is loaded. Either condition alone is not enough.
            var isEnableTrain = _setting.SettingTrain.EnableTrainFile && _setting.SettingTrain.TrainData != null;


            if (_setting.SettingData.SourceMode == SourceMode.Simple)
            {
                if (!_setting.ValidateRefItem(_workpiece))
                {
                    isAll = false;

                    atom.AppendBuildMessage("0x0045009C",
                                            $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Correct.Workpiece", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                                            InfoType.Error);
                }

                // With a train file enabled and loaded, the && stops evaluation early, so the
                // Train reference is not checked at all.
                if (!isEnableTrain && !_setting.ValidateRefItem(_train))
                {
                    isAll = false;

                    atom.AppendBuildMessage("0x0045009C",
                                            $"\"{TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Correct.Train", false)}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid", false)}",
                                            InfoType.Error);
                }
            }
            else if (_setting.SettingData.SourceMode == SourceMode.Common)
            {
                if (!_workpieceFeature.ValidateRefItems(
                    TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Correct.Workpiece.Feature", false),
                    _setting,
                    atom))
                {
                    isAll = false;
                }

                if (!_workpieceRobot.ValidateRefItems(
                    TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Correct.Workpiece.Robot", false),
                    _setting,
                    atom))
                {
                    isAll = false;
                }

                // The same train rule applies in Common mode: both train coordinates are skipped
                // when a train file is enabled and loaded.
                if (!isEnableTrain)
                {
                    if (!_trainFeature.ValidateRefItems(
                        TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Correct.Train.Feature", false),
                        _setting,
                        atom))
                    {
                        isAll = false;
                    }

                    if (!_trainRobot.ValidateRefItems(
                        TranslateHelper.GetTranslation("Atom.GuideCalculation.Data.Correct.Train.Robot", false),
                        _setting,
                        atom))
                    {
                        isAll = false;
                    }
                }
            }

            // Any source mode other than Simple or Common reaches here with true and no messages.
            return isAll;
        }
    }
}
