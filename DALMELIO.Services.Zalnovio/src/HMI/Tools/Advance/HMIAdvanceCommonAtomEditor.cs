/*
 * An HMI tool whose setting is a list of items, each holding an atom ID, an item name and a
 * display-selected flag. The tool creates its setting and a 205 by 30 display cell on first access
 * and then reuses them. The setting writes each item as a "HMIAtomEditorItem" child of the setting
 * element. On load it clears the list and rebuilds it only from children with that name. An item
 * stores just the ID, and its Atom property looks the ID up in the flow page set each time it is
 * read.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Advance
{
    /// <summary>
    /// HMI画面用にAtomIDとLabel三つ組配列が実装できるツール
    /// </summary>
    public class HMIAdvanceCommonAtomEditor : HMIToolBase
    {
        #region Public Properties ----------------------------------------------------------
        private IHMIInputSetting? _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                _inputSetting ??= new HMIAdvanceCommonAtomEditorSetting();
                return _inputSetting;
            }
        }

        private IDisplayCell? _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    // A dark background, a 1-unit border and a 4-unit corner radius on a 205 by 30
                    // cell, the same style the sub-tool and variable-string tools use.
                    HMIDisplayCell cell = new();
                    cell.Background.Value = "#343434";
                    cell.BorderThickness.Value = 1;
                    cell.CornerRadius.Value = 4;
                    cell.Width.Value = 205;
                    cell.Height.Value = 30;
                    _displayCell = cell;
                }
                return _displayCell;
            }
        }
        #endregion ----------------------------------------------------------
    }

    public class HMIAdvanceCommonAtomEditorSetting : HMIInputSettingBase
    {
        /// <summary>
        /// This is a public field, not a property, and DoDeserialize refills this same list
        /// instance, so code holding the reference sees the reloaded items.
        /// </summary>
        public List<HMIAtomEditorItem> HMIAtomEditorItems = new List<HMIAtomEditorItem>();

        protected override void DoDeserialize(XElement ele)
        {
            HMIAtomEditorItems.Clear();
            // Unlike the report table setting, nothing here checks ele for null before enumerating
            // its children.
            foreach (XElement itemEle in ele.Elements())
            {
                // The XName is compared with a plain string, so only un-namespaced elements named
                // exactly "HMIAtomEditorItem" are read, and any other child is skipped.
                if (itemEle.Name == "HMIAtomEditorItem")
                {
                    HMIAtomEditorItem hmiAtomEditorItem = new();
                    hmiAtomEditorItem.Deserialize(itemEle);
                    // The list is cleared first, so deserializing into an instance that
                    // already has items replaces them.
                    HMIAtomEditorItems.Add(hmiAtomEditorItem);
                }
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            foreach (var item in HMIAtomEditorItems)
            {
                ele.Add(item.Serialize());
            }

            return ele;
        }
    }

    public class HMIAtomEditorItem : ISerialize
    {
        public string? AtomID { get; set; }
        public string? ItemName { get; set; }
        public bool DisplaySelected { get; set; }

        private IAtom? _atom;
        public IAtom? Atom
        {
            get
            {
                // The getter always recomputes _atom from AtomID, by lookup or as null. A value
                // given to the setter is therefore replaced on the next read.
                if (this.AtomID != null)
                {
                    // The service is fetched from ServiceManager on every read, so each access
                    // pays for a service lookup plus a GetAtom call.
                    var inspPageService = ServiceManager.Instance.GetService<IFlowPageService>();
                    _atom = inspPageService.FlowPageSet.GetAtom(this.AtomID);
                    return _atom;
                }
                else
                {
                    _atom = null;
                    return _atom;
                }
            }
            set { _atom = value; }
        }

        public void Deserialize(XElement ele)
        {
            // Missing attributes fall back to null, null and false.
            this.AtomID = XmlHelper.GetAttributeValue<string>(ele, "AtomID", null);
            this.ItemName = XmlHelper.GetAttributeValue<string>(ele, "ItemName", null);
            this.DisplaySelected = XmlHelper.GetAttributeValue<bool>(ele, "DisplaySelected", false);
        }

        public XElement Serialize()
        {
            var ele = new XElement("HMIAtomEditorItem");
            // SetAttributeValue with a null value writes no attribute. A null AtomID or ItemName
            // therefore reads back as null through the defaults in Deserialize.
            ele.SetAttributeValue("AtomID", this.AtomID);
            ele.SetAttributeValue("ItemName", this.ItemName);
            ele.SetAttributeValue("DisplaySelected", this.DisplaySelected);
            return ele;
        }
    }
}
