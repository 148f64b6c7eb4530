/*
 * Wraps an atom's data items in per-item view models and keeps them in step with the atom.
 * DataItemsCollectionViewModel subscribes to the atom's item and status events in its constructor,
 * but it fills the list only when Initialize is called, adding common result items first and then
 * output items as DataItemViewModel instances. When the atom reports an item added, removed,
 * renamed, changed in value or changed in type, the matching wrapper is added, removed or
 * refreshed, and a status change refreshes every wrapper. A collection view built by the display
 * manager shows only the wrappers that DataItemDisplayMode accepts, and OnClean detaches the
 * handlers and cleans each wrapper.
 */
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.ComponentModel;
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// DataItem ViewModel
    /// </summary>
    public class DataItemViewModel : ViewModel
    {
        /// <summary>
        /// Local copies of the item's display name, value and type, reloaded from DataItem by
        /// Refresh.
        /// </summary>
        private string _name;
        private object _value;
        private Type _type;
        /// <summary>
        /// Created lazily by the ShowViewerCommand getter, so the first Value or Type assignment in
        /// the constructor is what creates it.
        /// </summary>
        private ButtonCommand _showViewerCommand;

        public string Id => DataItem.Id;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public Type Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (value != _type)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                    RaisePropertyChanged("TypeName");
                    // The button's visibility is recomputed on every type or value change, so it
                    // follows the current value.
                    ShowViewerCommand.IsVisible = IsTypeMatchViewer();
                }
            }
        }

        public string TypeName => _type?.Name;

        /// <summary>
        /// 是否固定输入
        /// </summary>
        public bool IsFixed=>DataItem.IsFixed;

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The comparison is between objects and so is by reference: assigning a newly
                // boxed number that equals the old one still counts as a change and raises Value.
                if (value != _value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                    ShowViewerCommand.IsVisible = IsTypeMatchViewer();
                }
            }
        }

        public IDataItem DataItem { get; }

        public ButtonCommand ShowViewerCommand
        {
            get
            {
                if (_showViewerCommand == null)
                {
                    _showViewerCommand = new ButtonCommand("ShowViewer", ShowViewer)
                    {
                        Icon = Infrastructure.Enums.IconEnum.ObjectViewer,
                        Description = "Viewer"

                    };
                }
                return _showViewerCommand;
            }
        }

        public DataItemViewModel(IDataItem dataItem)
        {
            // DataItem is assigned first because Id and IsFixed read through it. The value, type
            // and name are then copied into the local fields.
            DataItem = dataItem;

            Value = dataItem.Value;
            Type = dataItem.Type;
            Name = dataItem.DisplayName;
        }


        /// <summary>
        /// 刷新
        /// </summary>
        public virtual void Refresh()
        {
            // Reloads the value, name and type from DataItem. Each setter raises its own
            // notification only when the new value differs, while the two raises above notify the
            // type even when it is unchanged.
            RaisePropertyChanged("TypeName");
            RaisePropertyChanged("Type");

            Value = DataItem.Value;
            Name = DataItem.DisplayName;
            Type = DataItem.Type;
        }

        private void ShowViewer(object obj)
        {
            // The value is handed over through the interop service's ObjectViewerTarget, which is
            // set before the Viewer window is shown.
            var mIRealTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            mIRealTimeInteropService.ObjectViewerTarget = Value;

            var mWindowService = ServiceManager.Instance.GetService<IWindowPopupService>();
            mWindowService.ShowWindow(Models.Base.Specific.Enums.WindowType.Viewer);
        }

        /// <summary>
        /// 值类型是否包含在Viewer有效类型
        /// </summary>
        /// <returns></returns>
        private bool IsTypeMatchViewer()
        {
            // A null value has nothing to inspect, so the viewer button is hidden.
            if (Value == null)
            {
                return false;
            }
            var type = Value.GetType();
            // Primitives, strings, enums, Guid, DateTime and Type values are excluded, and every
            // other value type or class is accepted. For example, int is primitive and returns
            // false; decimal is a value type but not primitive, and List<int> is a reference type,
            // so both return true.
            if (((type?.IsValueType ?? true) && (type?.IsPrimitive ?? true)) ||
                typeof(string).Equals(type)
                || (type?.IsEnum ?? false)
                || typeof(Guid).Equals(type)
                || typeof(DateTime).Equals(type)
                || typeof(Type).Equals(type))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// DataItem ViewModel集合
    /// </summary>
    public class DataItemsCollectionViewModel : CollectionViewModel<DataItemViewModel>
    {
        /// <summary>
        /// The atom whose data items are wrapped. It is kept for Initialize and for unsubscribing
        /// in OnClean.
        /// </summary>
        private readonly IAtom _atom;

        public AtomDataItemDisplayMode DataItemDisplayMode { get; set; }

        public ICollectionViewContainer ItemsView { get; }

        
        public DataItemsCollectionViewModel(IAtom atom)
            : base("OutputItemsCollection")
        {
            _atom = atom;
            IDisplayManager displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            // The view wraps Items, so wrappers that are added or removed appear in it, subject to
            // OnItemFilter.
            ItemsView = displayManager.CreateCollectionView(Items);

            ItemsView.Filter += OnItemsViewFilter;
            // These subscriptions are removed in OnClean; until then the atom's events hold a
            // reference to this view model.
            atom.DataItemChanged += Atom_DataItemChanged;
            atom.StatusChanged += Atom_StatusChanged;
        }

        

        /// <summary>
        /// 算子状态发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            RefreshItems();
        }

        private void OnItemsViewFilter(object sender, CollectionFilterEventArgs e)
        {
            // An entry that is not a DataItemViewModel becomes null here and is rejected by
            // OnItemFilter.
            e.Accepted = OnItemFilter(e.Item as DataItemViewModel);
        }

        /// <summary>
        /// Null items and the NotDisplayOutputItem mode hide everything. Output and common result
        /// items are accepted only in the modes that display them; any other item is accepted.
        /// </summary>
        protected virtual bool OnItemFilter(DataItemViewModel item)
        {
            if (item == null || DataItemDisplayMode == AtomDataItemDisplayMode.NotDisplayOutputItem)
            {
                return false;
            }
            var itemData = item.DataItem;
            if (itemData is IOutputItem)
            {
                if(DataItemDisplayMode == AtomDataItemDisplayMode.OnlyDisplayOutputItems ||
                    DataItemDisplayMode == AtomDataItemDisplayMode.DisplayAll)
                {
                    return true;
                }
                return false;
            }
            if (itemData is ICommonResultItem)
            {
                // Example: in OnlyDisplayOutputItems mode a common result item reaches the default
                // branch and is hidden, while an item of neither kind is still shown.
                switch (DataItemDisplayMode)
                {
                    case AtomDataItemDisplayMode.OnlyDisplayCommonResultItems:
                    case AtomDataItemDisplayMode.DisplayAll:
                        return true;
                    default:
                        return false;
                }
            }
            return true;
        }

        public void Initialize()
        {
            // Must be called after construction, because the constructor only subscribes and Items
            // stays empty until then. Calling it again adds a second set of wrappers.
            InitDataItems(_atom);
        }

        protected virtual void InitDataItems(IAtom atom)
        {
            foreach (var item in atom.CommonResultItems.Items)
            {
                Add(new DataItemViewModel(item));
            }

            foreach (var item in atom.OutputItems.Items)
            {
                Add(new DataItemViewModel(item));
            }
        }

        private void Atom_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // Wrappers are matched by reference to the event's source item. The result is null
            // when no wrapper exists yet.
            var viewModel = Items.FirstOrDefault(x => x.DataItem == e.Source);
            switch (e.ChangeMode)
            {
                case DataItemChangeMode.Added:
                    // The null check keeps an item that is already wrapped, for example one added
                    // by Initialize, from being added twice.
                    if (viewModel == null)
                    {
                        Add(new DataItemViewModel(e.Source));
                    }
                    break;
                case DataItemChangeMode.Removed:
                    if (viewModel != null)
                    {
                        Remove(viewModel);
                    }
                    break;
                case DataItemChangeMode.Renamed:/*显示名称*/
                case DataItemChangeMode.ValueChanged:/*值*/
                    viewModel?.Refresh();
                    break;
                // Runtime-state and structure changes leave the wrappers untouched.
                case DataItemChangeMode.RunTimeStateChanged:/*执行状态改变*/
                    break;
                case DataItemChangeMode.TypeChanged:/*类型改变*/
                    viewModel?.Refresh();
                    break;
                case DataItemChangeMode.StructureChanged:
                    break;
            }
        }

        public void RefreshItemsView()
        {
            // Re-runs the filter. This is needed after DataItemDisplayMode changes, because its
            // setter does not refresh the view.
            ItemsView.Refresh();
        }

        public void RefreshItems()
        {
            // LockObj comes from the base collection and guards Items while every wrapper reloads
            // from its data item.
            lock (LockObj)
            {
                Items.Foreach(x=>x.Refresh());
            }
        }

        protected override void OnClean()
        {
            // Detaches the handlers attached in the constructor, then cleans every wrapper under
            // the lock before the base cleanup runs.
            ItemsView.Filter -= OnItemsViewFilter;
            _atom.DataItemChanged -= Atom_DataItemChanged;
            _atom.StatusChanged -= Atom_StatusChanged;
            lock (LockObj)
            {
                Items.Foreach(x=>x.Clean());
            }
            base.OnClean();
        }

    }

}
