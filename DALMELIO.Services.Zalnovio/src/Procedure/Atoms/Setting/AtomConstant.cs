/*
 * Implements an atom that copies a set of referenced or custom values to outputs of the same
 * names. AtomSettingConstant keeps the ordered list of input items and stores it as one
 * RefInputItem element per item. Validate reports an empty list and each invalid reference; DoRun
 * walks the items in order, reads each value and writes it to the output named after the item,
 * stopping at the first item it cannot resolve.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Diagram.Design.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    [AtomDescription(
   AtomIconType.DefaultCustomIconConstant,
   "ConstantAtom_Description"
    )]
    public class AtomConstant : AtomHasCogBase
    {
        #region Props

        public AtomSettingConstant MySetting { get; set; }

        #endregion
        public override IAtom Clone()
        {
            var atom = new AtomConstant();
            this.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Setting and MySetting refer to the same object, so the base class and this atom read the
        /// same item list.
        /// </summary>
        protected override void CreateSetting()
        {
            MySetting = new AtomSettingConstant();
            Setting = MySetting;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            var result = base.Validate();
            // An empty list is reported, but the loop below still runs so that no other problem is
            // hidden.
            if (MySetting.InputItems.Count == 0)
            {
                AppendBuildMessage("0x00430034", Translate("CollectionEmpty"), InfoType.Error);
                result = false;
            }
            foreach (var item in MySetting.InputItems)
            {
                if (!Setting.ValidateRefItem(item.Item))
                {
                    result = false;
                    // The item name is wrapped in quotes ahead of the translated text so the
                    // message names the exact failing item.
                    AppendBuildMessage("0x00430035", $"\"{item.Name}\" {DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
                }
            }
            return result;
        }

        protected override AtomStatus DoRun()
        {
            // Run does not rely on Validate having passed, so the empty list is checked again
            // here.
            if(MySetting.InputItems.Count==0)
            {
                SetErrorInfo("0x00430031", "");
                return AtomStatus.Error;
            }
            foreach (var item in MySetting.InputItems)
            {
                
                // An item fails only when it has neither a reference nor a custom value; either
                // one alone lets it go on.
                if (MySetting.GetReference(item.Item) == null&&item.Item.CustomValue==null)
                {
                    SetErrorInfo("0x00430032", item.Name);
                    return AtomStatus.Error;
                }
                var data = MySetting.GetReferencedData(item);
                var refDataSrc = ServiceManager.Instance.GetService<IReferencedDataService>() as ReferencedDataService;
                // When the direct read gives null, the item still counts as resolved if the
                // referenced-data service can supply a value for it.
                if (data == null&&!refDataSrc.TryGetData(MySetting, item.Item, out object value))
                {
                    SetErrorInfo("0x00430033", item.Name);
                    return AtomStatus.Error;
                }
                // Outputs are matched by item name, and items before a failing one keep the values
                // already written.
                OutputItems.SetValueByName(item.Name, data);
            }
            
            return base.DoRun();
        }

        public override void OnDeleted()
        {
            base.OnDeleted();
        }
    }

    public class AtomSettingConstant : AtomInputSettingBase
    {
        #region Props

        /// <summary>
        /// The list instance is fixed and only its contents change, as the get-only property and
        /// Clear in DoDeserialize show.
        /// </summary>
        private IList<RefInputItem> _inputItems = new List<RefInputItem>();
        public IList<RefInputItem> InputItems
        {
            get { return _inputItems; }
        }

        #endregion

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            // Clearing first means deserializing twice replaces the items instead of adding to
            // them.
            InputItems.Clear();

            foreach (var item in ele.Elements())
            {
                // Only children named RefInputItem become items; any other child element is
                // ignored.
                if (item.Name == (System.Xml.Linq.XName)"RefInputItem")
                {
                    var inputItem = CreateRefInputItem(item);
                    InputItems.Add(inputItem);
                }
            }
        }
        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var ele = new System.Xml.Linq.XElement(SegSetting);
            // Items are written in list order, which is the order DoDeserialize reads them back.
            foreach (var item in InputItems)
            {
                ele.Add(item.Serialize());
            }

            return ele;
        }
    }
}
