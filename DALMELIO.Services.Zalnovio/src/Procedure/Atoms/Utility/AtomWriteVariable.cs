/*
 * Writes values into variables held by IVariableService. The setting holds an ordered list of
 * VarItem pairs: Var references the target variable's ID and Source references the data to write.
 * Validate checks that each variable exists, that each source is valid, and that the source type
 * fits the variable type unless that type is object. DoRun walks the pairs in order and stops at
 * the first missing variable, leaving earlier writes in place. Each VarItem created through Add
 * listens to VariableChanged and resets its references when its variable is removed or changes
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomWriteVariable : AtomBase
    {
        private IVariableService _variableService;

        public AtomWriteVariable() : base()
        {
            // The variable service is resolved once per atom instance and is used by both Validate
            // and DoRun.
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
        }

        public override IAtom Clone()
        {
            AtomWriteVariable atom = new AtomWriteVariable();
            this.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 检验
        /// </summary>
        /// <returns>若检验成功，则为真，否则为假</returns>
        public override bool Validate()
        {
            bool ret = base.Validate();

            AtomWriteVariableSetting setting = Setting as AtomWriteVariableSetting;
            // An empty item list is a build error, not a no-op.
            if (!setting.Items.Any())
            {
                this.AppendBuildMessage("0x00410C00", TranslateHelper.Translate("Atom.WriteVariable.NoSetting"), InfoType.Error);
                ret = false;
            }
            else
            {
                for (int i = 0; i < setting.Items.Count; i++)
                {
                    bool hasError = false;

                    VarItem item = setting.Items[i];
                    // GetReference returns the variable ID stored for the Var reference, empty or
                    // null when none is set.
                    string varId = setting.GetReference(item.Var);

                    // 无效的变量
                    if (string.IsNullOrEmpty(varId) || !this._variableService.Contains(varId))
                    {
                        // The message names the item with a 1-based index, e.g. the second pair
                        // reports as "[2]".
                        this.AppendBuildMessage("0x00410C01", String.Format("\"{0}[{1}]\"{2}", TranslateHelper.Translate("Atom.WriteVariable.Variable"), i + 1, TranslateHelper.Translate("Atom.RefItem.Invalid")), InfoType.Error);
                        ret = false;
                        hasError = true;
                    }

                    // 数据源无效
                    if (!setting.ValidateRefItem(item.Source))
                    {
                        this.AppendBuildMessage("0x00410C02", String.Format("\"{0}[{1}]\"{2}", TranslateHelper.Translate("Atom.WriteVariable.Value"), i + 1, TranslateHelper.Translate("Atom.RefItem.Invalid")), InfoType.Error);
                        ret = false;
                        hasError = true;
                    }

                    // 变量值类型和数据源类型不匹配
                    if (!hasError)
                    {
                        // 搜索变量
                        IVariableItem variableItem = this._variableService.Items.FirstOrDefault(x => x.Id == varId);

                        // 类型匹配
                        item.Source.CompatibleTypes = new List<Type>() { variableItem.Type };
                        // The CompatibleTypes assignment above stays on the Source after
                        // validation. Object-typed variables skip the second check, so any source
                        // type is accepted for them.
                        if (variableItem.Type != typeof(object))
                        {
                            if (!setting.ValidateRefItem(item.Source))
                            {
                                this.AppendBuildMessage("0x00410C03", String.Format("\"{0}[{1}]\"{2}", TranslateHelper.Translate("Atom.WriteVariable.Variable"), i + 1, TranslateHelper.Translate("Atom.WriteVariable.VariableTypeNoMatched")), InfoType.Error);
                                ret = false;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 运行过程
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            AtomWriteVariableSetting setting = Setting as AtomWriteVariableSetting;
            if (setting.Items.Any())
            {
                for (int i = 0; i < setting.Items.Count; i++)
                {
                    //获取变量
                    VarItem item = setting.Items[i];
                    string varId = setting.GetReference(item.Var);


                    // 无效的变量
                    if (string.IsNullOrEmpty(varId) || !this._variableService.Contains(varId))
                    {
                        // The failure is reported through the common result items with code -1 and
                        // status RunComplete rather than RunSuccess.
                        this.CommonResultItems.SetValueByName(SegErrorMessage, $"Items[{i + 1}]{TranslateHelper.GetTranslation("Atom.WriteVariable.VariableNotExist")}");
                        this.CommonResultItems.SetValueByName(SegErrorCode, -1);
                        // Items before index i have already been written, so a failure leaves a
                        // partial update.
                        return AtomStatus.RunComplete;
                    }

                    //获取变量值
                    object value = Setting.GetReferencedData(item.Source);

                    //设置变量值
                    this._variableService.SetValue(varId, value);
                }
            }

            // An empty item list also ends here, with RunSuccess.
            return AtomStatus.RunSuccess;
        }

        protected override void CreateSetting()
        {
            this.Setting = new AtomWriteVariableSetting();
        }
    }


    public class AtomWriteVariableSetting : AtomInputSettingBase
    {
        private const string SegVarId = "VarId";
        private const string SegVarSource = "VarSource";
        private const string SegVar = "Var";
        private const string SegVarItem = "VarItem";


        /// <summary>
        /// The list is replaced, not cleared, on deserialization, so callers holding the old list
        /// reference stop seeing updates.
        /// </summary>
        private List<VarItem> _items;
        
        /// <summary>
        /// 写变量项集合
        /// </summary>
        public List<VarItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        #region ctor
        public AtomWriteVariableSetting()
        {
            _items = new List<VarItem>();
        }

        #endregion

        #region 序列化
        protected override void DoDeserialize(XElement ele)
        {
            // Loading starts from a fresh list, so items from a previous load or from Add do not
            // survive.
            _items = new List<VarItem>();

            // Step 1: 初始化数据


            for (int i = 0; i < ele.Elements().Count(); i++)
            {
                // The first pass creates only the Source references, building one item per VarItem
                // element in document order.
                XElement node = ele.Elements().ElementAt(i);

                if (node.Name == SegVarItem)
                {
                    VarItem newItem = new VarItem(this);
                    // Each VarItem element is expected to contain a VarSource element with a
                    // RefItem child.
                    XElement sourceNode = node.Element(SegVarSource).Element("RefItem");
                    newItem.Source = this.CreateRefItem(sourceNode);

                    this._items.Add(newItem);
                }
            }

            // Step 2: 关联数据
            for (int i = 0; i < ele.Elements().Count(); i++)
            {
                XElement node = ele.Elements().ElementAt(i);

                if (node.Name == SegVarItem)
                {
                    // i counts all child elements, so it matches the index in _items only when
                    // every child of the setting element is a VarItem.
                    VarItem item = _items[i];

                    XElement refItemNode = node.Element(SegVar);
                    if (refItemNode != null)
                    {
                        // Current format: the target is a nested RefItem under the Var element.
                        item.Var = this.CreateRefItem(refItemNode.Element("RefItem"));
                    }
                    else
                    {
                        // 兼容老代码
                        string sourceId = XmlHelper.GetAttributeValue<string>(node, SegVarId);
                        // Older format: only a VarId attribute exists. The reference is typed from
                        // the matching variable, or object if none matches, and is then pointed at
                        // that ID.
                        IVariableItem variableItem = ServiceManager.Instance.GetService<IVariableService>().Items.FirstOrDefault(x => x.Id == sourceId);

                        item.Var = this.CreateRefItem(variableItem == null ? typeof(object) : variableItem.Type);
                        this.SetReference(item.Var, sourceId);
                    }
                }
            }
        }


        protected override XElement DoSerialize()
        {
            XElement ret = new XElement(SegSetting);

            // Items are always written in the current Var/VarSource format, so a setting loaded
            // from the older VarId format is saved in the new form.
            foreach (VarItem item in _items)
            {
                XElement itemNode = new XElement(SegVarItem);

                itemNode.Add(new XElement(SegVarSource, item.Source.Serialize()));
                itemNode.Add(new XElement(SegVar, item.Var.Serialize()));

                ret.Add(itemNode);
            }

            return ret;
        }
        #endregion

        public VarItem Add()
        {
            // New items start with object-typed Var and Source references, which accept any
            // variable and any source.
            VarItem item = new VarItem(this)
            {
                Var = this.CreateRefItem<object>(),
                Source = this.CreateRefItem<object>()
            };
            this.Items.Add(item);
            // Subscribing lets the item reset itself if its variable is later removed or retyped.
            item.RegisterVariableEvent();
            return item;
        }

        public void Remove(VarItem item)
        {
            // The item is unsubscribed and both of its references are released before it leaves
            // the list.
            item.UnregisterVariableEvent();
            this.RemoveReference(item.Source);
            this.RemoveReference(item.Var);
            this.Items.Remove(item);
        }

        public void ChangeSource(VarItem item, Type newType)
        {
            // The item replaces its Source with a new reference of newType and releases the old
            // one.
            item.ChangeSource(newType);
        }
    }

    public class VarItem
    {
        private readonly AtomWriteVariableSetting _setting;

        public VarItem(AtomWriteVariableSetting setting)
        {
            this._setting = setting;
            // The Id is not serialized, so every load gives the items new identities.
            this.Id = Guid.NewGuid();
        }

        /// <summary>
        /// 标识
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// 引用
        /// </summary>
        public RefItemBase Var { get; set; }

        /// <summary>
        /// 源
        /// </summary>
        public RefItemBase Source { get; set; }
        /// <summary>
        /// Resets both references to object, clearing the item back to the state Add creates.
        /// </summary>
        public void Reset()
        {
            this.ResetVar();
            this.ResetSource();
        }

        public void ResetVar()
        {
            // The old reference is released before being replaced, so the setting does not keep a
            // reference for the discarded one.
            this._setting.RemoveReference(this.Var);
            this.Var = this._setting.CreateRefItem(typeof(object));
        }

        public void ResetSource()
        {
            this._setting.RemoveReference(this.Source);
            this.Source = this._setting.CreateRefItem(typeof(object));
        }

        public void ChangeSource(Type newType)
        {
            this._setting.RemoveReference(this.Source);
            this.Source = this._setting.CreateRefItem(newType);
        }

        public void RegisterVariableEvent()
        {
            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            // Removing before adding keeps exactly one subscription even if this is called
            // repeatedly.
            variableService.VariableChanged -= VariableService_VariableChanged;
            variableService.VariableChanged += VariableService_VariableChanged;
        }

        public void UnregisterVariableEvent()
        {
            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            variableService.VariableChanged -= VariableService_VariableChanged;
        }

        private void VariableService_VariableChanged(object sender, DataItemEventArgs e)
        {
            // Only changes to the variable this item's Var points at are handled; other variables'
            // events are ignored.
            if (this._setting.ContainsReference(this.Var))
            {
                if (this._setting.GetReference(this.Var) == e.Source.Id)
                {
                    if (e.ChangeMode == DataItemChangeMode.Removed)
                    {
                        // When the target variable is removed, both references revert to object.
                        this.Reset();
                        return;
                    }
                    if (e.ChangeMode == DataItemChangeMode.TypeChanged)
                    {
                        Type type = e.NewValue as Type;
                        // Example: if the variable changes from int to string while Source is
                        // int-typed, Source is reset to object and Var is kept.
                        if (Source.Type != type)
                        {
                            this.ResetSource();
                        }

                    }
                }
            }
          
        }
    }
}
