/*
 * Edits the parameter list of a string-combine operation. Parameters mirrors CombineParameter: the
 * commands change only the model, and OnParametersChanged creates or drops view models as the
 * model reports added or removed items. A sorted collection view orders Parameters by Sequence,
 * and the move commands swap sequences between neighbours. The constructor fills the separator and
 * constant-string choices, replays existing parameters, pushes the initial selection and applies
 * the current run status; OnClean undoes those subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Common;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    #region Object

    /// <summary>
    /// StringTool->Combine参数列表视图模型
    /// </summary>
    public class StringOperationCombineEditParametersViewModel : ViewModel
    {
        /// <summary>
        /// The combine operation that owns this list; it is passed as parent to every parameter
        /// view model created here.
        /// </summary>
        private readonly StringOperationCombineItemViewModel _owner;

        public StringCombineParameter CombineParameter { get; }

        #region 命令定义

        /// <summary>
        /// 添加命令参数
        /// </summary>
        public ButtonCommand AddParameterCommand { get; }

        /// <summary>
        /// 删除命令
        /// </summary>
        public ButtonCommand RemoveParameterCommand { get; }

        public CollectionViewModel<IParameterItemViewModel> Parameters { get; }
        public ICollectionViewContainer ParametersViewContainer { get; }
        public ObservableCollection<ConstStringValueViewModel> ConstString { get; }
        public ParameterFormatSettingViewModel ParameterFormatSettingVm { get; }
        public ChoiceParameterItemViewModel SeparatorVm { get; }
        public ButtonCommand MoveUpCommand { get; }
        public ButtonCommand MoveDownCommand { get; }

        #endregion 命令定义

        #region 构造函数

        public StringOperationCombineEditParametersViewModel(StringOperationCombineItemViewModel owner, StringCombineParameter combineParameter)
        {
            _owner = owner;
            CombineParameter = combineParameter;
            AddParameterCommand = new ButtonCommand("AddParameter", OnAddParameterExecuted)
            {
                Icon = IconEnum.Add,
                Description = "StringTool.AddParameter",
                IsShowText = true
            };
            RemoveParameterCommand = new ButtonCommand("RemoveParameter", OnRemoveParameterExecuted)
            {
                Icon = IconEnum.Remove,
                Description = "StringTool.RemoveParameter",
                IsShowText = false
            };
            Parameters = new CollectionViewModel<IParameterItemViewModel>("Parameters");
            ConstString = new ObservableCollection<ConstStringValueViewModel>();
            ParameterFormatSettingVm = new ParameterFormatSettingViewModel(this);
            // The separator can be typed as free text or picked from the fixed separator list that
            // InitSepartor loads.
            SeparatorVm = new ChoiceParameterItemViewModel(owner, combineParameter.Separator) { IsEditable = true };
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownExecuted, null, OnCanMoveDownExecute)
            {
                Icon = IconEnum.MoveDown,
                Description = "StringTool.MoveDown"
            };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpExecuted, null, OnCanMoveUpExecute)
            {
                Icon = IconEnum.MoveUp,
                Description = "StringTool.MoveUp"
            };
            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            ParametersViewContainer = displayManager.CreateCollectionView(Parameters.Items);
            // Sorting by Sequence makes the view order follow the model's sequence numbers instead
            // of insertion order.
            ParametersViewContainer.AddSortDescription(nameof(IParameterItemViewModel.Sequence), ListSortDirection.Ascending);
            Init();
            combineParameter.ParametersChanged += OnParametersChanged;
            // Replays every existing model parameter as an added item, since the subscription
            // above only reports later changes.
            OnParametersChanged(null, new CollectionChangedArgs<IParameterItem>(null, combineParameter.Parameters));
            Parameters.SelectedItemChanged += OnParametersSelectedItemChanged;
            OnParametersSelectedItemChanged(null, null);
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += StringOperationCombineEditParametersViewModel_StatusChanged;
            // Each handler is invoked once by hand so the initial selection and enabled state are
            // set without waiting for an event.
            StringOperationCombineEditParametersViewModel_StatusChanged(null, null);
        }

        #endregion 构造函数

        #region 事件处理

        private void StringOperationCombineEditParametersViewModel_StatusChanged(object sender, EventArgs e)
        {
            // Editing is allowed only while the service is Stopped; any other status disables the
            // four commands and the list.
            var hasStop = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stopped;
            AddParameterCommand.IsEnabled = hasStop;
            RemoveParameterCommand.IsEnabled = hasStop;
            MoveUpCommand.IsEnabled = hasStop;
            MoveDownCommand.IsEnabled = hasStop;
            Parameters.IsEnabled = hasStop;
        }

        #endregion 事件处理

        #region 实现方法

        /// <summary>
        /// 去掉该参数
        /// </summary>
        private void OnRemoveParameterExecuted(object obj)
        {
            if (obj is IParameterItemViewModel vm)
            {
                if (vm is RefParameterItemViewModel refVm)
                {
                    // A reference parameter first gives its reference back to the atom setting; if
                    // the owner, its parent or the setting is null, this step is skipped.
                    _owner?.Parent?.StringToolAtomSetting?.RemoveReference(refVm.RefInputItemControlViewModel.RefItem);
                }
                // Only the model is changed here; the matching entry leaves Parameters solely
                // through OnParametersChanged. Sequence is then re-announced for all remaining
                // items.
                CombineParameter.Remove(vm.ParameterItem);
                UpdateAllSequence();
            }
        }

        /// <summary>
        /// 参数上移
        /// </summary>
        private void OnMoveUpExecuted(object obj)
        {
            if (Parameters.SelectedItem == null)
            {
                return;
            }
            var seq = Parameters.SelectedItem.Sequence;
            if (seq == 0)
            {
                return;
            }
            var preSeq = seq - 1;
            // Needs an item holding preSeq, which holds while sequences run from 0 to Count-1.
            // Example: selected sequence 2 swaps with the item at 1.
            var preSeqItem = Parameters.Items.First(x => x.Sequence == preSeq);
            // 虽然这样会导致很多次更新和排序，但实在没想到如何在单次io刷新里面更新两条数据
            using (ParametersViewContainer.DeferRefresh())
            {
                // Both sequence changes and the re-sort happen under one deferred refresh;
                // removing and re-adding the sort description makes the view sort again by the new
                // values.
                Parameters.SelectedItem.Sequence = preSeq;
                preSeqItem.Sequence = seq;
                ParametersViewContainer.ClearSortDescriptions();
                ParametersViewContainer.AddSortDescription(nameof(IParameterItemViewModel.Sequence), ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// 参数下移
        /// </summary>
        private void OnMoveDownExecuted(object obj)
        {
            if (Parameters.SelectedItem == null)
            {
                return;
            }
            var seq = Parameters.SelectedItem.Sequence;
            // The last item cannot move down; for example, with 3 parameters, sequence 2 stops
            // here.
            if (seq == Parameters.Count - 1)
            {
                return;
            }
            var nextSeq = seq + 1;
            var preSeqItem = Parameters.Items.First(x => x.Sequence == nextSeq);
            using (ParametersViewContainer.DeferRefresh())
            {
                Parameters.SelectedItem.Sequence = nextSeq;
                preSeqItem.Sequence = seq;
                ParametersViewContainer.ClearSortDescriptions();
                ParametersViewContainer.AddSortDescription(nameof(IParameterItemViewModel.Sequence), ListSortDirection.Ascending);
            }
        }

        private bool OnCanMoveUpExecute(object arg)
        {
            // Availability is controlled through IsEnabled in the status handler, not here.
            return true;
        }

        private bool OnCanMoveDownExecute(object arg)
        {
            return true;
        }

        private void Init()
        {
            InitSepartor();
            InitConst();
        }

        private void InitSepartor()
        {
            // ToList<ElementViewModelBase> widens the element type to match Choices.
            var list = StringCombineParameter.Separators.Select(x => new ConstStringValueViewModel(x)).ToList<Common.ElementViewModelBase>();
            SeparatorVm.Choices.AddRange(list);
        }

        private void InitConst()
        {
            // These constants feed the add command: a ConstStringValueViewModel passed as its
            // parameter adds that constant.
            var list = StringCombineParameter.ConstStrings.Select(x => new ConstStringValueViewModel(x)).ToList();
            ConstString.AddRange(list);
        }

        #endregion 实现方法

        #region 参数动作

        private void OnParametersSelectedItemChanged(object sender, EventArgs e)
        {
            // 传递可选对象
            ParameterFormatSettingVm.CurrentSelectedParamItemVm = Parameters.SelectedItem;
        }

        private void OnParametersChanged(object sender, CollectionChangedArgs<IParameterItem> e)
        {
            // Additions are handled before removals, one item at a time.
            if (e.AddedItems.Count > 0)
            {
                foreach (var item in e.AddedItems)
                {
                    AddParameter(item);
                }
            }
            if (e.RemovedItems.Count > 0)
            {
                foreach (var item in e.RemovedItems)
                {
                    RemoveParameter(item);
                }
            }
        }

        private void OnAddParameterExecuted(object obj)
        {
            // A null command parameter calls the model's parameterless Add; a parameter that is
            // neither null nor a ConstStringValueViewModel does nothing. Parameters itself is not
            // touched here.
            if (obj == null)
            {
                CombineParameter.Add();
                return;
            }
            if (obj is ConstStringValueViewModel constString)
            {
                CombineParameter.Add(constString.Value);
            }
        }

        private void AddParameter(IParameterItem parameterItem)
        {
            // Constant strings get a choice view model over the shared ConstStrings list, and
            // ConvertableParameterItem gets a filtered reference view model; any other item type
            // gets no view model.
            if (parameterItem is ConstStringParameter constParameter)
            {
                Parameters.Add(new ConstStringChoiceParameterItemViewModel(_owner, constParameter, StringCombineParameter.ConstStrings));
                return;
            }
            if (parameterItem is ConvertableParameterItem convertableParameterItem)
            {
                Parameters.Add(new ConvertableRefParameterItemFilterViewModel(_owner, convertableParameterItem));
            }
        }

        private void RemoveParameter(IParameterItem parameterItem)
        {
            // Matched by reference to the model item; an item with no view model is ignored.
            var vm = Parameters.Items.FirstOrDefault(x => x.ParameterItem == parameterItem);
            if (vm != null)
            {
                Parameters.Remove(vm);
            }
        }

        /// <summary>
        /// Re-raises Sequence on every item so the sorted view re-reads values the model may have
        /// renumbered.
        /// </summary>
        public void UpdateAllSequence()
        {
            foreach (var item in Parameters.Items)
            {
                item.RaiseSequence();
            }
        }

        #endregion 参数动作
        #region 重写方法

        protected override void OnClean()
        {
            base.OnClean();
            // Unsubscribes from the model, the selection and the service before the collections
            // are cleared, so no handler runs on them during teardown.
            CombineParameter.ParametersChanged -= OnParametersChanged;
            Parameters.SelectedItemChanged -= OnParametersSelectedItemChanged;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= StringOperationCombineEditParametersViewModel_StatusChanged;
            ParameterFormatSettingVm.Clean();
            // Each item is cast to ViewModel to clean it, so every parameter view model added must
            // derive from ViewModel.
            foreach (var item in Parameters.Items)
            {
                ((ViewModel)item).Clean();
            }
            Parameters.Clear();
            ConstString.Clear();
        }

        #endregion

    }

    #endregion Object
}
