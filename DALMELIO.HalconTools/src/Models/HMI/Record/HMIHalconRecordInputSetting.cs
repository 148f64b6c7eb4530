using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.HalconTools.Models.HMI.Record
{
    /// <summary>
    /// Settings of the HMI record display: the referenced records and the one selected to show.
    /// </summary>
    public class HMIHalconRecordInputSetting : HMIInputSettingBase
    {
        private const string SegRefInputCogImages = "RefInputCogImages";
        private const string SegSelectedRefInput = "SelectedRefInput";

        public IList<RefInputItem> RefInputCogImages { get; } = new List<RefInputItem>();

        public string SelectedRefInput { get; set; } = string.Empty;

        protected override void DoDeserialize(XElement ele)
        {
            SelectedRefInput = XmlHelper.GetAttributeValue(ele, SegSelectedRefInput, string.Empty);
            RefInputCogImages.Clear();
            var items = ele.Element(SegRefInputCogImages);
            if (items != null)
            {
                foreach (XElement item in items.Elements())
                {
                    RefInputCogImages.Add(CreateRefInputItem(item));
                }
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement("Setting");
            ele.SetAttributeValue(SegSelectedRefInput, SelectedRefInput);
            var items = new XElement(SegRefInputCogImages);
            foreach (var item in RefInputCogImages)
            {
                items.Add(item.Serialize());
            }
            ele.Add(items);
            return ele;
        }
    }
}
