/*
 * Keeps a list of tool block items and maps it to and from a Setting element, with one
 * HMIToolBlockItem child per item.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.Models.HMI
{
    public class HMIToolBlockInputSetting : HMIInputSettingBase
    {
        public List<HMIToolBlockItem> HMIToolBlockItems = new List<HMIToolBlockItem>();
        protected override void DoDeserialize(XElement ele)
        {
            // Children with other names are skipped, and items are appended without clearing, so
            // deserializing twice keeps the earlier entries.
            foreach (XElement xe in ele.Elements())
            {
                if (xe.Name == "HMIToolBlockItem")
                {
                    HMIToolBlockItem i = new HMIToolBlockItem();
                    i.Deserialize(xe);
                    HMIToolBlockItems.Add(i);
                }
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");
            foreach (HMIToolBlockItem i in HMIToolBlockItems)
            {
                ele.Add(i.Serialize());
            }
            return ele;
        }
    }
}
