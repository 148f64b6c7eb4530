/*
 * An HMI tool whose setting binds a string-typed source reference and an input mode. The tool
 * creates its setting and a 205 by 30 display cell on first access and reuses them. DoSerialize
 * writes a SourceVar element wrapping the RefItem's XML, plus an InputMode attribute.
 * DoDeserialize prefers that element and otherwise passes a "Source" attribute to SetReference.
 * InputMode falls back to Manual when its attribute is missing.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIVariableString : HMIToolBase
    {
        #region Public Properties ----------------------------------------------------------

        private IHMIInputSetting? _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                _inputSetting ??= new HMIVariableStringInputSetting();
                return _inputSetting;
            }
        }

        private IDisplayCell? _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    HMIDisplayCell cell = new HMIDisplayCell();
                    cell.Background.Value = "#343434";
                    cell.BorderThickness.Value = 1;
                    cell.CornerRadius.Value = 4;
                    cell.Width.Value = 205;
                    cell.Height.Value = 30;
                    _displayCell = cell;
                }
                return _displayCell;
            }
        }
        #endregion ----------------------------------------------------------
    }

    public class HMIVariableStringInputSetting : HMIInputSettingBase
    {
        #region Segment ----------------------------------------------------------
        private const string SegSource = "Source";
        /// <summary>
        /// Both segment names come from nameof, so renaming SourceVar or InputMode changes the XML
        /// names that stored settings must match.
        /// </summary>
        private const string SegSourceVar = nameof(SourceVar);
        private const string SegInputMode = nameof(InputMode);
        #endregion

        #region Serialized Properties -------------------------------------------

        private RefItem<string> _sourceVar;
        /// <summary>
        /// Until DoDeserialize runs, this holds the enum's default value, which is not necessarily
        /// Manual.
        /// </summary>
        private InputMode _inputMode;
        public RefItem<string> SourceVar
        {
            get { return _sourceVar; }
            set { _sourceVar = value; }
        }
        public InputMode InputMode
        {
            get => _inputMode;
            set => _inputMode = value;
        }


        #endregion ----------------------------------------------------------

        public HMIVariableStringInputSetting()
        {
            // The reference is created up front, so _sourceVar is non-null whichever branch
            // DoDeserialize takes.
            _sourceVar = CreateRefItem<string>(null);
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            var sourceVarEle = ele.Element(SegSourceVar);
            // A SourceVar element takes priority, and the "Source" attribute is read only when
            // that element is absent.
            if (sourceVarEle != null)
            {
                _sourceVar.Deserialize(sourceVarEle.Element("RefItem"));
            }
            else
            {
                // A missing attribute gives null, which goes to SetReference along with an empty
                // string.
                var refItem = XmlHelper.GetAttributeValue<string>(ele, SegSource, null);
                SetReference(_sourceVar, refItem, "");
            }
            // This runs on both branches, so the input mode is read whichever way the source was
            // found.
            _inputMode = XmlHelper.GetAttributeValue<InputMode>(ele, SegInputMode, InputMode.Manual);
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var ele = new System.Xml.Linq.XElement(SegSetting);
            ele.Add(new System.Xml.Linq.XElement(SegSourceVar, _sourceVar.Serialize()));
            // The enum is written in its string form and parsed again by
            // GetAttributeValue<InputMode> on load.
            ele.SetAttributeValue(SegInputMode, _inputMode);
            return ele;
        }
    }

}
