/*
 * Keeps one flow tree of an algorithm container in sync with a tree of display item view models in
 * ChildViewModels, and provides the toolbar commands that run, edit, import and export that flow.
 * Changes to the model arrive through CurrentFlowTree.ChildChanged and become display items. User
 * edits such as drops, moves, pastes and deletes go through the container models
 * (TempRemove/TempInsert, Insert, RemoveAtoms, PaseAtom). Which commands are enabled depends on
 * two events, the container atom's StatusChanged and the Zalnovio service's StatusChanged, and
 * also on whether SequenceOfCntr is non-zero and whether the HMI is in runtime mode. Runs,
 * imports, exports and pastes work on background tasks and send UI changes back through the
 * application dispatcher. OnClean unsubscribes every handler and nulls the collections and
 * commands, so the instance cannot be used after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Core.UtilityService;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting.SupportViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms;
using DALMELIO.AlgorithmCntr.UserControls.Supports;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    public partial class AlgoFlowTreeViewModel : ViewModel, IAtomContainerObjectViewModel
    {
        /// <summary>
        /// Raised only through RaiseNotifyToFocus. The payload is null.
        /// </summary>
        public event EventHandler NotifyToFocus;
        /// <summary>
        /// Raised by the DisplayNameEditText setter. It carries the name the flow had before the
        /// change.
        /// </summary>
        public event EventHandler<string> NotifyNameChanged;

        /// <summary>
        /// Caches that RaiseToUpdateInputOutputLine empties before it raises
        /// OnUpdateInputOutputLine. OnClean sets both to null, so any access after clean must allow
        /// for null.
        /// </summary>
        public List<AlgoDisplaylItemViewModel> SourceDisplayItems { get; set; } = new List<AlgoDisplaylItemViewModel>();
        public List<AlgoDisplaylItemViewModel> TargetDisplayItems { get; set; } = new List<AlgoDisplaylItemViewModel>();
        /// <summary>
        /// Lists that this class never fills. OnClean clears them and sets them to null.
        /// </summary>
        public List<ReferenceTreeData> AtomsOutputs { get; set; } = new List<ReferenceTreeData>();
        public List<Type> FilterTypes { get; set; } = new List<Type>();
        /// <summary>
        /// Needs all three arguments to be non-null. Both flowTree and cntrAtom are dereferenced
        /// right away, and the lambda of CloseFlowCommand captures cntrViewModel.
        /// </summary>
        public AlgoFlowTreeViewModel(AlgoFlowTree flowTree, AtomAlgoCntr cntrAtom, AtomAlgoCntrViewModel cntrViewModel)
        {
            // ChildViewModels starts empty here. InitChilds fills it from CurrentFlowTree.Childs,
            // and CurrentFlowTree_ChildChanged keeps it current afterwards.
            ChildViewModels = new ObservableCollection<AlgoDisplaylItemViewModel>();
            CurrentFlowTree = flowTree;
            // CurrentFlowTree and ContainerObject point to the same flow. ContainerObject is the
            // view of it through the IAtomContainerObjectViewModel interface that the move and
            // insert helpers use.
            ContainerObject = flowTree;
            CntrAtom = cntrAtom;
            CntrViewModel = cntrViewModel;


            #region Commnds

            // TreeDrop receives the dragged object as the command parameter.
            TreeDropCommand = new ButtonCommand(nameof(TreeDrop), TreeDrop);

            StartCntrCommand = new ButtonCommand("Atom.AlgoCntr.Button.Start", Start)
            {
                Icon = IconEnum.Start,
                IsShowText = false
            };

            RunContinousCommand = new ButtonCommand("AlgoCntr.RunContinuous", StartRunContinous)
            {
                Icon = IconEnum.StartDiscontinous,
                IsShowText = false
            };

            // Stop starts out disabled. CntrAtom_StatusChanged, called at the end of the
            // constructor, sets it from the real status.
            StopCntrCommand = new ButtonCommand("Atom.AlgoCntr.Button.Stop", Stop)
            {
                Icon = IconEnum.Stop,
                IsEnabled = false,
                IsShowText = false
            };

            DeleteCommand = new ButtonCommand("Atom.AlgoCntr.Button.DeleteAtom", DeleteAtom)
            {
                Icon = IconEnum.Delete,
                IsShowText = false
            };

            OpenSettingWindowCommand = new ButtonCommand("Atom.AlgoCntr.Button.OpenSetting", OpenSettingWindow)
            {
                Icon = IconEnum.RefreshAtomDef,
                IsShowText = false
            };

            OpenSearchWindowCommand = new ButtonCommand("Atom.AlgoCntr.Button.OpenSearch", OpenSearchWindow)
            {
                Icon = IconEnum.Search,
                IsShowText = false
            };

            ExpandAllCommand = new ButtonCommand("Atom.AlgoCntr.Button.UnExpandAll", ExpandAllExecute)
            {
                Icon = IconEnum.Expend,
                IsShowText = false
            };

            OpenInputListCommand = new ButtonCommand("Atom.AlgoCntr.Button.Input", OpenInputList)
            {
                Icon = IconEnum.Input,
                IsShowText = false
            };

            OpenOutPutListCommand = new ButtonCommand("Atom.AlgoCntr.Button.Output", OpenOutPutList)
            {
                Icon = IconEnum.Output,
                IsShowText = false
            };

            // Starts disabled. Only flows with a non-zero SequenceOfCntr enable it, further down.
            CloseFlowCommand = new ButtonCommand("Atom.AlgoCntr.Button.ClosFlowEditor", x =>
            {
                cntrViewModel.CloseChidFlow();
            })
            {
                Icon = IconEnum.CloseFlowEditor,
                IsEnabled = false,
                IsShowText = false
            };

            ExportCommand = new ButtonCommand("Export", ExportFlow)
            {
                Icon = IconEnum.Export,
                IsShowText = false
            };

            ImportCommand = new ButtonCommand("Import", ImportFlow)
            {
                Icon = IconEnum.Import,
                IsShowText = false
            };

            ClearAtomsCommand = new ButtonCommand("Clear", ClearAtom)
            {
                Icon = IconEnum.Clear,
                IsShowText = false
            };

            AddMulitOutputCommand = new ButtonCommand("AlgoCntr.AddMulitOutput", AddMulitOutput)
            {
                Icon = IconEnum.Add,
                IsShowText = false
            };

	        AddMultipleInputEXCommand = new ButtonCommand("AlgoCntr.AddMulitInput", AddMulitInputEX)
	        {
		        Icon = IconEnum.Add,
		        IsShowText = false
	        };

            OpenVariableWindowCommand = new ButtonCommand("Atom.AlgoCntr.OpenVariableWindow", OpenVariableWindow)
            {
                Icon = IconEnum.Variable,
                IsShowText = false
            };

            // The paste commands are enabled or disabled only once, here. That happens when
            // something is in the service's copy context or the container view model holds a cut
            // item at construction time.
            var cntrSvc = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            var CopyDataContext = cntrSvc.GetAlgoAtomCopyContext();
            var CutDataContext = cntrViewModel.CutDataContext;
            bool IsEnbled = CopyDataContext.Count > 0 || CutDataContext != null;
            PastAfterCommand = new ButtonCommand(TranslateHelper.Translate("Algo.PastAfter"), PastAfter)
            {
                Icon = IconEnum.AddInner,
                IsShowText = false,
                IsEnabled = IsEnbled
            };
            PastBeforCommand = new ButtonCommand(TranslateHelper.Translate("Algo.PastBefor"), PastBefor)
            {
                Icon = IconEnum.AddInner,
                IsShowText = false,
                IsEnabled = IsEnbled
            };
            PastInnerCommand = new ButtonCommand(TranslateHelper.Translate("Algo.PastInner"), PastInner)
            {
                Icon = IconEnum.AddInner,
                IsShowText = false,
                IsEnabled = IsEnbled
            };

            #endregion

            // Both helper view models are built from the flow's current atoms. ImportFlow cleans
            // and rebuilds PreviewViewModel.
            OutputViewModel = new AlgoOutputViewModel(flowTree.Name, flowTree);
            PreviewViewModel = new AlgoPreviewViewModel(new List<IAtom>(flowTree.Atoms), flowTree);
            // Placeholder that is disabled and hidden. It is put into command properties that must
            // not be usable in a given mode, so buttons bound to those properties disappear.
            EmptyCommand = new ButtonCommand("EmptyCommand", x => { })
            {
                IsEnabled = false,
                IsVisible = false
            };
            
            // Each of these four subscriptions, and the one to LogicSwitchCaseEnabledChanged
            // below, is removed again in OnClean.
            CntrAtom.StatusChanged += CntrAtom_StatusChanged;
            CntrAtom.OnPreStart += CntrAtom_OnPreStart;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += ZALNOVIO_StatusChanged;
            CurrentFlowTree.ChildChanged += CurrentFlowTree_ChildChanged;

            // If computing the input values fails, only a warning is logged. Construction goes on,
            // so a broken input reference cannot stop the editor from opening.
            try
            {
                CurrentFlowTree.UpdateInputValue();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.VpData, cntrAtom.DisplayName, ex.Message);
            }
            // Both handlers are called once by hand with null arguments, so the command states
            // match the current container and engine status before any event fires.
            CntrAtom_StatusChanged(null, null);
            ZALNOVIO_StatusChanged(null, null);

            // For a non-zero SequenceOfCntr the run commands are replaced by the hidden
            // placeholder, search and multi-input are disabled, and the close button is enabled.
            // Start and RunContinous also do nothing for such flows.
            if (flowTree.SequenceOfCntr != 0)
            {
                StartCntrCommand = EmptyCommand;
                RunContinousCommand = EmptyCommand;
                StopCntrCommand = EmptyCommand;
                OpenSearchWindowCommand.IsEnabled = false;
                CloseFlowCommand.IsEnabled = true;
                AddMultipleInputEXCommand.IsEnabled = false;
            }
            // In HMI runtime mode of the container view model, or when the HMI service reports
            // runtime, import, export and clear are hidden. The first case also hides the run
            // commands.
            if (cntrViewModel.IsHMIRuntimeMode)
            {
                StartCntrCommand = EmptyCommand;
                RunContinousCommand = EmptyCommand;
                StopCntrCommand = EmptyCommand;
                ExportCommand = EmptyCommand;
                ImportCommand = EmptyCommand;
                ClearAtomsCommand = EmptyCommand;
            }
            if (ServiceManager.Instance.GetService<IHMIService>().IsRuntime)
            {
                ExportCommand = EmptyCommand;
                ImportCommand = EmptyCommand;
                ClearAtomsCommand = EmptyCommand;
            }
            cntrSvc.LogicSwitchCaseEnabledChanged += LogicSwitchCaseEnabledChanged;
        }

        /// <summary>
        /// Copies an atom's IsEnabled value onto its display item. The item is found by atom id
        /// through FindItemViewModel. If no item in this tree has that id, the call does nothing.
        /// </summary>
        private void LogicSwitchCaseEnabledChanged(object sender, NotifyEventArgs<IAtom> e)
        {
            var vm = this.FindItemViewModel(e.Instance.Id);
            if (vm != null)
            {
                vm.IsAtomEnabled = e.Instance.IsEnabled;
            }
        }
        /// <summary>
        /// Nullable backing field. The IsRunContinous getter treats null as false.
        /// </summary>
        private bool? _isRunContinous;
        private bool _designerEnabled = true;
        /// <summary>
        /// When false, TreeDrop ignores tools dragged from the toolbox. Moving existing items is
        /// not affected.
        /// </summary>
        public bool DesignerEnabled
        {
            get => _designerEnabled;
            set
            {
                _designerEnabled = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Set as the first step of OnClean. The finally block of the continuous-run task checks
        /// it, so the task does not touch commands after they have been cleaned and set to null.
        /// </summary>
        private bool _isCleand = false;

        /// <summary>
        /// Order matters here. The continuous loop is ended and the flow is stopped, but the stop
        /// happens only while the Zalnovio service is not Running. Then all handlers are detached,
        /// the child view models and helper view models are cleaned and released, base.OnClean
        /// runs, and last the commands are cleaned.
        /// </summary>
        protected override void OnClean()
        {
            _isCleand = true;
            IsRunContinous = false;
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Running)
            {
                Stop(null);
            }
            CurrentFlowTree.ChildChanged -= CurrentFlowTree_ChildChanged;
            CntrAtom.StatusChanged -= CntrAtom_StatusChanged;
            CntrAtom.OnPreStart -= CntrAtom_OnPreStart;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZALNOVIO_StatusChanged;

            SourceDisplayItems.Clear();
            SourceDisplayItems = null;
            TargetDisplayItems.Clear();
            TargetDisplayItems = null;

            foreach (var item in ChildViewModels)
            {
                item.Clean();
            }

            ChildViewModels.Clear();
            ChildViewModels = null;

            OutputViewModel.Clean();
            OutputViewModel = null;

            PreviewViewModel.Clean();
            PreviewViewModel = null;

            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().LogicSwitchCaseEnabledChanged -= LogicSwitchCaseEnabledChanged;

            CntrAtom = null;
            CntrViewModel = null;
            ContainerObject = null;
            CurrentFlowTree = null;
            AtomsOutputs.Clear();
            AtomsOutputs = null;
            FilterTypes.Clear();
            FilterTypes = null;
            RunContinousTip = null;
            RunContinousCount = null;

            base.OnClean();
            CleanCommands();
        }

        /// <summary>
        /// Calls Clean on each command and sets it to null. UnExpandAllCommand uses a
        /// null-conditional call because nothing in this class assigns it.
        /// </summary>
        void CleanCommands()
        {
            TreeDropCommand.Clean();
            TreeDropCommand = null;
            OpenInputListCommand.Clean();
            OpenInputListCommand = null;
            OpenOutPutListCommand.Clean();
            OpenOutPutListCommand = null;
            StartCntrCommand.Clean();
            StartCntrCommand = null;
            RunContinousCommand.Clean();
            RunContinousCommand = null;
            StopCntrCommand.Clean();
            StopCntrCommand = null;
            DeleteCommand.Clean();
            DeleteCommand = null;
            OpenSettingWindowCommand.Clean();
            OpenSettingWindowCommand = null;
            OpenSearchWindowCommand.Clean();
            OpenSearchWindowCommand = null;
            EmptyCommand.Clean();
            EmptyCommand = null;
            ExpandAllCommand.Clean();
            ExpandAllCommand = null;
            UnExpandAllCommand?.Clean();
            UnExpandAllCommand = null;

            CloseFlowCommand.Clean();
            CloseFlowCommand = null;
            PastAfterCommand.Clean();
            PastAfterCommand = null;
            PastBeforCommand.Clean();
            PastBeforCommand = null;
            PastInnerCommand.Clean();
            PastInnerCommand = null;
            ExportCommand.Clean();
            ExportCommand = null;
            ImportCommand.Clean();
            ImportCommand = null;
            ClearAtomsCommand.Clean();
            ClearAtomsCommand = null;
            AddMulitOutputCommand.Clean();
            AddMulitOutputCommand = null;
            AddMultipleInputEXCommand.Clean();
            AddMultipleInputEXCommand = null;
            OpenVariableWindowCommand.Clean();
            OpenVariableWindowCommand = null;
        }

        /// <summary>
        /// Adds one flow input per selected reference, using the type of the reference, and binds
        /// it to the referenced id in the container setting. It then raises ValueChanged, so the
        /// input change handler can mark the item as a reference and the runners stay in step.
        /// InputItemCollectionVm exists only while OpenInputList has its dialog open.
        /// </summary>
        void AddMulitInputEX(object obj)
        {
            if (obj is IList<SelectableReferenceTreeData> selectedDataItems)
            {
                foreach (var item in selectedDataItems)
                {
                    var refInputItem = InputItemCollectionVm.AddInputItem(item.Type);
                    CurrentFlowTree.AlgoCntr.MySetting.SetReference(refInputItem.Item, item.Id);
                    InputItemCollectionVm.RaiseRefInputItemChanged(RefChangeMode.ValueChanged, new ExtendedValueChangedEventArgs<object>(refInputItem, null, item.Id));
                }
            }
        }

        void AddMulitOutputEX(object obj)
        {
            if (obj is IList<SelectableReferenceTreeData> selectedDataItems)
            {
                foreach (var item in selectedDataItems)
                {
                    var refInputItem = OutputItemCollectionVm.AddOutputItem(item.Type);
                    CurrentFlowTree.AlgoCntr.MySetting.SetReference(refInputItem.Item, item.Id);
                }
            }
        }

        /// <summary>
        /// Opens the variable window as a modal dialog for the first local variable group of the
        /// flow. FirstOrDefault yields null when the flow has no groups. After the dialog closes,
        /// the data context is detached and the temporary view model is cleaned.
        /// </summary>
        void OpenVariableWindow(object obj)
        {
           var idx = new AlgoFlowVariableGroupViewModel(CurrentFlowTree.FlowTreeLocalVariableItems.FirstOrDefault(), this);
            var win = new AlgoFlowVariableWindow();
            ServiceManager.Instance.GetService<IWindowPopupService>().SetOwner(DALMELIO.Models.Base.Specific.Enums.WindowType.AlgoCntrFlowVariableWindow, win);
            win.DataContext = idx;
            win.ShowDialog();
            win.DataContext = null;
            idx.Clean();
            idx = null;
        }

        /// <summary>
        /// Runs just before the container starts. It executes Stop, which ends any continuous loop
        /// of this editor and stops the flow. Exceptions are only logged, so they cannot block the
        /// start.
        /// </summary>
        private void CntrAtom_OnPreStart(object sender, EventArgs e)
        {
            try
            {
                StopCntrCommand?.Execute(null);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        public void RaiseNotifyToFocus()
        {
            NotifyToFocus?.Invoke(this, null);
        }

        public void RaiseNotifyNotifyNameChanged(string oldName)
        {
            NotifyNameChanged?.Invoke(this, oldName);
        }

        /// <summary>
        /// Builds one display item per top-level atom of the flow, in model order. For flow root
        /// items the direct children are collapsed, so a freshly built tree shows only the first
        /// level under the root.
        /// </summary>
        public void InitChilds()
        {
            foreach (var item in CurrentFlowTree.Childs)
            {
                AlgoDisplaylItemViewModel viewModel = AtomAlgoCntrViewModel.GenDisplayItemViewModel(item, this, CntrViewModel, this);
                if (viewModel is AlgoFlowRootItemViewModel FlowRootViewModel)
                {
                    FlowRootViewModel.ChildViewModels.Foreach(x =>
                    {
                        x.IsItemExpanded = false;
                    });
                }
                ChildViewModels.Add(viewModel);
            }
        }

        /// <summary>
        /// While true, TreeDrop rejects drops and logs the reason.
        /// </summary>
        public bool IsContextMenuOpend { get; set; } = false;

        /// <summary>
        /// TreeDrop ignores any drop that comes within 500 ms of this timestamp.
        /// </summary>
        public DateTime DT { get; set; } = DateTime.Now;
        /// <summary>
        /// Display item under the pointer. TreeDrop and AddAlgoAtom read it to decide where an item
        /// is dropped. AddAlgoAtom sets it back to null after each add.
        /// </summary>
        public object HitTestDataContext { get; set; } = null;

        /// <summary>
        /// Collects the display items that are child-flow runners through the GetItemViewModel
        /// extension and casts them to the runner type.
        /// </summary>
        public List<AlgoCFRunnerItemViewModel> GetAllChildFlowRunner()
        {
            List<AlgoDisplaylItemViewModel> results = new List<AlgoDisplaylItemViewModel>(); ;
            List<AlgoCFRunnerItemViewModel> cfResults = new List<AlgoCFRunnerItemViewModel>();

            this.GetItemViewModel(subVm =>
            {
                return subVm is AlgoCFRunnerItemViewModel;
            },
            ref results);

            return results.Select(x => x as AlgoCFRunnerItemViewModel).ToList();
        }
        /// <summary>
        /// Like GetAllChildFlowRunner, but keeps only runners whose FlowInstance is the very same
        /// AlgoFlowTree object as Xtree, compared by reference and not by value.
        /// </summary>
        public List<AlgoDisplaylItemViewModel> GetChildFlowRunner(AlgoFlowTree Xtree)
        {
            List<AlgoDisplaylItemViewModel> results = new List<AlgoDisplaylItemViewModel>();

            this.GetItemViewModel(subVm =>
            {
                return subVm is AlgoCFRunnerItemViewModel runner && ReferenceEquals(runner.FlowInstance, Xtree);
            },
                ref results);

            return results;
        }

        /// <summary>
        /// Resets the drop marker to None on every item, including the items nested inside
        /// container items, through the recursive ClearAddMode.
        /// </summary>
        public void CearAllItemAddMode()
        {
            ChildViewModels.Foreach(x =>
            {
                ClearAddMode(x);
            });
        }

        /// <summary>
        /// Moves an existing item to the position that targetVm's CurrentAddMode marks (before,
        /// after or inside). It removes the atom from the source model and view model and then
        /// inserts it at the target. Every early return still goes through the finally block, which
        /// selects the source item, clears all PauseHandleChildChanged flags and resets both add
        /// modes.
        /// </summary>
        public void MoveAlgoAtom(AlgoDisplaylItemViewModel sourceVm, AlgoDisplaylItemViewModel targetVm)
        {
            IAtomContainerObjectViewModel sourceParentVm = null;
            IAtomContainerObjectViewModel targetParentVm = null;

            try
            {
                if (targetVm == null)
                {
                    RunningLog.WriteInfo(VPModule.VpAtom_AlgorithmCntr, this.GetType().Name,CntrAtom.Owner, $"{TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.MoveError")} : targetVm = null");
                    return;
                }

                sourceParentVm = this.FindParent(sourceVm);
                targetParentVm = this.FindParent(targetVm);

                //add in cntr
                //target error
                if (targetParentVm is AlgoFlowTreeViewModel && targetVm.CurrentAddMode != AddDisplayItemMode.AddInner)
                {
                    RunningLog.WriteInfo(VPModule.VpAtom_AlgorithmCntr, this.GetType().Name, CntrAtom.Owner, $"{TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.MoveError")} : can not  move to range out of flow Start-End");
                    return;
                }

                if (sourceParentVm == null && targetParentVm == null)
                {
                    RunningLog.WriteInfo(VPModule.VpAtom_AlgorithmCntr, this.GetType().Name, CntrAtom.Owner, $"{TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.MoveError")} :Both of sourceParentVm and targetParentVm is  null");
                    return;
                }

                // When dropping onto the flow root, the pause flag is set on the source parent and
                // on the root itself. Otherwise both parents and a container target are flagged.
                // Any other combination is given up as unknown.
                if (sourceParentVm != null && targetVm is AlgoFlowRootItemViewModel)
                {
                    sourceParentVm.PauseHandleChildChanged = true;

                    if (targetVm is IAtomContainerObjectViewModel itemTarget)
                    {
                        itemTarget.PauseHandleChildChanged = true;
                    }
                }
                else if (sourceParentVm != null && targetParentVm != null)
                {
                    sourceParentVm.PauseHandleChildChanged = true;
                    targetParentVm.PauseHandleChildChanged = true;

                    if (targetVm is IAtomContainerObjectViewModel item)
                    {
                        item.PauseHandleChildChanged = true;
                    }
                }
                else
                {
                    RunningLog.WriteInfo(VPModule.VpAtom_AlgorithmCntr, this.GetType().Name, CntrAtom.Owner, $"{TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.MoveError")} : Unknow Error" );
                    return;
                }

                // A container may not be moved into itself or into one of its own descendants.
                // Dropping an item on itself just clears the marker. IsLoopRefrenceAdd returns
                // false when the target parent chain includes the source, for example when
                // container C is moved into its child container D.
                if (sourceVm is IAtomContainerObjectViewModel idSource && targetParentVm != null)
                {
                    if (sourceVm == targetVm)
                    {
                        targetVm.CurrentAddMode = AddDisplayItemMode.None;
                        return;
                    }

                    if (!IsLoopRefrenceAdd(idSource, targetParentVm))
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.MoveError"), TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.MoveError.LoopReference"), MessageBoxButtonEnum.OkCancel);
                        //Move Error
                        targetVm.CurrentAddMode = AddDisplayItemMode.None;
                        return;
                    }
                }

                var moveAtomSource = sourceParentVm?.ContainerObject;
                var moveAtomTarget = targetParentVm?.ContainerObject;

                //计算索引
                var modeOffset = targetVm.CurrentAddMode == AddDisplayItemMode.AddAfter ? 1 : 0;
                var removeIndex = sourceParentVm.IndexOf(sourceVm);
                var targetIndex = targetParentVm.IndexOf(targetVm);

                var moveToIdx = 0;
                if (sourceParentVm == targetParentVm && removeIndex < targetIndex)
                {
                    moveToIdx = targetIndex - 1 + modeOffset;
                }
                else
                {
                    moveToIdx = targetIndex + modeOffset;
                }

                // Dropping inside a container appends the atom at the end of that container's
                // children. If the target is not a container, execution falls through to the
                // ordinary before/after insert.
                if (targetVm.CurrentAddMode == AddDisplayItemMode.AddInner)
                {
                    if (targetVm is IAtomContainerObjectViewModel itemVM)
                    {
                        moveAtomSource.TempRemove(sourceVm.AlgoAtom);
                        sourceParentVm.ChildViewModels.Remove(sourceVm);

                        // RecordExpandStatus and LastRemoveExpandStatus pass the moved item's
                        // expansion state to the receiving container. The container reads them
                        // once when the new item appears in its child-changed handler.
                        itemVM.RecordExpandStatus = true;
                        itemVM.LastRemoveExpandStatus = sourceVm.IsItemExpanded;

                        itemVM.ContainerObject.TempInsert(itemVM.ContainerObject.Childs.Count, sourceVm.AlgoAtom);
                        itemVM.ChildViewModels.Add(sourceVm);

                        return;
                    }
                }

                // The model and the view model collection are changed together, with
                // TempRemove/TempInsert on the model and Remove/Insert on ChildViewModels, so the
                // two stay in the same order.
                moveAtomSource.TempRemove(sourceVm.AlgoAtom);
                sourceParentVm.ChildViewModels.Remove(sourceVm);

                targetParentVm.RecordExpandStatus = true;
                targetParentVm.LastRemoveExpandStatus = sourceVm.IsItemExpanded;

                moveAtomTarget.TempInsert(moveToIdx, sourceVm.AlgoAtom);
                targetParentVm.ChildViewModels.Insert(moveToIdx, sourceVm);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            finally
            {
                SelectedDisplayItem = sourceVm;
                if (sourceParentVm != null)
                {
                    sourceParentVm.PauseHandleChildChanged = false;
                }

                if (targetParentVm != null)
                {
                    targetParentVm.PauseHandleChildChanged = false;
                }

                if (targetVm is IAtomContainerObjectViewModel item)
                {
                    item.PauseHandleChildChanged = false;
                }


                if (sourceVm != null)
                {
                    sourceVm.CurrentAddMode = AddDisplayItemMode.None;
                }

                if (targetVm != null)
                {
                    targetVm.CurrentAddMode = AddDisplayItemMode.None;
                }
            }

        }

        /// <summary>
        /// Appends at the end of the top level by inserting at the current count. For example, with
        /// 3 items the new atom goes to index 3.
        /// </summary>
        public void Add(ToolViewModel tool, AlgoFlowTree flow, out IAtom atom)
        {
            var idx = ChildViewModels.Count;
            this.Insert(idx, tool, flow, out atom);
        }

        //只查找第一级
        public int IndexOf(IViewModel vm)
        {
            if (ChildViewModels.Contains(vm))
            {
                return ChildViewModels.IndexOf(vm as AlgoDisplaylItemViewModel);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Searches depth-first. A top-level item matches directly, and container items are asked
        /// through their own Select. The selection is reset first, so when no item holds the atom,
        /// nothing stays selected and DeleteCommand is disabled.
        /// </summary>
        public void Select(IAtom atom)
        {
            SelectedDisplayItem = null;
            foreach (var item in ChildViewModels)
            {
                if (item.AlgoAtom == atom)
                {
                    SelectedDisplayItem = item;
                    break;
                }

                if (item is AlgoCntrDisplayItemViewModel cntrVm)
                {
                    var result = cntrVm.Select(atom);
                    if (result != null)
                    {
                        SelectedDisplayItem = result;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only when the flow holds more than one atom. The import itself
        /// runs on a task of the task manager under the wizard. PreviewViewModel is cleaned before
        /// the import and built again from the flow's atoms afterwards.
        /// </summary>
        void ImportFlow(object obj)
        {
            if (CurrentFlowTree.Atoms.Count > 1 &&
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    TranslateHelper.Translate("Tips"),
                    TranslateHelper.Translate("GroupModule.ViewModel.Import.Warning"), MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.No)
            {
                return;
            }

            var importFinfo = default(FileInfo);
            // Quits when the dialog is cancelled or returns an empty file name.
            if (DialogUtilities.OpenFile("(*.VPAlgf)|*.VPAlgf", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), out var selFileName))
            {
                if (selFileName != string.Empty)
                {
                    importFinfo = new FileInfo(selFileName);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var ret = true;
            Exception exception = null;
            PreviewViewModel.Clean();
            PreviewViewModel = null;
            wizardManager.Startup("ModuleImporting", TranslateHelper.Translate("GroupModule.ViewModel.Import.Importing") ?? "",
                () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>()
            .StartNewTaskProxy("ModuleImporting", () =>
            {
                try
                {
                    ret = ImportAlgoFlowFromPackge(importFinfo.Directory.FullName, importFinfo.Name, wizardManager);
                    wizardManager.Close();
                }
                catch (Exception ex)
                {
                    wizardManager.Close();
                    ret = false;
                    exception = ex;
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                        TranslateHelper.Translate("GroupModule.ViewModel.Export.Title"),
                        string.Format(TranslateHelper.Translate("GroupModule.ViewModel.Import.Content"), "Error", exception != null ? exception.Message : ""), MessageBoxButtonEnum.OkCancel);
                }
                finally
                {
                    wizardManager.Close();
                }
            });
                }
            );
            PreviewViewModel = new AlgoPreviewViewModel(new List<IAtom>(CurrentFlowTree.Atoms), CurrentFlowTree);
        }

        /// <summary>
        /// Replaces the content of CurrentFlowTree with a .VPAlgf package. The package is extracted
        /// to a fixed folder under the temp path, the first .xml file in it is loaded and
        /// converted, and then the flow is imported. It returns false when a step throws or the
        /// file is missing. The finally block deletes the temp folder and resets the import path in
        /// every case.
        /// </summary>
        bool ImportAlgoFlowFromPackge(string dir, string fileName, IWizardManager wizardManager)
        {
            var DirPath = Path.Combine(dir, fileName);
            var tempDir = Path.Combine(Path.GetTempPath(), "VpAlgoCntrImportTempDir");

            var RealTimeSvc = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // While _isImporting is true, CurrentFlowTree_ChildChanged ignores model changes. The
            // view models are rebuilt all at once on the dispatcher after Import.
            _isImporting = true;
            List<AlgoDisplaylItemViewModel> allActivitor = null;

            try
            {
                // The runners that point at this flow are collected before the import, so they can
                // be initialised again against the new content.
                allActivitor = CntrViewModel.GetAllChildFlowRunner(CurrentFlowTree);

                var file = new FileInfo(DirPath);

                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Extracting", true), 10);
                ZipHelper.ExtractZipArchive(DirPath, tempDir);

                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Importing", true), 45);
                // FirstOrDefault yields null when no .xml file was extracted. The FileInfo
                // constructor throws on null, and the catch turns that into a false result.
                FileInfo subFile = new FileInfo(Directory.GetFiles(tempDir).Where(x => x.EndsWith(".xml")).FirstOrDefault());
                if (subFile.Exists)
                {
                    var fullName = subFile.FullName;

                    RealTimeSvc.ModuleImportPath = tempDir;
                    var xElement = XElement.Load(fullName);
                    // The loaded XML first goes through the old-format conversion. Then its atom
                    // ids and its input/output reference ids are replaced relative to the current
                    // flow, before anything is imported.
                    xElement = AlgoFlowTree.ParseOldFlowXElementToNew(xElement);

                    var xElementNew = AlgoFlowTree.ReplaceChildAtomsId(CurrentFlowTree, xElement);
                    var xElementIO = AlgoFlowTree.ReplaceInputOutputRefId(CurrentFlowTree, xElementNew);

                    #region 清除原有状态
                    // The deletion hooks and service data items of the old content are released
                    // before Import writes the new atoms into the same flow.
                    AtomContainerObjectExtern.ExternOnDeleted(CurrentFlowTree);
                    CurrentFlowTree.ClearCurrentServiceDataItem();
                    #endregion

                    CurrentFlowTree.Import(xElementIO, false);
                    // The view model tree is rebuilt on the UI thread, because ChildViewModels is
                    // bound to the view and this method runs on a worker task.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (var i in ChildViewModels)
                        {
                            i.Clean();
                        }
                        ChildViewModels.Clear();

                        InitChilds();
                        allActivitor.ForEach(x =>
                        {
                            x.Init();
                        });
                    });
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00D0000E", GetType().Name, ex.ToString());
                return false;
            }
            finally
            {
                try
                {
                    Directory.Delete(tempDir, true);
                }
                catch (Exception ex)
                {
                    RunningLog.ShowError("0x00D0000F", GetType().Name, ex.ToString());
                }
                RealTimeSvc.ModuleImportPath = string.Empty;
                RaisePropertyChanged(nameof(DisplayName));
                _isImporting = false;
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Finished", true), 100);
            }
            return true;
        }
        const string SegAlgoFlowImportExportExtension = ".VPAlgf";
        /// <summary>
        /// Export refuses flows that contain any child-flow runner. It proposes the desktop as the
        /// folder and "&lt;container name&gt;_&lt;flow name&gt;.VPAlgf" as the file name, resolves
        /// a clash with an existing file, and then packages the flow on a task under the wizard.
        /// </summary>
        void ExportFlow(object obj)
        {
            var allCntrRunner = GetAllChildFlowRunner();
            if (allCntrRunner.Count > 0)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    TranslateHelper.Translate("Tips"),
                    TranslateHelper.Translate("AlgoFlow.Export.Warning"), MessageBoxButtonEnum.YesNo);
                return;
            }

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var ret = true;
            Exception exception = null;
            var exportFinfo = default(FileInfo);

            var desktopFlr = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            var msgSvc = ServiceManager.Instance.GetService<IMessageBoxService>();
            var fullName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), CntrViewModel.AlgoAtom.DisplayName + "_" + DisplayName + SegAlgoFlowImportExportExtension);


            if (DialogUtilities.SaveFile(ref fullName, "(*.VPAlgf)|*.VPAlgf"))
            {
                if (fullName != string.Empty)
                {
                    exportFinfo = new FileInfo(fullName);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            var dir = exportFinfo.Directory.FullName;
            var fname = exportFinfo.Name;

            #region 弹输入窗口

            // If the file exists, Cancel aborts and Yes overwrites. No keeps the name and adds the
            // current seconds and milliseconds, so "Cntr_Main.VPAlgf" at second 07, millisecond
            // 123 becomes "Cntr_Main_07123.VPAlgf".
            if (File.Exists(Path.Combine(dir, fname)))
            {
                var msgRet = msgSvc.ShowMessageBox(TranslateHelper.Translate("Tips"),
                        string.Format(TranslateHelper.Translate("Atom.Module.Export.FileExistsInfo"), dir + "\\" + fname), MessageBoxButtonEnum.YesNoCancel);
                if (msgRet == MessageBoxResultExtend.Cancel)
                {
                    return;
                }
                else if (msgRet == MessageBoxResultExtend.No)
                {
                    var pureName = fname.Replace(SegAlgoFlowImportExportExtension, "");
                    fname = pureName + DateTime.Now.ToString("_ssfff") + SegAlgoFlowImportExportExtension;
                }
            }
            #endregion

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            wizardManager.Startup("ModuleExporting", TranslateHelper.Translate("GroupModule.ViewModel.Exporting") ?? "",
                () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>()
                        .StartNewTaskProxy("ModuleExporting", () =>
                        {
                            try
                            {
                                ret = ExportAlgoFlowToPackge(dir, fname, wizardManager, out var error);
                                wizardManager.Close();
                                if (!ret)
                                {
                                    RunningLog.ShowError("0x00D00010", GetType().Name, error);
                                }
                            }
                            catch (Exception ex)
                            {
                                wizardManager.Close();
                                RunningLog.ShowError("0x00D00010", GetType().Name, ex.Message);
                                ret = false;
                                exception = ex;
                            }
                            finally
                            {
                                wizardManager.Close();
                            }
                        });
                });
        }

        /// <summary>
        /// Writes the flow to a fresh temp folder as XML, with the package name ending in .xml
        /// instead of .VPAlgf, and zips the whole folder to dir/fileName. Errors are logged,
        /// returned in errorMessage and give false. The finally block deletes the temp folder and
        /// clears ModuleExportPath.
        /// </summary>
        bool ExportAlgoFlowToPackge(string dir, string fileName, IWizardManager wizardManager, out string errorMessage)
        {
            errorMessage = string.Empty;

            var tempDir = Path.Combine(Path.GetTempPath(), "VpAlgoCntrExportTempDir");
            var RealTimeSvc = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            try
            {
                // Any folder left from an earlier export is deleted first, so only this flow's
                // file ends up in the zip.
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }

                Directory.CreateDirectory(tempDir);
                RealTimeSvc.ModuleExportPath = tempDir;
                var filePath = Path.Combine(tempDir, fileName.Replace(SegAlgoFlowImportExportExtension, ".xml"));

                var xelement = CurrentFlowTree.Export(false);
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Export.Ziping", true), 65);
                XmlHelper.SaveToDiskDirectly(xelement, filePath);
                ZipHelper.CreateZipArchive(tempDir, Path.Combine(dir, fileName));

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Logger.WriteLineError(ex.ToString());
                return false;
            }
            finally
            {
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Export.Ziping", true), 100);
                Directory.Delete(tempDir, true);
                RealTimeSvc.ModuleExportPath = String.Empty;
            }
        }

        /// <summary>
        /// Removes every atom under the flow root after the user confirms. Nothing happens while
        /// the engine is cycling or the flow is running.
        /// </summary>
        private void ClearAtom(object obj)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
            {
                return;
            }
            if (CurrentFlowTree.FlowStatus == AtomStatus.Running)
            {
                return;
            }
            if (ServiceManager.Instance.GetService<IMessageBoxService>().
                ShowMessageBox("Tips", TranslateHelper.Translate("Atom.AlgoCntr.Message.ClearConfirm"), MessageBoxButtonEnum.OkCancel) != MessageBoxResultExtend.OK)
            {
                return;
            }
            // Only the first flow root item is emptied, and the root itself stays. Its child atoms
            // are removed through the root's container, which updates the display items.
            var FlowRootVm = ChildViewModels.FirstOrDefault(x => x is AlgoFlowRootItemViewModel);
            if (FlowRootVm != null)
            {
                var vm = FlowRootVm as AlgoFlowRootItemViewModel;
                if (vm != null)
                {
                    var atoms = vm.ChildViewModels.Select(x => x.AlgoAtom).ToList();
                    vm.ContainerObject.RemoveAtoms(atoms);
                }
            }
        }
        /// <summary>
        /// Tracks which way ExpandAllCommand toggles next. The dispatcher callbacks of ExpandAll
        /// and UnExpandAll set it.
        /// </summary>
        private bool _isExpanded = false;
        /// <summary>
        /// Opens a selection dialog over the flow's atoms and adds one output per checked
        /// reference, bound through the container setting. It uses OutputItemCollectionVm, which
        /// exists only while OpenOutPutList has its dialog open. The selection view model is
        /// cleaned whatever the dialog result.
        /// </summary>
        void AddMulitOutput(object obj)
        {
            IList<SelectableReferenceTreeData> items = new List<SelectableReferenceTreeData>();
            SelectableReferenceTreeViewModel vm = new SelectableReferenceTreeViewModel(CurrentFlowTree.Atoms, ref items);
            var result = ServiceManager.Instance.GetService<IWindowPopupService>()
                .ShowDialogWindow(DALMELIO.Models.Base.Specific.Enums.WindowType.SelectAtomRefOutputWindow, vm);
            if (result == true)
            {
                foreach (var item in items)
                {
                    var refInputItem = OutputItemCollectionVm.AddOutputItem(item.Type);
                    CurrentFlowTree.AlgoCntr.MySetting.SetReference(refInputItem.Item, item.Id);
                }
            }
            vm.Clean();
        }

        /// <summary>
        /// PastInner, PastBefor and PastAfter differ only in the AddDisplayItemMode they pass to
        /// DoPast.
        /// </summary>
        void PastInner(object obj)
        {
            DoPast(AddDisplayItemMode.AddInner);
        }

        void PastBefor(object obj)
        {
            DoPast(AddDisplayItemMode.AddBefor);
        }

        void PastAfter(object obj)
        {
            DoPast(AddDisplayItemMode.AddAfter);
        }
        /// <summary>
        /// ignoreExpandChanged is set before the toggle so RaiseToUpdateInputOutputLine is skipped
        /// for each item that expands. The dispatcher callback clears it and sends one update at
        /// the end.
        /// </summary>
        void ExpandAllExecute(object obj)
        {
            ignoreExpandChanged = true;
            if (!_isExpanded)
            {
                ExpandAll();
            }
            else
            {
                UnExpandAll();
            }
        }

        /// <summary>
        /// Runs at Background priority on the dispatcher. Each top-level container expands its
        /// subtree, and the button then shows the collapse icon and text.
        /// </summary>
        public void ExpandAll()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                foreach (var item in ChildViewModels)
                {
                    if (item is IAtomContainerObjectViewModel itemViewModel)
                    {
                        itemViewModel.ExpandAll();
                    }
                }
                _isExpanded = true;
                ExpandAllCommand.Icon = IconEnum.UnExpend;
                ExpandAllCommand.Description = TranslateHelper.Translate("Atom.AlgoCntr.Button.UnExpandAll");
                ignoreExpandChanged = false;
                RaiseToUpdateInputOutputLine();
            }));
        }

        /// <summary>
        /// Each top-level container collapses its subtree, but the top-level items themselves are
        /// set to expanded, so the first level stays visible.
        /// </summary>
        public void UnExpandAll()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    foreach (var item in ChildViewModels)
                    {
                        if (item is IAtomContainerObjectViewModel itemViewModel)
                        {
                            itemViewModel.UnExpandAll();
                        }
                        item.IsItemExpanded = true;
                    }
                    _isExpanded = false;
                    ExpandAllCommand.Icon = IconEnum.Expend;
                    ExpandAllCommand.Description = TranslateHelper.Translate("Atom.AlgoCntr.Button.ExpandAll");
                    ignoreExpandChanged = false;
                    RaiseToUpdateInputOutputLine();
                }));
        }

        /// <summary>
        /// The one open search window. It is null when no window is open.
        /// </summary>
        AlgoAtomFindWindow _atomFindWindow = null;
        //Show or Add The SearchWindow
        void OpenSearchWindow(object obj)
        {
            if (_atomFindWindow != null)
            {
                _atomFindWindow.Show();
                return;
            }
            _atomFindWindow = new AlgoAtomFindWindow();
            _atomFindWindow.DataContext = FindViewModel_Getter;
            _atomFindWindow.Show();
            _atomFindWindow.Closed += _atomFindWindow_Closed;
        }

        private void _atomFindWindow_Closed(object sender, EventArgs e)
        {
            _atomFindWindow.Closed -= _atomFindWindow_Closed;
            _atomFindWindow = null;
        }

        void OpenSettingWindow(object obj)
        {

        }
        /// <summary>
        /// The flow root and switch case items cannot be deleted, and nothing is deleted while the
        /// flow runs or nothing is selected. After confirmation the atom is removed through its
        /// parent container. The command is disabled while the removal runs and enabled again
        /// afterwards, even after a logged error.
        /// </summary>
        void DeleteAtom(object obj)
        {
            if (!CntrViewModel.CanCommandDo())
                return;
            if (SelectedDisplayItem is AlgoFlowRootItemViewModel)
            {
                return;
            }

            if (SelectedDisplayItem is AlgoCaseItemViewModel)
            {
                return;
            }

            if (SelectedDisplayItem == null || CurrentFlowTree.FlowStatus == AtomStatus.Running)
            {
                return;
            }
            if (ServiceManager.Instance.GetService<IMessageBoxService>().
                ShowMessageBox("Tips", TranslateHelper.Translate("Atom.AlgoCntr.Message.DeleteConfirm") + SelectedDisplayItem.DisplayName, MessageBoxButtonEnum.OkCancel) != MessageBoxResultExtend.OK)
            {
                return;
            }

            DeleteCommand.IsEnabled = false;
            try
            {
                if (SelectedDisplayItem != null)
                {
                    var parentVm = this.FindParent(SelectedDisplayItem);
                    parentVm.ContainerObject.RemoveAtoms(new List<IAtom>(1) { SelectedDisplayItem.AlgoAtom });
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00D000011", GetType().Name, ex.ToString());
            }
            DeleteCommand.IsEnabled = true;
        }

        /// <summary>
        /// Clearing IsRunContinous ends the continuous loop after its current pass and also resets
        /// the counter to "0". StopRun stops the flow itself.
        /// </summary>
        void Stop(object obj)
        {
            IsRunContinous = false;
            CurrentFlowTree.StopRun();
        }

        /// <summary>
        /// Runs on a pool thread. IsRunContinous is set first, so CntrAtom_StatusChanged leaves the
        /// commands alone during the loop. Only a flow with SequenceOfCntr 0 loops. It checks
        /// references against the atoms available on the owning flow page, validates, and then runs
        /// the container until Stop clears the flag.
        /// </summary>
        void StartRunContinous(object obj)
        {
            var task = Task.Run(() =>
            {
                try
                {
                    IsRunContinous = true;

                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        StartCntrCommand.IsEnabled = false;
                        RunContinousCommand.IsEnabled = false;
                        StopCntrCommand.IsEnabled = true;
                        IsEnabled = false;
                    });

                    //判断是否为子流程
                    if (CurrentFlowTree.SequenceOfCntr == 0)
                    {
                        {
                            RunContinousCount = "0";
                            RunContinousTip = TranslateHelper.Translate("AlgoCntr.IsRunContinous");

                            var availableAtoms = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(CntrAtom).GetFlowpageAvailableAtoms(CntrAtom);
                            if (!CntrAtom.ReferenceDataValidata(availableAtoms, out string errMessage))
                            {
                                RunningLog.ShowError("0x00D000012", GetType().Name, errMessage);
                                return;
                            }

                            if (CntrAtom.Validate())
                            {
                                do
                                {
                                    CntrAtom.Run(false, false);
                                    FlowTimeUsed = 0;

                                    // The counter is kept as a string and goes up through
                                    // int.Parse, for example from "4" to "5" after the fifth pass.
                                    RunContinousCount = (int.Parse(RunContinousCount) + 1).ToString();
                                    // Invoke blocks until all flow view models have refreshed
                                    // their child statuses, so each pass shows its result before
                                    // the next run starts.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        CntrViewModel.FlowViewModels.Foreach(x =>
                                        {
                                            x.UpdateChildsStatus();
                                        });
                                    });

                                } while (IsRunContinous);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
                finally
                {
                    // When OnClean has already run, the commands are null and the UI is gone, so
                    // the reset is skipped.
                    if (!_isCleand)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            RunContinousTip = string.Empty;
                            RunContinousCount = string.Empty;
                            StartCntrCommand.IsEnabled = true;
                            RunContinousCommand.IsEnabled = true;
                            StopCntrCommand.IsEnabled = false;
                            IsEnabled = true;
                            IsRunContinous = false;
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Runs the container once on a pool thread, and only for SequenceOfCntr 0, after the same
        /// reference check and validation as the continuous run. The status of the top-level items
        /// is refreshed on the UI thread before the run. The finally block enables the commands
        /// again and checks each for null, because OnClean may have run meanwhile.
        /// </summary>
        void Start(object obj)
        {
            var task = Task.Run(() =>
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        StartCntrCommand.IsEnabled = false;
                        RunContinousCommand.IsEnabled = false;
                        StopCntrCommand.IsEnabled = true;
                        IsEnabled = false;
                    });
                    //判断是否为子流程
                    if (CurrentFlowTree.SequenceOfCntr == 0)
                    {
                        var availableAtoms = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(CntrAtom).GetFlowpageAvailableAtoms(CntrAtom);
                        if (!CntrAtom.ReferenceDataValidata(availableAtoms, out string errMessage))
                        {
                            RunningLog.ShowError("0x00D000013", GetType().Name, errMessage);
                            return;
                        }

                        if (CntrAtom.Validate())
                        {
                            //刷新状态
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                ChildViewModels.Foreach(x =>
                                {
                                    x.UpdateStatus();
                                });
                            });

                            CurrentFlowTree.AlgoCntr.Run(false, false);
                            FlowTimeUsed = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
                finally
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (StartCntrCommand != null)
                        {
                            StartCntrCommand.IsEnabled = true;
                        }
                        if (RunContinousCommand != null)
                        {
                            RunContinousCommand.IsEnabled = true;
                        }
                        if (StopCntrCommand != null)
                        {
                            StopCntrCommand.IsEnabled = false;
                        }
                        IsEnabled = true;
                    });
                }
            });
        }
        /// <summary>
        /// Handles three kinds of drop: a toolbox tool adds a new atom, a display item is moved,
        /// and a flow view model with a non-zero sequence is added as a child-flow runner. The
        /// finally block clears all drop markers and, 100 ms later, queues a redraw of the
        /// input/output lines on the dispatcher.
        /// </summary>
        void TreeDrop(object obj)
        {
            try
            {
                var dataContext = HitTestDataContext as AlgoDisplaylItemViewModel;
                if (CntrViewModel.IsHMIRuntimeMode)
                {
                    return;
                }
                if ((DateTime.Now - DT).TotalMilliseconds < 500)
                {
                    return;
                }

                if (!IsEnabled || IsContextMenuOpend)
                {
                    Logger.WriteLineError("DropError : IsEnabled :" + IsEnabled + " IsContextMenuOpend :" + IsContextMenuOpend);
                    return;

                }

                //拖到 Swith 覆盖层中，什么都不做
                if (dataContext is AlgoSwitchItemViewModel && dataContext.CurrentAddMode == AddDisplayItemMode.AddInner)
                {
                    return;
                }

                //拖到 Case 覆盖层中，不提示直接
                if (dataContext is AlgoCaseItemViewModel && dataContext.CurrentAddMode != AddDisplayItemMode.AddInner)
                {
                    dataContext.CurrentAddMode = AddDisplayItemMode.AddInner;
                }

                if (obj is ToolViewModel toolInfo)
                {
                    if (DesignerEnabled == false)
                    {
                        return;
                    }
                    AddAlgoAtom(toolInfo, null);
                }
                else if (obj is AlgoDisplaylItemViewModel itemVm)
                {
                    // The flow root and case items themselves cannot be dragged to a new place.
                    if (obj is AlgoFlowRootItemViewModel)
                    {
                        return;
                    }

                    if (obj is AlgoCaseItemViewModel)
                    {
                        return;
                    }
                    MoveAlgoAtom(itemVm, dataContext);
                }
                else if (obj is AlgoFlowTreeViewModel FlowVm)
                {
                    if (FlowVm.CurrentFlowTree.SequenceOfCntr == 0)
                    {
                        return;
                    }
                    // Adding the dropped flow would create a cycle if it is this flow or already
                    // runs this flow through its runners. FinBFlow_InAflow checks that
                    // recursively.
                    if (FinBFlow_InAflow(FlowVm, this))
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Warning",
                            TranslateHelper.Translate("Atom.AlgoCntr.Message.LoopChildFlowRefrence") ?? "", MessageBoxButtonEnum.OkCancel);
                        return;
                    }

                    // The runner tool is the "ChildFlowRunner" item of the "Auto" category in the
                    // toolbox. The id of the dropped flow is passed as its data context, and the
                    // runner gets the flow's display name.
                    var toolInfo1 = ServiceManager.Instance.GetService<IToolBoxService>().AtomAlgorithmTools.FirstOrDefault(x => x.Name == "Auto").Items.FirstOrDefault(x => x.Name == "ChildFlowRunner");
                    if (toolInfo1 != null)
                    {
                        var AddedRunner = AddAlgoAtom(new ToolViewModel(toolInfo1), FlowVm.CurrentFlowTree.Id) as AtomChildFlowRunner;
                        AddedRunner.CustomizedName = FlowVm.DisplayName;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            finally
            {

                CearAllItemAddMode();

                Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RaiseToUpdateInputOutputLine();
                    }));
                });
            }
        }

        /// <summary>
        /// Builds the input list view model just for this modal dialog and throws it away
        /// afterwards. Editing is allowed only while the engine is not cycling and not at HMI runtime.
        /// </summary>
        protected virtual void OpenInputList(object obj)
        {
            InputItemCollectionVm = new AtomRefInputItemCollectionControlViewModel(CntrAtom, CurrentFlowTree.FlowTreeRefInputItems, null, DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.SystemVariable);
            // Calls the handler once with LoadItems, before subscribing, so the restrictions for
            // flows with a non-zero sequence apply to the items already loaded.
            RefInputItemCollectionControlViewModel_RefInputItemChanged(null, RefChangeMode.LoadItems, null);
            InputItemCollectionVm.DefaultName = "Input_";
            InputItemCollectionVm.DefaultType = typeof(object);
            InputItemCollectionVm.RefInputItemChanged += RefInputItemCollectionControlViewModel_RefInputItemChanged;

            var isRuntime = ServiceManager.Instance.GetService<IHMIService>().IsRuntime;

            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running || isRuntime)
            {
                AddMultipleInputEXCommand.IsEnabled = false;
                (InputItemCollectionVm.AddCommand as ButtonCommand).IsEnabled = false;
                (InputItemCollectionVm.RemoveCommand as ButtonCommand).IsEnabled = false;

                InputItemCollectionVm.IsEnabled = false;
            }

            var win = new AlgoFlowTreeInputView()
            {
                DataContext = this,
                Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive),
            };
            win.ShowDialog();
            try
            {
                CurrentFlowTree.UpdateInputValue();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.VpData, CntrAtom.DisplayName, ex.Message);
            }
            InputItemCollectionVm.RefInputItemChanged -= RefInputItemCollectionControlViewModel_RefInputItemChanged;
            InputItemCollectionVm.Clean();
            InputItemCollectionVm = null;
        }

        /// <summary>
        /// For flows with a non-zero SequenceOfCntr, every input is limited to the
        /// AlgoCntrFlowInput source and its reference cannot be edited. Add, Remove, Rename and
        /// Retype are then applied to every runner of this flow, so the runners keep the same input
        /// list.
        /// </summary>
        private void RefInputItemCollectionControlViewModel_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (CurrentFlowTree.SequenceOfCntr != 0)
            {
                foreach (var item in InputItemCollectionVm.InputViewModels)
                {
                    item.RefItemControlViewModel.DataSourceFilter = DataSource.AlgoCntrFlowInput;
                    item.RefItemControlViewModel.AllowEditReference = false;
                }
            }
            var runners = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowRunners(CurrentFlowTree.Id);
            if (mode == RefChangeMode.ValueChanged)
            {
                //更新可能出现的引用关联
                var itm = e.Source as RefInputItem;
                // When a value changes, an input whose item is referenced in the container setting
                // is switched to reference mode.
                if (CntrAtom.Setting.ContainsReference(itm.Item))
                {
                    itm.Item.IsReferenceMode = true;
                }
            }
            //同步runner
            if (runners != null)
            {
                switch (mode)
                {
                    case RefChangeMode.Add:
                        runners.Foreach(x => x.AddInput(e.NewValue as RefInputItem));
                        break;
                    case RefChangeMode.Remove:
                        runners.Foreach(x => x.RemoveInput(e.Source as RefInputItem));
                        break;
                    case RefChangeMode.Rename:
                        runners.Foreach(x => x.RenameInput(e.OldValue as string, e.NewValue as string));
                        break;
                    case RefChangeMode.Retype:
                        runners.Foreach(x => x.RetypeInput((e.Source as RefInputItem).Name, (e.Source as RefInputItem).Type));
                        break;
                }
            }
        }
        /// <summary>
        /// True only while ImportAlgoFlowFromPackge runs.
        /// </summary>
        public bool _isImporting { get; private set; }
        /// <summary>
        /// Works the same way as OpenInputList for the output list, without computing values again
        /// after the dialog closes. Adding outputs and editing the list are disabled while the
        /// engine is Running or the HMI is at runtime.
        /// </summary>
        protected virtual void OpenOutPutList(object obj)
        {
            OutputItemCollectionVm = new RefAlgoCntrOutputCollectionViewModel(CntrAtom, CurrentFlowTree.FlowTreeRefOutputItems, CurrentFlowTree);
            OutputItemCollectionVm.DefaultType = typeof(object);
            OutputItemCollectionVm.DefaultName = "Output";
            OutputItemCollectionVm.RefInputItemChanged += RefOutputItemCollectionControlViewModel_RefInputItemChanged;
            var isRuntime = ServiceManager.Instance.GetService<IHMIService>().IsRuntime;

            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running || isRuntime)
            {
                OutputItemCollectionVm.AddMultiOutputExCommand.IsEnabled = false;
                (OutputItemCollectionVm.AddCommand as ButtonCommand).IsEnabled = false;
                (OutputItemCollectionVm.RemoveCommand as ButtonCommand).IsEnabled = false;
                OutputItemCollectionVm.IsEnabled = false;
            }

            var win = new AlgoFlowTreeOutputView()
            {
                DataContext = this,
                Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive),
            };
            win.ShowDialog();
            OutputItemCollectionVm.Clean();
            OutputItemCollectionVm.RefInputItemChanged -= RefOutputItemCollectionControlViewModel_RefInputItemChanged;
            OutputItemCollectionVm = null;
        }

        /// <summary>
        /// Keeps the runners of this flow in step with the output list and raises one
        /// FlowTreeOutputChangedArgs on the flow per change. A rename carries the new and old names
        /// and no types. A retype carries the new and old types from the event. Any other mode
        /// raises nothing.
        /// </summary>
        private void RefOutputItemCollectionControlViewModel_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            FlowTreeOutputChangedArgs args = null;
            IList<IAlgoFlowRunner> runners = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowRunners(CurrentFlowTree.Id);
            if (mode == RefChangeMode.ValueChanged)
            {
                //更新可能出现的引用关联
                var itm = e.Source as RefInputItem;
                if (CntrAtom.Setting.ContainsReference(itm.Item))
                {
                    itm.Item.IsReferenceMode = true;
                }
            }
            switch (mode)
            {
                case RefChangeMode.Add:
                    {
                        var item = e.NewValue as RefInputItem;

                        //同步runner
                        if (runners != null)
                        {
                            runners.Foreach(x => x.AddOutput(item));
                        }
                        args = new FlowTreeOutputChangedArgs(DataItemChangeMode.Added, item.Name, item.Name, item.Type, item.Type)
                        {
                            RefItemData = item
                        };
                    }
                    break;
                case RefChangeMode.Remove:
                    {
                        var item = e.Source as RefInputItem;
                        //同步runner
                        if (runners != null)
                        {
                            runners.Foreach(x => x.RemoveOutput(item));
                        }
                        args = new FlowTreeOutputChangedArgs(DataItemChangeMode.Removed, item.Name, item.Name, item.Type, item.Type)
                        {
                            RefItemData = item
                        };
                    }
                    break;
                case RefChangeMode.Rename:
                    {
                        if (runners != null)
                        {
                            runners.Foreach(x => x.RenameOutput(e.OldValue as string, e.NewValue as string));
                        }
                        args = new FlowTreeOutputChangedArgs(DataItemChangeMode.Renamed, e.NewValue as string, e.OldValue as string, null, null);
                    }
                    break;
                case RefChangeMode.Retype:
                    {
                        var item = e.Source as RefInputItem;
                        if (runners != null)
                        {
                            runners.Foreach(x => x.RetypeOutput(item.Name, item.Type));
                        }
                        args = new FlowTreeOutputChangedArgs(DataItemChangeMode.TypeChanged, item.Name, item.Name, e.NewValue as Type,
                            e.OldValue as Type)
                        {
                            RefItemData = item
                        };
                    }
                    break;
            }
            if (args != null)
            {
                CurrentFlowTree.RaiseOutputChanged(args);
            }
        }

        /// <summary>
        /// Pastes the first copied atom, or the cut atom when the copy context is empty, relative
        /// to the selected item in the given mode. Calls within 500 ms of the last paste, or while
        /// a paste runs, are dropped. The timestamp is set before the task starts, and _isPasting
        /// is set inside it.
        /// </summary>
        void DoPast(AddDisplayItemMode mode)
        {
            if (!CntrViewModel.CanCommandDo())
                return;
            if ((DateTime.Now - _lastPastTime).TotalMilliseconds < 500)
            {
                return;
            }

            if (_isPasting)
            {
                return;
            }
            _lastPastTime = DateTime.Now;

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            wizardManager.Startup("AlgoFlowPast", TranslateHelper.Translate("GroupModule.ViewModel.Import.Importing") ?? "",
            () =>
            {
                ServiceManager.Instance.GetService<ITaskManager>()
            .StartNewTaskProxy("AlgoFlowPast", () =>
            {
                try
                {
                    _isPasting = true;
                    var atom = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAlgoAtomCopyContext().FirstOrDefault();
                    var atomSource = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAlgoAtomCopySourceCntr();
                    if (atom == null)
                    {
                        atom = CntrViewModel.CutDataContext.AlgoAtom;
                    }


                    // When the source is this container, or is unknown, cycles are checked. A
                    // runner may not run a flow that contains this flow, a container may not hold
                    // such runners, and a cut container may not be pasted into itself, which is
                    // the case when the selected item lies inside it.
                    if (atomSource == CntrAtom || atomSource == null)
                    {
                        if (atom is AtomChildFlowRunner runner)
                        {
                            var childFlow = runner.FlowInstance;
                            var ctrdChildFlowVm = CntrViewModel.FlowViewModels.FirstOrDefault(x => x.CurrentFlowTree == childFlow);

                            if (FinBFlow_InAflow(ctrdChildFlowVm, this))
                            {
                                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"), TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.ChildFlowAddError.LoopReference") + " " + runner.DisplayName + " ", MessageBoxButtonEnum.OK);
                                return;
                            }
                        }
                        else if (atom is ContainerAtomBase CntrAtom1)
                        {
                            AlgoCntrDisplayItemViewModel cntrVM = CntrViewModel.FindAlgoAtomViewModel(CntrAtom1) as AlgoCntrDisplayItemViewModel;
                            List<AlgoDisplaylItemViewModel> results = new List<AlgoDisplaylItemViewModel>();; ;
                            cntrVM.GetItemViewModel(x => x is AlgoCFRunnerItemViewModel, ref results);

                            foreach (var res in results)
                            {
                                if (res is AlgoCFRunnerItemViewModel cfVM && FinBFlow_InAflow(cfVM.FlowInstanceViewModel, this))
                                {
                                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"), TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.ChildFlowAddError.LoopReference") + " " + cfVM.DisplayName, MessageBoxButtonEnum.OK);
                                    results.Clear();
                                    return;
                                }
                            }
                            results.Clear();

                            if(CntrViewModel.CutDataContext != null)
                            {
                                cntrVM.GetItemViewModel( x => x== SelectedDisplayItem, ref results);

                                if(results.Count >0)
                                {
                                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"), TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.PastError.LoopReference"), MessageBoxButtonEnum.OK);
                                    results.Clear();
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (atom is AtomChildFlowRunner)
                        {
                            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"), TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.PastError.CanNotPastChildFlowRunner"), MessageBoxButtonEnum.OK);
                            return;
                        }
                        else if (atom is ContainerAtomBase CntrAtom1)
                        {
                            var AllChild = AtomContainerObjectExtern.ExternGetAllChilds(CntrAtom1);
                            if (AllChild.Any(x => x is AtomChildFlowRunner))
                            {
                                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"), TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.PastError.CanNotPastChildFlowRunner"), MessageBoxButtonEnum.OK);
                                return;
                            }
                        }
                    }
                    // The paste runs on the UI thread. Afterwards every runner in this flow is
                    // initialised again, so new runners bind to their flows.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SelectedDisplayItem.PaseAtom(mode);
                        GetAllChildFlowRunner()?.ForEach(x =>
                        {
                            x.Init();
                        });
                    });
                }
                catch (Exception ex)
                {
                    wizardManager.Close();
                    RunningLog.ShowError("0x00D000014", GetType().Name, ex.ToString());
                }
                finally
                {
                    wizardManager.Close();
                    _isPasting = false;
                }
            });
            }
        );

        }

        /// <summary>
        /// While the engine is cycling the editor is read-only. When it stops again, the
        /// run-dependent states are set by CntrAtom_StatusChanged.
        /// </summary>
        private void ZALNOVIO_StatusChanged(object sender, EventArgs e)
        {
            // When the engine stops, the editor is enabled again and the status handler sets each
            // command by the container's status.
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Running)
            {
                IsEnabled = true;
                CntrAtom_StatusChanged(null, null);
            }
            else
            {
                IsEnabled = false;
                StartCntrCommand.IsEnabled = false;
                RunContinousCommand.IsEnabled = false;
                StopCntrCommand.IsEnabled = false;
                DeleteCommand.IsEnabled = false;
                ClearAtomsCommand.IsEnabled = false;
                ImportCommand.IsEnabled = false;
                ExportCommand.IsEnabled = false;
                AddMultipleInputEXCommand.IsEnabled = false;
            }
        }
        /// <summary>
        /// Enables the run and edit commands by the container's status. It does nothing while the
        /// engine is cycling, and nothing during a continuous run, which sets the commands itself.
        /// </summary>
        private void CntrAtom_StatusChanged(object sender, EventArgs e)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
            {
                return;
            }
            if (IsRunContinous)
            {
                return;
            }
            // The handler can be raised from a worker thread, so the command changes go through
            // the dispatcher. The placeholder command is skipped, so hidden run buttons stay
            // disabled, and the null checks cover calls after OnClean.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (StartCntrCommand != EmptyCommand && StartCntrCommand != null)
                    StartCntrCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;

                if (RunContinousCommand != EmptyCommand && RunContinousCommand != null)
                    RunContinousCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;

                if (StopCntrCommand != EmptyCommand && StopCntrCommand != null)
                    StopCntrCommand.IsEnabled = CntrAtom.Status == AtomStatus.Running;

                if (DeleteCommand != null)
                    DeleteCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;

                if (ClearAtomsCommand != null)
                    ClearAtomsCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;

                if (ImportCommand != null)
                    ImportCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;
                if (ExportCommand != null)
                    ExportCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;
                if (AddMultipleInputEXCommand != null)
                    AddMultipleInputEXCommand.IsEnabled = CntrAtom.Status != AtomStatus.Running;
            });
        }

        #region Private Method

        CheckableReferenceTreeData GetAvailableAtomData(ref IList<CheckableReferenceTreeData> checkedItems)
        {
            var atomsNode = new CheckableReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.Atoms"),
 null, ReferenceTreeNode.AtomsRoot, IconEnum.Atom, null, null, ref checkedItems);

            foreach (var atom in CurrentFlowTree.Atoms)
            {
                var atomNode = new CheckableReferenceTreeData(atom.Id, atom.DisplayName, atomsNode, ReferenceTreeNode.AtomChild, IconEnum.AtomChild, null, null, ref checkedItems);
                atomNode.CheckboxVisible = false;

                foreach (var output in atom.OutputItems.Items)
                {
                    var outputNode = new CheckableReferenceTreeData(output.Id, output.DisplayName, atomNode,
                        ReferenceTreeNode.ItemChild, IconEnum.AtomOutput, output.Type, output.Value, ref checkedItems);
                    atomNode.AddChild(outputNode);
                }

                foreach (var resultItem in atom.CommonResultItems.Items)
                {
                    var resultItemNode = new CheckableReferenceTreeData(resultItem.Id, resultItem.DisplayName, atomNode,
                        ReferenceTreeNode.ItemChild, IconEnum.AtomOutput, resultItem.Type, resultItem.Value, ref checkedItems);
                    atomNode.AddChild(resultItemNode);
                }

                if (atomNode.Children.Count > 0)
                {
                    atomsNode.AddChild(atomNode);
                }
            }
            atomsNode.SortChildren();
            return atomsNode;
        }

        private AlgoOutputViewModel _outputViewModel;
        public AlgoOutputViewModel OutputViewModel { get => _outputViewModel; set => _outputViewModel = value; }

        AlgoPreviewViewModel _previewViewModel;

        public AlgoPreviewViewModel PreviewViewModel { get => _previewViewModel; set => _previewViewModel = value; }

        /// <summary>
        /// These three getters pass through to the container view model. The search window uses the
        /// find results one as its data context.
        /// </summary>
        public AlgoErrorListViewModel ErrorViewModel_Getter => CntrViewModel.ErrorViewModel;
        public AlgoFindResultsViewModel FindViewModel_Getter => CntrViewModel.FindViewModel;
        public AlgoMonitorViewModel OutputMonitorViewModel_Getter => CntrViewModel.OutputMonitorViewModel;

        /// <summary>
        /// Returns true when BFlow is AFlow or can be reached from AFlow through child-flow runners
        /// at any depth. Example: A runs X and X runs B, so FinBFlow_InAflow(A, B) is true.
        /// </summary>
        private bool FinBFlow_InAflow(AlgoFlowTreeViewModel AFlow, AlgoFlowTreeViewModel BFlow)
        {
            if (AFlow == BFlow)
            {
                return true;
            }

            var oneChildTree = AFlow.GetChildTree();
            if (oneChildTree.FirstOrDefault(x => x.Equals(BFlow)) != null)
            {
                return true;
            }
            foreach (var FlowVm in oneChildTree)
            {
                if (FinBFlow_InAflow(FlowVm, BFlow))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lists the distinct flow view models that this flow's runners point to, each listed once
        /// even when several runners use it.
        /// </summary>
        private List<AlgoFlowTreeViewModel> GetChildTree()
        {
            var runner = GetAllChildFlowRunner();
            List<AlgoFlowTreeViewModel> oneFlow = new List<AlgoFlowTreeViewModel>();
            foreach (var r in runner)
            {
                if (r != null)
                {
                    var iruner = r;
                    if (oneFlow.FirstOrDefault(x => x == iruner.FlowInstanceViewModel) == null)
                    {
                        oneFlow.Add(iruner.FlowInstanceViewModel);
                    }
                }
            }
            return oneFlow;
        }

        /// <summary>
        /// Where the atom goes depends on the hit item's add mode. Before and after insert into the
        /// parent at the item's index plus 0 or 1, and inside appends to a container item. With no
        /// hit item the atom is appended to this flow's top level. In None mode no atom is created,
        /// and the null atom is still reported as the current atom.
        /// </summary>
        IAtom AddAlgoAtom(ToolViewModel atomToolInfo, object dataContext)
        {
            IAtom atom = null;
            var itemVm = HitTestDataContext as AlgoDisplaylItemViewModel;
            if (itemVm != null)
            {
                var mode = itemVm.CurrentAddMode;
                switch (mode)
                {
                    case AddDisplayItemMode.AddBefor:
                        AddToParent(atomToolInfo, itemVm, 0, dataContext, out atom);
                        break;
                    case AddDisplayItemMode.AddInner:
                        if (itemVm is AlgoCntrDisplayItemViewModel cntrDisplayItem)
                        {
                            cntrDisplayItem.InsertAtomDataContext = dataContext;
                            cntrDisplayItem.Add(atomToolInfo, CurrentFlowTree, out atom);
                        }
                        break;
                    case AddDisplayItemMode.AddAfter:
                        AddToParent(atomToolInfo, itemVm, 1, dataContext, out atom);
                        break;
                }
            }
            else
            {
                InsertAtomDataContext = dataContext;
                Add(atomToolInfo, CurrentFlowTree, out atom);
            }
            HitTestDataContext = null;

            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RaiseCurrentAlgAtomChanged(atom);
            return atom;
        }

        /// <summary>
        /// Example: with Vm at index 2 in its parent, offset 1 inserts the new atom at 3, just
        /// after it. The data context goes to the parent through InsertAtomDataContext before
        /// Insert.
        /// </summary>
        void AddToParent(ToolViewModel atomToolInfo, AlgoDisplaylItemViewModel Vm, int indexOffset, object dataContext, out IAtom atom)
        {
            var parentVm = this.FindParent(Vm);
            var index = parentVm.IndexOf(Vm) + indexOffset;
            parentVm.InsertAtomDataContext = dataContext;
            parentVm.Insert(index, atomToolInfo, CurrentFlowTree, out atom);
        }

        //添加分支时判断是否会造成死循环
        bool IsLoopRefrenceAdd(IAtomContainerObjectViewModel sourceVm, IAtomContainerObjectViewModel targetCntrVm)
        {
            if (sourceVm == targetCntrVm)
            {
                return false;
            }

            var allParent = new List<IAtomContainerObjectViewModel>();
            allParent.Add(targetCntrVm);
            DeepFindParent(targetCntrVm, allParent);
            if (allParent.Contains(sourceVm))
            {
                allParent.Clear();
                return false;
            }
            allParent.Clear();

            return true;
        }

        void ClearAddMode(AlgoDisplaylItemViewModel itemViewModel)
        {
            itemViewModel.CurrentAddMode = AddDisplayItemMode.None;
            if (itemViewModel is AlgoCntrDisplayItemViewModel cntrVm)
            {
                cntrVm.ChildViewModels.Foreach(x =>
                {
                    ClearAddMode(x);
                });
            }
        }

        /// <summary>
        /// Follows the Parent links of container items upward and stops at the flow view model,
        /// which has no parent.
        /// </summary>
        void DeepFindParent(IAtomContainerObjectViewModel targetCntrVm, List<IAtomContainerObjectViewModel> allParent)
        {
            if (targetCntrVm is AlgoFlowTreeViewModel)
            {
                return;
            }

            if (targetCntrVm is AlgoCntrDisplayItemViewModel item)
            {
                allParent.Add(item.Parent);
                DeepFindParent(item.Parent, allParent);
            }
        }

        /// <summary>
        /// Mirrors model changes into ChildViewModels while no import runs. New atoms get a new
        /// display item at their index in Childs, so both lists keep the same order. A null atom
        /// throws.
        /// </summary>
        void CurrentFlowTree_ChildChanged(object sender, Core.Collections.CollectionChangedArgs<IAtom> e)
        {
            if (_isImporting)
            {
                return;
            }

            if (e.AddedItems.Any())
            {
                foreach (var item in e.AddedItems)
                {
                    if (item == null)
                    {
                        throw new Exception(TranslateHelper.Translate("Atom.AlgoFlowTreeViewModel.AddError.ItemIsNull"));
                    }

                    var viewModel = AtomAlgoCntrViewModel.GenDisplayItemViewModel(item, this, CntrViewModel, this);
                    viewModel.Init();

                    ChildViewModels.Insert(CurrentFlowTree.Childs.IndexOf(item), viewModel);
                    viewModel.IsItemSelected = true;
                    // Used once: the expansion state handed over by MoveAlgoAtom applies only to
                    // the first item added after it.
                    if (RecordExpandStatus)
                    {
                        viewModel.IsItemExpanded = LastRemoveExpandStatus;
                        RecordExpandStatus = false;
                    }

                    viewModel.Validate();
                }
            }
            // After a removal the item that was just before the removed one is selected. Example:
            // removing index 3 selects the new index 2, and removing index 0 clears the selection.
            if (e.RemovedItems.Any())
            {
                foreach (var item in e.RemovedItems)
                {
                    var itemVm = ChildViewModels.FirstOrDefault(x => x.AlgoAtom == item);
                    var idx = ChildViewModels.IndexOf(itemVm);
                    if (itemVm != null)
                    {
                        ChildViewModels.Remove(itemVm);
                        itemVm.Clean();
                    }

                    if (idx - 1 < ChildViewModels.Count && idx - 1 >= 0)
                    {
                        SelectedDisplayItem = ChildViewModels.ElementAt(idx - 1);
                    }
                    else
                    {
                        SelectedDisplayItem = null;
                    }
                }
            }
        }



        #endregion

        /// <summary>
        /// Raises OnHitAtom with the current selection, which may be null.
        /// </summary>
        public void RaiseOnHitAtom()
        {
            OnHitAtom?.Invoke(this, SelectedDisplayItem);
        }

        #region Commands
        public ButtonCommand TreeDropCommand { get; set; }
        public ButtonCommand OpenInputListCommand { get; set; }
        public ButtonCommand OpenOutPutListCommand { get; set; }
        public ButtonCommand OpenVariableWindowCommand { get; set; }
        public ButtonCommand StartCntrCommand { get; set; }
        public ButtonCommand RunContinousCommand { get; set; }
        public ButtonCommand StopCntrCommand { get; set; }
        public ButtonCommand DeleteCommand { get; set; }
        public ButtonCommand OpenSettingWindowCommand { get; set; }
        public ButtonCommand OpenSearchWindowCommand { get; set; }
        public ButtonCommand EmptyCommand { get; set; }
        public ButtonCommand ExpandAllCommand { get; set; }
        public ButtonCommand UnExpandAllCommand { get; set; }
        public ButtonCommand CloseFlowCommand { get; set; }
        public ButtonCommand PastAfterCommand { get; set; }
        public ButtonCommand PastBeforCommand { get; set; }
        public ButtonCommand PastInnerCommand { get; set; }
        public ButtonCommand ExportCommand { get; set; }
        public ButtonCommand ImportCommand { get; set; }
        public ButtonCommand ClearAtomsCommand { get; set; }
        public ButtonCommand AddMulitOutputCommand { get; set; }
        public ButtonCommand AddMultipleInputEXCommand { get; set; }

        #endregion

        #region ViewModels

        AtomRefInputItemCollectionControlViewModel inputItemCollectionVm;

        public AtomRefInputItemCollectionControlViewModel InputItemCollectionVm
        { get => inputItemCollectionVm; set => inputItemCollectionVm = value; }

        RefAlgoCntrOutputCollectionViewModel outputItemCollectionVm;

        public RefAlgoCntrOutputCollectionViewModel OutputItemCollectionVm
        { get => outputItemCollectionVm; set => outputItemCollectionVm = value; }

        #endregion

        #region Props
        double _commentControlWidth = 50;

        public AtomAlgoCntrViewModel CntrViewModel { get; private set; }

        public IEnumerable<IAtom> ContainerAtoms => CurrentFlowTree.GetAllAtoms();

        string _runContinuousCount = string.Empty;

        string _runContinuousTip = string.Empty;

        /// <summary>
        /// The setter always resets the counter to "0", whether the loop starts or stops.
        /// </summary>
        public bool IsRunContinous
        {
            get => _isRunContinous == true;
            private set
            {
                _isRunContinous = value;
                RunContinousCount = "0";
                RaisePropertyChanged(nameof(IsRunContinous));
            }
        }
        private DateTime _lastPastTime = DateTime.MinValue;
        private bool _isPasting = false;

        public string RunContinousTip
        {
            get => _runContinuousTip;
            set
            {
                _runContinuousTip = value;
                RaisePropertyChanged(nameof(RunContinousTip));
            }
        }

        /// <summary>
        /// Holds a decimal integer as text while a continuous run is active and is empty otherwise.
        /// StartRunContinous parses it, so it must not be left empty during the loop.
        /// </summary>
        public string RunContinousCount
        {
            get => _runContinuousCount;
            private set
            {
                _runContinuousCount = value;
                RaisePropertyChanged(nameof(RunContinousCount));
            }
        }
        public static IAtomFactory AtomFactory => ServiceManager.Instance.GetService<IAtomFactoryManager>();

        /// <summary>
        /// With SequenceOfCntr 0 the editable, possibly translated name is shown. Otherwise the
        /// flow service gives the name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (CurrentFlowTree.SequenceOfCntr == 0)
                {
                    return DisplayNameEditText;
                }
                return ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowDisplayName(CurrentFlowTree);
            }
            set
            {
                CurrentFlowTree.CustomName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Example: a flow with SequenceOfCntr 2 shows "A2".
        /// </summary>
        public string DisplaySequence => $"A{CurrentFlowTree.SequenceOfCntr}";
        public string DisplayNameEditText
        {
            get
            {
                // CustomName is looked up as a translation key under this prefix. If the result
                // still contains the prefix, it counts as untranslated and the raw CustomName is
                // shown.
                var prefix = "AtomAlgoCntr.FlowTreeName.";
                var _displayName = TranslateHelper.Translate(prefix + CurrentFlowTree.CustomName);
                if (_displayName.Contains(prefix))
                {
                    return CurrentFlowTree.CustomName;
                }
                else
                {
                    return _displayName;
                }
            }
            set
            {
                // The old name is read before CustomName changes, so NotifyNameChanged reports the
                // name that was replaced.
                var oldName = DisplayName;
                CurrentFlowTree.CustomName = value;
                RaisePropertyChanged(nameof(IsDisplayNameEditable));
                RaisePropertyChanged(nameof(DisplayName));
                RaiseNotifyNotifyNameChanged(oldName);
            }
        }
        bool _isDisplayNameEditable = false;
        public bool IsDisplayNameEditable
        {
            get => _isDisplayNameEditable;
            set
            {
                _isDisplayNameEditable = value;
                RaisePropertyChanged(nameof(IsDisplayNameEditable));
            }
        }

        /// <summary>
        /// The setter ignores its value and only raises a change notification, so bindings read
        /// CurrentFlowTree.TimeUsed again. Setting 0 after a run just refreshes it.
        /// </summary>
        public double FlowTimeUsed
        {
            get => CurrentFlowTree.TimeUsed;
            set
            {
                RaisePropertyChanged(nameof(FlowTimeUsed));
            }
        }

        public double CommentControlWidth
        {
            get => _commentControlWidth;
            set
            {
                _commentControlWidth = value;
                RaisePropertyChanged(nameof(CommentControlWidth));
            }
        }

        private ObservableCollection<Point> inputOutputPointsCollection = new ObservableCollection<Point>();
        public ObservableCollection<Point> InputOutputPointsCollection
        {
            get => inputOutputPointsCollection;
            set
            {
                inputOutputPointsCollection = value;
                RaisePropertyChanged(nameof(InputOutputPointsCollection));
            }
        }
        public event EventHandler OnUpdateInputOutputLine;
        public bool ignoreExpandChanged { get; set; } = false;
        /// <summary>
        /// Does nothing while an expand-all or collapse-all is in progress. Otherwise it empties
        /// the display caches and raises OnUpdateInputOutputLine.
        /// </summary>
        public void RaiseToUpdateInputOutputLine()
        {
            if (ignoreExpandChanged)
            {
                return;
            }

            //需要第一时间清除缓存
            SourceDisplayItems?.Clear();
            TargetDisplayItems?.Clear();
            OnUpdateInputOutputLine?.Invoke(this, new EventArgs());
        }

        public ObservableCollection<AlgoDisplaylItemViewModel> ChildViewModels { get; set; }
        /// <summary>
        /// A non-null value enables Delete, marks the item as selected and reports its atom to the
        /// flow service. Null only disables Delete.
        /// </summary>
        public AlgoDisplaylItemViewModel SelectedDisplayItem
        {
            get => _selectedDisplayItem;
            set
            {
                _selectedDisplayItem = value;
                
                RaisePropertyChanged(nameof(SelectedDisplayItem));
                if (value == null)
                {
                    DeleteCommand.IsEnabled = false;
                }
                else
                {
                    DeleteCommand.IsEnabled = true;
                    _selectedDisplayItem.IsItemSelected = true;
                    ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RaiseCurrentAlgAtomChanged(value.AlgoAtom);
                }
            }
        }

        AlgoDisplaylItemViewModel _selectedDisplayItem;

        /// <summary>
        /// One-shot handoff from MoveAlgoAtom to CurrentFlowTree_ChildChanged: RecordExpandStatus
        /// arms it, and the first item added uses LastRemoveExpandStatus and disarms it.
        /// </summary>
        public bool LastRemoveExpandStatus { get; set; }
        public bool RecordExpandStatus { get; set; }

        public event EventHandler<IAtom> OnFindResultDoubleClicked;
        public event EventHandler<AlgoDisplaylItemViewModel> OnHitAtom;
        public AlgoFlowTree CurrentFlowTree { get; set; }
        public AtomAlgoCntr CntrAtom { get; set; }
        public IAtomContainerObject ContainerObject { get; set; }
        /// <summary>
        /// Data context for the next atom inserted into this container. AddAlgoAtom sets it before
        /// Add.
        /// </summary>
        public object InsertAtomDataContext { get; set; }
        /// <summary>
        /// MoveAlgoAtom sets it on the containers involved in a move and clears it in its finally
        /// block.
        /// </summary>
        public bool PauseHandleChildChanged { get; set; }
        #endregion
    }
}
