/*
 * Backs the settings window of a string-tool atom by mirroring the atom setting's list of string
 * operation items as per-item view models, and lets the user add, copy, delete, reorder and
 * preview those items. Edits go to StringToolAtomSetting through AddItem and RemoveItem, and the
 * setting's OperationItemsChanged event drives OnStringToolAtomSettingOperationItemsChanged, which
 * is the only caller of Add and Remove here. Two collection views share OperationItems.Items: one
 * is filtered to output items, the other is sorted by Sequence. Every command and both collections
 * are enabled only while the service status is Idle. OnClean detaches the handlers that the
 * constructor attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{

    public class AtomSettingStringToolViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Both accessors cast on every read, so an atom or setting of another type throws
        /// InvalidCastException.
        /// </summary>
        public StringToolAtom StringToolAtom => (StringToolAtom)Atom;
        public StringToolAtomSetting StringToolAtomSetting => (StringToolAtomSetting)Atom.Setting;

        public ButtonCommand DeleteCommand { get; }
        public ButtonCommand CopyCommand { get; }
        public ButtonCommand AddCommand { get; }
        public ButtonCommand PreviewCommand { get; }
        public ButtonCommand MoveDownCommand { get; }
        public ButtonCommand MoveUpCommand { get; }
        public ButtonCommand SetOutpuCommand { get; }

        /// <summary>
        /// Holds one entry per StringOperationMethodEnums value; OnAddExecuted receives one of
        /// these as its command parameter.
        /// </summary>
        public CollectionViewModel<StringToolMethodViewModel> MethodsVm { get; private set; }
        public CollectionViewModel<StringOperationItemViewModel> OperationItems { get; private set; }

        /// <summary>
        /// Its filter admits only items whose IsOutput is true, and it is re-evaluated when
        /// SetOutpuCommand runs.
        /// </summary>
        public ICollectionViewContainer OutputItemsViewContainer { get; private set; }
        public ICollectionViewContainer OperationItemsViewContainer { get; private set; }
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.ExtraLarge;
        public AtomSettingStringToolViewModel(IAtom atom) : base(atom)
        {
            // Delete and Copy expect the target StringOperationItemViewModel as the command
            // parameter; any other parameter does nothing.
            DeleteCommand = new ButtonCommand("Delete", OnDeleteExecuted)
            {
                Icon = IconEnum.Delete,
                Description = "Delete",
                IsShowText = false,
            };
            CopyCommand = new ButtonCommand("Copy", OnCopyExecuted)
            {
                Icon = IconEnum.Copy,
                Description = "Copy",
                IsShowText = false,
            };
            AddCommand = new ButtonCommand("Add", OnAddExecuted);
            MethodsVm = new CollectionViewModel<StringToolMethodViewModel>("StringMethod");
            PreviewCommand = new ButtonCommand("Preview", OnPreviewExecuted) { Icon = IconEnum.Run3, Description = "StringTool.Preview" };

            // Both can-execute checks depend on the current selection, so they are requeried on
            // selection change and in UpdateAllRef.
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownExecuted, OnCanMoveDownExecute) { Icon = IconEnum.Down, Description = "StringTool.MoveDown" };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpExecuted, OnCanMoveUpExecute) { Icon = IconEnum.Up, Description = "StringTool.MoveUp" };
            SetOutpuCommand = new ButtonCommand("SetOutput", OnSetOutpuExecuted) { Icon = IconEnum.Output, };

            OperationItems = new CollectionViewModel<StringOperationItemViewModel>("OperationItems");

            // Both views wrap the same Items collection, so an item added or removed shows in
            // each, with its own filter or sort applied.
            var vm = ServiceManager.Instance.GetService<IDisplayManager>();
            OutputItemsViewContainer = vm.CreateCollectionView(OperationItems.Items);
            OperationItemsViewContainer = vm.CreateCollectionView(OperationItems.Items);
            OperationItemsViewContainer.AddSortDescription(nameof(StringOperationItemViewModel.Sequence), ListSortDirection.Ascending);

            foreach (StringOperationMethodEnums val in Enum.GetValues(typeof(StringOperationMethodEnums)))
            {
                MethodsVm.Add(new StringToolMethodViewModel(val));
            }
            StringToolAtomSetting.OperationItemsChanged += OnStringToolAtomSettingOperationItemsChanged;
            OutputItemsViewContainer.Filter += OnOutputItemsViewContainerFilter;
            OperationItems.SelectedItemChanged += OperationItems_SelectedItemChanged;

            Atom.StatusChanged += Atom_StatusChanged;

            InitItems(StringToolAtomSetting.Items);

            // Calling the handler once with nulls applies the current service status immediately,
            // instead of waiting for the first StatusChanged.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += StringOperationCombineEditParametersViewModel_StatusChanged;
            StringOperationCombineEditParametersViewModel_StatusChanged(null, null);
        }


        /// <summary>
        /// Idle enables everything and any other status disables it, so the operation list cannot
        /// be edited or previewed while the service is running.
        /// </summary>
        private void StringOperationCombineEditParametersViewModel_StatusChanged(object sender, EventArgs e)
        {
            var isIdle = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Idle;
            PreviewCommand.IsEnabled = isIdle;
            AddCommand.IsEnabled = isIdle;
            MoveDownCommand.IsEnabled = isIdle;
            MoveUpCommand.IsEnabled = isIdle;
            SetOutpuCommand.IsEnabled = isIdle;
            MethodsVm.IsEnabled = isIdle;
            OperationItems.IsEnabled = isIdle;
            DeleteCommand.IsEnabled = isIdle;
            CopyCommand.IsEnabled = isIdle;
        }


        /// <summary>
        /// Builds the initial view models in batches so a long list does not fill the UI in one
        /// block; an empty source returns at once.
        /// </summary>
        private void InitItems(IReadableList<IStringOperationItem> sourceCollection)
        {
            if (sourceCollection.Count == 0)
            {
                return;
            }
            List<List<IStringOperationItem>> partItems = [];
            // Example: 40 items give chunks of 15, 15 and 10, because remainCount goes 40, 25, 10,
            // then -5 and the loop ends.
            const int divideCount = 15;
            var remainCount = sourceCollection.Count;
            for (int i = 0; i < sourceCollection.Count; i += divideCount)
            {
                if (remainCount >= divideCount)
                {
                    partItems.Add([.. sourceCollection.Skip(i).Take(divideCount)]);
                }
                else
                {
                    // Only the last, partial chunk reaches here, taking exactly the items that
                    // remain.
                    partItems.Add([.. sourceCollection.Skip(i).Take(remainCount)]);
                }
                remainCount -= divideCount;
            }

            // A background task posts each chunk to the main dispatcher at Loaded priority and
            // sleeps 100 ms between posts, so the view models themselves are still created on the
            // UI thread, one chunk per post.
            System.Threading.Tasks.Task.Run(() =>
            {
                foreach (List<IStringOperationItem> part in partItems)
                {
                    ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Loaded, () =>
                    {
                        // Each chunk goes through the same handler as a live change, with the
                        // chunk as the added items.
                        OnStringToolAtomSettingOperationItemsChanged(null, new CollectionChangedArgs<IStringOperationItem>(null, part));
                    });
                    System.Threading.Thread.Sleep(100);

                }
            });

        }

        /// <summary>
        /// Register and UnRegister always cover every current item, so they are used as a pair
        /// around any change to the collection.
        /// </summary>
        private void RegisterOutputNameChanged()
        {
            foreach (var item in OperationItems.Items)
            {
                item.NameChanged += Item_NameChanged;
            }
        }
        private void UnRegisterOutputNameChanged()
        {
            foreach (var item in OperationItems.Items)
            {
                item.NameChanged -= Item_NameChanged;
            }
        }

        /// <summary>
        /// A name change from one item is broadcast to every item, the sender included.
        /// </summary>
        private void Item_NameChanged(object sender, NameChangeArgs e)
        {
            foreach (var item in OperationItems.Items)
            {
                item.OnOtherOutputNameChanged(e);
            }
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            // Any status other than Idle runs the preview, so the displayed results refresh
            // whenever the atom's run state changes; like the Preview command, this happens only
            // while the service is idle, so a real run's outputs are left alone.
            if (Atom.Status != AtomStatus.Idle
                && ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Idle)
            {
                OnPreviewExecuted(null);
            }
        }

        private void OperationItems_SelectedItemChanged(object sender, EventArgs e)
        {
            MoveDownCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Items that are not StringOperationItemViewModel are rejected as well as non-output ones.
        /// </summary>
        private void OnOutputItemsViewContainerFilter(object sender, CollectionFilterEventArgs e)
        {
            e.Accepted = e.Item is StringOperationItemViewModel item && item.IsOutput;
        }

        /// <summary>
        /// Detaching from all items first and re-attaching after the change keeps each remaining
        /// item at exactly one NameChanged handler; without the first step, items already present
        /// would gain a second handler on every change.
        /// </summary>
        private void OnStringToolAtomSettingOperationItemsChanged(object sender, CollectionChangedArgs<IStringOperationItem> e)
        {
            UnRegisterOutputNameChanged();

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
            RegisterOutputNameChanged();
        }

        /// <summary>
        /// Re-running the filter lets items whose IsOutput changed enter or leave the output view.
        /// </summary>
        private void OnSetOutpuExecuted(object obj)
        {
            OutputItemsViewContainer.Refresh();
        }

        /// <summary>
        /// Both checks treat Sequence as a zero-based position from 0 to Count - 1.
        /// </summary>
        private bool OnCanMoveUpExecute(object arg)
        {
            return this.OperationItems.SelectedItem != null && this.OperationItems.SelectedItem.Sequence > 0;
        }

        private bool OnCanMoveDownExecute(object arg)
        {
            return this.OperationItems.SelectedItem != null && this.OperationItems.SelectedItem.Sequence < this.OperationItems.Count - 1;
        }

        /// <summary>
        /// Swaps Sequence with the item directly above; for example, selected 3 becomes 2 and the
        /// item at 2 becomes 3.
        /// </summary>
        private void OnMoveUpExecuted(object obj)
        {
            if (this.OperationItems.SelectedItem == null)
            {
                return;
            }
            var currentSeq = this.OperationItems.SelectedItem.Sequence;
            if (currentSeq == 0)
            {
                return;
            }
            var preSeq = currentSeq - 1;
            var preItem = this.OperationItems.Items.First(x => x.Sequence == preSeq);

            // The refresh is deferred until the block ends, and the sort is cleared and re-added
            // so the sorted view reorders by the swapped values; UpdateAllRef then has each item
            // run UpdateRef and requeries both move commands.
            using (OperationItemsViewContainer.DeferRefresh())
            {
                this.OperationItems.SelectedItem.Sequence = preSeq;
                preItem.Sequence = currentSeq;
                OperationItemsViewContainer.ClearSortDescriptions();
                OperationItemsViewContainer.AddSortDescription(nameof(StringOperationItemViewModel.Sequence), ListSortDirection.Ascending);
            }
            UpdateAllRef();
        }

        /// <summary>
        /// Mirror of move up: swaps with the item at Sequence + 1, and does nothing for the last
        /// position.
        /// </summary>
        private void OnMoveDownExecuted(object obj)
        {
            if (this.OperationItems.SelectedItem == null)
            {
                return;
            }
            var currentSeq = this.OperationItems.SelectedItem.Sequence;
            if (currentSeq == this.OperationItems.Count - 1)
            {
                return;
            }
            var nextSeq = currentSeq + 1;
            var nextItem = this.OperationItems.Items.First(x => x.Sequence == nextSeq);

            using (OperationItemsViewContainer.DeferRefresh())
            {
                this.OperationItems.SelectedItem.Sequence = nextSeq;
                nextItem.Sequence = currentSeq;
                OperationItemsViewContainer.ClearSortDescriptions();
                OperationItemsViewContainer.AddSortDescription(nameof(StringOperationItemViewModel.Sequence), ListSortDirection.Ascending);
            }
            UpdateAllRef();
        }

        /// <summary>
        /// First clears every atom output whose name contains "@", the form GetOperationItemSeq
        /// gives names, so stale values do not survive. Then it executes items in Sequence order
        /// and stops at the first item reporting IsError, leaving later items unrun.
        /// </summary>
        private void OnPreviewExecuted(object obj)
        {
            foreach (var item in StringToolAtom.OutputItems.Items)
            {
                if (item.Name.Contains("@"))
                {
                    StringToolAtom.OutputItems.SetValueByName(item.Name, null);
                }
            }

            foreach (var item in this.OperationItems.Items.OrderBy(x => x.Sequence))
            {
                item.TryExecute();

                if (item.IsError)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// No view model is created here; it appears when the setting's change event reaches the
        /// handler.
        /// </summary>
        private void OnAddExecuted(object obj)
        {
            if (obj is StringToolMethodViewModel item)
            {
                StringToolAtomSetting.AddItem(item.Value);
            }
        }

        private void OnCopyExecuted(object obj)
        {
            if (obj is StringOperationItemViewModel item)
            {
                // The clone gets the next free number for its method, so its name does not collide
                // with an existing item of that method.
                int seq = GetOperationItemSeq(item.Method);
                var copyOperationItem = item.StringOperationItem.Clone(seq);
                StringToolAtomSetting.AddItem(copyOperationItem);
                UpdateAllRef();
                UpdateAllSequence();
            }
        }

        /// <summary>
        /// Returns the smallest number from 1 upward whose name "@{method}{seq}" is unused among
        /// items of the same method. Example: with Split1 and Split2 present the result is 3, and
        /// with only Split2 present it is 1.
        /// </summary>
        private int GetOperationItemSeq(StringOperationMethodEnums method)
        {
            var sameItems = StringToolAtomSetting.Items.Where(x => x.Method == method);
            int seq = 0;
            string name = string.Empty;
            do
            {
                seq++;
                name = $"@{method}{seq}";
            }
            while (sameItems.FindIndex(x => x.Name == name) >= 0);
            return seq;
        }

        /// <summary>
        /// The static isDeleting flag is set for the whole delete and reset in finally, so it is
        /// cleared even when removal throws. Ondeleted runs before the item leaves the setting.
        /// </summary>
        private void OnDeleteExecuted(object obj)
        {
            try
            {
                RefParameterFilterRefItemControlViewModel.isDeleting = true;
                if (obj is StringOperationItemViewModel item)
                {
                    item.Ondeleted();
                    StringToolAtomSetting.RemoveItem(item.StringOperationItem);
                    UpdateAllRef();
                    UpdateAllSequence();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

                RefParameterFilterRefItemControlViewModel.isDeleting = false;
            }
        }


        /// <summary>
        /// Create returns null for item types it does not map, and those items get no view model.
        /// </summary>
        public void Add(IStringOperationItem item)
        {
            StringOperationItemViewModel o = Create(item);
            if (o != null)
            {
                OperationItems.Add(o);
            }
        }

        /// <summary>
        /// The view model is matched by reference to the wrapped item; an unknown item is ignored.
        /// </summary>
        public void Remove(IStringOperationItem item)
        {
            var removeItem = OperationItems.Items.FirstOrDefault(x => x.StringOperationItem == item);
            if (removeItem != null)
            {
                OperationItems.Remove(removeItem);
            }
        }

        /// <summary>
        /// Maps each concrete operation item type to its view model and passes this view model to
        /// each one as its owner.
        /// </summary>
        private StringOperationItemViewModel Create(IStringOperationItem stringOperationItem)
        {
            return stringOperationItem switch
            {
                StringOperationSplitItem item => new StringOperationSplitItemViewModel(this, item),
                StringeOperationReplaceItem item => new StringOperationReplaceItemViewModel(this, item),
                StringeOperationCaseItem item => new StringeOperationCaseItemViewModel(this, item),
                StringOperationTrimItem item => new StringOperationTrimItemViewModel(this, item),
                StringOperationRemoveItem item => new StringOperationRemoveItemViewModel(this, item),
                StringOperationSubItem item => new StringOperationSubItemViewModel(this, item),
                StringOperationInsertItem item => new StringOperationInsertItemViewModel(this, item),
                StringOperationFindItem item => new StringOperationFindItemViewModel(this, item),
                StringOperationGetLengthItem item => new StringOperationGetLengthItemViewModel(this, item),
                StringOperationCombineItem item => new StringOperationCombineItemViewModel(this, item),
                _ => null,
            };
        }

        public void UpdateAllRef()
        {
            foreach (var item in this.OperationItems.Items)
            {
                item.UpdateRef();
            }
            this.MoveDownCommand.RaiseCanExecuteChanged();
            this.MoveUpCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Has each item raise its sequence notification after a copy or delete has changed the
        /// list.
        /// </summary>
        public void UpdateAllSequence()
        {
            foreach (var item in this.OperationItems.Items)
            {
                item.RaiseSequence();
            }
        }

        /// <summary>
        /// Name handlers are detached before the items are cleaned and cleared, and then each event
        /// subscription made in the constructor is removed.
        /// </summary>
        protected override void OnClean()
        {
            UnRegisterOutputNameChanged();
            base.OnClean();
            foreach (var item in MethodsVm.Items)
            {
                item.Clean();
            }
            foreach (var item in OperationItems.Items)
            {
                item.Clean();
            };
            MethodsVm.Clear();
            OperationItems.Clear();

            StringToolAtomSetting.OperationItemsChanged -= OnStringToolAtomSettingOperationItemsChanged;
            OutputItemsViewContainer.Filter -= OnOutputItemsViewContainerFilter;
            OperationItems.SelectedItemChanged -= OperationItems_SelectedItemChanged;

            Atom.StatusChanged -= Atom_StatusChanged;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= StringOperationCombineEditParametersViewModel_StatusChanged;
        }
    }
}
