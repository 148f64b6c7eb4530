/*
 * Backs the settings window of an algorithm container atom: it keeps one AlgoFlowTreeViewModel per
 * flow tree in the atom's setting and routes toolbox, copy, cut, paste, find and error-list
 * actions to them. Three references track the flows: EditingFlowVm is the flow shown for editing,
 * SelectedFlowVM is the one picked in the flow list, and ActivedFlowVM is the one that receives
 * toolbox drops and clipboard commands. The constructor subscribes to the flow service, the
 * ZALNOVIO service and the atom's status. It defers building the flow view models to the main
 * dispatcher, so they exist only after it returns. Flows are added or removed through the
 * setting's notifying list, and FlowTreeChanged keeps FlowViewModels in step with it except while
 * an import rebuilds everything. Child flows opened from the flow list or from runner items appear
 * as a trail of tabs in ChildRunFlowTreeList, and OnClean detaches every handler before cleaning
 * the child view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting.SupportViewModels;
using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.UtilityService;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    /// <summary>
    /// Holds the shared state that every flow tree view model reads through the reference passed to
    /// it: the copy and cut sources, the active flow and the child-flow tabs. Flow view models call
    /// back into it through EditFlow_FromRunner, AlgoGlobalSelectedItemChanged and
    /// GetAllChildFlowRunner.
    /// </summary>
    public class AtomAlgoCntrViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// The settings window is always opened at its largest size for this atom.
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MAXSIZE;
        /// <summary>
        /// Only the constructor sets this, to false. When it is true, the selected flow cannot be
        /// renamed or removed, and opening a runner registers its input values.
        /// </summary>
        public bool IsHMIRuntimeMode { get; private set; }
        /// <summary>
        /// Filled from AlgoAtomSetting.AlgoFlowTreeList in list order. EditFlow_FromFlowList treats
        /// index 0 as the main flow, so the order of this collection matters.
        /// </summary>
        public ObservableCollection<AlgoFlowTreeViewModel> FlowViewModels { get; set; } = new ObservableCollection<AlgoFlowTreeViewModel>();
        /// <summary>
        /// The tabs opened for child flows, in the order they were opened. The
        /// SelectedChildRunFlowTree setter keeps it trimmed to the chosen entry, like a breadcrumb
        /// trail.
        /// </summary>
        public ObservableCollection<IAlgoCFEditingItem> ChildRunFlowTreeList { get; set; } = new ObservableCollection<IAlgoCFEditingItem>();


        #region Visbile and Editing Flow Tree View Models
        /// <summary>
        /// 正在显示的流程TreeView VM，也可以调用SelectedAlgoFlowTreeViewModel
        /// 底层为ObservalListEx,修改后界面上没有知觉, 需要单独更新通知前台数据变化的情况
        /// </summary>
        private AlgoFlowTreeViewModel editingFlowVm;
        /// <summary>
        /// Changing the edited flow also raises change notices for the output, preview, error, find
        /// and monitor panes. Only OutputViewModel is derived from this flow. The other panes raise
        /// the notice only so their bindings refresh.
        /// </summary>
        public AlgoFlowTreeViewModel EditingFlowVm
        {
            get { return editingFlowVm; }
            set
            {
                // Stored without a sameness check, so setting the same flow again still raises
                // every notification.
                editingFlowVm = value;
                RaisePropertyChanged(nameof(EditingFlowVm));
                RaisePropertyChanged(nameof(EditingFlowVmDisplyName));
                RaisePropertyChanged(nameof(OutputViewModel));
                RaisePropertyChanged(nameof(PreviewViewModel));
                RaisePropertyChanged(nameof(ErrorViewModel));
                RaisePropertyChanged(nameof(FindViewModel));
                RaisePropertyChanged(nameof(OutputMonitorViewModel));
            }
        }


        /// <summary>
        /// Null when no flow is being edited, for example during OnClean.
        /// </summary>
        public string EditingFlowVmDisplyName => EditingFlowVm?.DisplayName;
        private AlgoFlowTreeViewModel selectedFlowVM;
        /// <summary>
        /// Besides storing the selection, the setter decides whether rename and remove are offered.
        /// Both commands are disabled for no selection, for HMI runtime mode and for the main flow,
        /// and enabled in every other case.
        /// </summary>
        public AlgoFlowTreeViewModel SelectedFlowVM
        {
            get => selectedFlowVM;
            set
            {
                selectedFlowVM = value;
                RaisePropertyChanged(nameof(SelectedFlowVM));
                RaisePropertyChanged(nameof(SelectedFlowVMDisplyName));

                // Clearing the selection also disables both commands. OnClean relies on this
                // branch before it disposes the commands.
                if (selectedFlowVM is null)
                {
                    ChangeFlowTreeNameCommand.IsEnabled = false;
                    RemoveChildFlowCommand.IsEnabled = false;
                    return;
                }

                // In HMI runtime mode the flow list is read-only, whatever flow is picked.
                if (IsHMIRuntimeMode)
                {
                    ChangeFlowTreeNameCommand.IsEnabled = false;
                    RemoveChildFlowCommand.IsEnabled = false;
                    return;
                }

                // A flow with SequenceOfCntr 0 is the main flow. It can never be renamed or
                // removed, and the same rule is checked again in RemoveChildFlow and HitToAtom.
                if (selectedFlowVM.CurrentFlowTree.SequenceOfCntr == 0)
                {
                    ChangeFlowTreeNameCommand.IsEnabled = false;
                    RemoveChildFlowCommand.IsEnabled = false;
                    return;
                }

                // Reached only for a non-main flow in the editor, for example a child flow with
                // SequenceOfCntr 2.
                ChangeFlowTreeNameCommand.IsEnabled = true;
                RemoveChildFlowCommand.IsEnabled = true;
            }
        }

        /// <summary>
        /// Null when no flow is selected.
        /// </summary>
        public string SelectedFlowVMDisplyName => SelectedFlowVM?.DisplayName;

        /// <summary>
        /// default frontground,currently is targeting to MAIN flow
        /// 用于显示何编辑主流程
        /// </summary>
        public string ChildFlowRootName { get; set; }


        /// <summary>
        /// 正在编辑的FlowTree，用于关联工具箱的添加,或ALGOATOM的状态更新。如果编辑子流程，则跟随子流程编辑SelectedAlgoFlowTreeViewModel
        /// </summary>
        public AlgoFlowTreeViewModel ActivedFlowVM { get; set; }

        private IAlgoCFEditingItem slectedChildRunFlowTree;
        /// <summary>
        /// The tab currently shown among the child-flow tabs. A null ChildRunFlowTreeList, as left
        /// by OnClean, forces the selection to null instead.
        /// </summary>
        public IAlgoCFEditingItem SelectedChildRunFlowTree
        {
            get => slectedChildRunFlowTree;

            set
            {
                if (ChildRunFlowTreeList != null)
                {
                    // The field is stored before the trim, so the notice raised at the end reports
                    // the new value.
                    slectedChildRunFlowTree = value;
                    // Setting a selection trims every entry after it, so the list behaves like a
                    // breadcrumb trail. For a list A, B, C, selecting B removes C. A null value
                    // gives IndexOf -1, which removes every entry.
                    ChildRunFlowTreeList.Where(x => ChildRunFlowTreeList.IndexOf(x) > ChildRunFlowTreeList.IndexOf(value)).ToList().ForEach(x =>
                    {
                        // The ToList above takes a snapshot first, so entries are removed from the
                        // collection without changing it while Where still enumerates it.
                        ChildRunFlowTreeList.Remove(x);
                    });
                }
                else
                {
                    // Only OnClean reaches this branch, after it has set ChildRunFlowTreeList to
                    // null.
                    slectedChildRunFlowTree = null;
                }

                // The notice is raised in both branches, including when the same tab is selected
                // again.
                RaisePropertyChanged("SelectedChildRunFlowTree");
            }
        }


        /// <summary>
        /// The atom toolbox. Double-clicking one of its items drops that tool into the active flow;
        /// see AtomsToolBoxViewModel_ItemDoubleClicked.
        /// </summary>
        public AlgoToolBoxViewModel AtomsToolBoxViewModel { get; set; } = new AlgoToolBoxViewModel();

        private bool childRunFlowTreeVisible;
        /// <summary>
        /// Shows or hides the child-flow tab pane. EditFlow_FromFlowList, EditFlow_FromRunner,
        /// CloseChidFlow and CloseSelectedChildRunFlowTree switch it.
        /// </summary>
        public bool ChildRunFlowTreeVisible
        {
            get => childRunFlowTreeVisible;
            set
            {
                childRunFlowTreeVisible = value;
                RaisePropertyChanged("ChildRunFlowTreeVisible");
            }
        }
        #endregion


        #region General Visible View Models
        /*Output Window LHS*/
        private AlgoPreviewViewModel _previewViewModel;

        /// <summary>
        /// Points to the preview of the flow that owns the current atom. OnCurrentAtomChanged and
        /// AlgoGlobalSelectedItemChanged replace it.
        /// </summary>
        public AlgoPreviewViewModel PreviewViewModel
        {
            get => _previewViewModel;
            set
            {
                _previewViewModel = value;
                RaisePropertyChanged("PreviewViewModel");
            }
        }



        /*Output Window Buttom,切换流程Tree 都需要重新初始化*/
        public AlgoOutputViewModel OutputViewModel
        {
            // Always read from the edited flow, so switching EditingFlowVm switches the output
            // pane. Null when no flow is being edited.
            get => EditingFlowVm?.OutputViewModel;
            set
            {
                RaisePropertyChanged("OutputViewModel");
            }
        }

        private AlgoErrorListViewModel _errorViewModel;
        /// <summary>
        /// Created once in the constructor and shared by all flows. Its info-changed event switches
        /// the output window to the error tab.
        /// </summary>
        public AlgoErrorListViewModel ErrorViewModel
        {
            get => _errorViewModel;
            set
            {
                _errorViewModel = value;
                RaisePropertyChanged("ErrorViewModel");
            }
        }
        private AlgoFindResultsViewModel _findViewModel;
        /// <summary>
        /// Created once in the constructor with a reference back to this view model. Its results
        /// can move the editor to an atom through HitToAtom.
        /// </summary>
        public AlgoFindResultsViewModel FindViewModel
        {
            get => _findViewModel;
            set
            {
                _findViewModel = value;
                RaisePropertyChanged("FindViewModel");
            }
        }

        private AlgoMonitorViewModel _outputMonitorViewModel;
        /// <summary>
        /// Created once in the constructor and cleaned in OnClean. No flow replaces it.
        /// </summary>
        public AlgoMonitorViewModel OutputMonitorViewModel
        {
            get => _outputMonitorViewModel;
            set
            {
                _outputMonitorViewModel = value;
                RaisePropertyChanged("OutputMonitorViewModel");
            }
        }

        private int selectedOutputWindowIndex;
        /// <summary>
        /// The tab shown in the output window. The error and find handlers set it to 1 and 3.
        /// </summary>
        public int SelectedOutputWindowIndex
        {
            get => selectedOutputWindowIndex;
            set
            {
                selectedOutputWindowIndex = value;
                RaisePropertyChanged(nameof(SelectedOutputWindowIndex));
            }
        }
        #endregion

        #region COPY,CUT,PAST
        private AlgoDisplaylItemViewModel copyDataContext;
        /// <summary>
        /// The display item last copied. Setting it clears any cut mark, registers the atom with
        /// the flow service and enables paste in every flow tree.
        /// </summary>
        public AlgoDisplaylItemViewModel CopyDataContext
        {
            get => copyDataContext;
            set
            {
                // Copy and cut exclude each other. Setting a copy source clears any pending cut
                // mark first.
                if (cutDataContext != null)
                {
                    cutDataContext.IsBeenCut = false;
                    cutDataContext = null;
                }

                // Copying the same item twice returns here, after the cut mark has already been
                // cleared. The service registration and the paste commands then stay as they were.
                if (copyDataContext == value)
                {
                    return;
                }

                // The previous copy source loses its copy mark before the new one takes its place.
                if (copyDataContext != null)
                {
                    copyDataContext.IsBeenCopy = false;
                }

                copyDataContext = value;


                // The copied atom is registered with the shared flow service, so the paste
                // commands of every flow tree can read it. This dereferences the value, so a null
                // copy source is not expected here.
                _algoService.SetAlgoAtomCopyContext(copyDataContext.AlgoCntrViewModel.AlgoAtom, copyDataContext.FlowTreeViewModel.CurrentFlowTree, new List<IAtom>() { copyDataContext.AlgoAtom });

                RaisePropertyChanged(nameof(CopyDataContext));

                // Every flow tree gets the same paste state, so an item copied in one flow can be
                // pasted into another.
                FlowViewModels.Foreach(x =>
                {
                    x.PastAfterCommand.IsEnabled = copyDataContext is not null;
                    x.PastBeforCommand.IsEnabled = copyDataContext is not null;
                    x.PastInnerCommand.IsEnabled = copyDataContext is not null;
                });
            }
        }

        private AlgoDisplaylItemViewModel cutDataContext;
        /// <summary>
        /// The display item marked for cutting. It clears any copy source and the service-side copy
        /// context, then enables or disables paste in every flow tree.
        /// </summary>
        public AlgoDisplaylItemViewModel CutDataContext
        {
            get => cutDataContext;
            set
            {
                if (copyDataContext != null)
                {
                    copyDataContext.IsBeenCopy = false;
                    copyDataContext = null;
                }

                // A cut always drops the service-side copy context, even when the same item is set
                // again.
                _algoService.ClearAlgoAtomCopyContext();

                // Cutting the same item again stops here, after the copy source and the service
                // context have already been cleared.
                if (cutDataContext == value)
                {
                    return;
                }
                // The previous cut item loses its cut mark, so at most one item shows as cut.
                if (cutDataContext != null)
                {
                    cutDataContext.IsBeenCut = false;
                }

                // No service registration happens for a cut; only this field records the source.
                cutDataContext = value;
                RaisePropertyChanged(nameof(CutDataContext));

                // Setting null disables paste in every flow, which ends a cut without pasting.
                FlowViewModels.Foreach(x =>
                {
                    x.PastAfterCommand.IsEnabled = cutDataContext is not null;
                    x.PastBeforCommand.IsEnabled = cutDataContext is not null;
                    x.PastInnerCommand.IsEnabled = cutDataContext is not null;
                });
            }
        }
        #endregion

        private bool isLeftSideExpanded;
        /// <summary>
        /// Whether the left side panel is expanded; the setter only stores the value and raises the
        /// notice.
        /// </summary>
        public bool IsLeftSideExpanded
        {
            get => isLeftSideExpanded;
            set
            {
                isLeftSideExpanded = value;
                RaisePropertyChanged(nameof(IsLeftSideExpanded));
            }
        }


        #region CTOR
        /// <summary>
        /// The atom must be an AtomAlgoCntr whose Setting is an AtomAlgCntrSetting. Both casts use
        /// as, so a different type leaves a null that the following lines dereference.
        /// </summary>
        public AtomAlgoCntrViewModel(IAtom atom) : base(atom)
        {
            AlgoAtom = atom as AtomAlgoCntr;
            // Flagged so that saving the atom also writes its attached files.
            AlgoAtom.NeedSaveAttachFile = true;
            AlgoAtomSetting = atom.Setting as AtomAlgCntrSetting;
            // The two services are fetched once and kept in public fields until OnClean sets them
            // to null.
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _algoService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            // The flow service reports the current atom; OnCurrentAtomChanged uses it to switch
            // the output and preview panes.
            _algoService.CurrentAlgoAtomChanged += OnCurrentAtomChanged;
            // The ZALNOVIO service status drives whether this editor and its commands are enabled;
            // see ZALNOVIO_StatusChanged.
            _zalnovioService.StatusChanged += ZALNOVIO_StatusChanged;
            // Removing before adding keeps the handler from being attached twice to the same atom.
            AlgoAtom.StatusChanged -= AlgoAtom_StatusChanged;
            AlgoAtom.StatusChanged += AlgoAtom_StatusChanged;
            ((NotificationList<AlgoFlowTree>)AlgoAtomSetting.AlgoFlowTreeList).CollectionChangedCallback += FlowTreeChanged;

            #region Initial commands
            // Every command below wraps a private handler. Texts come from TranslateHelper, and
            // most are shown as icons without text.
            AddChildFlowCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.AddAtomChildFlow"), AddChildFlow)
            {
                Icon = IconEnum.ADD1,
                IsShowText = false
            };

            // Its enabled state is later set by the SelectedFlowVM setter and by
            // ZALNOVIO_StatusChanged.
            RemoveChildFlowCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.RemoveChildFlow"), RemoveChildFlow)
            {
                Icon = IconEnum.DIV,
                IsShowText = false
            };

            // This is the only command here that also sets a description, using the same
            // translated text as its label.
            ChangeFlowTreeNameCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.ChangeName"), ChangeFlowTreeName)
            {
                Icon = IconEnum.EASYACTOR_TITLE,
                Description = TranslateHelper.Translate("Atom.AlgoCntr.ChangeName"),
            };

            // The handler expects an int list index as the command parameter. Any other parameter
            // does nothing.
            EditFlowCommand = new ButtonCommand(TranslateHelper.Translate("AlgoCntr.EditFlow"), EditFlow_FromFlowList)
            {
                Icon = IconEnum.DIV,
                IsShowText = false
            };

            // Closes the child-flow tab that is currently selected.
            CloseSelectedChildRunFlowTreeCommand = new ButtonCommand(TranslateHelper.Translate("AlgoCntr.CloseSelectedChildRunFlowTree"), CloseSelectedChildRunFlowTree)
            {
                Icon = IconEnum.CLOSE,
                IsShowText = false
            };

            // Copy, paste and cut here act on the selected item of ActivedFlowVM, and only while
            // CanCommandDo allows it.
            DoCopyCommand = new ButtonCommand(TranslateHelper.Translate("Copy"), CoCopy)
            {
                Icon = IconEnum.CLOSE,
                IsShowText = false
            };

            DoPastCommand = new ButtonCommand(TranslateHelper.Translate("Past"), DoPast)
            {
                Icon = IconEnum.CLOSE,
                IsShowText = false
            };

            DoCutCommand = new ButtonCommand(TranslateHelper.Translate("Cut"), DoCut)
            {
                Icon = IconEnum.CLOSE,
                IsShowText = false
            };

            // Only added to the menu in HMI runtime; see below.
            SaveCntrCommand = new ButtonCommand(TranslateHelper.Translate("Save"), DoSaveCntr)
            {
                Icon = IconEnum.SAVE,
                IsShowText = false
            };

            // These three pass straight through to the import, export and clear commands of the
            // selected flow. They do nothing when no flow is selected.
            ImportSelectedFlowCommand = new ButtonCommand(TranslateHelper.Translate("Algo.Cntr.ImportFlow"), DoImportSelectedFlow) { Icon = IconEnum.OPEN, IsShowText = false };
            ExportSelectedFlowCommand = new ButtonCommand(TranslateHelper.Translate("Algo.Cntr.ExportFlow"), ExportSelectedFlow) { Icon = IconEnum.OPEN, IsShowText = false };
            ClearSelectedFlowAtomsCommand = new ButtonCommand(TranslateHelper.Translate("Algo.Cntr.ClearChildAtoms"), ClearSelectedFlow) { Icon = IconEnum.EMPTY, IsShowText = false };
            #endregion

            // The base class import and export commands are made visible; their work is done by
            // DoImport and DoExport below.
            ImportCommand.IsVisible = true;
            ExportCommand.IsVisible = true;

            #region Output Message Window
            // The output panes are created before the deferred flow build, so the bindings have
            // targets from the start.
            ErrorViewModel = new AlgoErrorListViewModel("AlgoErrorList");
            ErrorViewModel.OnInfoChanged += ErrorViewModel_OnInfoChanged;
            ErrorViewModel.MouseDoubleClicked += ErrorViewModel_MouseDoubleClicked;
            // The handlers added here are removed again in OnClean.
            AtomsToolBoxViewModel.ItemDoubleClicked += AtomsToolBoxViewModel_ItemDoubleClicked;
            OutputMonitorViewModel = new AlgoMonitorViewModel("AlgoMonitor");
            FindViewModel = new AlgoFindResultsViewModel(this, "AlgoFind");
            FindViewModel.OnFindResultChanged += FindViewModel_OnFindResultChanged;
            FindViewModel.OnFindResultDoubleClicked += FindViewModel_OnFindResultDoubleClicked;
            // Opens or reopens the single find window; see OpenFindWindow.
            FindCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.Button.OpenSearch"), OpenFindWindow)
            {
                Icon = IconEnum.SEARCH,
                IsShowText = false
            };

            #endregion

            // The status message starts at "Ready" at info level.
            MessageVm.Msg = "Ready";
            MessageVm.Level = MessageLevel.Info;
            IsHMIRuntimeMode = false;

            /*UI更新必须在主线程中进行,先初始化完UI，再更新设备状态*/
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Loaded, () =>
            {
                // Runs after the constructor returns. Until then FlowViewModels is empty and
                // ActivedFlowVM is null.
                InitFlowViewModels();
                // Called once with null arguments to apply the current ZALNOVIO status, now that
                // FlowViewModels exists. The handler reads neither argument.
                ZALNOVIO_StatusChanged(null, null);
                // Toolbox drops and clipboard commands target the first flow until a selection
                // changes it.
                ActivedFlowVM = FlowViewModels.FirstOrDefault();
            });

            // Menu entries are added only when the window container supports menu buttons.
            if (ContainerViewModel is MenuButtonAddableAtomSettingContainerViewModel vm)
            {
                // The HMI service decides between runtime and editor mode for the menu only.
                // IsHMIRuntimeMode is not changed here.
                var hmiService = ServiceManager.Instance.GetService<IHMIService>();
                // In HMI runtime only saving is offered. In the editor, import and export are
                // offered instead.
                if (hmiService.IsRuntime)
                {
                    vm.MenuCommands.Add(SaveCntrCommand);
                }
                else
                {
                    vm.MenuCommands.Add(ImportCommand);
                    vm.MenuCommands.Add(ExportCommand);
                }

                // The debug-reference command is added in both modes.
                vm.MenuCommands.Add(ShowDebugReferenceCommand);
            }
        }
        #endregion


        /// <summary>
        /// Detaches every handler, cleans the child panes, tabs and flow view models, and clears
        /// references before calling the base clean.
        /// </summary>
        protected override void OnClean()
        {
            // The flow service is told first, while this instance and its flow view models are
            // still whole.
            _algoService.RaiseOnCntrViewModelClean();
            // Handlers are removed before the child view models are cleaned, so service events
            // cannot reach a half-cleaned instance.
            ((NotificationList<AlgoFlowTree>)AlgoAtomSetting.AlgoFlowTreeList).CollectionChangedCallback -= FlowTreeChanged;
            _algoService.CurrentAlgoAtomChanged -= OnCurrentAtomChanged;
            _zalnovioService.StatusChanged -= ZALNOVIO_StatusChanged;

            // Each pane is cleaned before its property is set to null, and its handlers are
            // removed before Clean runs.
            PreviewViewModel?.Clean();
            PreviewViewModel = null;
            AlgoAtom.StatusChanged -= AlgoAtom_StatusChanged;
            ErrorViewModel.OnInfoChanged -= ErrorViewModel_OnInfoChanged;
            ErrorViewModel.MouseDoubleClicked -= ErrorViewModel_MouseDoubleClicked;
            ErrorViewModel.Clean();
            ErrorViewModel = null;
            FindViewModel.OnFindResultChanged -= FindViewModel_OnFindResultChanged;
            FindViewModel.OnFindResultDoubleClicked -= FindViewModel_OnFindResultDoubleClicked;
            FindViewModel.Clean();
            FindViewModel = null;
            AtomsToolBoxViewModel.ItemDoubleClicked -= AtomsToolBoxViewModel_ItemDoubleClicked;
            AtomsToolBoxViewModel.Clean();
            AtomsToolBoxViewModel = null;
            OutputMonitorViewModel.Clean();
            OutputMonitorViewModel = null;
            // Each open tab is cleaned before the list is cleared and released.
            ChildRunFlowTreeList.Foreach(x =>
            {
                x.CleanItem();
            });
            ChildRunFlowTreeList.Clear();
            ChildRunFlowTreeList = null;
            // With the list already null, the setter takes its null-list branch and only clears
            // the field.
            SelectedChildRunFlowTree = null;
            // This must run before CleanCommands, because the setter disables the rename and
            // remove commands and would otherwise dereference null commands.
            SelectedFlowVM = null;
            ActivedFlowVM = null;
            // Setting null raises the pane notices, and OutputViewModel then yields null.
            EditingFlowVm = null;
            _isImporting = false;
            _atomFindWindow = null;
            // The flow view models are cleaned before the collection reference is dropped.
            ClenFlowViewModels();
            FlowViewModels = null;
            CleanCommands();
            AlgoAtom = null;
            AlgoAtomSetting = null;
            _zalnovioService = null;
            _algoService = null;
            // The base clean runs last, after this class has released its own state.
            base.OnClean();
            GC.Collect();
        }

        /// <summary>
        /// Cleans each command and sets its property to null. Any later access to these commands
        /// fails, so every handler that touches them must already be detached, as OnClean does
        /// first.
        /// </summary>
        private void CleanCommands()
        {
            AddChildFlowCommand.Clean();
            AddChildFlowCommand = null;

            RemoveChildFlowCommand.Clean();
            RemoveChildFlowCommand = null;

            EditFlowCommand.Clean();
            EditFlowCommand = null;

            ChangeFlowTreeNameCommand.Clean();
            ChangeFlowTreeNameCommand = null;

            CloseSelectedChildRunFlowTreeCommand.Clean();
            CloseSelectedChildRunFlowTreeCommand = null;

            DoCopyCommand.Clean();
            DoCopyCommand = null;
            DoPastCommand.Clean();
            DoPastCommand = null;
            DoCutCommand.Clean();
            DoCutCommand = null;
            FindCommand.Clean();
            FindCommand = null;

            SaveCntrCommand.Clean();
            SaveCntrCommand = null;
            ImportSelectedFlowCommand.Clean();
            ImportSelectedFlowCommand = null;
            ExportSelectedFlowCommand.Clean();
            ExportSelectedFlowCommand = null;
            ClearSelectedFlowAtomsCommand.Clean();
            ClearSelectedFlowAtomsCommand = null;
        }

        /// <summary>
        /// Cleans and removes every flow view model but keeps the collection itself. Import reuses
        /// it by calling InitFlowViewModels afterwards.
        /// </summary>
        private void ClenFlowViewModels()
        {
            foreach (var item in FlowViewModels)
            {
                item.Clean();
            }

            FlowViewModels.Clear();
        }

        /// <summary>
        /// Cast from the atom's Setting in the constructor; the flow tree list comes from here.
        /// </summary>
        public AtomAlgCntrSetting AlgoAtomSetting { get; set; }
        public AtomAlgoCntr AlgoAtom { get; set; }
        /// <summary>
        /// Both services are public fields, not properties, and OnClean sets them to null.
        /// </summary>
        public IZalnovioService _zalnovioService;
        public IAlgoCntrFlowService _algoService;
        /// <summary>
        /// The enabled states of these commands are managed by the SelectedFlowVM setter,
        /// ZALNOVIO_StatusChanged and OnClean.
        /// </summary>
        public ButtonCommand AddChildFlowCommand { get; set; } /*添加流程TREE*/
        public ButtonCommand RemoveChildFlowCommand { get; set; } /*移除流程TREE*/
        public ButtonCommand EditFlowCommand { get; set; }
        public ButtonCommand ChangeFlowTreeNameCommand { get; set; } /*更改流程树名称*/
        public ButtonCommand CloseSelectedChildRunFlowTreeCommand { get; set; } /*关闭被子流程执行器打开的流程*/
        public ButtonCommand DoCopyCommand { get; set; }
        public ButtonCommand DoPastCommand { get; set; }
        public ButtonCommand DoCutCommand { get; set; }
        public ButtonCommand FindCommand { get; set; }
        public ButtonCommand SaveCntrCommand { get; set; }
        public ButtonCommand ImportSelectedFlowCommand { get; set; }
        public ButtonCommand ExportSelectedFlowCommand { get; set; }
        public ButtonCommand ClearSelectedFlowAtomsCommand { get; set; }






        /// <summary>
        /// Does nothing when no flow is selected.
        /// </summary>
        private void ClearSelectedFlow(object obj)
        {
            SelectedFlowVM?.ClearAtomsCommand.Execute(null);
        }

        private void ExportSelectedFlow(object obj)
        {
            SelectedFlowVM?.ExportCommand.Execute(null);
        }

        private void DoImportSelectedFlow(object obj)
        {
            SelectedFlowVM?.ImportCommand.Execute(null);
        }

        #region Save
        /// <summary>
        /// Saves the flow pages in a background task while a wizard shows progress. Errors are
        /// reported through RunningLog instead of being thrown.
        /// </summary>
        private void DoSaveCntr(object obj)
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            // The wizard runs the callback, which starts the save as a task named after the
            // wizard.
            wizardManager.Startup("AlgoFlowSave", TranslateHelper.Translate("AlgoCntr.Saving") ?? "", () =>
            {
                ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("AlgoFlowSave",
                    () =>
                    {
                        try
                        {
                            Stopwatch stopWatch = new Stopwatch();
                            stopWatch.Start();

                            // This is the only work step. The stopwatch around it only decides the
                            // minimum display time.
                            AlgoAtomSetting.SaveFlowPages();

                            stopWatch.Stop();
                            // A save finishing within 500 ms is followed by a 500 ms sleep, so the
                            // wizard stays up for at least half a second before closing.
                            if (stopWatch.ElapsedMilliseconds <= 500)
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                        catch (DirectoryNotFoundException e)
                        {
                            // A missing directory reports just its message; any other exception
                            // reports its full text, both under the same code.
                            RunningLog.ShowError("0x00D00009", GetType().Name, "\n" + e.Message);
                        }
                        catch (Exception e)
                        {
                            RunningLog.ShowError("0x00D00009", GetType().Name, "\n" + e.ToString());
                        }
                        finally
                        {
                            // The wizard is closed in every case, including after a failed save.
                            wizardManager.Close();
                        }
                    });
            });
        }
        #endregion

        /// <summary>
        /// 鼠标双击工具箱原子
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AtomsToolBoxViewModel_ItemDoubleClicked(object sender, object e)
        {
            // Only tool view models are handled; other double-clicked items are ignored. The tool
            // is dropped through the active flow's own tree drop command.
            if (e is ToolViewModel vm)
            {
                // With nothing selected, the first child of the active flow becomes the drop
                // target.
                if (ActivedFlowVM.SelectedDisplayItem is null)
                {
                    ActivedFlowVM.SelectedDisplayItem = ActivedFlowVM.ChildViewModels.FirstOrDefault();
                }

                // A flow with no children gives no target, and the double-click then does nothing.
                if (ActivedFlowVM.SelectedDisplayItem is not null)
                {
                    // The flow root can only take children, so the dropped tool is added inside
                    // it. Other items get the tool added after them.
                    if (ActivedFlowVM.SelectedDisplayItem is AlgoFlowRootItemViewModel vm1)
                    {
                        ActivedFlowVM.SelectedDisplayItem.CurrentAddMode = AddDisplayItemMode.AddInner;
                    }
                    else
                    {
                        ActivedFlowVM.SelectedDisplayItem.CurrentAddMode = AddDisplayItemMode.AddAfter;
                    }

                    // The drop command places the tool relative to HitTestDataContext. For
                    // example, with nothing selected and a flow root as the first child, the tool
                    // is added inside the root.
                    ActivedFlowVM.HitTestDataContext = ActivedFlowVM.SelectedDisplayItem;
                    ActivedFlowVM.TreeDropCommand.Execute(vm);
                }
            }
        }

        #region Find
        /// <summary>
        /// Holds at most one find window. It is set to null when the window closes.
        /// </summary>
        private AlgoAtomFindWindow _atomFindWindow;
        private void OpenFindWindow(object obj)
        {
            if (_atomFindWindow != null)
            {
                // An open window is just shown again rather than opened twice.
                _atomFindWindow.Show();
            }
            else
            {
                _atomFindWindow = new AlgoAtomFindWindow();
                // The window binds to the shared FindViewModel, so results survive closing and
                // reopening it.
                _atomFindWindow.DataContext = FindViewModel;
                _atomFindWindow.Show();
                // The Closed handler clears the field, so the next open creates a fresh window.
                _atomFindWindow.Closed += _atomFindWindow_Closed;
            }
        }

        private void _atomFindWindow_Closed(object sender, EventArgs e)
        {
            _atomFindWindow = null;
        }
        #endregion

        #region Copy/cut/Past
        /// <summary>
        /// Shared guard for cut, copy and paste. For example, an idle ZALNOVIO with this atom in
        /// Done status returns true.
        /// </summary>
        public bool CanCommandDo()
        {
            // Editing commands only work while the ZALNOVIO is not cycling and this container atom is not
            // itself running.
            if (_zalnovioService.Status == RunningStatus.Runing)
            {
                return false;
            }

            if (AlgoAtom.Status == AtomStatus.Running)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 剪切DISPLAYITEM
        /// </summary>
        /// <param name="obj"></param>
        private void DoCut(object obj)
        {
            // Each clipboard command is skipped silently when editing is blocked, no flow is
            // active, or nothing is selected in it.
            if (!CanCommandDo())
            {
                return;
            }

            var CurrentViewModel = ActivedFlowVM;
            if (CurrentViewModel == null)
            {
                return;
            }

            var wantArrangeItem = CurrentViewModel.SelectedDisplayItem;
            if (wantArrangeItem == null)
            {
                return;
            }

            // The cut itself is carried out by the selected item's own command.
            wantArrangeItem.CutAtomCommand.Execute(null);
        }

        /// <summary>
        /// Copy DISPLAYITEM
        /// </summary>
        /// <param name="obj"></param>
        private void CoCopy(object obj)
        {
            if (!CanCommandDo())
            {
                return;
            }

            var CurrentViewModel = ActivedFlowVM;
            if (CurrentViewModel == null)
            {
                return;
            }

            var wantCopyItem = CurrentViewModel.SelectedDisplayItem;
            if (wantCopyItem == null)
            {
                return;
            }

            // The copy itself is carried out by the selected item's own command.
            wantCopyItem.CopyCommand.Execute(null);
        }

        /// <summary>
        /// 粘贴DISPLAYITEM
        /// </summary>
        /// <param name="obj"></param>
        private void DoPast(object obj)
        {
            if (!CanCommandDo())
            {
                return;
            }

            // The destination is always the selected item of the active flow.
            var destinationItem = ActivedFlowVM?.SelectedDisplayItem;
            if (destinationItem == null)
            {
                return;
            }

            // Pasting onto a container item inserts into it. Pasting onto any other item inserts
            // after it.
            if (destinationItem is AlgoCntrDisplayItemViewModel)
            {
                ActivedFlowVM.PastInnerCommand.Execute(null);
            }
            else
            {
                ActivedFlowVM.PastAfterCommand.Execute(null);
            }
            return;
        }
        #endregion


        #region Init

        /// <summary>
        /// 从Atom参数构建
        /// </summary>
        private void InitFlowViewModels()
        {
            // Builds one view model per flow tree in the setting's order, so FlowViewModels keeps
            // the same indices as the tree list.
            foreach (AlgoFlowTree model in AlgoAtomSetting.AlgoFlowTreeList)
            {
                var vm = new AlgoFlowTreeViewModel(model, AlgoAtom, this);
                FlowViewModels.Add(vm);
            }

            // Children are built only after every flow view model exists.
            FlowViewModels.Foreach(x =>
            {
                x.InitChilds();
            });

            // Runner items are only initialised after every tree has its children, since they
            // refer to flows across the whole list.
            FlowViewModels.Foreach(x =>
            {
                // For each flow, this gathers the runner items in every flow that refer to it. An
                // empty result skips the loop.
                GetAllChildFlowRunner(x.CurrentFlowTree)?.ForEach(a =>
                {
                    (a as AlgoCFRunnerItemViewModel).Init();
                });
            });

            // If the first flow has SequenceOfCntr 0, the SelectedFlowVM setter disables rename
            // and remove for it.
            SelectedFlowVM = FlowViewModels.FirstOrDefault();
            //增加设置default frontground
            EditingFlowVm = FlowViewModels.FirstOrDefault();
        }

        #endregion

        #region Event and messages
        /// <summary>
        /// Runs both on ZALNOVIO status events and once from the constructor. It switches this view
        /// model, four commands and every flow tree together.
        /// </summary>
        private void ZALNOVIO_StatusChanged(object sender, EventArgs e)
        {
            // IsEnabled and the flow commands follow whether the ZALNOVIO is not cycling.
            if (_zalnovioService.Status != RunningStatus.Runing)
            {
                // Rename and remove are enabled here for any selection. The SelectedFlowVM setter
                // decides them again when the selection changes.
                IsEnabled = true;
                AddChildFlowCommand.IsEnabled = true;
                RemoveChildFlowCommand.IsEnabled = true;
                ChangeFlowTreeNameCommand.IsEnabled = true;
                SaveCntrCommand.IsEnabled = true;

                FlowViewModels.Foreach(x =>
                {
                    x.IsEnabled = true;
                });
            }
            else
            {
                IsEnabled = false;
                AddChildFlowCommand.IsEnabled = false;
                RemoveChildFlowCommand.IsEnabled = false;
                ChangeFlowTreeNameCommand.IsEnabled = false;
                SaveCntrCommand.IsEnabled = false;

                FlowViewModels.Foreach(x =>
                {
                    x.IsEnabled = false;
                });
            }
        }

        /// <summary>
        /// 更改流程树名称，参考AddAtomByName
        /// </summary>
        /// <param name="obj"></param>
        private void ChangeFlowTreeName(object obj)
        {
            // Does nothing when no flow is selected.
            if (SelectedFlowVM != null)
            {
                // The dialog opens with the current edit text of the flow's name.
                var dialog = new ChangeNameDialog(TranslateHelper.Translate("Atom.AlgoCntr.ChangeName"), SelectedFlowVM.DisplayNameEditText);
                var b = dialog.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // confirmation; cancelling skips straight to the focus call.
                if (b == true)
                {
                    // An empty name leaves the flow name unchanged. Focus is still returned to the
                    // tree.
                    if (dialog.InputText != string.Empty)
                    {
                        // These names are reserved for the main flow and are refused.
                        if (dialog.InputText == "主流程" || dialog.InputText == "AlgoMainFlowTree")
                        {
                            // A reserved name shows a message and returns before the focus call,
                            // so focus is not returned to the tree in this case.
                            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"),
                                "Name Error : " + dialog.InputText, MessageBoxButtonEnum.Ok);
                            return;
                        }
                        else
                        {
                            // The new name is applied through the flow's edit text.
                            SelectedFlowVM.DisplayNameEditText = dialog.InputText;
                        }
                    }
                }

                // Focus goes back to the flow tree both after a rename and after a cancel.
                SelectedFlowVM.RaiseNotifyToFocus();
            }
        }
        #endregion
        #region Impor  Export

        /// <summary>
        /// Asks before replacing content, picks a package file, closes the child tabs and then
        /// imports in a background task behind a wizard. It returns false when the user declines or
        /// picks no file.
        /// </summary>
        protected override bool DoImport(object obj)
        {
            // 询问是否要在增加
            if (FlowViewModels.Any(x => x.CurrentFlowTree.Atoms.Count > 1) || FlowViewModels.Count > 1)
            {
                // The prompt appears when there is more than one flow, or any flow holds more than
                // one atom. A single flow with one atom imports without asking.
                if (ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox(
                            TranslateHelper.Translate("Tips"),
                            TranslateHelper.Translate("GroupModule.ViewModel.Import.Warning"),
                            System.String.Empty,
                            MessageBoxButtonEnum.YesOrNo) == MessageBoxResultExtend.No)
                {
                    return false;
                }
            }

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();

            bool ret = true;
            Exception exception = null;

            FileInfo importFinfo = null;
            // The dialog starts on the desktop and filters for .VPAlgc packages.
            if (DialogUtilities.OpenFile("(*.VPAlgc)|*.VPAlgc", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), out string file))
            {
                // An empty path counts as no choice, just like cancelling the dialog.
                if (file != string.Empty)
                {
                    importFinfo = new FileInfo(file);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Child-flow tabs are closed before importing, since they refer to view models the
            // import rebuilds.
            CloseChidFlow();

            // The wizard starts at progress 0 and offers a cancel button.
            wizardManager.Startup("ModuleImporting",
                TranslateHelper.Translate("GroupModule.ViewModel.Importing") ?? "",
                () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("ModuleImporting",
                        () =>
                        {
                            try
                            {
                                // The package is split into its folder and file name, which the
                                // import joins again.
                                ret = ImportAlgoCntrFromPackge(importFinfo.Directory!.FullName, importFinfo.Name, wizardManager);
                                wizardManager.Close();
                            }
                            catch (Exception e)
                            {
                                // The wizard is closed on both paths, and a thrown import is
                                // reported with its message.
                                wizardManager.Close();
                                ret = false;
                                exception = e;
                                RunningLog.ShowError("0x00D0000A", GetType().Name, exception?.Message ?? "");
                            }
                        });

                }, 0d, Infrastructure.ViewModels.WizardButtonEnum.Cancel);

            return ret;
        }

        /// <summary>
        /// Set only for the length of ImportAlgoCntrFromPackge, where it makes FlowTreeChanged
        /// ignore list changes.
        /// </summary>
        bool _isImporting = false;

        /// <summary>
        /// Extracts the package into a fixed folder under the temp path, loads its XML and rebuilds
        /// the atom and its flow view models on the main thread. It returns false on any failure.
        /// </summary>
        private bool ImportAlgoCntrFromPackge(string dir, string fileName, IWizardManager wizardManager)
        {
            var filePath = System.IO.Path.Combine(dir, fileName);
            var tempDir = Path.Combine(Path.GetTempPath(), "VpAlgoCntrImportTempDir");
            var IRSobj = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // While this flag is set, FlowTreeChanged ignores collection changes.
            // InitFlowViewModels rebuilds all tree view models after AlgoAtom.Import, and changes
            // reported during the import would otherwise add them twice. It is reset in the
            // finally block.
            _isImporting = true;
            try
            {
                var moudleFilepath = filePath;

                FileInfo fileInfo = new FileInfo(filePath);

                // Progress moves from 10 for extraction, to 45 for the import, to 100 in the
                // finally block.
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Extracting"), 10);
                DALMELIO.Infrastructure.Extensions.ZipHelper.ExtractZipArchive(filePath, tempDir);

                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Importing"), 45);

                // Only the first .xml file found in the extracted package is used. If there is
                // none, FirstOrDefault yields null and the FileInfo constructor throws; the catch
                // below then returns false.
                var xmlFileInfo = new FileInfo(Directory.GetFiles(tempDir).Where(x => x.EndsWith(".xml")).FirstOrDefault()
                );
                if (xmlFileInfo.Exists)
                {
                    // From here the XML path inside the extraction folder is used instead of the
                    // package path.
                    moudleFilepath = xmlFileInfo.FullName;

                    //更新动态数据，模块导入
                    IRSobj.ModuleImportPath = tempDir;

                    // The XML is loaded on the worker thread. Only the UI rebuild below goes
                    // through the dispatcher.
                    var XElementModule = XElement.Load(moudleFilepath);
                    //更新UI数据
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        // The old flow view models are cleaned before the atom's flows are
                        // replaced.
                        ClenFlowViewModels();
                        // The display cell is serialized before the import and restored
                        // afterwards, so the imported XML replaces the flows but keeps the current
                        // display layout.
                        var display = AlgoAtom.DisplayCell.Serialize();
                        AlgoAtom.Import(XElementModule);
                        AlgoAtom.DisplayCell.Deserialize(display);
                        InitFlowViewModels();
                    });
                }
                else
                {
                    // A package whose XML file is missing returns false, and the finally block
                    // still removes the temp folder.
                    return false;
                }

            }
            catch (Exception e)
            {
                // Errors are reported here and not rethrown, so the caller sees only the false
                // result.
                RunningLog.ShowError("0x00D0000B", GetType().Name, e.ToString());
                return false;
            }
            finally
            {
                // The temporary extraction folder is removed whether the import succeeds or fails.
                // The import path on the interop service is cleared again, so it only points at
                // the folder during the import.
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
                IRSobj.ModuleImportPath = string.Empty;
                _isImporting = false;
                // Progress reaches 100 even when the import failed.
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Finished"), 100);
            }

            return true;
        }

        /// <summary>
        /// The package extension, used for the export dialog filter, the default name, and mapping
        /// the package name to its inner XML name.
        /// </summary>
        private const string SegAlgoCntrImportExportExtension = ".VPAlgc";
        /// <summary>
        /// Picks the target file, handles an existing file, and runs the export in a background
        /// task behind a wizard. It returns false when the user cancels.
        /// </summary>
        protected override bool DoExport(object obj)
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();

            bool ret = true;
            Exception exception = null;

            FileInfo exportFinfo = null;
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            var msgService = ServiceManager.Instance.GetService<IMessageBoxService>();

            // The default name is the atom's display name on the desktop, for example
            // Line1.VPAlgc.
            var initialFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), $"{AlgoAtom.DisplayName}{SegAlgoCntrImportExportExtension}");

            // The dialog can change the path through the ref argument.
            if (DialogUtilities.SaveFile(ref initialFilePath, $"(*{SegAlgoCntrImportExportExtension})|*{SegAlgoCntrImportExportExtension}"))
            {
                if (initialFilePath != string.Empty)
                {
                    exportFinfo = new FileInfo(initialFilePath);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            var dir = exportFinfo.Directory.FullName;
            var fname = exportFinfo.Name;

            //如果名字已存在弹框让其选择是否更名
            if (File.Exists(Path.Combine(dir, fname)))
            {
                MessageBoxResultExtend r = msgService.ShowMessageBox(TranslateHelper.Translate("Tips"),
                                                string.Format(TranslateHelper.Translate("Atom.Module.Export.FileExistsInfo"), dir + "\\" + fname),
                                                string.Empty,
                                                MessageBoxButtonEnum.YesNoCancel);
                if (r == MessageBoxResultExtend.Cancel)
                {
                    return false;
                }
                else if (r == MessageBoxResultExtend.No)
                {
                    // Replace removes every occurrence of the extension from the name, not only
                    // the one at its end.
                    var tmname = fname.Replace(SegAlgoCntrImportExportExtension, "");
                    // Choosing No keeps both files by adding a seconds-and-milliseconds suffix.
                    // For example, Flow.VPAlgc becomes Flow_42123.VPAlgc when saved at second 42,
                    // millisecond 123.
                    fname = $"{tmname}{DateTime.Now.ToString("_ssfff")}{SegAlgoCntrImportExportExtension}";
                }
            }

            //没有目录要创建
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // NaN is passed as the wizard's progress value for export, where import passes 0.
            wizardManager.Startup("ModuleExporting", TranslateHelper.Translate("GroupModule.ViewModel.Exporting") ?? "",
                    () =>
                    {
                        ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("ModuleExporting",
                            () =>
                            {
                                try
                                {
                                    // A false result is reported with the error text produced by
                                    // the export method.
                                    ret = ExportAlgoCntrToPackge(dir, fname, wizardManager, out var errorMessage);
                                    wizardManager.Close();
                                    if (!ret)
                                    {
                                        RunningLog.ShowError("0x00D0000C", GetType().Name, errorMessage);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Unexpected exceptions close the wizard and are reported
                                    // under a separate code.
                                    wizardManager.Close();
                                    RunningLog.ShowError("0x00D0000D", GetType().Name, e.ToString());
                                    ret = false;
                                    exception = e;
                                }
                            });

                    }, double.NaN, Infrastructure.ViewModels.WizardButtonEnum.Cancel);

            return ret;
        }

        /// <summary>
        /// Writes the atom's export XML into a fixed temp folder and zips that folder to
        /// dir\fileName. It returns false with the exception text in errorMessage on any failure.
        /// </summary>
        private bool ExportAlgoCntrToPackge(string dir, string fileName, IWizardManager wizardManager, out string errorMessage)
        {
            // Empty on success.
            errorMessage = string.Empty;

            var tempDir = Path.Combine(Path.GetTempPath(), $"VpAlgoCntrExportTempDir");
            var IRSobj = ServiceManager.Instance.GetService<IRealTimeInteropService>();

            try
            {
                // Leftovers from an earlier export are removed first, so the zip contains only
                // this export's XML.
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }

                Directory.CreateDirectory(tempDir);
                // The interop service points at the temp folder while the export runs and is
                // cleared in the finally block.
                IRSobj.ModuleExportPath = tempDir;
                // The XML inside the package takes the package name with its extension swapped.
                // For example, Line1.VPAlgc contains Line1.xml.
                var filePath = Path.Combine(tempDir, fileName.Replace(SegAlgoCntrImportExportExtension, ".xml"));

                // Progress shows 65 once the XML element has been built, and 100 in the finally
                // block.
                var ele = AlgoAtom.Export();
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Export.Ziping"), 65);
                ele.SaveToDiskDirectly(filePath);
                // The whole temporary folder is zipped. Anything written there through
                // ModuleExportPath during Export ends up in the package as well.
                ZipHelper.CreateZipArchive(tempDir, Path.Combine(dir, fileName));
            }
            catch (Exception e)
            {
                // The error is both returned to the caller and written to the logger.
                errorMessage = e.ToString();
                Logger.WriteLineError(e.ToString());
                return false;
            }
            finally
            {
                wizardManager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Export.Ziping"), 100);
                // The temp folder is removed after every attempt, successful or not.
                Directory.Delete(tempDir, true);
                IRSobj.ModuleExportPath = string.Empty;
            }

            return true;
        }
        #endregion 
        #region 流程运行函数

        // 搜索结果按钮双击时触发,在错误信息栏双击时也触发
        private void FindViewModel_OnFindResultDoubleClicked(object sender, IAtom e)
        {
            // A find result and an error-list entry both lead to the same navigation.
            HitToAtom(e);
        }

        private void ErrorViewModel_MouseDoubleClicked(object sender, IAtom e)
        {
            HitToAtom(e);
        }

        /// <summary>
        /// Opens the flow that owns the atom, selects its display item and shows a loading wizard
        /// while this runs. It does nothing more when the atom has no owner flow.
        /// </summary>
        private void HitToAtom(IAtom atom)
        {
            var manager = ServiceManager.Instance.GetService<IWizardManager>();
            manager.Startup("Loading", "Loading...", () =>
            {
                // The work is queued at Loaded priority on the main dispatcher, so it runs after
                // the wizard has been shown.
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Loaded, () =>
                {
                    try
                    {
                        // The flow service maps the atom to the flow tree that contains it.
                        var flow = _algoService.GetOwnerFlow(atom);

                        if (flow is not null)
                        {
                            //编辑目标页面
                            var hitTargetFlowTree = this.FlowViewModels.FirstOrDefault(x => x.CurrentFlowTree.Id == flow.Id);
                            //跳到目标原子
                            int indexOfFlow = FlowViewModels.IndexOf(hitTargetFlowTree);
                            // The main flow is shown in place. Any other flow is opened through
                            // the flow-list path by its index.
                            if (hitTargetFlowTree is not null && hitTargetFlowTree.CurrentFlowTree.SequenceOfCntr == 0)
                            {
                                // For the main flow, the atom is selected directly in the edited
                                // tree.
                                EditingFlowVm = hitTargetFlowTree;
                                EditingFlowVm.Select(atom);
                            }
                            else
                            {
                                // Other flows are opened as a single child tab, as a double-click
                                // in the flow list would do.
                                EditFlow_FromFlowList(indexOfFlow);
                            }


                            // Makes the target flow active, selects the atom's display item and
                            // expands its parents; see AlgoGlobalSelectedItemChanged.
                            AlgoGlobalSelectedItemChanged(hitTargetFlowTree, atom);
                            // Lets the flow view model react to the hit once the atom is selected.
                            hitTargetFlowTree.RaiseOnHitAtom();

                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are logged under the owner of this settings atom instead of
                        // being shown.
                        RunningLog.WriteError(VPModule.UTILITY, nameof(AtomAlgoCntrViewModel), base.Atom.Owner, "0x00D00005", e.ToString());
                    }
                    finally
                    {
                        // The loading wizard closes in every case.
                        manager.Close();
                    }
                });
            });
        }

        private void FindViewModel_OnFindResultChanged(object sender, EventArgs e)
        {
            // 3 is the index of the find results tab in the output window.
            SelectedOutputWindowIndex = 3;
        }

        private void ErrorViewModel_OnInfoChanged(object sender, System.EventArgs e)
        {
            // 1 is the index of the error list tab in the output window.
            SelectedOutputWindowIndex = 1;
        }
        #endregion

        #region Event Callback

        /// <summary>
        /// update status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlgoAtom_StatusChanged(object sender, EventArgs e)
        {
            // Runs on each status change of the container atom. It resets flow times, updates
            // editability and, when the atom is firing or done, refreshes the child statuses.
            FlowViewModels.Foreach(x =>
                        {
                            // Every status change resets the time shown for each flow.
                            x.FlowTimeUsed = 0;
                        });

            // While the ZALNOVIO is cycling, editability is left to ZALNOVIO_StatusChanged.
            if (_zalnovioService.Status != RunningStatus.Runing)
            {
                FlowViewModels.Foreach(x =>
                {
                    // While the ZALNOVIO is not cycling, the flow trees can only be edited when this atom is not
                    // running.
                    x.IsEnabled = AlgoAtom.Status != AtomStatus.Running;
                });
            }

            // Child statuses are refreshed on the main dispatcher only when the atom is firing or
            // done.
            if (AlgoAtom.Status == AtomStatus.Firing || AlgoAtom.Status == AtomStatus.Done) ///beginrun or register input
            {
                // Invoke blocks the caller until every flow's child statuses have been refreshed
                // on the main thread.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    FlowViewModels.Foreach(x =>
                    {
                        AtomContainerObjectViewModelExtern.UpdateChildsStatus(x);
                    });
                });
            }
        }

        /// <summary>
        /// 流程列表发生改变 ，1.AtomSetting中添加新的流程 2.子流程被设置为主流程
        private void FlowTreeChanged(object sender, Core.Collections.CollectionChangedArgs<AlgoFlowTree> e)
        {
            // Skipped during an import because the whole list is rebuilt afterwards; see
            // ImportAlgoCntrFromPackge.
            if (_isImporting)
            {
                return;
            }

            // Each new tree gets a view model that is added to the end of FlowViewModels and then
            // builds its children.
            if (e.AddedItems.Any())
            {
                foreach (var item in e.AddedItems)
                {
                    var vm = new AlgoFlowTreeViewModel(item, AlgoAtom, this);
                    FlowViewModels.Add(vm);
                    vm.InitChilds();
                }
            }

            // The view model is matched to the removed tree by reference, then cleaned and
            // removed.
            if (e.RemovedItems.Any())
            {
                foreach (var rmItem in e.RemovedItems)
                {
                    var vm = FlowViewModels.FirstOrDefault(x => x.CurrentFlowTree == rmItem);
                    vm.Clean();
                    FlowViewModels.Remove(vm);
                }
            }
        }

        /// <summary>
        /// 响应当前原子选择，按组切换显示预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCurrentAtomChanged(object sender, NotifyEventArgs<IAtom> e)
        {
            // Switches the output and preview panes to the flow that owns the newly current atom.
            var flow = _algoService.GetOwnerFlow(e.Instance);

            // An atom that belongs to no flow leaves the panes unchanged.
            if (flow is null)
            {
                return;
            }

            // The owner flow of the atom is expected to have a matching view model here. A flow
            // with no view model would throw on the next line.
            var selectedVm = FlowViewModels.FirstOrDefault(x => x.CurrentFlowTree.Id == flow.Id);

            if (OutputViewModel != selectedVm.OutputViewModel)
            {
                // The OutputViewModel setter ignores the value and only raises the change
                // notification. The getter always follows EditingFlowVm.
                OutputViewModel = null;
                OutputViewModel = selectedVm.OutputViewModel;
            }

            // The property is set to null first so bindings see two changes and refresh.
            if (PreviewViewModel != selectedVm.PreviewViewModel)
            {
                // Only PreviewViewModel has a backing field, so here the new preview is actually
                // stored.
                PreviewViewModel = null;
                PreviewViewModel = selectedVm.PreviewViewModel;
            }
        }

        /// <summary>
        /// 关闭被执行器选择的流程树
        /// </summary>
        /// <param name="obj"></param>
        private void CloseSelectedChildRunFlowTree(object obj)
        {
            // Closes only the selected tab; tabs opened before and after it stay until the
            // reselect below.
            ChildRunFlowTreeList.Remove(SelectedChildRunFlowTree);
            // The field is cleared directly because the setter with null would remove every tab,
            // since IndexOf(null) is -1.
            slectedChildRunFlowTree = null;
            RaisePropertyChanged("SelectedChildRunFlowTree");

            // When the last tab is closed, the pane is hidden. Otherwise the first remaining tab
            // is reselected.
            if (ChildRunFlowTreeList.Count == 0)
            {
                ChildRunFlowTreeVisible = false;
                return;
            }

            // Selecting the first tab trims every tab after it. For tabs A, B and C, closing B
            // leaves A and C, and selecting A then removes C.
            SelectedChildRunFlowTree = ChildRunFlowTreeList.First();
        }
        #endregion








        #region Interface
        /// <summary>
        /// 双击流程列表
        /// </summary>
        /// <param name="obj"></param>
        private void EditFlow_FromFlowList(object obj)
        {
            // The command parameter must be a boxed int index into FlowViewModels.
            if (obj is int index_On_List)
            {
                //如果要编辑的是主流程，那么主流程已经在主界面绑定，直接退出
                if (index_On_List == 0)
                {
                    // Index 0 is the main flow, which is already bound in the main view, so it
                    // only becomes the editing and selected flow.
                    EditingFlowVm = FlowViewModels[index_On_List];
                    // The child-flow pane is left as it was in this branch.
                    SelectedFlowVM = FlowViewModels[index_On_List];
                }
                else//流程列表双击非主流   //重新构建vm添加子ListTree的竖直悬浮
                {
                    // The tab list is reset and the pane hidden before the new tab is added.
                    ChildRunFlowTreeList.Clear();
                    ChildRunFlowTreeVisible = false;

                    // Non-main flows are wrapped in a fresh shell. The tab list is reset, so only
                    // one flow opened from the list is shown at a time.
                    var currentVm = new AlgoCFShellViewModel(FlowViewModels[index_On_List]);
                    // The shell wraps the existing flow view model, so edits in the tab change
                    // that flow.
                    ChildRunFlowTreeList.Add(currentVm);
                    // The trail's root label shows the translated flow-list caption instead of a
                    // flow name.
                    ChildFlowRootName = TranslateHelper.Translate("Atom.AlgoCntr.FlowList");
                    RaisePropertyChanged("ChildFlowRootName");
                    // A flow opened from the flow list is shown for editing only. Its start and
                    // stop commands are replaced with the empty command.
                    currentVm.FlowInstanceViewModel.StartCntrCommand = currentVm.FlowInstanceViewModel.EmptyCommand;
                    currentVm.FlowInstanceViewModel.StopCntrCommand = currentVm.FlowInstanceViewModel.EmptyCommand;
                    // With a single tab, the setter's trim removes nothing.
                    SelectedChildRunFlowTree = currentVm;
                    ChildRunFlowTreeVisible = true;

                }
            }
        }

        /// <summary>
        /// 从运行窗体双击
        /// </summary>
        /// <param name="obj"></param>
        public void EditFlow_FromRunner(AlgoFlowTreeViewModel flowBloneTo, AlgoCFRunnerItemViewModel vm)
        {
            // Opening a runner from the main flow starts a new trail. Runners opened from child
            // flows are appended to the current trail.
            if (flowBloneTo.CurrentFlowTree.SequenceOfCntr == 0)
            {
                // Clearing the list before the null selection means the setter has nothing left to
                // trim.
                ChildRunFlowTreeList.Clear();
                SelectedChildRunFlowTree = null;
                ChildRunFlowTreeVisible = false;

                // The trail's root label takes the name of the main flow that holds the runner.
                ChildFlowRootName = flowBloneTo.DisplayName;
                RaisePropertyChanged("ChildFlowRootName");
            }

            // 重复点击不会再添加，只会重新激活SelectedChildRunFlowTree 用于切换显示
            if (!ChildRunFlowTreeList.Contains(vm))
            {
                // Adding at most once keeps each runner a single tab when it is opened again.
                ChildRunFlowTreeList.Add(vm);
            }

            //如果存在输入值则更新
            if (IsHMIRuntimeMode)
            {
                (vm.AlgoAtom as AtomChildFlowRunner).RegisterInputValue();
            }

            // Selecting the runner also removes any tabs after it; see the
            // SelectedChildRunFlowTree setter.
            SelectedChildRunFlowTree = vm;
            // The pane is shown whether the runner was newly added or already present.
            ChildRunFlowTreeVisible = true;
        }

        /// <summary>
        /// 图元别点击或者悬浮
        /// </summary>
        public void AlgoGlobalSelectedItemChanged(AlgoFlowTreeViewModel flowVm, IAtom selectedAtom = null)
        {
            // The given flow becomes the target of toolbox drops and clipboard commands.
            ActivedFlowVM = flowVm;
            FlowViewModels.Foreach(x =>
            {
                // Only the given flow, and only when an atom is given, gets its selection
                // replaced. With a null atom, its current selection is left as it is.
                if (selectedAtom != null && x == flowVm)
                {
                    // The previous selection is unmarked before the search, so it does not stay
                    // highlighted.
                    if (x.SelectedDisplayItem != null)
                    {
                        x.SelectedDisplayItem.IsItemSelected = false;
                        x.SelectedDisplayItem = null;
                    }

                    List<AlgoDisplaylItemViewModel> allItems = new List<AlgoDisplaylItemViewModel>();
                    // All matching display items in the flow are collected with no limit, and the
                    // first one is selected and expanded.
                    AtomContainerObjectViewModelExtern.GetItemViewModel(x, y => y.AlgoAtom == selectedAtom, ref allItems, int.MaxValue);
                    if (allItems.Count > 0)
                    {
                        // If the atom has no display item in this flow, the flow ends up with no
                        // selection.
                        x.SelectedDisplayItem = allItems[0];
                        x.SelectedDisplayItem.IsItemSelected = true;
                        x.SelectedDisplayItem?.ExpandAllParents();
                    }

                    allItems.Clear();
                }
                //防止多个被选中
                else if (x != flowVm && x.SelectedDisplayItem != null)
                {
                    // Other flows lose only the highlight; their SelectedDisplayItem reference is
                    // kept.
                    x.SelectedDisplayItem.IsItemSelected = false;
                }

            });

            // The preview follows the given flow even when no atom was given.
            PreviewViewModel = flowVm.PreviewViewModel;
        }

        /// <summary>
        /// 移除执行窗体的流程
        /// </summary>
        public void CloseChidFlow()
        {
            // Clears the tab list, the selection and the pane visibility. Import and flow removal
            // use it before they change the flows.
            ChildRunFlowTreeList.Clear();
            // The list is already empty, so the setter's trim removes nothing.
            SelectedChildRunFlowTree = null;
            ChildRunFlowTreeVisible = false;
        }
        #endregion

        #region ChildFlows

        /// <summary>
        /// 添加流程
        /// </summary>
        /// <param name="obj"></param>
        private void AddChildFlow(object obj)
        {
            // The new flow's view model is created by FlowTreeChanged, not here.
            AlgoAtomSetting.AddFlowTree("AlgoChildFlowTree");
        }
        /// <summary>
        /// 移除流程
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveChildFlow(object obj)
        {
            // Removal is checked in order: a selection, not the main flow, no referencing runners,
            // and the user's confirmation. It stops at the first check that fails.
            if (SelectedFlowVM == null)
            {
                return;
            }

            if (SelectedFlowVM.CurrentFlowTree.SequenceOfCntr == 0)
            {
                // The main flow is refused here too, even though the command is normally disabled
                // for it.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Warning", TranslateHelper.Translate("Atom.AlgoCntr.Message.RemoveMainFlow") ?? "", MessageBoxButtonEnum.OK);
                return;
            }

            var refrenceAtoms = GetAllChildFlowRunner(SelectedFlowVM.CurrentFlowTree);
            // A flow still referenced by child-flow runners cannot be removed. The message lists
            // the ids of those runners.
            if (refrenceAtoms.Count > 0)
            {
                // Each id is followed by a separator, for example runners 5 and 7 give "5 , 7 , ".
                var msg = "";
                refrenceAtoms.ForEach(x =>
                {
                    msg = msg + x.Id + " , ";
                });
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Warning", TranslateHelper.Translate("Atom.AlgoCntr.Message.HasRefrence") + " : " + msg, MessageBoxButtonEnum.OK);
                return;
            }

            // Answering No cancels; any other answer goes on with the removal.
            if (ServiceManager.Instance.GetService<IMessageBoxService>()
                .ShowMessageBox("Warning", TranslateHelper.Translate("Atom.AlgoCntr.Message.DeleteConfirm") + SelectedFlowVM.DisplayName, MessageBoxButtonEnum.YesOrNo) == MessageBoxResultExtend.No)
            {
                return;
            }

            // An open tab showing the flow is closed before the flow is removed from the setting.
            if (SelectedChildRunFlowTree is not null && SelectedChildRunFlowTree.FlowInstanceViewModel == SelectedFlowVM)
            {
                CloseChidFlow();
            }

            // Removing from the setting raises FlowTreeChanged, which cleans up and drops the
            // matching view model.
            AlgoAtomSetting.RemoveFlowTree(SelectedFlowVM.CurrentFlowTree);
        }

        /// <summary>
        /// Collects the runner items in every flow that refer to Xtree. It returns an empty list
        /// when none do, which RemoveChildFlow treats as safe to remove.
        /// </summary>
        public List<AlgoDisplaylItemViewModel> GetAllChildFlowRunner(AlgoFlowTree Xtree)
        {
            List<AlgoDisplaylItemViewModel> refrenceAtoms = new List<AlgoDisplaylItemViewModel>();
            foreach (var item in FlowViewModels)
            {
                // The runners come from each flow's own search, including the flow Xtree belongs
                // to.
                refrenceAtoms.AddRange(item.GetChildFlowRunner(Xtree));
            }

            return refrenceAtoms;
        }
        /// <summary>
        /// Searches flows in order and returns the first display item whose atom is the given one,
        /// or null when no flow has it.
        /// </summary>
        public AlgoDisplaylItemViewModel FindAlgoAtomViewModel(IAtom atom)
        {
            List<AlgoDisplaylItemViewModel> allItems = new List<AlgoDisplaylItemViewModel>();
            foreach (var item in FlowViewModels)
            {
                // The limit 1 stops the search at the first match, and the loop ends as soon as
                // one is found.
                AtomContainerObjectViewModelExtern.GetItemViewModel(item, x => x.AlgoAtom == atom, ref allItems, 1);
                if (allItems.Count == 1)
                {
                    break;
                }
            }

            // FirstOrDefault gives null when no flow matched.
            return allItems.FirstOrDefault();
        }
        #endregion


        public override void Validate()
        {

        }
        #region HMI

        #endregion

        #region 工具方法
        /// <summary>
        /// Picks the display item view model class by the atom's runtime type. Every branch passes
        /// the same atom, flow, container view model and parent.
        /// </summary>
        public static AlgoDisplaylItemViewModel GenDisplayItemViewModel(IAtom atom, AlgoFlowTreeViewModel flowTreeVm, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent)
        {
            // The first matching type wins, so specific atom types must stay above the
            // IContainerAtom and plain fallbacks.
            if (atom is AtomAlgoLogicElseIf)
            {
                return new AlgoElseIFItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicIF)
            {
                return new AlgoIFItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicElse)
            {
                return new AlgoElseItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicLoop)
            {
                return new AlgoLoopItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicBreak)
            {
                return new AlgoBreakItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicGroup)
            {
                return new AlgoGroupItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomChildFlowRunner)
            {
                return new AlgoCFRunnerItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicSwitch)
            {
                return new AlgoSwitchItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoLogicCase)
            {
                return new AlgoCaseItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else if (atom is AtomAlgoFlowRoot)
            {
                // A flow root gets its own type, which the toolbox double-click handler uses to
                // add tools inside it.
                return new AlgoFlowRootItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            //末尾判断代替其他处理，避免含内部原子的原子无法被建立ViewModel
            else if (atom is IContainerAtom)
            {
                // Containers without a specific view model get this type, which DoPast treats as a
                // target for pasting inside.
                return new AlgoCntrDisplayItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
            else
            {
                // Plain atoms get the base display item, and DoPast pastes after them.
                return new AlgoDisplaylItemViewModel(atom, flowTreeVm, algoCntrViewModel, parent);
            }
        }
        #endregion
    }
}
