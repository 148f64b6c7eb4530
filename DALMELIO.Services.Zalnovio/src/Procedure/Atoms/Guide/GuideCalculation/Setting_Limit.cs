/*
 * Holds three limit ranges, one each for X, Y and R, and reads and writes them as XML.
 * Setting_Limit owns three LimitData objects, all built from the same AtomInputSettingBase it
 * keeps for validation, so every RefItem they hold comes from that setting. ValidateRefItems asks
 * the setting to check each Min, Max and Value and reports every failure to the atom. Serialize
 * nests each LimitData's Limit element inside a LimitX, LimitY or LimitR wrapper, and Deserialize
 * expects exactly that nesting back.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    public class Setting_Limit : ISerialize, IValidate
    {
        private const string SegLimitX = "LimitX";
        private const string SegLimitY = "LimitY";
        private const string SegLimitR = "LimitR";
        /// <summary>
        /// Shared with LimitData.Serialize, which names its root element with it, so Deserialize
        /// finds the Limit child under each axis wrapper by this same name.
        /// </summary>
        public static string SegLimit = "Limit";

        private LimitData _limitX;
        private LimitData _limitY;
        private LimitData _limitR;
        private AtomInputSettingBase _setting;

        /// <summary>
        /// The setting is stored as well as passed on, because ValidateRefItems later checks each
        /// RefItem against this same setting.
        /// </summary>
        public Setting_Limit(AtomInputSettingBase set)
        {
            _setting = set;
            _limitX = new LimitData(set);
            _limitY = new LimitData(set);
            _limitR = new LimitData(set);
        }


        public LimitData LimitX
        {
            get => _limitX;
            set => _limitX = value;
        }
        public LimitData LimitY
        {
            get => _limitY;
            set => _limitY = value;
        }
        public LimitData LimitR
        {
            get => _limitR;
            set => _limitR = value;
        }

        /// <summary>
        /// All nine RefItems are checked without stopping at the first failure, so each invalid one
        /// gets its own build message, and the result is false if any check failed. Each message is
        /// the translated Range label in quotes with the axis and bound appended, for example the
        /// Range label followed by ".Y.Max", and then the translated invalid-item text.
        /// </summary>
        public bool ValidateRefItems(AtomBase atom)
        {
            var valid = true;
            if(!_setting.ValidateRefItem(LimitX.Min))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Range") + ".X.Min\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }
            if (!_setting.ValidateRefItem(LimitX.Max))
            {
                atom.AppendBuildMessage("0x0045009C", "\""+TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Range") + ".X.Max\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }

            if (!_setting.ValidateRefItem(LimitY.Min))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Range") + ".Y.Min\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }
            if (!_setting.ValidateRefItem(LimitY.Max))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Range") + ".Y.Max\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }

            if (!_setting.ValidateRefItem(LimitR.Min))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Range") + ".R.Min\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }
            if (!_setting.ValidateRefItem(LimitR.Max))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Range") + ".R.Max\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }

            // The Value entries use a separate translated label and name only the axis, as in the
            // Value label followed by ".X".
            if (!_setting.ValidateRefItem(LimitX.Value))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Value") + ".X\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }
            if (!_setting.ValidateRefItem(LimitY.Value))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Value") + ".Y\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }
            if (!_setting.ValidateRefItem(LimitR.Value))
            {
                atom.AppendBuildMessage("0x0045009C", "\"" + TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Value") + ".R\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// No element is checked for null: if an axis wrapper is missing, Element returns null and
        /// the chained Element call throws a NullReferenceException before later axes are read.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _limitX.Deserialize(ele.Element(SegLimitX).Element(SegLimit));
            _limitY.Deserialize(ele.Element(SegLimitY).Element(SegLimit));
            _limitR.Deserialize(ele.Element(SegLimitR).Element(SegLimit));
        }

        /// <summary>
        /// The root uses the shared setting-step name from AtomGuideCalculationSetting, as the
        /// other setting classes do, and each wrapper holds the whole Limit element LimitData
        /// produces.
        /// </summary>
        public XElement Serialize()
        {
            var result = new XElement(AtomGuideCalculationSetting.SegSettingStep);
            result.Add(new XElement(SegLimitX, _limitX.Serialize()));
            result.Add(new XElement(SegLimitY, _limitY.Serialize()));
            result.Add(new XElement(SegLimitR, _limitR.Serialize()));
            return result;
        }

        
    }

    /// <summary>
    /// One axis limit: an enable flag, Min and Max bounds with their operators, and a Value, with
    /// bounds and value held as RefItem&lt;double&gt; so they are checked through the owning
    /// setting.
    /// </summary>
    public class LimitData : ISerialize
    {
        private const string SegEnable = "Enable";
        private const string SegMax = "Max";
        private const string SegMin = "Min";
        private const string SegMinOperator = "MinOperator";
        private const string SegMaxOperator = "MaxOperator";
        private const string SegValue = "Value";

        /// <summary>
        /// A fresh object is enabled and uses LT for both operators, but Deserialize falls back to
        /// false and None when an attribute is absent, so a loaded object with missing attributes
        /// differs from a new one.
        /// </summary>
        private bool _enable = true;
        private RefItem<double> _max;
        private RefItem<double> _min;
        private RefItem<double> _value;
        private LimitOperator _minOperator = LimitOperator.LT;
        private LimitOperator _maxOperator = LimitOperator.LT;

        /// <summary>
        /// All three RefItems are created through the setting with a null argument, so they exist
        /// before Deserialize fills them.
        /// </summary>
        public LimitData(AtomInputSettingBase set)
        {
            _max = set.CreateRefItem<double>(null);
            _min = set.CreateRefItem<double>(null);
            _value = set.CreateRefItem<double>(null);
        }

        public bool Enable
        {
            get => _enable;
            set => _enable = value;
        }
        public RefItem<double> Max
        {
            get => _max;
            set => _max = value;
        }
        public RefItem<double> Min
        {
            get => _min;
            set => _min = value;
        }

        public LimitOperator MinOperator
        {
            get => _minOperator;
            set => _minOperator = value;
        }
        public LimitOperator MaxOperator
        {
            get => _maxOperator;
            set => _maxOperator = value;
        }

        public RefItem<double> Value
        {
            get => _value;
            set => _value = value;
        }

        /// <summary>
        /// Min, Max and Value must each be a child element holding a RefItem element; the flag and
        /// both operators come from attributes.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _enable = XmlHelper.GetAttributeValue(ele, SegEnable, false);
            _min.Deserialize(ele.Element(SegMin).Element("RefItem"));
            _max.Deserialize(ele.Element(SegMax).Element("RefItem"));
            _value.Deserialize(ele.Element(SegValue).Element("RefItem"));
            _minOperator = XmlHelper.GetAttributeValue(ele, SegMinOperator, LimitOperator.None);
            _maxOperator = XmlHelper.GetAttributeValue(ele, SegMaxOperator, LimitOperator.None);
        }

        public XElement Serialize()
        {
            var result = new XElement(Setting_Limit.SegLimit);
            result.SetAttributeValue(SegEnable, _enable);
            result.SetAttributeValue(SegMinOperator, _minOperator);
            result.SetAttributeValue(SegMaxOperator, _maxOperator);

            // Max is written before Min; Deserialize looks children up by name, so this order does
            // not matter when reading.
            result.Add(new XElement(SegMax, _max.Serialize()));
            result.Add(new XElement(SegMin, _min.Serialize()));
            result.Add(new XElement(SegValue, _value.Serialize()));
            return result;
        }

    }
}
