/*
 * Wraps a PLC struct data model for editing. It mirrors the model's item list into Items, one
 * child view model per entry, and keeps a filtered copy in ItemsView for display. Add, insert,
 * remove, move and clear go to the model only, and the model's ItemsChanged event then drives the
 * changes to Items, so both keep the same order. Changes to data area, length, type or address
 * push new limits or addresses down to every child. Length or type changes recompile the struct,
 * whose CompileCompleted result is shown in MessageVm, and OnClean detaches both model events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    /// <summary>
    /// 结构化数据项视图模型
    /// </summary>
    public class PlcStructDataInfoViewModel : PlcDataAddressInfoViewModel
    {
        #region 构造函数

        /// <summary>
        /// 初始化PlcStructDataInfoViewModel类的新实例
        /// </summary>
        /// <param name="plcVm">Plc视图模型</param>
        /// <param name="plcInfo">Plc的结构化数据信息</param>
        public PlcStructDataInfoViewModel(PlcViewModeBase plcVm, IPlcStructDataInfo plcInfo) : base(plcVm, plcInfo)
        {
            PlcInfo = plcInfo;
            Items = new ObservableCollection<PlcStructItemInfoViewModel>();
            ItemsView = new ObservableCollection<PlcStructItemInfoViewModel>();
            // The message panel starts hidden and is shown only by a compile that reports an
            // error.
            MessageVm = new MessageViewModel
            {
                IsVisible = false
            };
            ServiceManager.Instance.GetService<IDisplayManager>();
            // Both subscriptions are removed again in OnClean.
            plcInfo.ItemsChanged += PlcInfo_ItemsChanged;
            plcInfo.CompileCompleted += PlcInfo_CompileCompleted;
            // Replays the entries already in the model through the change handler with index -1,
            // so they get child view models by the same append path as later additions, and
            // ItemsView is filled at once.
            PlcInfo_ItemsChanged(null, new CollectionChangedArgs<IPlcStructItemInfo>(null, plcInfo.Items.ToList(), -1));
            UpdateMaxLength();
        }

        /// <summary>
        /// 处理PlcInfo的编译完成事件
        /// </summary>
        private void PlcInfo_CompileCompleted(object sender, PlcStructCompileCompletedEventArgs e)
        {
            // Visibility follows HasError on every compile, so a successful compile hides an
            // earlier error, while Level and Msg keep their last error values.
            MessageVm.IsVisible = e.HasError;
            if (e.HasError)
            {
                MessageVm.Level = MessageLevel.Error;
                MessageVm.Msg = e.ErrorMessage;
            }
            // Every child's displayed address is recomputed after each compile, with or without an
            // error.
            UpdateAllStructItemRealAddress();
        }

        #endregion 构造函数

        #region 集合绑定

        /// <summary>
        /// 处理PlcInfo的Items集合变更事件
        /// </summary>
        private void PlcInfo_ItemsChanged(object sender, CollectionChangedArgs<IPlcStructItemInfo> e)
        {
            // Only Add, Move and Clear are handled; any other mode leaves Items and ItemsView
            // unchanged.
            switch (e.Mode)
            {
                case CollectionChangedMode.Add:
                {
                    if (e.AddedItems.Count > 0)
                    {
                        // Index -1 means append at the end. Otherwise entries are inserted at
                        // consecutive positions from e.Index, e.g. two entries at index 3 land at
                        // 3 and 4 in the given order.
                        if (e.Index == -1)
                        {
                            foreach (IPlcStructItemInfo info in e.AddedItems) InnerAddItem(info);
                        }
                        else
                        {
                            int newIndex = e.Index;
                            foreach (IPlcStructItemInfo info in e.AddedItems)
                            {
                                InnerInserItem(info, newIndex);
                                newIndex++;
                            }
                        }
                    }

                    // An Add notification may also carry removed entries, which are matched by ID
                    // and dropped after the additions.
                    foreach (IPlcStructItemInfo info in e.RemovedItems) InnerRemoveItem(info);

                    // ItemsView is rebuilt after each change so the current filter applies to the
                    // new contents.
                    RefreshItemsView();
                    break;
                }
                case CollectionChangedMode.Move:
                    // Moves the child from OldIndex to Index so Items keeps the model's order;
                    // nothing else in this class reorders Items.
                    Items.Move(e.OldIndex, e.Index);
                    RefreshItemsView();
                    break;

                case CollectionChangedMode.Clear:
                    Items.Clear();
                    RefreshItemsView();
                    break;
            }
        }

        /// <summary>
        /// 向集合尾部添加一个结构化数据项
        /// </summary>
        /// <param name="info">结构化数据信息</param>
        private void InnerAddItem(IPlcStructItemInfo info)
        {
            // Each child gets this struct as its parent so it can read the struct's data type,
            // address and item list.
            var item = new PlcStructItemInfoViewModel(PlcVm as PlcViewModeBase, this, info);
            Items.Add(item);
            // A new child takes its data-type choices, its index limit and its real address from
            // this struct's current state.
            UpdateStructItemInfo(item);
        }

        /// <summary>
        /// 在指定位置插入一个结构化数据项
        /// </summary>
        /// <param name="info">结构化数据信息</param>
        /// <param name="index">位置</param>
        private void InnerInserItem(IPlcStructItemInfo info, int index)
        {
            var item = new PlcStructItemInfoViewModel(PlcVm as PlcViewModeBase, this, info);
            Items.Insert(index, item);
            UpdateStructItemInfo(item);
        }

        /// <summary>
        /// 移除一个结构化数据项
        /// </summary>
        /// <param name="info">结构化数据信息</param>
        private void InnerRemoveItem(IPlcStructItemInfo info)
        {
            // The lookup is by model ID, so an ID with no matching child is ignored.
            PlcStructItemInfoViewModel remove = Items.FirstOrDefault(x => x.PlcInfo.ID == info.ID);
            if (remove != null) Items.Remove(remove);
        }

        #endregion 集合绑定

        #region 属性读写

        /// <summary>
        /// 属性PlcInfo读取
        /// </summary>
        public IPlcStructDataInfo PlcInfo { get; }

        /// <summary>
        /// 结构体数据类型集合
        /// </summary>
        public ObservableCollection<PlcStructItemInfoViewModel> Items { get; }

        /// <summary>
        /// 列表项集合,用于显示
        /// </summary>
        public ObservableCollection<PlcStructItemInfoViewModel> ItemsView { get; }

        private PlcStructItemInfoViewModel _selectedItem;

        /// <summary>
        /// 属性SelectItem读写
        /// </summary>
        public PlcStructItemInfoViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                // Raised on every set, even for the same value, so reassigning the item after a
                // move notifies the view again.
                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// 提示消息
        /// </summary>
        public MessageViewModel MessageVm { get; }

        private string _filterText = string.Empty;

        /// <summary>
        /// 搜索筛选文本
        /// </summary>
        public string FilterText
        {
            get => _filterText;
            set
            {
                // An unchanged value does nothing; a new one rebuilds the view before the change
                // is announced.
                if (_filterText != value)
                {
                    _filterText = value;
                    RefreshItemsView();
                    RaisePropertyChanged("FilterText");
                }
            }
        }

        #endregion 属性读写

        #region 移动与清理

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="itemVm">结构数据模型</param>
        public void MoveDown(PlcStructItemInfoViewModel itemVm)
        {
            // Returns when there are fewer than two items, the item is not found, or it is already
            // last, e.g. with three items the one at index 2 stays put.
            if (Items.Count <= 1) return;
            int curIndex = Items.IndexOf(itemVm);
            if (curIndex < 0 || curIndex == Items.Count - 1) return;
            // Only the model is reordered here; Items changes only through the Move branch of the
            // ItemsChanged handler.
            PlcInfo.MoveIndex(curIndex, curIndex + 1);
            SelectedItem = itemVm;
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="itemVm">结构数据模型</param>
        public void MoveUp(PlcStructItemInfoViewModel itemVm)
        {
            if (Items.Count <= 1) return;
            int curIndex = Items.IndexOf(itemVm);
            // Index 0 is already first and -1 means the item is not in Items, so both return
            // without moving.
            if (curIndex <= 0) return;
            PlcInfo.MoveIndex(curIndex, curIndex - 1);
            SelectedItem = itemVm;
        }

        /// <summary>
        /// 执行清理操作
        /// </summary>
        protected override void OnClean()
        {
            // Detaching the handlers stops the model from updating this view model after cleanup.
            PlcInfo.ItemsChanged -= PlcInfo_ItemsChanged;
            PlcInfo.CompileCompleted -= PlcInfo_CompileCompleted;
            base.OnClean();
        }

        #endregion 移动与清理

        #region 编辑结构体数据项

        /// <summary>
        /// 增加
        /// </summary>
        public void AddItem()
        {
            PlcInfo.AddItem();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="itemVm">结构体数据模型</param>
        public void RemoveItem(PlcStructItemInfoViewModel itemVm)
        {
            // The child leaves Items only through InnerRemoveItem when the model reports the
            // removal.
            PlcInfo.Remove(itemVm.PlcInfo);
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="itemVm">结构体数据模型</param>
        public void InsertAdfter(PlcStructItemInfoViewModel itemVm)
        {
            // A null item, or one not found in the model, falls back to AddItem, which appends.
            // Otherwise the new entry goes right after it, e.g. an item at model index 1 gives
            // InsertNew(2).
            int index = -1;
            if (itemVm != null)
            {
                index = PlcInfo.Items.FindIndex(itemVm.PlcInfo);
            }

            if (index == -1)
            {
                AddItem();
                return;
            }
            PlcInfo.InsertNew(index + 1);
            SelectedItem = itemVm;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            PlcInfo.Clear();
        }

        #endregion 编辑结构体数据项

        #region 编辑

        /// <summary>
        /// 获取支持的数据区域
        /// </summary>
        protected override IList<PlcDataAreaInfo> GetSupportAreas()
        {
            // The areas come from the configured PLC model's struct-type support, keyed by
            // Setting.Model.
            return PLCConfig.Instance.Models[Setting.Model].SupportStructDataType.Areas.ToList();
        }

        /// <summary>
        /// 处理数据区变化事件
        /// </summary>
        protected override void OnDataAreaChanged()
        {
            base.OnDataAreaChanged();
            // A new data area changes which types each child may use, so every child's type list
            // is rebuilt.
            Items.Foreach(UpdateStructItemInfoDataTypes);
        }

        /// <summary>
        /// 处理长度变化事件
        /// </summary>
        protected override void OnLengthChanged()
        {
            base.OnLengthChanged();
            // Every child's MaxIndex becomes Length - 1 before the struct is recompiled with the
            // new length.
            Items.Foreach(UpdateStructItemInfoDataLength);
            PlcInfo.Compile();
        }

        /// <summary>
        /// 设置数据类型
        /// </summary>
        /// <param name="dataTypeValue">数据类型</param>
        protected override void SetDataType(PLCDataTypeEnum dataTypeValue)
        {
            base.SetDataType(dataTypeValue);
            // The struct is recompiled after the base class records the new type.
            PlcInfo.Compile();
        }

        /// <summary>
        /// 更新结构化数据项
        /// </summary>
        private void UpdateStructItemInfo(PlcStructItemInfoViewModel plcStructItemInfoViewModel)
        {
            UpdateStructItemInfoDataTypes(plcStructItemInfoViewModel);
            UpdateStructItemInfoDataLength(plcStructItemInfoViewModel);
            UpdateStructItemRealAddress(plcStructItemInfoViewModel);
        }

        /// <summary>
        /// 更新结构化数据项的数据类型
        /// </summary>
        private void UpdateStructItemInfoDataTypes(PlcStructItemInfoViewModel plcStructItemInfoViewModel)
        {
            plcStructItemInfoViewModel.UpdateDataTypes(DataArea);
        }

        /// <summary>
        /// 更新结构化数据项的长度
        /// </summary>
        private void UpdateStructItemInfoDataLength(PlcStructItemInfoViewModel plcStructItemInfoViewModel)
        {
            // Child indices run from 0 to Length - 1, e.g. a struct length of 10 allows indices 0
            // to 9.
            plcStructItemInfoViewModel.MaxIndex = Length - 1;
        }

        /// <summary>
        /// 更新结构化数据项的真实地址
        /// </summary>
        private void UpdateStructItemRealAddress(PlcStructItemInfoViewModel plcStructItemInfoViewModel)
        {
            plcStructItemInfoViewModel.UpdateRealAddress();
        }

        /// <summary>
        /// 处理地址变化事件
        /// </summary>
        protected override void OnAddressChanged()
        {
            base.OnAddressChanged();
            // The parent PLC view refreshes its control state first; then every child's address is
            // rebuilt, since each is derived from this struct's Address.
            PlcVm.UpdateControlState();
            UpdateAllStructItemRealAddress();
        }

        /// <summary>
        /// 更新所有结构化数据项的真实地址
        /// </summary>
        private void UpdateAllStructItemRealAddress()
        {
            Items.Foreach(UpdateStructItemRealAddress);
        }

        /// <summary>
        /// 刷新用于显示的集合内的所有PlcInfoViewModel对象
        /// </summary>
        public void RefreshItemsView()
        {
            // ItemsView is cleared and refilled from Items in the same order, so it never holds
            // entries that Items lacks.
            ItemsView.Clear();
            IEnumerable<PlcStructItemInfoViewModel> arr = Items.Where(OnFilterPlcInfoItem);
            ItemsView.AddRange(arr);
        }

        /// <summary>
        /// Plc信息筛选操作
        /// </summary>
        protected virtual bool OnFilterPlcInfoItem(PlcStructItemInfoViewModel plcInfoVm)
        {
            if (plcInfoVm == null) return false;
            // An empty filter shows every item.
            if (string.IsNullOrEmpty(_filterText)) return true;

            string name = plcInfoVm.Name;
            PLCInputSettingBase setting = PlcVm.Plc.Setting as PLCInputSettingBase;
            // The address matched here is the one the setting derives from this struct's Address
            // and the entry. It is null when the PLC setting is not a PLCInputSettingBase.
            string address = setting?.GetRealAddress(Address, plcInfoVm.PlcInfo);
            if (name == null && setting == null) return false;

            // Matching is a case-insensitive substring test on the name or the address, e.g.
            // filter "db1" matches the name "DB10_Speed".
            bool b1 = name != null && name.IndexOf(_filterText, StringComparison.OrdinalIgnoreCase) >= 0;
            bool b2 = address != null && address.IndexOf(_filterText, StringComparison.OrdinalIgnoreCase) >= 0;
            return b1 || b2;
        }

        /// <summary>
        /// 更新PlcInfo最大长度
        /// </summary>
        public void UpdateMaxLength()
        {
            // With no PLC model selected the limit is 400; otherwise it is the struct maximum
            // length configured for that model, narrowed to ushort.
            if (Setting.Model == PLCModelEnums.None)
            {
                MaxLength = 400;
                return;
            }

            PlcItemInfo info = PLCConfig.Instance.Models[Setting.Model];
            MaxLength = (ushort)info.SupportStructDataType.MaxLength;
        }

        #endregion 编辑
    }
}
