/*
 * Settings for a label tool: an ordered collection of RefItems of any value type and a decimal
 * digit count that defaults to 3. Each input is saved as Input/RefItem under an Inputs element,
 * which also carries DecimalDigit. On reading, the RefItem's Type attribute is resolved through
 * the type service so that the matching RefItem kind is created before it deserializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    public class HMILabelInputSetting : HMIInputSettingBase
    {
        #region Seg
        private const string SegInputDatas = "Inputs";
        private const string SegSingleInput = "Input";
        private const string SegDecimalDigit = "DecimalDigit";
        private const string SegType = "Type";
        #endregion

        #region 输入
        public ICollection<RefItemBase> Inputs { get; set; }
        #endregion

        #region 小数点位数
        private int _decimalDigit = 3;
        public int DecimalDigit
        {
            get => _decimalDigit ;
            set => _decimalDigit = value;
        }
        #endregion

        #region 辅助
        /// <summary>
        /// Fetched from the service manager on every access; it turns saved type names back into
        /// types.
        /// </summary>
        private ITypeService TypeService
        {
            get
            {
                return DALMELIO.Core.ServiceManager.Instance.GetService<ITypeService>();
            }
        }
        #endregion

        public HMILabelInputSetting()
        {
            this.Inputs = new List<RefItemBase>();
        }
        protected override void DoDeserialize(XElement ele)
        {
            // The Inputs element must exist. A missing DecimalDigit attribute keeps the current
            // value, which is 3 on a fresh instance.
            Inputs.Clear();
            XElement eleInputData = ele.Element(SegInputDatas);
            this._decimalDigit = eleInputData.GetAttributeValue<int>(SegDecimalDigit, _decimalDigit);
            foreach (var eleSingle in eleInputData.Elements())
            {
                // Every Input needs a RefItem child with a Type attribute, or a
                // NullReferenceException is thrown.
                var type = TypeService.GetType(eleSingle.Element("RefItem").Attribute(SegType).Value);
                RefItemBase input = CreateRefItem(type);
                input.Deserialize(eleSingle.Element("RefItem"));
                Inputs.Add(input);
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ret = new XElement(SegSetting);
            
            XElement eleInput = new XElement(SegInputDatas);
            ret.Add(eleInput);

            for (int i = 0; i < Inputs.Count; i++)
            {
                eleInput.Add(new XElement(SegSingleInput, Inputs.ElementAt(i).Serialize()));
            }
            eleInput.SetAttributeValue(SegDecimalDigit, _decimalDigit);
            return ret;
        }
    }
}
