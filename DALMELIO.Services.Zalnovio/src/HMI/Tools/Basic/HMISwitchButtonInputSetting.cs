/*
 * A switch button setting that holds a bool source reference and two string titles for the true
 * and false states, which default to "ON" and "OFF". Serialization nests each RefItem's own XML
 * inside elements named TrueTitle, FalseTitle and SourceVar. Deserialization reads both titles
 * unconditionally. It then takes the source from a SourceVar element when one exists, and
 * otherwise from a "Source" attribute passed to SetReference.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// HMI画面用 切り替え可能なボタンを実装する時に使う
    /// </summary>
    public class HMISwitchButtonInputSetting : HMIInputSettingBase
    {
        #region Segment ----------------------------------------------------------
        private const string SegSource = "Source";
        /// <summary>
        /// nameof gives "SourceVar", so renaming the property changes the XML element name and
        /// stored settings would no longer match it.
        /// </summary>
        private const string SegSourceVar = nameof(SourceVar);
        private const string SegTrueTitle = "TrueTitle";
        private const string SegFalseTitle = "FalseTitle";
        #endregion

        #region Serialized Properties -------------------------------------------
        private RefItem<bool> _sourceVar;
        private RefItem<string> _trueTitle;
        private RefItem<string> _falseTitle;

        public RefItem<bool> SourceVar
        {
            get { return _sourceVar; }
            set { _sourceVar = value; }
        }
        public RefItem<string> TrueTitle
        {
            get { return _trueTitle; }
            set { _trueTitle = value; }
        }
        public RefItem<string> FalseTitle
        {
            get { return _falseTitle; }
            set { _falseTitle = value; }
        }


        #endregion ----------------------------------------------------------


        /// <summary>
        /// All three references are created here, so none is null before deserialization, and the
        /// titles already carry their ON and OFF custom values.
        /// </summary>
        public HMISwitchButtonInputSetting()
        {
            _trueTitle = CreateRefItem<string>(null);
            _trueTitle.CustomValue = "ON";
            _falseTitle = CreateRefItem<string>(null);
            _falseTitle.CustomValue = "OFF";
            _sourceVar = CreateRefItem<bool>(null);
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Element returns null for a missing child, and the chained Element call then throws,
            // so TrueTitle and FalseTitle must both be present with a "RefItem" inside.
            _trueTitle.Deserialize(ele.Element(SegTrueTitle).Element("RefItem"));
            _falseTitle.Deserialize(ele.Element(SegFalseTitle).Element("RefItem"));
            var sourceVarEle = ele.Element(SegSourceVar);
            if (sourceVarEle != null)
            {
                _sourceVar.Deserialize(sourceVarEle.Element("RefItem"));
                // The return skips the attribute path, so a SourceVar element wins even if a
                // "Source" attribute is also present.
                return;
            }
            // With no attribute, refItem is null, and that null goes straight to SetReference
            // along with an empty string.
            var refItem = XmlHelper.GetAttributeValue<string>(ele, SegSource, null);
            SetReference(_sourceVar, refItem, "");
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            ele.Add(new XElement(SegTrueTitle, _trueTitle.Serialize()));
            ele.Add(new XElement(SegFalseTitle, _falseTitle.Serialize()));
            // Only the SourceVar element is written and never the "Source" attribute, so a round
            // trip always takes the element path.
            ele.Add(new XElement(SegSourceVar, _sourceVar.Serialize()));
            return ele;
        }
    }

}
