/*
 * Describes one tool block entry on the HMI: the name of the atom it comes from, an item type, a
 * display flag and a list of tool names. ToolBlockData resolves lazily. When nothing is cached or
 * the cached data has no ToolBlock, it looks the atom up by name in the flow page set and caches
 * that atom's setting data. Serialize and Deserialize map the fields to attributes and to
 * CogToolName child elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.Devices.Communication;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.CognexExt.Models.HMI
{
    public class HMIToolBlockItem : ISerialize
    {
        public string ToolBlockAtom { get; set; }
        public string ItemName { get; set; }
        public bool DisplaySelected { get; set; }

        ToolBlockData toolBlockData;
        public ToolBlockData ToolBlockData
        {
            get
            {
                // The lookup repeats on each read while the data or its ToolBlock is missing; with
                // a null atom name, null or incomplete cached data is returned.
                if (toolBlockData == null || toolBlockData.ToolBlock==null)
                {
                    if (ToolBlockAtom != null)
                    {
                        UpdateToolBlockData();
                    }
                }
                return toolBlockData;
            }
        }

        public void UpdateToolBlockData()
        {
            AtomToolBlock atomToolBlock = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetAtom(this.ToolBlockAtom) as AtomToolBlock;
            if (atomToolBlock != null)
            {
                // An atom that is not an AtomToolBlock leaves the cached data unchanged. A setting
                // of another type makes this cast null, and the line throws.
                toolBlockData = (atomToolBlock.Setting as AtomToolBlockSetting).ToolBlockData;
            }
        }
        public HMIToolBlockItemType ItemType { get; set; }

        public List<string> CogToolNames { get; set; } = new List<string>();


        public void Deserialize(XElement ele)
        {
            ToolBlockAtom = XmlHelper.GetAttributeValue<string>(ele, "ToolBlockAtom");
            // TotalToolBlock is passed as the fallback for ItemType, and false for
            // DisplaySelected.
            ItemType =XmlHelper.GetAttributeValue<HMIToolBlockItemType>(ele, "ItemType",HMIToolBlockItemType.TotalToolBlock);
            ItemName = XmlHelper.GetAttributeValue<string>(ele, "ItemName");
            DisplaySelected = XmlHelper.GetAttributeValue<bool>(ele, "DisplaySelected", false);
            // The list is cleared before reading so that the names match the element exactly.
            CogToolNames.Clear();
            foreach (XElement xe in ele.Elements())
            {
                if (xe.Name == "CogToolName")
                {
                    CogToolNames.Add(xe.Value);
                }
            }
        }

        public XElement Serialize()
        {
            XElement ele = new XElement("HMIToolBlockItem");
            ele.SetAttributeValue("ToolBlockAtom", ToolBlockAtom);
            ele.SetAttributeValue("ItemType", ItemType);
            ele.SetAttributeValue("ItemName", ItemName);
            ele.SetAttributeValue("DisplaySelected", DisplaySelected);
            foreach (string s in CogToolNames)
            {
                ele.Add(new XElement("CogToolName", s));
            }
            return ele;
        }
    }
}
