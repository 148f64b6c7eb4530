/*
 * Presents and edits the operation items of a logical-operation atom's setting, keeping one item
 * view model per setting item. Items reach OperationItems through the setting's
 * OperationItemsChanged handler, which serves both the batched initial load and later adds and
 * removes. Two collection views wrap the same item list: one sorted by Sequence for editing, and
 * one filtered to output items. Commands add items by method, copy, delete, preview, and reorder
 * by swapping Sequence with a neighbour. OnClean detaches the handlers that the constructor
 * attaches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingLogicalOperationViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Filled in the constructor with one entry per LogicalOperationMethodEnums value; these
        /// entries are the parameters for AddCommand and the hover help topics.
        /// </summary>
        public CollectionViewModel<LogicalToolMethodViewModel> MethodsVm { get; }

        /// <summary>
        /// Entries appear in the order they were added; the on-screen order comes from the Sequence
        /// sort on OperationItemsViewContainer.
        /// </summary>
        public CollectionViewModel<LogicalOperationItemViewModel> OperationItems { get; }

        /// <summary>
        /// Both containers wrap OperationItems.Items, so an add or remove shows up in both views.
        /// </summary>
        public ICollectionViewContainer OperationItemsViewContainer { get; }
        public ICollectionViewContainer OutputItemsViewContainer { get; }

        /// <summary>
        /// Casts on every access, so it throws InvalidCastException if the atom is of another type.
        /// </summary>
        public AtomLogicalOperation AtomLogicalOperation
        {
            get { return (AtomLogicalOperation)this.Atom; }
        }
        public AtomLogicalOperationToolSetting AtomLogicalToolSetting
        {
            get { return (AtomLogicalOperationToolSetting)this.Atom.Setting; }
        }

        #region Commands

        public ButtonCommand DeleteCommand { get; }
        public ButtonCommand AddCommand { get; }

        public ButtonCommand PreviewCommand { get; }
        public ButtonCommand MoveDownCommand { get; }
        public ButtonCommand MoveUpCommand { get; }
        /// <summary>
        /// Only refreshes the output view, so the IsOutput filter runs again after an item's output
        /// flag is changed.
        /// </summary>
        public ButtonCommand SetOutpuCommand { get; }

        public ButtonCommand CopyCommand { get; }

        public ICommand MouseEnterButtonCommand { get; }
        #endregion Commands

        /// <summary>
        /// Always requests the large settings window.
        /// </summary>
        public override AtomSettingWindowSize WindowSize
        {
            get { return AtomSettingWindowSize.Large; }
        }

        /// <summary>
        /// Handlers are attached before LoadeItems runs, so setting changes made while the batched
        /// load is still running also reach OperationItems.
        /// </summary>
        public AtomSettingLogicalOperationViewModel(IAtom atom)
            : base(atom)
        {
            DeleteCommand = new ButtonCommand("Delete", this.OnDeleteExecuted) { Icon = IconEnum.操作_1_1_菜单删除, Description = "Delete" };
            AddCommand = new ButtonCommand("Add", this.OnAddExecuted);
            PreviewCommand = new ButtonCommand("Preview", OnPreviewExecuted) { Icon = IconEnum.重置_复位2_剩余_运行_预览, Description = "StringTool.Preview" };
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownExecuted, onCanExecute: OnCanMoveDownExecute) { Icon = IconEnum.向下, Description = "StringTool.MoveDown" };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpExecuted, onCanExecute: OnCanMoveUpExecute) { Icon = IconEnum.向上, Description = "StringTool.MoveUp" };
            SetOutpuCommand = new ButtonCommand("SetOutput", OnSetOutpuExecuted) { Icon = IconEnum.画笔 };
            CopyCommand = new ButtonCommand("Copy", OnCopyExecuted) { Icon = IconEnum.Copy, Description = "Copy", IsShowText = false };
            MouseEnterButtonCommand = new Command("MouseEnterButton", OnMouseEnterButtonCommandExecuted);
            //方法
            MethodsVm = new CollectionViewModel<LogicalToolMethodViewModel>("LogicalMethod");
            // Enum.GetValues returns the values in ascending numeric order, which sets the button
            // order.
            foreach (LogicalOperationMethodEnums item in Enum.GetValues(typeof(LogicalOperationMethodEnums)))
            {
                MethodsVm.Add(new LogicalToolMethodViewModel(item));
            }
            OperationItems = new CollectionViewModel<LogicalOperationItemViewModel>(nameof(OperationItems));
            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            // The output view has no sort description, only the filter attached below.
            OutputItemsViewContainer = displayManager.CreateCollectionView(OperationItems.Items);
            OperationItemsViewContainer = displayManager.CreateCollectionView(OperationItems.Items);

            OperationItemsViewContainer.AddSortDescription(nameof(LogicalOperationItemViewModel.Sequence), System.ComponentModel.ListSortDirection.Ascending);

            // The filter runs again only when the view refreshes, for example through
            // SetOutpuCommand.
            OutputItemsViewContainer.Filter += OnOutputItemsViewContainerFilter;

            AtomLogicalToolSetting.OperationItemsChanged += AtomLogicalToolSetting_OperationItemsChanged;

            OperationItems.SelectedItemChanged += OperationItems_SelectedItemChanged;

            LoadeItems();
        }
        /// <summary>
        /// The parameter is the hovered method entry wrapped in CommandParameterArgs; other
        /// parameter types, and enum values without a case, leave the help topic unchanged.
        /// </summary>
        void OnMouseEnterButtonCommandExecuted(object obj)
        {
            if (obj is CommandParameterArgs args)
            {
                if (args.Parameter is LogicalToolMethodViewModel logicalToolMethodVm)
                {
                    var helpTopicService = ServiceManager.Instance.GetService<IHelpTopicService>();
                    switch (logicalToolMethodVm.Value)
                    {
                        case LogicalOperationMethodEnums.NumericCompare:
                            helpTopicService.SetModuleHelpTopic("LogicalOperation_NumericCompare");
                            break;
                        case LogicalOperationMethodEnums.And:
                            helpTopicService.SetModuleHelpTopic("LogicalOperation_And");
                            break;
                        case LogicalOperationMethodEnums.XOR:
                            helpTopicService.SetModuleHelpTopic("LogicalOperation_XOR");
                            break;
                        case LogicalOperationMethodEnums.Not:
                            helpTopicService.SetModuleHelpTopic("LogicalOperation_Not");
                            break;
                        case LogicalOperationMethodEnums.StringCompare:
                            helpTopicService.SetModuleHelpTopic("LogicalOperation_StringCompare");
                            break;
                        case LogicalOperationMethodEnums.OR:
                            helpTopicService.SetModuleHelpTopic("LogicalOperation_OR");
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Create returns null for item types it does not know, and those items are skipped and get
        /// no view model.
        /// </summary>
        public void Add(ILogicalOperationItem item)
        {
            LogicalOperationItemViewModel vm = Create(item);
            if (vm != null)
            {
                OperationItems.Add(vm);
            }
        }

        /// <summary>
        /// Matches the view model by its OperationItem reference; if none matches, nothing happens.
        /// </summary>
        public void Remove(ILogicalOperationItem item)
        {
            LogicalOperationItemViewModel vm = OperationItems.Items.FirstOrDefault(x => x.OperationItem == item);
            if (vm != null)
            {
                OperationItems.Remove(vm);
            }
        }

        /// <summary>
        /// Called after copy, move and delete so that every item refreshes its references once the
        /// set or order of items has changed.
        /// </summary>
        public void UpdateAllRef()
        {
            foreach (var vm in OperationItems.Items)
            {
                vm.UpdateRef();
            }
        }

        /// <summary>
        /// Called after copy and delete, which change the set of items and may shift their sequence
        /// numbers.
        /// </summary>
        public void UpdateAllSequence()
        {
            foreach (var vm in OperationItems.Items)
            {
                vm.RaiseSequence();
            }
        }

        /// <summary>
        /// Splits the setting's items into batches of up to five. Example with 12 items: i=0 takes
        /// 5 (totalCount 12→7), i=5 takes 5 (7→2), i=10 takes the remaining 2, giving batches of 5,
        /// 5 and 2. With no items, nothing is scheduled.
        /// </summary>
        private void LoadeItems()
        {
            var source = AtomLogicalToolSetting.Items;
            if (source.Count == 0)
            {
                return;
            }

            var operationItems = new List<List<ILogicalOperationItem>>();

            var count = 5;
            int totalCount = source.Count;
            int total = source.Count;
            for (int i = 0; i < total; i += count)
            {
                if (totalCount >= count)
                {
                    operationItems.Add(source.Skip(i).Take(count).ToList());
                }
                else
                {
                    operationItems.Add(source.Skip(i).Take(totalCount).ToList());
                }

                totalCount -= count;
            }

            // 使用异步批量加载
            Task.Run(new Action(() =>
            {
                foreach (var part in operationItems)
                {
                    ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() => {
                        // Each batch is wrapped as a change event and passed to the handler, so
                        // the initial load uses the same add path as later setting changes.
                        this.AtomLogicalToolSetting_OperationItemsChanged(null,new CollectionChangedArgs<ILogicalOperationItem>(null, part, -1));
                    }));

                    Thread.Sleep(100);
                }
            }));
        }

        /// <summary>
        /// Maps the concrete item type to its view model and passes this view model as the owner.
        /// </summary>
        private LogicalOperationItemViewModel Create(ILogicalOperationItem stringOperationItem)
        {
            switch (stringOperationItem)
            {
                case LogicalOperationStringCompareItem item:
                    return new LogicalOperationStringCompareViewModel(this, item);
                case LogicalOperationNumericCompareItem item:
                    return new LogicalOperationNumericCompareViewModel(this, item);
                case LogicalOperationAndItem item:
                    return new LogicalOperationAndViewModel(this, item);
                case LogicalOperationOrItem item:
                    return new LogicalOperationOrViewModel(this, item);
                case LogicalOperationXORItem item:
                    return new LogicalOperationXORViewModel(this, item);
                case LogicalOperationNotItem item:
                    return new LogicalOperationNotViewModel(this, item);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Also called directly with null arguments after a move: the selection stays the same but
        /// its Sequence changes, so the move commands' enabled state must be checked again.
        /// </summary>
        private void OperationItems_SelectedItemChanged(object sender, EventArgs e)
        {
            this.MoveDownCommand.RaiseCanExecuteChanged();
            this.MoveUpCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only item view models whose IsOutput is true pass, so OutputItemsViewContainer lists the
        /// output items.
        /// </summary>
        private void OnOutputItemsViewContainerFilter(object sender, CollectionFilterEventArgs e)
        {
            e.Accepted = e.Item is LogicalOperationItemViewModel itemViewModel && itemViewModel.IsOutput;
        }

        /// <summary>
        /// Additions are handled before removals; each item goes through Add or Remove, which keep
        /// OperationItems matched to the setting.
        /// </summary>
        private void AtomLogicalToolSetting_OperationItemsChanged(object sender, CollectionChangedArgs<ILogicalOperationItem> e)
        {
            if (e.AddedItems.Any())
            {
                foreach (var item in e.AddedItems)
                {
                    this.Add(item);
                }
            }
            if (e.RemovedItems.Any())
            {
                foreach (var item in e.RemovedItems)
                {
                   this.Remove(item);
                }
            }
        }

        private void OnSetOutpuExecuted(object obj)
        {
            this.OutputItemsViewContainer.Refresh();
        }

        /// <summary>
        /// Expects the item view model as parameter. The clone gets the first free number for its
        /// method and is added to the setting, not directly to OperationItems.
        /// </summary>
        void OnCopyExecuted(object obj)
        {
            if (obj is LogicalOperationItemViewModel viewModel)
            {
                int idx = GetOperationItemSeq(viewModel.Method);
                var copiedItem = viewModel.OperationItem.Clone(idx);
                this.AtomLogicalToolSetting.AddItem(copiedItem as ILogicalOperationItem);
                //字符的更新
                this.UpdateAllRef();
                //更新所有的序列号
                this.UpdateAllSequence();
            }
        }

        private int GetOperationItemSeq(LogicalOperationMethodEnums method)
        {
            var sameType = AtomLogicalToolSetting.Items.Where(x => x.Method == method);
            int seq = 0;
            string name = string.Empty;
            do
            {
                seq++;
                name = $"@{method}{seq}";
            } while (sameType.FindIndex(x => x.Name == name) >= 0);
            return seq;
        }

        /// <summary>
        /// Sequence 0 is the top position, so the top item cannot move up.
        /// </summary>
        private bool OnCanMoveUpExecute(object arg)
        {
            return this.OperationItems.SelectedItem != null && this.OperationItems.SelectedItem.Sequence > 0;
        }
        /// <summary>
        /// Relies on sequences being contiguous from 0; First throws if no item holds the previous
        /// number.
        /// </summary>
        private void OnMoveUpExecuted(object obj)
        {
            if (this.OperationItems.SelectedItem == null)
                return;

            var temp = this.OperationItems.SelectedItem.Sequence;
            if (temp == 0)
                return;
            var preSeq = temp - 1;
            var preItem = this.OperationItems.Items.First(x => x.Sequence == preSeq);

            // DeferRefresh gathers the two Sequence changes and the re-sort into one refresh.
            // Clearing and re-adding the sort description makes the view reorder by the new values
            // when the deferral ends.
            using (this.OperationItemsViewContainer.DeferRefresh())
            {
                // 修改Item的Seq属性。
                this.OperationItems.SelectedItem.Sequence = preSeq;
                // Swap example: the selected item at 3 and preItem at 2 become 2 and 3.
                preItem.Sequence = temp;
                // 更新位置
                this.OperationItemsViewContainer.ClearSortDescriptions();
                this.OperationItemsViewContainer.AddSortDescription(nameof(LogicalOperationItemViewModel.Sequence), System.ComponentModel.ListSortDirection.Ascending);
            }
            // References are refreshed after the order change and the move commands are
            // re-evaluated for the new position.
            this.UpdateAllRef();
            this.OperationItems_SelectedItemChanged(null, null);
        }

        private bool OnCanMoveDownExecute(object arg)
        {
            // The last position is Count - 1; with 4 items, an item at Sequence 3 cannot move
            // down.
            return this.OperationItems.SelectedItem != null && this.OperationItems.SelectedItem.Sequence < this.OperationItems.Count - 1;
        }
        /// <summary>
        /// Mirror of OnMoveUpExecuted: it swaps Sequence with the item at temp + 1 and has the same
        /// contiguity requirement for First.
        /// </summary>
        private void OnMoveDownExecuted(object obj)
        {
            if (this.OperationItems.SelectedItem == null)
                return;

            var temp = this.OperationItems.SelectedItem.Sequence;
            if (temp == this.OperationItems.Count - 1)
            {
                return;
            }
            var nextSeq = temp + 1;
            var nextItem = this.OperationItems.Items.First(x => x.Sequence == nextSeq);

            using (this.OperationItemsViewContainer.DeferRefresh())
            {
                // 修改Item的Seq属性。
                this.OperationItems.SelectedItem.Sequence = nextSeq;
                nextItem.Sequence = temp;
                //手动更新位置
                this.OperationItemsViewContainer.ClearSortDescriptions();
                this.OperationItemsViewContainer.AddSortDescription(nameof(LogicalOperationItemViewModel.Sequence), System.ComponentModel.ListSortDirection.Ascending);
            }
            this.UpdateAllRef();
            this.OperationItems_SelectedItemChanged(null, null);
        }

        /// <summary>
        /// Runs only the selected item; with no selection nothing happens.
        /// </summary>
        void OnPreviewExecuted(object obj)
        {
            if (this.OperationItems.SelectedItem != null)
            {
                this.OperationItems.SelectedItem.TryExecute();
            }
        }

        /// <summary>
        /// The parameter is the clicked method entry; the setting creates the new item from the
        /// method value alone.
        /// </summary>
        void OnAddExecuted(object obj)
        {
            if (obj is LogicalToolMethodViewModel toolValue)
            {
                this.AtomLogicalToolSetting.AddItem(toolValue.Value);
            }
        }

        /// <summary>
        /// References that point at the selected item are gathered from every item first, while it
        /// still exists, and cleared only after it is removed from the setting. With no selection,
        /// nothing is removed from the setting.
        /// </summary>
        void OnDeleteExecuted(object obj)
        {
            var changedItems = new List<RefParameterItemFilterViewModel>();

            foreach (var item in OperationItems.Items)
            {
                var result = item.GetCustomReferenceVM(this.OperationItems.SelectedItem);
                if (result != null)
                {
                    changedItems.AddRange(result);
                }
            }

            if (this.OperationItems.SelectedItem != null)
            {

                this.AtomLogicalToolSetting.RemoveItem(this.OperationItems.SelectedItem.OperationItem);
            }

            foreach (var item in changedItems)
            {
                item.ClearCustomReference();
            }

            this.UpdateAllRef();
            this.UpdateAllSequence();
        }

        /// <summary>
        /// Detaches the three handlers the constructor attached, then cleans and clears the method
        /// entries; item view models are cleaned but stay in OperationItems.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            OutputItemsViewContainer.Filter -= OnOutputItemsViewContainerFilter;
            AtomLogicalToolSetting.OperationItemsChanged -= AtomLogicalToolSetting_OperationItemsChanged;
            OperationItems.SelectedItemChanged -= OperationItems_SelectedItemChanged;
            foreach (var methodsVm in MethodsVm.Items)
            {
                methodsVm.Clean();
            }
            MethodsVm.Clear();
            foreach (var item in OperationItems.Items)
            {
                item.Clean();
            }
        }
    }
}
