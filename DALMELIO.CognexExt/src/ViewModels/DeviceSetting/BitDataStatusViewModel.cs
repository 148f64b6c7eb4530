/*
 * Wraps bit-status models as bindable view models and groups them for display. Each item view
 * model reads and writes Status straight through to its model and re-raises the notification when
 * the model fires StatusChanged; that subscription lasts until OnClean removes it. A group view
 * model builds one item per bit in its constructor through an abstract factory method, so each
 * subclass decides which item type is created. UpdateControlState enables or disables every item
 * in the group at once.
 */
using System;
using DALMELIO.CognexExt.Models.Devices.Communication;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.CognexExt.ViewModels.DeviceSetting
{
    /// <summary>
    /// Item
    /// </summary>
    public class BitDataStatusItemViewModel : ViewModel
    {
        /// <summary>
        /// Item
        /// </summary>
        public BitDataStatusItem BitDataStatusItem { get; }

        /// <summary>
        /// The view model keeps no copy of the value; every read and write goes to the wrapped
        /// model.
        /// </summary>
        public bool Status
        {
            get { return BitDataStatusItem.Status; }
            set
            {
                // Assigning the current value neither touches the model nor raises a notification.
                if (BitDataStatusItem.Status != value)
                {
                    BitDataStatusItem.Status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }
        public bool IsShow { get; }

        /// <summary>
        /// ViewModel
        /// </summary>
        /// <param name="bitDataStatusItem">BitDataStatusItem</param>
        public BitDataStatusItemViewModel(BitDataStatusItem bitDataStatusItem)
        {
            BitDataStatusItem = bitDataStatusItem;
            // IsShow and Description are captured once here, so later changes to the model's
            // IsShow or Name are not reflected.
            IsShow = bitDataStatusItem.IsShow;
            Description = bitDataStatusItem.Name;
            // This subscription keeps the view model referenced by the model, so OnClean must run
            // when the item is discarded.
            bitDataStatusItem.StatusChanged += BitDataStatusItem_StatusChanged;
        }

        /// <summary>
        /// Re-raises the Status notification when the model reports a change, so bound views
        /// refresh even when the value was set without going through this view model.
        /// </summary>
        private void BitDataStatusItem_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("Status");
        }

        protected override void OnClean()
        {
            BitDataStatusItem.StatusChanged -= BitDataStatusItem_StatusChanged;
            base.OnClean();
        }
    }
    /// <summary>
    /// Plc操作状态
    /// </summary>
    public class PlcBitDataStatusItemViewModel : BitDataStatusItemViewModel
    {
        /// <summary>
        /// 初始化Instance
        /// </summary>
        public PlcBitDataStatusItemViewModel(BitDataStatusItem bitDataStatusItem):base(bitDataStatusItem)
        {

        }
    }
    /// <summary>
    /// Pc->Plc操作状态
    /// </summary>
    public class PcBitDataStatusItemViewModel : BitDataStatusItemViewModel
    {
        /// <summary>
        /// 初始化Instance
        /// </summary>
        public PcBitDataStatusItemViewModel(BitDataStatusItem bitDataStatusItem) : base(bitDataStatusItem)
        {

        }
    }
    /// <summary>
    /// StatusGroup
    /// </summary>
    public abstract class BitDataStatusGroupViewModel : CollectionViewModel<BitDataStatusItemViewModel>
    {
        /// <summary>
        /// Called from the base constructor, before the derived constructor body runs, so overrides
        /// must not rely on anything that body sets.
        /// </summary>
        protected abstract BitDataStatusItemViewModel CreateBitDataStatusItemViewModel(BitDataStatusItem bitDataStatusItem);
        /// <summary>
        /// Group
        /// </summary>
        public BitDataStatusGroup Group { get; }
        /// <summary>
        /// 初始化Instance
        /// </summary>
        public BitDataStatusGroupViewModel(BitDataStatusGroup bitDataStatusGroup) : base(bitDataStatusGroup.Name)
        {
            Group = bitDataStatusGroup;
            Description = bitDataStatusGroup.DisplayName;
            // Items are added in BitItems order; an empty BitItems gives an empty group.
            foreach (var item in bitDataStatusGroup.BitItems)
            {
                var vm = CreateBitDataStatusItemViewModel(item);
                base.Add(vm);
            }
        }
        /// <summary>
        /// 更新控件状态
        /// </summary>
        public virtual void UpdateControlState(bool isConnect)
        {
            // A true argument enables every item and false disables them all.
            foreach (var item in Items)
            {
                item.IsEnabled = isConnect;
            }
        }
    }
    /// <summary>
    /// Plc操作状态
    /// </summary>
    public class PlcBitDataStatusGroupViewModel : BitDataStatusGroupViewModel
    {
        /// <summary>
        /// 创建状态条目
        /// </summary>
        protected override BitDataStatusItemViewModel CreateBitDataStatusItemViewModel(BitDataStatusItem bitDataStatusItem)
        {
            return new PlcBitDataStatusItemViewModel(bitDataStatusItem);
        }
        /// <summary>
        /// 初始化Instance
        /// </summary>
        public PlcBitDataStatusGroupViewModel(BitDataStatusGroup bitDataStatusGroup) : base(bitDataStatusGroup)
        {
            
        }
    }
}
