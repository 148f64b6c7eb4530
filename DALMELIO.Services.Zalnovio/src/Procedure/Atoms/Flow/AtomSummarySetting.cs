/*
 * Holds the summary atom's referenced inputs (Datas) and its optional reset-trigger settings, and
 * saves them to XML and loads them back. Each change to Datas is passed on as DatasChanged, which
 * the owning AtomSummary uses to add or remove outputs. Each entry's RefItemChanged and
 * NameChanged events are forwarded to the owner to retype or rename the matching output. These
 * entry handlers are attached in AddData, DoDeserialize and OnAdded and detached in RemoveData and
 * OnDeleted, so each pair must stay balanced. Loading ends by asking the owner to rebind its reset
 * trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    /// <summary>
    /// 汇总设置。
    /// </summary>
    public class AtomSummarySetting : AtomInputSettingBase
    {
        /// <summary>
        /// 节点名。
        /// </summary>
        private const string SegDatas = "Datas";

        /// <summary>
        /// 节点名。
        /// </summary>
        private const string SegData = "Data";

        /// <summary>
        /// 节点名。
        /// </summary>
        private const string SegDataRef = "Ref";

        /// <summary>
        /// 节点名。
        /// </summary>
        private const string SegId = "Id";

        /// <summary>
        /// 节点名。
        /// </summary>
        private const string SegName = "Name";

        /// <summary>
        /// 节点名：是否允许人工复位状态。
        /// </summary>
        private const string SegEnableResetStatus = "EnableResetStatus";

        /// <summary>
        /// 节点名：人工复位。
        /// </summary>
        private const string SegResetStatusTrigger = "ResetStatusTrigger";

        /// <summary>
        /// Target of all callbacks that keep the owner's outputs and trigger binding in step with
        /// this setting.
        /// </summary>
        private readonly AtomSummary _owner;

        /// <summary>
        /// 是否允许人工复位状态。
        /// </summary>
        public bool EnableResetStatus { get; set; }

        /// <summary>
        /// 人工复位触发信号。
        /// </summary>
        public RefItem<bool> ResetStatusTrigger { get; set; }

        /// <summary>
        /// 数据列表。
        /// </summary>
        public NotificationList<DataItemInfo> Datas { get; }

        /// <summary>
        /// 数据改变事件。
        /// </summary>
        public event CollectionChangedEventHandler<DataItemInfo> DatasChanged;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="owner">拥有者。</param>
        public AtomSummarySetting(AtomSummary owner)
        {
            _owner = owner;
            // The list calls OnDatasChanged on additions and removals, which is re-raised as
            // DatasChanged.
            Datas = new NotificationList<DataItemInfo>(OnDatasChanged);

            ResetStatusTrigger = CreateRefItem<bool>();
            // Defaults the trigger's custom value to false, so a fresh setting holds no pending
            // reset.
            ResetStatusTrigger.CustomValue = false;
        }

        private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
        {
            DatasChanged?.Invoke(this, e);
        }

        /// <summary>
        /// 添加数据。
        /// </summary>
        /// <param name="type">数据类型。</param>
        public RefInputItem AddData(Type type = null)
        {
            // Id is picked before the entry exists, so the new entry is not among those checked.
            var id = GetId();
            DataItemInfo info = new DataItemInfo(this) { Id = id };
            info.Initialize(type);
            info.Data.RefItemChanged += Data_RefItemChanged;
            info.Data.NameChanged += Data_NameChanged;
            // Adding raises DatasChanged, so the owner creates the output only after the handlers
            // are attached.
            Datas.Add(info);
            return info.Data;
        }

        private void Data_RefItemChanged(object sender, EventArgs e)
        {
            // Re-pointing an entry's reference makes the owner change the type of the output with
            // the same name.
            _owner.ChangeOutputType(sender as RefInputItem);
        }

        private void Data_NameChanged(object sender, RefInputItemRenameEventArgs e)
        {
            // Finds the first entry whose Name is the old name, gives its Data the new name, then
            // has the owner rename the output so output names keep matching entry names.
            var item = Datas.FirstOrDefault(x => x.Name == e.OldName);
            if (item is not null)
            {
                item.Data.Name = e.NewName;
            }

            _owner.ChangeOutputName(e.OldName, e.NewName);
        }

        /// <summary>
        /// 移除数据。
        /// </summary>
        /// <param name="info">数据信息。</param>
        public void RemoveData(DataItemInfo info)
        {
            // Handlers are detached first, then removal raises DatasChanged so the owner drops the
            // output, and finally the entry's reference is released.
            info.Data.RefItemChanged -= Data_RefItemChanged;
            info.Data.NameChanged -= Data_NameChanged;
            Datas.Remove(info);
            RemoveReference(info.Data.Item);
        }

        private int GetId()
        {
            // Returns the smallest i from 0 to 999 that is neither a used Id nor part of an
            // existing name Data_i. Example: Ids {0,1} and names Data_0, Data_2 give i=3, since 0
            // and 1 are used Ids and Data_2 is taken. Returns 0 if all 1000 candidates are taken.
            var ids = Datas.Select(x => x.Id).ToList();
            for (int i = 0; i < 1000; i++)
            {
                if (!ids.Contains(i) && Datas.All(x => x.Name != $"Data_{i}"))
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// 删除。
        /// </summary>
        public override void OnDeleted()
        {
            // Detaches entry handlers so a deleted setting no longer forwards events to the owner.
            foreach (var item in Datas)
            {
                item.Data.RefItemChanged -= Data_RefItemChanged;
                item.Data.NameChanged -= Data_NameChanged;
            }

            base.OnDeleted();
        }

        /// <summary>
        /// 添加。
        /// </summary>
        public override void OnAdded()
        {
            // Reattaches the handlers dropped by OnDeleted, restoring forwarding when the atom is
            // added back.
            foreach (var item in Datas)
            {
                item.Data.RefItemChanged += Data_RefItemChanged;
                item.Data.NameChanged += Data_NameChanged;
            }

            base.OnAdded();
        }

        /// <summary>
        /// 执行反序列化操作。
        /// </summary>
        /// <param name="ele">待反序列化的Xml元素。</param>
        protected override void DoDeserialize(XElement ele)
        {
            // Each child of the Datas element is read as one entry: its Id attribute (0 when
            // missing) and the RefInputItem nested under its Ref element.
            XElement dataEle = ele.Element(SegDatas);
            foreach (var item in dataEle.Elements())
            {
                DataItemInfo info = new DataItemInfo(this);
                info.Id = item.GetAttributeValue(SegId, 0);
                info.Data = CreateRefInputItem(item.Element(SegDataRef).Element("RefInputItem"));
                info.Data.RefItemChanged += Data_RefItemChanged;
                info.Data.NameChanged += Data_NameChanged;
                Datas.Add(info);
            }

            // A missing attribute reads as false, and a missing trigger element leaves the trigger
            // at its constructor default.
            EnableResetStatus = ele.GetAttributeValue(SegEnableResetStatus, false);
            var triggerEle = ele.Element(SegResetStatusTrigger);
            if(triggerEle is not null)
            {
                ResetStatusTrigger.Deserialize(triggerEle.Element("RefItem"));
            }

            // Runs after EnableResetStatus and the trigger reference are loaded, since the owner's
            // rebinding reads both.
            _owner.UpdateTriggerDataRegister();
        }

        /// <summary>
        /// 执行序列化操作。
        /// </summary>
        /// <returns>序列化后的Xml元素。</returns>
        protected override XElement DoSerialize()
        {
            XElement root = new XElement(SegSetting);
            XElement datasEle = new XElement(SegDatas);
            foreach (var item in Datas)
            {
                XElement dataEle = new XElement(SegData);
                // Each entry is written with its Id and Name attributes and its serialized
                // RefInputItem under Ref, the layout DoDeserialize reads back.
                dataEle.SetAttributeValue(SegId, item.Id);
                dataEle.SetAttributeValue(SegName, item.Name);
                dataEle.Add(new XElement(SegDataRef, item.Data.Serialize()));
                datasEle.Add(dataEle);
            }

            root.Add(datasEle);
            root.SetAttributeValue(SegEnableResetStatus, EnableResetStatus);
            root.Add(new XElement(SegResetStatusTrigger, ResetStatusTrigger.Serialize()));
            return root;
        }
    }
}
