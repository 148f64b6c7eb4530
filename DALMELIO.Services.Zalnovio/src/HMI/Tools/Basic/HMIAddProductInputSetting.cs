/*
 * Holds one text setting and round-trips it through a single Content attribute on the setting
 * element.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.HMI;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIAddProductInputSetting : HMIInputSettingBase
    {
        private const string  SegContent = "Content";

        /// <summary>
        /// Starts as the translated default text; a load replaces it with whatever the Content
        /// attribute yields.
        /// </summary>
        private string _content = TranslateHelper.Translate("HMI.AddProduct.AddProduct", true, false);

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            _content = ele.GetAttributeValue<string>(SegContent);
        }

        protected override XElement DoSerialize()
        {
            var eleSetting = new XElement(SegSetting);
            // When the value is null, XElement removes the attribute instead of writing one.
            eleSetting.SetAttributeValue(SegContent, _content);
            return eleSetting;
        }
    }
}
