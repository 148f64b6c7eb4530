/*
 * Edits an algorithm-container atom's variable-write setting, in which each item pairs a target
 * variable with a source. Each pair gets an editor view model. InitializeSettingItems builds the
 * pairs from the setting; OnAdd and OnRemove change the setting and the list together; OnClean
 * detaches everything. When a pair's variable is switched to one of another type, the handler
 * changes the source's type in the setting and rebuilds its editor, so the source keeps the
 * variable's type. The flow tree used for that lookup is resolved once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.Supports;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    /// <summary>
    /// 算法容器内部变量设置
    /// </summary>
    internal class AtomAlgoWriteVariableViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// The setting under edit. It is assigned in InitializeSettingItems, and OnAdd and OnRemove
        /// rely on that having run with a matching setting.
        /// </summary>
        private AtomSettingAlgoWriteVariable _setting;

        /// <summary>
        /// 添加命令
        /// </summary>
        public ICommand AddCommand { get; set; }

        /// <summary>
        /// 删除命令
        /// </summary>
        public ICommand RemoveCommand { get; set; }

        /// <summary>
        /// 设置详细选项的窗口大小
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;

        /// <summary>
        /// Null when the atom is not inside an algorithm container; the variable-change handler
        /// reads variables from this tree.
        /// </summary>
        public AlgoFlowTree CurrentAlgoFlowTree {  get; private set; }

        /// <summary>
        /// 变量赋值的数据项
        /// </summary>
        //要和xaml绑定，属性就要公开
        public ObservableCollection<AlgoFlowVarItemViewModel> VarItemItems { get; set; } = new ObservableCollection<AlgoFlowVarItemViewModel>();

        /// <summary>
        /// 初始化算法容器内部变量设置
        /// </summary>
        /// <param name="atom"></param>
        public AtomAlgoWriteVariableViewModel(IAtom atom) : base(atom)
        {
            AddCommand = new Command("Add", OnAdd);
            RemoveCommand = new Command("Remove", OnRemove);

            // 获取算法容器变量流程树
            IAlgoCntrFlowService service = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            if (service.AtomIsInAlgoCntr(atom))
            {
                // The owner flow is kept only if it is an AlgoFlowTree; any other owner leaves
                // this property null.
                CurrentAlgoFlowTree = service.GetOwnerFlow(atom) as AlgoFlowTree;
            }

        }

        /// <summary>
        /// 根据设置实例，初始化内部设置项目
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomSettingAlgoWriteVariable;
            if (_setting != null)
            {
                // A fresh collection replaces the current one, so pairs from an earlier call are
                // not carried over.
                VarItemItems = new ObservableCollection<AlgoFlowVarItemViewModel>();
                foreach (var item in _setting.Items)
                {
                    AlgoFlowVarItemViewModel algoVar = new AlgoFlowVarItemViewModel(item);
                    algoVar.VarViewModel = new AtomRefItemControlViewModel(Atom, _setting, item.Var)
                    {
                        DataSourceFilter = Presentation.ViewModels.Common.Reference.DataSource.Variable

                    };

                    // 保障初始化加载个App类型的变量和源头类型相同
                    Type varType = _setting.GetReferencedType(item.Var);
                    // Only a known variable type that differs from the source's type triggers a
                    // change. For example, an int variable whose source references a string gets
                    // its source changed to int before the source editor is built.
                    if (varType != null && varType != _setting.GetReferencedType(item.Source))
                    {
                        _setting.ChangeSource(item, varType);
                    }
                    // Built after ChangeSource, so the editor wraps the source as it now stands in
                    // the setting.
                    algoVar.SourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, item.Source);

                    // A pair is enabled only while its variable reference is a non-empty string.
                    algoVar.IsEnabled = !string.IsNullOrEmpty(_setting.GetReference(item.Var));
                    VarItemItems.Add(algoVar);

                    // 给变量添加事件
                    algoVar.VarViewModel.RefItemChanged += VarViewModel_OnRefItemChanged;
                }
            }
        }

        /// <summary>
        /// 变量赋值的数据项
        /// </summary>
        private void OnAdd(object obj)
        {
            // The setting creates and stores the new item; adding its pair here keeps the
            // view-model list in step with the setting.
            AlgoFlowVarItem item = _setting.Add();
            AlgoFlowVarItemViewModel avar = new AlgoFlowVarItemViewModel(item);
            avar.SourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, item.Source);
            AtomRefItemControlViewModel var = new AtomRefItemControlViewModel(Atom, _setting, item.Var)
            {
                DataSourceFilter = Presentation.ViewModels.Common.Reference.DataSource.Variable
            };
            var.RefItemChanged += VarViewModel_OnRefItemChanged;
            avar.VarViewModel = var;
            VarItemItems.Add(avar);
        }

        private void VarViewModel_OnRefItemChanged(object sender, Presentation.ViewModels.Common.Reference.RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Only a change of the referenced variable's id matters here; every other kind of
            // reference change is ignored.
            if (mode == Presentation.ViewModels.Common.Reference.RefChangeMode.SourceId)
            {
                // 获取变量树中的全局变量
                AlgoFlowVariableGroup globalVariables = (this.CurrentAlgoFlowTree.FlowTreeLocalVariableItems).First();

                // 获取两个变量
                string oldId = e.OldValue as string;
                string newId = e.NewValue as string;
                IVariableItem oldVar = globalVariables.Items.FirstOrDefault(x => x.Id == oldId);
                IVariableItem newVar = globalVariables.Items.FirstOrDefault(x => x.Id == newId);

                // 是否需要修改数据源类型
                Type newType = null;
                // Three cases. If both variables are found with different types, the new type is
                // used. If the old one is found but the new one is missing or has the same type,
                // nothing changes. If the old one is missing, the new variable's type is used,
                // when there is one.
                if (oldVar != null)
                {
                    if (newVar != null && newVar.Type != oldVar.Type)
                    {
                        newType = newVar.Type;
                    }
                }
                else
                {
                    // 新变量为空是没有赋值，也不会提示错误
                    newType = newVar?.Type;
                }

                // 如果Source类型不对，更新Source类型
                AtomRefItemControlViewModel varModel = sender as AtomRefItemControlViewModel;
                // A type of object places no constraint on the source, so the source is left
                // untouched.
                if (newType != null && newType != typeof(object))
                {
                    // 获取变量item 
                    AlgoFlowVarItemViewModel extItem = VarItemItems.FirstOrDefault(i => i.VarViewModel == varModel);
                    // The source is replaced only when its current referenced type differs from
                    // the new type.
                    if (extItem != null && _setting.GetReferencedType(extItem.SourceViewModel.RefItem) != newType)
                    {
                        UpdateSource(extItem, newType);
                    }
                }
            }
        }

        /// <summary>
        /// 改变来源时的操作
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newType"></param>
        private void UpdateSource(AlgoFlowVarItemViewModel item, Type newType)
        {
            // Order matters: the setting changes the source first, then the old editor is cleaned,
            // then a new editor is built over the source the item now holds.
            _setting.ChangeSource(item.VarItem, newType);
            item.SourceViewModel.Clean();
            item.SourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, item.VarItem.Source);
        }

        /// <summary>
        /// 变量赋值的数据项移除
        /// </summary>
        private void OnRemove(object obj)
        {
            // The item is removed from the setting first, then cleaned and detached from the
            // handler, and finally taken off the list.
            if (obj is AlgoFlowVarItemViewModel item)
            {
                _setting.Remove(item.VarItem);
                item.Clean();
                item.VarViewModel.RefItemChanged -= VarViewModel_OnRefItemChanged;
                VarItemItems.Remove(item);
            }
        }

        protected override void OnClean()
        {
            // Each pair's handler is detached and its editors are cleaned before the base cleanup
            // runs.
            foreach (AlgoFlowVarItemViewModel item in VarItemItems)
            {
                item.VarViewModel.RefItemChanged -= VarViewModel_OnRefItemChanged;
                item.Clean();
            }

            base.OnClean();
        }
    }
}
