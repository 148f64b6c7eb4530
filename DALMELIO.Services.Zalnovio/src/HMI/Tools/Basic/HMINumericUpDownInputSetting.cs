/*
 * Holds a numeric up-down tool's settings and converts them to and from XML. The settings are a
 * reference to the source variable, the number of decimal digits, and upper and lower limits. The
 * source reference is stored as a nested child element and the other three values as attributes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 数字调节框的配置
    /// </summary>
    public class HMINumericUpDownInputSetting : HMIInputSettingBase
    {
        #region 常量
        private const string SegSource = "Source";
        private const string SegSourceVar = "SourceVar";
        private const string SegDecimalDigit = "DecimalDigit";
        private const string SegMaximum = "Maximum";
        private const string SegMinimum = "Minimum";
        #endregion

        #region 成员
        // 成员变量
        private RefItem<object> _sourceVar;
        private int _decimalDigit = 2;
        private double _maximum = 999_999;
        private double _minimum = -999_999;
        #endregion

        #region ctor
        public HMINumericUpDownInputSetting()
        {
            _sourceVar = CreateRefItem<object>();
        }
        #endregion
        #region 接口

        public RefItem<object> SourceVar
        {
            get => _sourceVar;
            set => _sourceVar = value;
        }

        public int DecimalDigit
        {
            get => _decimalDigit;
            set => _decimalDigit = value;
        }

        public double Maximum
        {
            get => _maximum;
            set => _maximum = value;
        }
        public double Minimum
        {
            get => _minimum;
            set => _minimum = value;
        }
        #endregion
        /// <summary>
        /// Accepts two layouts for the source. If a SourceVar child is present, the
        /// RefItemBase.SegRefItem element inside it is loaded into the existing item. Otherwise a
        /// Source string attribute is handed to the base's SetReference.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            var elSourceVar = ele.Element(SegSourceVar);
            if (elSourceVar != null)
            {
                _sourceVar.Deserialize(elSourceVar.Element(RefItemBase.SegRefItem));
            }
            else
            {
                var refItem = ele.GetAttributeValue<string>(SegSource);
                SetReference(_sourceVar, refItem);
            }
            // The defaults passed here are 0 digits and limits of 999999 and -999999, so the digit
            // default differs from the 2 a new instance starts with.
            _decimalDigit = ele.GetAttributeValue(SegDecimalDigit, 0);
            _maximum = ele.GetAttributeValue(SegMaximum, 999_999d);
            _minimum = ele.GetAttributeValue(SegMinimum, -999_999d);
        }

        /// <summary>
        /// Always writes the SourceVar child form and never the Source attribute, so settings
        /// loaded from the attribute layout are saved back in the child layout.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var selement = new XElement(SegSetting);

            selement.Add(new XElement(SegSourceVar, _sourceVar.Serialize()));

            selement.SetAttributeValue(SegDecimalDigit, _decimalDigit);
            selement.SetAttributeValue(SegMaximum, _maximum);
            selement.SetAttributeValue(SegMinimum, _minimum);

            return selement;
        }
    }
}
