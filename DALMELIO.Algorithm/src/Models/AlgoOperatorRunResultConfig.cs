/*
 * Holds the judgement settings for one numeric result output of an algorithm atom. These are a
 * measured value, upper and lower tolerance references, a group name, and flags saying whether the
 * output is counted and judged. A config is either built fresh by the constructor or built with
 * placeholder names and then filled by Deserialize, which rebuilds the tolerance references
 * through the owning setting. Serialize writes the flags and names as attributes, plus one child
 * element per tolerance carrying the reference XML and its literal CustomValue; Deserialize reads
 * that same layout back. The measured value is not written to XML.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;


namespace DALMELIO.Algorithm.Models
{
    public class AlgoOperatorRunResultConfig : FAIData, ISerialize
    {
        #region Seg

        /// <summary>
        /// Attribute name under which each tolerance element stores its literal CustomValue, next
        /// to the nested reference XML.
        /// </summary>
        public const string SegCustomValue = "CustomValue";

        private const string SegEleNode = "AlgoOperatorRunResultConfig";


        private const string SegName = "Name";
        private const string SegID= "ID";
        private const string SegIsNumber = "IsNumber";
        private const string SegEnabledForJudgement = "EnabledForJudgement";
        private const string SegGroupName = "GroupName";

        private const string SegMeasuredValue = "MeasuredValue";
        private const string SegStandardValue = "StandardValue";
        private const string SegUpperToleranceValue = "UpperToleranceValue";
        private const string SegDownToleranceValue = "DownToleranceValue";
        #endregion

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName { get; set; }
        public string GroupName { get; set; }

        /// <summary>
        /// Owning setting, used as the factory for every reference item; Deserialize calls it, so
        /// it must be non-null there.
        /// </summary>
        private InputSettingBase _setting;

        /// <summary>
        /// 实测值
        /// </summary>
        public RefItemBase MeasuredValue { get; set; }


        /// <summary>
        /// 测量上限值
        /// </summary>
        public RefItemBase UpperToleranceValue { get; set; }

        /// <summary>
        /// 测量下限值
        /// </summary>
        public RefItemBase DownToleranceValue { get; set; }

        /// <summary>
        /// Fresh configs are counted (IsNumber) and judged (EnabledForJudgement), start with a
        /// failed judgement, and get a new GUID as ID. The three reference properties are left
        /// unset here, and callers assign them before Serialize, which dereferences both tolerance
        /// references.
        /// </summary>
        public AlgoOperatorRunResultConfig(string outputItemName, string displayName, InputSettingBase setting)
        {
            this.Name = outputItemName;
            this.IsNumber = true;
            this.EnabledForJudgement = true;
            this.JudgementResult = false;

            _setting = setting;
            ID=Guid.NewGuid().ToString();
            DisplayName =TranslateHelper.Translate(displayName, true,false);
        }
        public void Deserialize(XElement ele)
        {
            // Missing attributes fall back to a null Name and ID, false flags and an empty
            // GroupName. A config loaded from sparse XML is therefore neither counted nor judged,
            // unlike the constructor defaults.
            Name = XmlHelper.GetAttributeValue(ele, SegName, (string)null);
            IsNumber = XmlHelper.GetAttributeValue<bool>(ele, SegIsNumber, false);
            EnabledForJudgement = XmlHelper.GetAttributeValue<bool>(ele, SegEnabledForJudgement, false);
            ID = XmlHelper.GetAttributeValue(ele, SegID, (string)null);
            GroupName = XmlHelper.GetAttributeValue(ele, SegGroupName, string.Empty);

            foreach (XElement ele1 in ele.Elements())
            {
                MeasuredValue = _setting.CreateRefItem(typeof(double));
                if (ele1.Name == SegUpperToleranceValue)
                {
                    // The tolerance reference itself sits in a nested "RefItem" element; its
                    // literal value is read separately from the CustomValue attribute, defaulting
                    // to 0.0.
                    UpperToleranceValue = _setting.CreateRefItem(ele1.Element("RefItem"));
                    UpperToleranceValue.CustomValue = XmlHelper.GetAttributeValue(ele1, SegCustomValue, 0.0);
                }
                if (ele1.Name == SegDownToleranceValue)
                {
                    DownToleranceValue = _setting.CreateRefItem(ele1.Element("RefItem"));
                    DownToleranceValue.CustomValue = XmlHelper.GetAttributeValue(ele1, SegCustomValue, 0.0);
                }
            }
            // Read after Name so it can fall back to Name, replacing the translated placeholder
            // display name set by the constructor.
            DisplayName = XmlHelper.GetAttributeValue(ele, nameof(DisplayName), Name);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegEleNode);

            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegIsNumber, IsNumber);
            ele.SetAttributeValue(SegEnabledForJudgement, EnabledForJudgement);
            ele.SetAttributeValue(SegID, ID);
            ele.SetAttributeValue(nameof(DisplayName), DisplayName);
            ele.SetAttributeValue(SegGroupName, GroupName);
            // Each tolerance becomes its own element wrapping the reference XML, with CustomValue
            // stored as an attribute so Deserialize can restore it.
            var SegUp = new XElement(SegUpperToleranceValue, UpperToleranceValue.Serialize());
            SegUp.SetAttributeValue(SegCustomValue, UpperToleranceValue.CustomValue);
            ele.Add(SegUp);
            var SegDown = new XElement(SegDownToleranceValue, DownToleranceValue.Serialize());
            SegDown.SetAttributeValue(SegCustomValue, DownToleranceValue.CustomValue);
            ele.Add(SegDown);
            return ele;
        }
    }
}
