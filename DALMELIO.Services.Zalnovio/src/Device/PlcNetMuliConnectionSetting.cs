/*
 * Holds settings for several network PLC connections, each a NetSetting plus a Slot number, and
 * converts the whole list to and from XML. The list is written as one NetMultiConnections element
 * with a child per item in list order. Loading clears the list and builds one item from every
 * child element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device
{
    public class PlcNetMultiConnectionsSetting : ISerialize
    {
        public const string SegNetMultiConnectionSetting = "NetMultiConnections";
        /// <summary>
        /// 允许配置多个不同Slot的PLC
        /// </summary>
        public List<PlcNetMultiConnectionItemSetting> Items { get; }
        public PlcNetMultiConnectionsSetting()
        {
            this.Items = new List<PlcNetMultiConnectionItemSetting>();
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegNetMultiConnectionSetting);
            foreach (PlcNetMultiConnectionItemSetting item in this.Items)
            {
                ele.Add(item.Serialize());
            }
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            // Clearing first means a second load replaces the items instead of adding to them;
            // every child element is read whatever its name.
            this.Items.Clear();
            foreach (XElement item in ele.Elements())
            {
                var temp = new PlcNetMultiConnectionItemSetting();
                temp.Deserialize(item);
                this.Items.Add(temp);
            }
        }
    }

    public class PlcNetMultiConnectionItemSetting : NetSetting
    {
        /// <summary>
        /// Slot配置
        /// </summary>
        public int Slot { get; set; }

        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            // Slot is read after the base fields, with 0 passed as the default argument.
            this.Slot = XmlHelper.GetAttributeValue(ele, nameof(Slot), 0);
        }

        public override XElement Serialize()
        {
            XElement ele = base.Serialize();
            // Slot is added as an attribute on the element the base produced.
            ele.SetAttributeValue(nameof(Slot), this.Slot);
            return ele;
        }
    }
}
