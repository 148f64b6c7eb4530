/*
 * Mirrors the ordered list of collection operations stored in a collection-tool atom's setting as
 * typed item view models, and lets the user add, copy, delete, reorder, preview and flag those
 * operations. Commands such as Add, Copy and Delete change the setting. OperationItems changes
 * only when the setting's OperationItemsChanged event routes items through Add or Remove. Two
 * views share the same OperationItems list: one is sorted by Sequence for editing, and the other
 * is filtered to items flagged as output. Existing items are loaded after construction in batches
 * of five on the main dispatcher, so the list fills over time.
 */
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingCollectionToolViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Set to true while Remove or Copy runs and reset in a finally block, so it is false again
        /// even if those steps throw. Flipping it raises no change notification.
        /// </summary>
        private bool _isItemInOperation;

        /// <summary>
        /// Holds one entry per CollectiveOperationMethodEnums value, filled in the constructor. The
        /// Add command expects one of these entries as its parameter.
        /// </summary>
        public CollectionViewModel<CollectionToolMethodViewModel> MethodsVm { get; }

        /// <summary>
        /// Each entry wraps one setting item. Its Sequence gives its position, and the move
        /// commands assume Sequence values are unique.
        /// </summary>
        public CollectionViewModel<CollectiveOperationItemViewModel> OperationItems { get; }

        /// <summary>
        /// Sorted by Sequence ascending so the editing list shows the operations in run order.
        /// </summary>
        public ICollectionViewContainer OperationItemsViewContainer { get; }

        /// <summary>
        /// Shows only items whose IsOutput is true. The filter is re-run only when SetOutpuCommand
        /// calls Refresh.
        /// </summary>
        public ICollectionViewContainer OutputItemsViewContainer { get; }

       /// <summary>
       /// Direct casts: if the atom or its setting has another type, accessing these throws
       /// InvalidCastException, and the constructor already uses the setting.
       /// </summary>
       public AtomCollectiveOperation AtomCollectiveOperation => (AtomCollectiveOperation)Atom;

        public AtomCollectionToolSetting AtomCollectionToolSetting =>
            (AtomCollectionToolSetting)Atom.Setting;

        public bool IsItemInOperation
        {
            get => _isItemInOperation;
            private set => _isItemInOperation = value;
        }

        public ButtonCommand DeleteCommand { get; }

        public ButtonCommand AddCommand { get; }

        public ButtonCommand PreviewCommand { get; }

        public ButtonCommand MoveDownCommand { get; }

        public ButtonCommand MoveUpCommand { get; }

        /// <summary>
        /// Refreshes the output view so a changed IsOutput flag takes effect in the filtered list.
        /// </summary>
        public ButtonCommand SetOutpuCommand { get; }

        public ButtonCommand CopyCommand { get; }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.ExtraLarge;


        public AtomSettingCollectionToolViewModel(IAtom atom) : base(atom)
        {
            DeleteCommand = new ButtonCommand("Delete", OnDeleteExecuted)
            {
                Icon = IconEnum.Delete,
                Description = "Delete"
            };

            AddCommand = new ButtonCommand("Add", OnAddExecuted);

            PreviewCommand = new ButtonCommand("Preview", OnPreviewExecuted)
            {
                Icon = IconEnum.Execute,
                Description = "StringTool.Preview"
            };
            // Move Down and Move Up are the only commands with can-execute predicates.
            // OperationItems_SelectedItemChanged re-queries both.
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownExecuted, OnCanMoveDownExecute)
            {
                Icon = IconEnum.Down,
                Description = "StringTool.MoveDown"
            };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpExecuted, OnCanMoveUpExecute)
            {
                Icon = IconEnum.Up,
                Description = "StringTool.MoveUp"
            };
            SetOutpuCommand = new ButtonCommand("SetOutput", OnSetOutpuExecuted)
            {
                Icon = IconEnum.SetOutput,
            };
            CopyCommand = new ButtonCommand("Copy", OnCopyExecuted)
            {
                Icon = IconEnum.Copy,
                Description = "Copy",
                IsShowText = false
            };

            // Entries follow the order returned by Enum.GetValues, which sorts by the underlying
            // numeric value.
            MethodsVm = new CollectionViewModel<CollectionToolMethodViewModel>("CollectionMethod");
            foreach (CollectiveOperationMethodEnums me in Enum.GetValues(typeof(CollectiveOperationMethodEnums)))
            {
                MethodsVm.Add(new CollectionToolMethodViewModel(me));
            }
            OperationItems = new CollectionViewModel<CollectiveOperationItemViewModel>("OperationItems");

            // Both containers wrap the same OperationItems.Items, so adding or removing an item
            // shows in both views. Only the editing container is sorted.
            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            OutputItemsViewContainer = displayManager.CreateCollectionView(OperationItems.Items);
            OperationItemsViewContainer = displayManager.CreateCollectionView(OperationItems.Items);
            OperationItemsViewContainer.AddSortDescription(nameof(CollectiveOperationItemViewModel.Sequence), ListSortDirection.Ascending);

            OutputItemsViewContainer.Filter += OnOutputItemsViewContainerFilter;
            // The setting handler is the only subscription that OnClean removes.
            AtomCollectionToolSetting.OperationItemsChanged += AtomCollectionToolSetting_OperationItemsChanged;
            OperationItems.SelectedItemChanged += OperationItems_SelectedItemChanged;
            // Returns before all items are shown, because loading continues on a background task.
            LoadeItems();
        }

        /// <summary>
        /// Items whose runtime type Create does not map are skipped silently, so OperationItems can
        /// hold fewer entries than the setting.
        /// </summary>
        public void Add(ICollectiveOperationItem item)
        {
            var newItem = Create(item);
            if (newItem is null)
            {
                return;
            }

            OperationItems.Add(newItem);
        }

        /// <summary>
        /// Matches on the underlying item by reference. If no view model wraps it, nothing is
        /// removed, but references are still refreshed.
        /// </summary>
        public void Remove(ICollectiveOperationItem item)
        {
            try
            {
                IsItemInOperation = true;
                var delItem = OperationItems.Items.FirstOrDefault(x => x.CollectiveOperationItem == item);
                if (delItem != null)
                {
                    OperationItems.Remove(delItem);
                }
                UpdateAllRef();
            }
            finally
            {
                IsItemInOperation = false;
            }
        }

        /// <summary>
        /// Any parameter other than an item view model does nothing. The copy gets the lowest free
        /// index for its method, and it goes to the setting rather than directly to OperationItems.
        /// </summary>
        private void OnCopyExecuted(object obj)
        {            
            try
            {
                IsItemInOperation = true;
                if (obj is CollectiveOperationItemViewModel operation)
                {
                    var seq = GetOperationItemSeq(operation.Method);
                    var copyItem = operation.CollectiveOperationItem.Clone(seq) as ICollectiveOperationItem;
                    AtomCollectionToolSetting.AddItem(copyItem);
                    UpdateAllRef();
                    UpdateAllSequence();
                }
            }
            finally
            {
                IsItemInOperation = false;
            }
        }

        private int GetOperationItemSeq(CollectiveOperationMethodEnums method)
        {
            var sames = AtomCollectionToolSetting.Items.Where(x => x.Method == method);
            var index = 0;
            var name = string.Empty;
            do
            {
                index++;
                name = $"@{method}{index}";
            }
            while (sames.FindIndex(x => x.Name == name) >= 0);

            return index;
        }

        /// <summary>
        /// Called after every change in membership or order (remove, copy, delete, move), so each
        /// item can re-resolve its references against the current list.
        /// </summary>
        public void UpdateAllRef()
        {
            foreach (var item in OperationItems.Items)
            {
                item.UpdateRef();
            }
        }

        /// <summary>
        /// Calls RaiseSequence on every item. Copy calls this after a new item may have shifted
        /// positions.
        /// </summary>
        public void UpdateAllSequence()
        {
            foreach (var item in OperationItems.Items)
            {
                item.RaiseSequence();
            }
        }

        /// <summary>
        /// Passes a rename to every item so that items using oldName as input can switch to
        /// newName.
        /// </summary>
        public void UpdateInputNames(string newName, string oldName)
        {
            foreach (var item in OperationItems.Items)
            {
                item.UpdateInputName(newName, oldName);
            }
        }

        /// <summary>
        /// Splits the setting items into batches of five. For example, 12 items give batches of 5,
        /// 5 and 2, and leftCount goes 12, 7, 2, -3. Each batch is posted to the main dispatcher at
        /// Render priority, with a 100 ms pause between posts, so the UI can draw between batches.
        /// </summary>
        private void LoadeItems()
        {
            var parts = AtomCollectionToolSetting.Items;
            if (parts.Count == 0)
            {
                return;
            }
            var partItems = new List<List<ICollectiveOperationItem>>();
            // The batch size. The final batch takes only what is left.
            var partCount = 5;
            var leftCount = parts.Count;
            var total = parts.Count;
            for (int i = 0; i < total; i += partCount)
            {
                if (leftCount >= partCount)
                {
                    partItems.Add(parts.Skip(i)
                    .Take(partCount).ToList());
                }
                else
                {
                    partItems.Add(parts.Skip(i)
                    .Take(leftCount).ToList());
                }
                // Can go negative on the last pass, but it is not read again after that.
                leftCount -= partCount;
            }
            Task.Run(() =>
            {
                foreach (var part in partItems)
                {
                    ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Render, new Action(() =>
                    {
                        // Feeds the batch to the same handler that setting changes use, with a
                        // null sender and index -1, so each item goes through Add and Create on
                        // the UI thread.
                        AtomCollectionToolSetting_OperationItemsChanged(null, new CollectionChangedArgs<ICollectiveOperationItem>(null, part, -1));
                        return;
                    }));
                    // Runs on the pool thread, so it spaces out the posts without blocking the UI.
                    Thread.Sleep(100);
                }
            });
        }


        /// <summary>
        /// Chooses the view model by the item's runtime type, and the first matching arm wins. Any
        /// unlisted type yields null, which Add treats as "skip".
        /// </summary>
        private CollectiveOperationItemViewModel Create(ICollectiveOperationItem stringOperationItem)
        {
            CollectiveOperationItemViewModel result = stringOperationItem switch
            {
                CollectiveOperationAddToEndItem add => new CollectiveOperationAddToEndViewModel(this, add),
                CollectiveOperationInsertItem insert => new CollectiveOperationInsertItemViewModel(this, insert),
                CollectiveOperationRemoveByValueItem removeByValue => new CollectiveOperationRemoveByValueViewModel(this,
                removeByValue),
                CollectiveOperationRemoveByIndexItem removeByIndex => new CollectiveOperationRemoveByIndexViewModel(this,
                removeByIndex),
                CollectiveOperationRemoveEndItem removeEnd => new CollectiveOperationRemoveEndViewModel(this, removeEnd),
                CollectiveOperationClearItem clear => new CollectiveOperationClearViewModel(this, clear),
                CollectiveOperationTakeCollectionItem takeCollection => new CollectiveOperationTakeCollectionViewModel(this,
                takeCollection),
                CollectiveOperationGetIndexItem index => new CollectiveOperationGetIndexViewModel(this, index),
                CollectiveOperationGetValueItem getValue => new CollectiveOperationGetValueViewModel(this, getValue),
                CollectiveOperationGetPropertyItem getProperty => new CollectiveOperationGetPropertyViewModel(this,
                getProperty),
                CollectiveOperationAscendingOrderItem ascending => new CollectiveOperationAscendingOrderViewModel(this,
                ascending),
                CollectiveOperationDescendingOrderItem descending => new CollectiveOperationDescendingOrderViewModel(this,
                descending),
                _ => null,
            };

            return result;
        }

        /// <summary>
        /// Selection changes can enable or disable moving, so both predicates are re-queried. The
        /// move handlers also call this method directly with null arguments.
        /// </summary>
        private void OperationItems_SelectedItemChanged(object sender, EventArgs e)
        {
            MoveDownCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Anything that is not an item view model, or has IsOutput false, is hidden from the
        /// output view.
        /// </summary>
        private void OnOutputItemsViewContainerFilter(object sender, CollectionFilterEventArgs e)
        {
            e.Accepted = e.Item is CollectiveOperationItemViewModel vm && vm.IsOutput;
        }

        /// <summary>
        /// Additions are processed before removals. Each item is handled one at a time through Add
        /// or Remove.
        /// </summary>
        private void AtomCollectionToolSetting_OperationItemsChanged(object sender, CollectionChangedArgs<ICollectiveOperationItem> e)
        {
            if (e.AddedItems.Any())
            {
                foreach (var item in e.AddedItems)
                {
                    Add(item);
                }
            }

            if (e.RemovedItems.Any())
            {
                foreach (var item in e.RemovedItems)
                {
                    Remove(item);
                }
            }
        }

        private void OnSetOutpuExecuted(object obj)
        {
            OutputItemsViewContainer.Refresh();
        }

        /// <summary>
        /// Sequence is zero-based, so the item at 0 cannot move up.
        /// </summary>
        private bool OnCanMoveUpExecute(object arg) => OperationItems.SelectedItem != null && OperationItems.SelectedItem.Sequence > 0;

        /// <summary>
        /// Swaps Sequence with the neighbour above. For example, if the selected item is 3 and the
        /// item at 2 exists, they become 2 and 3. First throws if no item holds curSeq - 1, so
        /// Sequence must run from 0 without gaps.
        /// </summary>
        private void OnMoveUpExecuted(object obj)
        {
            if (OperationItems.SelectedItem is null)
            {
                return;
            }
            var curSeq = OperationItems.SelectedItem.Sequence;
            if (curSeq == 0)
            {
                return;
            }
            var preSeq = curSeq - 1;
            var pre = OperationItems.Items.First(x => x.Sequence == preSeq);
            // Inside DeferRefresh the view refreshes once, on dispose. The sort description is
            // removed and added again so the view re-sorts by the swapped values.
            using (OperationItemsViewContainer.DeferRefresh())
            {
                OperationItems.SelectedItem.Sequence = preSeq;
                pre.Sequence = curSeq;
                OperationItemsViewContainer.ClearSortDescriptions();
                OperationItemsViewContainer.AddSortDescription(nameof(CollectiveOperationItemViewModel.Sequence), ListSortDirection.Ascending);
            }
            UpdateAllRef();
            OperationItems_SelectedItemChanged(null, null);
        }

        /// <summary>
        /// The last item has Sequence Count - 1 and cannot move down.
        /// </summary>
        private bool OnCanMoveDownExecute(object arg) => OperationItems.SelectedItem != null && OperationItems.SelectedItem.Sequence < OperationItems.Count - 1;

        /// <summary>
        /// Mirrors the Move Up handler with the neighbour below. For example, with 5 items, the
        /// item at 4 is blocked, and the item at 2 swaps with the item at 3.
        /// </summary>
        private void OnMoveDownExecuted(object obj)
        {
            if (OperationItems.SelectedItem is null)
            {
                return;
            }
            var curSeq = OperationItems.SelectedItem.Sequence;
            if (curSeq == OperationItems.Count - 1)
            {
                return;
            }
            var nextSeq = curSeq + 1;
            var next = OperationItems.Items.First(x => x.Sequence == nextSeq);
            using (OperationItemsViewContainer.DeferRefresh())
            {
                OperationItems.SelectedItem.Sequence = nextSeq;
                next.Sequence = curSeq;
                OperationItemsViewContainer.ClearSortDescriptions();
                OperationItemsViewContainer.AddSortDescription(nameof(CollectiveOperationItemViewModel.Sequence), ListSortDirection.Ascending);
            }
            UpdateAllRef();
            OperationItems_SelectedItemChanged(null, null);
        }

        /// <summary>
        /// Runs only the selected operation. Nothing happens when nothing is selected.
        /// </summary>
        private void OnPreviewExecuted(object obj)
        {
            if (OperationItems.SelectedItem is not null)
            {
                OperationItems.SelectedItem.TryExecute();
            }
        }

        /// <summary>
        /// Adds a new item of the chosen method to the setting. OperationItems does not change here
        /// directly.
        /// </summary>
        private void OnAddExecuted(object obj)
        {
            if (obj is CollectionToolMethodViewModel mvm)
            {
                AtomCollectionToolSetting.AddItem(mvm.Value);
            }
        }

        /// <summary>
        /// Removes the selected item from the setting. References are refreshed even when nothing
        /// was selected.
        /// </summary>
        private void OnDeleteExecuted(object obj)
        {
            if(OperationItems.SelectedItem != null)
            {
                AtomCollectionToolSetting.RemoveItem(OperationItems.SelectedItem.CollectiveOperationItem);
            }
            UpdateAllRef();
        }

        /// <summary>
        /// Unhooks the setting handler so later setting changes no longer reach this view model,
        /// then cleans every method and item view model. Only MethodsVm is cleared afterwards.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            AtomCollectionToolSetting.OperationItemsChanged -= AtomCollectionToolSetting_OperationItemsChanged;

            foreach (var vm in MethodsVm.Items)
            {
                vm.Clean();
            }

            foreach (var vm in OperationItems.Items)
            {
                vm.Clean();
            }
            MethodsVm.Clear();
        }
    }
}
