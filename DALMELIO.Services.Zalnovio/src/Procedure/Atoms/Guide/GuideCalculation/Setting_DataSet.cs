/*
 * Groups the four per-mode data sets of the guide calculation with the shared rotation direction,
 * source mode and rotation mode. The constructor creates all four data sets from one
 * AtomGuideCalculationSetting. Serialize writes them as child elements and the three enums as
 * attributes. Deserialize hands each data set its child element by name and then reads the
 * attributes back. ValidateRefItems checks only the data set that matches the current guide mode.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    public class Setting_DataSet : ISerialize,IValidate
    {
        #region Public Fields

        /// <summary>
        /// Child element names of the data sets. DataSet_Grab.Serialize names its own root with
        /// SegDataGrab, and Deserialize here looks each block up by these names, so both sides must
        /// use the same values.
        /// </summary>
        public static string SegDataGrab = "DataGrab";
        public static string SegDataAssemble = "DataAssemble";
        public static string SegDataCorrect = "DataCorrect";
        public static string SegDataMoveGrab = "DataMoveGrab";

        #endregion Public Fields

        #region Private Fields

        private const string SegRotateDirection = "RotateDirection";
        private const string SegSourceMode = "SourceMode";
        private const string SegRotationMode = "RotationMode";

        /// <summary>
        /// A new instance starts with CCW and Common. Deserialize instead passes CW, Simple and
        /// None to XmlHelper.GetAttributeValue, so values read from XML can differ from these
        /// initial ones.
        /// </summary>
        private RotateDirection _rotateDirection = RotateDirection.CCW;
        private SourceMode _sourceMode = SourceMode.Common;
        private RotationMode _rotationMode;
        private DataSet_Grab _grab;
        private DataSet_MoveGrab _moveGrab;
        private DataSet_Correct _correct;
        private DataSet_Assemble _assemble;
        private AtomGuideCalculationSetting _setting;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// All four data sets are created here because Serialize and Deserialize call into each of
        /// them without null checks.
        /// </summary>
        public Setting_DataSet(AtomGuideCalculationSetting set)
        {
            _setting = set;
            _grab = new DataSet_Grab(set);
            _correct = new DataSet_Correct(set);
            _assemble = new DataSet_Assemble(set);
            _moveGrab = new DataSet_MoveGrab(set);
        }

        #endregion Public Constructors

        #region Public Properties

        public RotateDirection RotateDirection
        {
            get
            {
                return _rotateDirection;
            }

            set
            {
                _rotateDirection = value;
            }
        }

        public SourceMode SourceMode
        {
            get
            {
                return _sourceMode;
            }

            set
            {
                _sourceMode = value;
            }
        }

        public RotationMode RotationMode
        {
            get
            {
                return _rotationMode;
            }

            set
            {
                _rotationMode = value;
            }
        }

        /// <summary>
        /// These setters replace the whole data set object. Assigning null makes a later Serialize
        /// or Deserialize throw NullReferenceException when it calls into that data set.
        /// </summary>
        public DataSet_Grab Grab
        {
            get
            {
                return _grab;
            }

            set
            {
                _grab = value;
            }
        }

        public DataSet_MoveGrab MoveGrab
        {
            get
            {
                return _moveGrab;
            }

            set
            {
                _moveGrab = value;
            }
        }

        public DataSet_Correct Correct
        {
            get
            {
                return _correct;
            }

            set
            {
                _correct = value;
            }
        }

        public DataSet_Assemble Assemble
        {
            get
            {
                return _assemble;
            }

            set
            {
                _assemble = value;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Each data set gets its child element by name. When a child is missing, ele.Element
        /// returns null, and DataSet_Grab.Deserialize then throws on its chained Element calls. The
        /// enum attributes are read after the data sets, and their order does not affect the
        /// result.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _grab.Deserialize(ele.Element(SegDataGrab));
            _moveGrab.Deserialize(ele.Element(SegDataMoveGrab));
            _correct.Deserialize(ele.Element(SegDataCorrect));
            _assemble.Deserialize(ele.Element(SegDataAssemble));

            this._sourceMode = XmlHelper.GetAttributeValue(ele, SegSourceMode, GuideCalculation.SourceMode.Simple);
            this._rotationMode = XmlHelper.GetAttributeValue(ele, SegRotationMode, GuideCalculation.RotationMode.None);
            this._rotateDirection = XmlHelper.GetAttributeValue(ele, SegRotateDirection, GuideCalculation.RotateDirection.CW);
        }

        /// <summary>
        /// The root is named by AtomGuideCalculationSetting.SegSettingStep. All four data sets are
        /// written whatever the guide mode, so references of inactive modes are kept as well.
        /// SetAttributeValue stores each enum in its text form.
        /// </summary>
        public XElement Serialize()
        {
            var ele = new XElement(AtomGuideCalculationSetting.SegSettingStep);
            ele.Add(_grab.Serialize());
            ele.Add(_moveGrab.Serialize());
            ele.Add(_correct.Serialize());
            ele.Add(_assemble.Serialize());
            ele.SetAttributeValue(SegSourceMode, this._sourceMode);
            ele.SetAttributeValue(SegRotationMode, this._rotationMode);
            ele.SetAttributeValue(SegRotateDirection, this._rotateDirection);
            return ele;
        }

        /// <summary>
        /// Dispatches on SettingMode.GuidMode to the one matching data set, so references of
        /// inactive modes never fail a build. Any other mode value returns true without checking
        /// anything.
        /// </summary>
        public bool ValidateRefItems(AtomBase atom)
        {
            if (_setting.SettingMode.GuidMode == GuideMode.Grab)
            {
                return _grab.ValidateRefItems(atom);
            }
            if (_setting.SettingMode.GuidMode == GuideMode.MoveGrab)
            {
                return _moveGrab.ValidateRefItems(atom);
            }
            if (_setting.SettingMode.GuidMode == GuideMode.Correct)
            {
                return _correct.ValidateRefItems(atom);
            }
            if (_setting.SettingMode.GuidMode == GuideMode.Assemble)
            {
                return _assemble.ValidateRefItems(atom);
            }
            return true;
        }

        #endregion Public Methods
    }
}
