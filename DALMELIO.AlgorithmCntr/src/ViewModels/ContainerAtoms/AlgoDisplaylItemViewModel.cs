/*
 * Wraps one algorithm atom as an item in a flow tree view. It exposes the atom's name, status,
 * timing, comment and enabled state as bindable properties, plus a set of button commands: run,
 * stop, reset, rename, comment, cut, copy, paste, delete and edit. Status changes arrive through
 * the atom's StatusChanged event and are posted to the main dispatcher, where the Run and Stop
 * commands are switched. On the flow tree's input/output-line update, each item compares the
 * selected atom's reference sources with its own, flags itself as a source or target, and
 * registers in the tree's source and target lists; tooltip rows are later built from those lists.
 * Cut and copy keep clipboard state on the container view model and the flow service, and OnClean
 * detaches both subscribed events before dropping all references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.AlgorithmCntr.ViewModels.Supports;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.Models;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    /// <summary>
    /// Several members are virtual with empty bodies here: the IsItemExpanded setter,
    /// TotalTimeUsed, DoPastItemIntoSelf, OnEnabledChanged and Init. In this base class, expanding
    /// an item or pasting into it therefore has no effect until a derived view model overrides
    /// them.
    /// </summary>
    public class AlgoDisplaylItemViewModel : ViewModel
    {
        /// <summary>
        /// Placement mode for a pending move; DoCutPast sets it only for the duration of the
        /// MoveAlgoAtom call and returns it to None right after.
        /// </summary>
        private AddDisplayItemMode currentAddMode = AddDisplayItemMode.None;
        private bool isItemSelected = false;
        private bool isItemExpanded = false;
        private bool isCustomizedNameEditable = false;
        private bool isCommentEditable = false;
        /// <summary>
        /// Cut and Copy set these clipboard flags to true; nothing in this class sets them back to
        /// false.
        /// </summary>
        private bool isBeenCut = false;
        private bool isBeenCopy = false;
        /// <summary>
        /// These three flags are recomputed on every OnUpdateInputOutputLine event from the tree's
        /// current selection; their setters notify only on an actual change.
        /// </summary>
        private bool isOutputBeenRefed = false;
        private bool isSelectedAtom = false;
        private bool isRefedSelectedAtomOutput = false;


        #region Attrib

        public IconEnum CutImage { get; set; } = IconEnum.CUT_15025;
        public IconEnum CopyImage { get; set; } = IconEnum.COPY_70027;
        public IconEnum CommentImage { get; set; } = IconEnum.Edit_35;


        /// <summary>
        /// The owning tree supplies the current selection, parent lookup, the source/target lists
        /// and the paste-after command; OnClean sets it to null.
        /// </summary>
        public AlgoFlowTreeViewModel FlowTreeViewModel { get; private set; }

        /// <summary>
        /// Holds the shared cut clipboard, the status message line, the HMI runtime flag and the
        /// flow view models checked by AlgoAtom_StatusChanged.
        /// </summary>
        public AtomAlgoCntrViewModel AlgoCntrViewModel { get; private set; }

        /// <summary>
        /// Gets or sets currently Atom.
        /// </summary>
        public IAtom AlgoAtom { get; set; }

        public virtual string TimeUsedToolTip { get; }

        /// <summary>
        /// Not stored: each access searches the tree again, so the result follows moves within the
        /// tree and is null once FlowTreeViewModel has been cleared.
        /// </summary>
        public IAtomContainerObjectViewModel Parent { get { return FlowTreeViewModel?.FindParent(this); } }

        
        

        /// <summary>
        /// Gets displayed name of atom.
        /// </summary>
        public string DisplayName
        {
            // A non-empty custom name is shown with the atom's sequence padded to three digits,
            // e.g. sequence 7 and custom name "Blob" give "007_Blob".
            get
            {
                if (AlgoAtom.CustomizedName != null && AlgoAtom.CustomizedName != String.Empty)
                {
                    return AlgoAtom.Sequence.ToString("000") + "_" + AlgoAtom.CustomizedName;
                }
                // Without a custom name, only the text after the last '-' of the atom's own
                // display name is shown, e.g. "Vision-Find" gives "Find"; a name without '-' is
                // shown whole.
                return AlgoAtom.DisplayName.Split('-').Last().ToString()??"";
            }
            set
            {
                // Unlike the CustomizedName setter, this writes without an equality check and
                // raises only DisplayName, not CustomizedName.
                AlgoAtom.CustomizedName = value;
                RaisePropertyChanged("DisplayName");
            }
        }


        public virtual FontWeight TimeUsedFontWight { get; set; } = FontWeights.Medium;

        public virtual SolidColorBrush TimeUsedBrush { get; set; } = Brushes.Gray;



        /// <summary>
        /// The icon is looked up from the atom's tool on every read; the empty setter only lets
        /// bindings write without error.
        /// </summary>
        public object Icon { get => IconRepository.GetIcon(((AtomBase)AlgoAtom).Tool.Icon); set { } }

        public string Id { get => AlgoAtom.Id; set { RaisePropertyChanged("Id"); } }
        public string CustomizedName { get => AlgoAtom.CustomizedName; 
            set 
            {
                // Writing the same name again is a no-op; a real change raises DisplayName too,
                // because DisplayName is derived from the custom name.
                if(value!= AlgoAtom.CustomizedName)
                {
                    AlgoAtom.CustomizedName = value;
                    RaisePropertyChanged("CustomizedName");
                    RaisePropertyChanged("DisplayName");
                }
            }
        }


        

        public bool IsCustomizedNameEditable
        {
            get=> isCustomizedNameEditable;
            // ChangeName sets this to true, and deselecting the item through IsItemSelected is
            // what sets it back to false.
            set
            {
                isCustomizedNameEditable = value;
                RaisePropertyChanged("IsCustomizedNameEditable");
            }
        }
        public bool IsCommentEditable
        {
            get => isCommentEditable;
            set
            {
                isCommentEditable = value;
                RaisePropertyChanged("IsCommentEditable");
            }
        }
        public String Comment
        {
            // The comment is not stored on the atom but in the flow that owns it, keyed by atom Id
            // and looked up through the flow service on every read.
            get => ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(AlgoAtom).GetComment(AlgoAtom.Id);
            set
            {
                ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(AlgoAtom).SetComment(AlgoAtom.Id,value);
                RaisePropertyChanged("Comment");
                // HasComment is derived from Comment, so it must be re-raised whenever the comment
                // is written.
                RaisePropertyChanged("HasComment");
            }
        }
        public Point CommentWindowPosition { get; set; }
        /// <summary>
        /// True for any value other than the empty string, so it follows whatever the owning flow
        /// returns for this Id.
        /// </summary>
        public bool HasComment { get => Comment != String.Empty; }

        public virtual string TimeUsed
        {
            get
            {
                // Reads the "TimeUsed" result item, casts it to double and formats it with three
                // decimals, e.g. 0.12345 becomes "0.123".
                return ((double)((AlgoAtom.CommonResultItems.GetItemByName("TimeUsed") as IDataItem)?.Value)).ToString("0.000");

            }
            set { }
        }

        public virtual string TotalTimeUsed
        {
            get => "";
            set { }
        }

        public bool IsItemSelected
        {
            get => isItemSelected;
            set
            {
                isItemSelected = value;
                RaisePropertyChanged("IsItemSelected");
                // Losing selection also ends name editing, so an edit state left on by ChangeName
                // cannot outlive the selection.
                if (!isItemSelected)
                {
                    IsCustomizedNameEditable = false;
                }
            }
        }

        public bool IsAtomEnabled
        {
            // Reads and writes the atom's flag directly; ChangeEnable additionally refreshes the
            // command's label and icon through UpdateEnabledState.
            get{ return AlgoAtom.IsEnabled; }
            set
            {
                AlgoAtom.IsEnabled=value;
                RaisePropertyChanged("IsAtomEnabled");
            }
        }


        /// <summary>
        /// Gets or sets a value that indicates if the serial FlowTreeTab expands or closes.
        /// </summary>
        public virtual bool IsItemExpanded
        {
            get => isItemExpanded;
            set
            {
            }
        }
        public AddDisplayItemMode CurrentAddMode
        {
            get => currentAddMode;
            set
            {
                currentAddMode = value;
                RaisePropertyChanged("CurrentAddMode");
            }
        }
        /// <summary>
        /// Status is a read-through of the atom; the empty setter means view updates come only from
        /// the notification in UpdateStatus.
        /// </summary>
        public AtomStatus Status { get => AlgoAtom.Status; set { } }
        /// <summary>
        /// Text of the atom's "ErrorMessage" result item, or null when no item of that name exists.
        /// </summary>
        public string Message { get => AlgoAtom.CommonResultItems.GetItemByName("ErrorMessage")?.Value.ToString(); set { } }

        /// <summary>
        /// Gets a value indicating whether the atom has been cut in copy board.
        /// </summary>
        public bool IsBeenCut
        {
            get => isBeenCut;
            set
            {
                isBeenCut = value;
                RaisePropertyChanged("IsBeenCut");
            }
        }
        /// <summary>
        /// Gets a value indicating whether the atom has been copy in copy board.
        /// </summary>
        public bool IsBeenCopy
        {
            get => isBeenCopy;
            set
            {
                isBeenCopy = value;
                RaisePropertyChanged("IsBeenCopy");
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the output-linked properties  when the selected atom has been changed.
        /// </summary>
        public bool IsOutputBeenRefed
        {
            get => isOutputBeenRefed;
            set
            {
                if(value!=isOutputBeenRefed)
                {
                    isOutputBeenRefed = value;
                    RaisePropertyChanged("IsOutputBeenRefed");
                }
            }
        }
        /// <summary>
        /// Gets a value that indicates whether the output of the selected atom in the input-linked properties when the selected atom has been changed.
        /// </summary>
        public bool IsRefedSelectedAtomOutput
        {
            get => isRefedSelectedAtomOutput;
            set
            {
                if (value != isRefedSelectedAtomOutput)
                {
                    isRefedSelectedAtomOutput = value;
                    RaisePropertyChanged("IsRefedSelectedAtomOutput");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the selected atom listview item.
        /// </summary>
        public bool IsSelectedAtom
        {
            get => isSelectedAtom;
            set
            {
                if (value != isSelectedAtom)
                {
                    isSelectedAtom = value;
                    RaisePropertyChanged("IsSelectedAtom");
                }
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Gets or sets a command to run this atom.
        /// </summary>
        public ButtonCommand RunAtomCommand { get; set; }

        /// <summary>
        /// Gets or sets a command to stop this atom.
        /// </summary>
        public ButtonCommand StopAtomCommand { get; set; }

        /// <summary>
        /// Gets or sets a command to change disable or enable of this atom.
        /// </summary>
        public ButtonCommand ChangeEnableCommand { get; set; }

        //changename
        /// <summary>
        /// Gets or sets a command to change name of this atom.
        /// </summary>
        public ButtonCommand ChangeNameCommand { get; set; }

        //editcomment
        /// <summary>
        /// Gets or sets a command to edit the comment of this atom.
        /// </summary>
        public ButtonCommand EditCommentCommand { get; set; }

        /// <summary>
        /// Gets or sets a command to delete this atom.
        /// </summary>
        public ButtonCommand DeleteCommand { get; set; }

        /// <summary>
        /// Gets or sets a command to reset the running times of this atom.
        /// </summary>
        public ButtonCommand ResetRunningTimesCommand { get; set; }

        /// <summary>
        /// Gets or sets a command to reset this atom.
        /// </summary>
        public ButtonCommand ResetCommand { get; set; }

        /// <summary>
        /// Gets or sets a command to copy atom in copy board.
        /// </summary>
        public ButtonCommand CopyCommand { get; set; }

        public ButtonCommand EditAtomCommand { get; set; }

        //		cut	

        public ButtonCommand CutAtomCommand { get; set; }

        public ButtonCommand SeperatorCommand { get; set; }
        #endregion

        /// <summary>
        /// Ordered command list for the item; it is filled only outside HMI runtime mode and stays
        /// empty otherwise.
        /// </summary>
        public ObservableCollection<ButtonCommand> Commands { get; set; } = new ObservableCollection<ButtonCommand>();

        /// <summary>
        /// Gets Displayitem class.
        /// </summary>
        public virtual DisplayItemClass ItemClass { get; set; } = DisplayItemClass.ATOM;

        /// <summary>
        /// One list instance reused by GetInputOutputTooltip, which clears and refills it on each
        /// call and returns this same instance.
        /// </summary>
        public List<AlgoDispItemInputOutputLineToolTipListItem> InputOutputToolTipList { get; set; } = new List<Supports.AlgoDispItemInputOutputLineToolTipListItem>();
        /// <summary>
        /// The parent argument is not stored; Parent is always resolved through the flow tree
        /// instead.
        /// </summary>
        public AlgoDisplaylItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent)
        {
            AlgoAtom = atom;

            // Subscribed before the synchronising call below, so status changes from here on reach
            // the view.
            AlgoAtom.StatusChanged += AlgoAtom_StatusChanged;

            FlowTreeViewModel = currentFlowTreeVM;
            AlgoCntrViewModel = algoCntrViewModel;

            // The separator entry has an empty action and only marks a break in the command list.
            SeperatorCommand = new ButtonCommand("Seperator", x => { return; }) { Description = "Seperator" };

            #region ButtonCommand
            RunAtomCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.RunAtom", true, false), RunAtom)
            {
                Icon = IconEnum.RUN_6,
                Description = TranslateHelper.Translate("Atom.AlgoCntr.RunAtom", true, false)
            };

            StopAtomCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.StopAtom", true, false), StopAtom)
            {
                Icon = IconEnum.STOP_7,
                Description = TranslateHelper.Translate("Atom.AlgoCntr.StopAtom", true, false)
            };

            // Built with the "Disable" label; UpdateEnabledState at the end of the constructor
            // switches label and icon when the atom starts out disabled.
            ChangeEnableCommand =
            new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.ChangeEnable.Disable", true, false), ChangeEnable)
            {
                Icon = IconEnum.DISABLE_70037,
                Description = TranslateHelper.Translate("Atom.AlgoCntr.ChangeEnable.Disable", true, false)
            };

            ChangeNameCommand =
            new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.ChangeName", true, false), ChangeName)
            {
                Icon = IconEnum.FILE_435_70039,
                Description = TranslateHelper.Translate("Atom.AlgoCntr.ChangeName", true, false)
            };

            EditCommentCommand =
            new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.EditComment", true, false), EditComment)
            {
                Icon = IconEnum.CHATTING_70041,
                Description = TranslateHelper.Translate("Atom.AlgoCntr.EditComment", true, false)
            };

            DeleteCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.Button.DeleteAtom", true, false), DeleteAtom)
            {
                Icon = IconEnum.CLOSE_34,
                IsShowText = false
            };

            ResetRunningTimesCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.Button.ResetRunningTimes", true, false), ResetRunningTimes)
            {
                Icon = IconEnum.RELOAD_25053,
                IsShowText = false
            };

            ResetCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.Button.Reset", true, false), Reset)
            {
                Icon = IconEnum.RESET_2000060,
                IsShowText = false
            };

            CutAtomCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.Button.Cut", true, false), Cut)
            {
                Icon = IconEnum.CUT_70028,
                IsShowText = false
            };

            CopyCommand = new ButtonCommand(TranslateHelper.Translate("Atom.AlgoCntr.Button.Copy", true, false), Copy)
            {
                Icon = IconEnum.COPY_70027,
                IsShowText = false
            };

            EditAtomCommand = new ButtonCommand(TranslateHelper.Translate("Algo.EditAtom", true, false), EditAtom)
            {
                Icon = IconEnum.SETTING_2000068,
                IsShowText = false
            };

            #endregion

            // In HMI runtime mode the Commands list is left empty, so none of these actions are
            // offered there.
            if (!algoCntrViewModel.IsHMIRuntimeMode)
            {
                // The same SeperatorCommand instance is added three times, and the paste entry is
                // the flow tree's shared PastAfterCommand rather than one owned by this item.
                Commands.AddRange(new List<ButtonCommand>
                {
                    RunAtomCommand,
                    ResetRunningTimesCommand,
                    SeperatorCommand,
                    ResetCommand,
                    ChangeNameCommand,
                    EditCommentCommand,
                    SeperatorCommand,
                    CutAtomCommand,
                    CopyCommand,
                    currentFlowTreeVM.PastAfterCommand,
                    SeperatorCommand,
                    DeleteCommand,
                    ChangeEnableCommand,
                });
            }

            // Stop starts disabled; the status sync below sets the Run/Stop pair from the atom's
            // actual status when it is allowed to run.
            StopAtomCommand.IsEnabled = false;

            // Called once with null arguments to sync the command states at creation. It returns
            // early while the ZALNOVIO service is cycling.
            AlgoAtom_StatusChanged(null, null);

            UpdateEnabledState();
            // Subscribed last, once all commands and state are set up, so the first line update
            // finds a complete item.
            FlowTreeViewModel.OnUpdateInputOutputLine += CurrentFlowTreeVM_OnSelecetedAtomChanged;
        }

        /// <summary>
        /// True unless a container parent is collapsed or one of its own ancestors is collapsed;
        /// non-container parents or no parent count as expanded, so the check recurses up to the
        /// first non-container ancestor.
        /// </summary>
        public bool IsParentExpanded()
        {
           return Parent is AlgoCntrDisplayItemViewModel parentItem && (!(parentItem.IsItemExpanded)  || !parentItem.IsParentExpanded()) ? false : true;
        }

        /// <summary>
        /// Recomputes this item's link flags against the tree's selected atom. It sets
        /// IsSelectedAtom by reference equality, then sets IsOutputBeenRefed when the selected atom
        /// reads one of this atom's outputs and IsRefedSelectedAtomOutput when this atom reads one
        /// of the selected atom's outputs. Exceptions are logged instead of propagated, so one
        /// failing item does not stop the others handling the event.
        /// </summary>
        private void CurrentFlowTreeVM_OnSelecetedAtomChanged(object sender, EventArgs e)
        {
            try
            {
                var selectedAtom = this.FlowTreeViewModel.SelectedDisplayItem?.AlgoAtom;
                IsSelectedAtom = selectedAtom == AlgoAtom;
                if (selectedAtom != null && selectedAtom.Setting != null)
                {
                    // Each reference source Id is matched against this atom's Id through
                    // IsIdMatched, which compares only the first two '_'-separated parts.
                    IsOutputBeenRefed = selectedAtom.Setting.RefSources.Any(p => IsIdMatched(p.Value.SourceId, this.AlgoAtom.Id));
                    if (IsOutputBeenRefed)
                    {
                        // Matching items are appended to the tree's shared lists, which
                        // GetInputOutputTooltip on the selected item iterates to build its
                        // tooltip.
                        FlowTreeViewModel.SourceDisplayItems.Add(this);
                    }
                    if (AlgoAtom.Setting != null)
                    {
                        IsRefedSelectedAtomOutput = AlgoAtom.Setting.RefSources.Any(p => IsIdMatched(p.Value.SourceId, selectedAtom.Id));
                    }
                    else
                    {
                        IsRefedSelectedAtomOutput = false;
                    }
                    if (IsRefedSelectedAtomOutput)
                    {
                        FlowTreeViewModel.TargetDisplayItems.Add(this);
                    }

                    // When this item sits inside a collapsed container, its link flags are copied
                    // onto the container so the collapsed group still shows the link.
                    if (Parent is AlgoCntrDisplayItemViewModel parentItem && !(parentItem.IsItemExpanded))
                    {
                        parentItem.IsOutputBeenRefed = IsOutputBeenRefed;
                        parentItem.IsRefedSelectedAtomOutput = IsRefedSelectedAtomOutput;
                    }
                }
                else
                {
                    // With no selection, or a selected atom without settings, both link flags are
                    // cleared.
                    IsOutputBeenRefed = false;
                    IsRefedSelectedAtomOutput = false;
                }
            }
            catch(Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// Builds tooltip rows describing the links between this item and the selected atom. The
        /// output section (selected atom reading this atom) returns early, so input rows are
        /// produced only when IsOutputBeenRefed is false. When currentName equals this item's
        /// DisplayName the rows show the linked data value; otherwise they show an arrow from the
        /// output to the selected atom's data item.
        /// </summary>
        public List<AlgoDispItemInputOutputLineToolTipListItem> GetSourceTargetToolInfo(string currentName)
        {
            var result = new List<AlgoDispItemInputOutputLineToolTipListItem>();

            var selectedAtom = this.FlowTreeViewModel.SelectedDisplayItem.AlgoAtom;

            if (selectedAtom != null && selectedAtom.Setting != null)
            {
                if (IsOutputBeenRefed || IsRefedSelectedAtomOutput)
                {
                    // Short name of the selected atom: the text after its last '-', used in arrow
                    // rows and input rows.
                    string atomDisplayName = selectedAtom.DisplayName.Split('-').LastOrDefault();

                    var referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
                    IAlgoCntrFlowService AlgoCntrFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();

                    if (IsOutputBeenRefed)
                    {
                        foreach (var item in selectedAtom.Setting.RefSources.Where(p => IsIdMatched(p.Value.SourceId, this.AlgoAtom.Id)))
                        {
                            var refID = item.Value.SourceId;
                            // The referenced output is resolved by exact Id in the referenced data
                            // service; when none is found the row is marked lost and named "[Lost
                            // Output]".
                            var targetAtomOutPut = referencedDataService.Items.FirstOrDefault(x => x.Id == refID);

                            // Info is reduced to its last '.'-separated segment, the name of the
                            // data item on the consuming side.
                            string targetAtomDataItem = item.Value.Info.Split('.').LastOrDefault();

                            // The comparison is by display name, not by reference: the value form
                            // is chosen whenever the hovered item's name equals this item's name.
                            if (DisplayName == currentName)
                            {
                                if (targetAtomOutPut != null)
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsOutput, selectedAtomName: DisplayName + "." + targetAtomOutPut.DisplayName, atomInfo: this.DataItemToString(targetAtomOutPut) ?? "", isOutputAtomLost: false, palingToVal: false, tailingToVal: false, tailingToOut: false, inputOutputOperators: InputOutputOperators.ShowValue);
                                    result.Add(rel);
                                }
                                else
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsOutput, selectedAtomName: DisplayName + ".[Lost Output]", atomInfo: "NULL", isOutputAtomLost: true, palingToVal: false, tailingToVal: false, tailingToOut: false, inputOutputOperators: InputOutputOperators.ShowValue);
                                    result.Add(rel);
                                }
                            }
                            else
                            {
                                if (targetAtomOutPut != null)
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsOutput, selectedAtomName: DisplayName + "." + targetAtomOutPut.DisplayName, atomInfo: atomDisplayName + "." + targetAtomDataItem, isOutputAtomLost: false, palingToVal: false, tailingToVal: false, tailingToOut: true, inputOutputOperators: InputOutputOperators.ShowArrow);
                                    result.Add(rel);

                                }
                                else
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsOutput, selectedAtomName: DisplayName + ".[Lost Output]", atomInfo: atomDisplayName + "." + targetAtomDataItem, isOutputAtomLost: true, palingToVal: false, tailingToVal: false , tailingToOut: true, inputOutputOperators: InputOutputOperators.ShowArrow);
                                    result.Add(rel);
                                }
                            }

                        }

                        return result;
                    }

                    if (IsRefedSelectedAtomOutput)
                    {
                        // Input section: this atom's own reference sources pointing at the
                        // selected atom, with the selected atom as the source in each row.
                        foreach (var item in AlgoAtom.Setting.RefSources.Where(p => IsIdMatched(p.Value.SourceId, selectedAtom.Id)))
                        {
                            var refID = item.Value.SourceId;
                            string sourceAtomDataItem = item.Value.Info.Split('.').LastOrDefault();

                            var sourceAtomOutPut = referencedDataService.Items.FirstOrDefault(x => x.Id == refID);

                            if (DisplayName == currentName)
                            {
                                if (sourceAtomOutPut != null)
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsInput, selectedAtomName: atomDisplayName + "." + sourceAtomOutPut.DisplayName, atomInfo: this.DataItemToString(sourceAtomOutPut) ?? "", isOutputAtomLost: false, palingToVal: false, tailingToVal: false, tailingToOut: false, inputOutputOperators: InputOutputOperators.ShowValue);
                                    result.Add(rel);
                                }
                                else
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsInput, selectedAtomName: atomDisplayName + ".[Lost Output]", atomInfo: "NULL", isOutputAtomLost: true, palingToVal: false, tailingToVal: false, tailingToOut: false, inputOutputOperators: InputOutputOperators.ShowValue);
                                    result.Add(rel);
                                }
                            }
                            else
                            {
                                if (sourceAtomOutPut != null)
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsInput, selectedAtomName: atomDisplayName + "." + sourceAtomOutPut.DisplayName, atomInfo: DisplayName + "." + sourceAtomDataItem, isOutputAtomLost: false, palingToVal: false, tailingToVal: true, tailingToOut: false, inputOutputOperators: InputOutputOperators.ShowArrow);
                                    result.Add(rel);

                                }
                                else
                                {
                                    var rel = new AlgoDispItemInputOutputLineToolTipListItem(mode: InputOutputItemMode.IsInput, selectedAtomName: atomDisplayName + ".[Lost Output]", atomInfo: DisplayName + "." + sourceAtomDataItem, isOutputAtomLost: true, palingToVal: false, tailingToVal: true, tailingToOut: false, inputOutputOperators: InputOutputOperators.ShowArrow);
                                    result.Add(rel);
                                }
                            }

                        }

                        return result;
                    }
                        
                }

            }

            return result;
        }

        /// <summary>
        /// Short text for a data value: images as "TypeName W×H", arrays and collections as
        /// "TypeName[count]", doubles with three decimals (2.5 becomes "2.500"), and anything else
        /// via ToString or "NULL" when the value is null.
        /// </summary>
        private string DataItemToString(IDataItem dataItem)
        {
            var value = dataItem.Value;

            if (value is IVPImage mat)
            {
                return string.Format(format: "{0} {1}×{2}", arg0: mat.GetType().Name, mat.Width, mat.Height);
            }
            // Arrays are tested before ICollection because an array also implements ICollection;
            // for an int array the type name already ends in "[]", giving e.g. "Int32[][5]".
            if (value is Array arr)
            {
                return string.Format(format: "{0}[{1}]", arg0: arr.GetType().Name, arr.Length);
            }
            if (value is ICollection col)
            {
                return string.Format(format: "{0}[{1}]", arg0: col.GetType().Name, col.Count);
            }
            if (value is double dou)
            {
                return dou.ToString("0.000");
            }
            return value != null ? value.ToString() : "NULL";
        }
        /// <summary>
        /// Refreshes and returns InputOutputToolTipList; it is empty when nothing is selected or
        /// when an exception is caught and logged.
        /// </summary>
        public List<AlgoDispItemInputOutputLineToolTipListItem> GetInputOutputTooltip()
        {
            this.InputOutputToolTipList.Clear();
            try
            {
                string currentName = this.DisplayName;
                if (this.FlowTreeViewModel.SelectedDisplayItem == null)
                {
                    return InputOutputToolTipList;
                }

                // The selected item collects rows from every registered source and target item,
                // passing its own name. Their names differ from it, so those rows take the arrow
                // form.
                if (isSelectedAtom)
                {
                    foreach (var item in FlowTreeViewModel.SourceDisplayItems)
                    {
                        this.InputOutputToolTipList.AddRange(item.GetSourceTargetToolInfo(currentName));
                    }

                    foreach (var item in FlowTreeViewModel.TargetDisplayItems)
                    {
                        this.InputOutputToolTipList.AddRange(item.GetSourceTargetToolInfo(currentName));
                    }
                }
                else
                {
                    // A non-selected item passes its own name, so its rows take the value form and
                    // show the linked data.
                    this.InputOutputToolTipList.AddRange(this.GetSourceTargetToolInfo(currentName));
                }
                    
            }
            catch(Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }

            return InputOutputToolTipList;
            
           
        }

        protected virtual void AlgoDisplaylItemViewModel_CurrentAlgoAtomChanged(object sender, NotifyEventArgs<IAtom> e)
        {
          
        }

        /// <summary>
        /// Matches only ids with exactly four '_'-separated parts whose first two parts, rejoined
        /// with '_', equal the atom Id; e.g. "A_3_x_y" matches atom "A_3", while "A_3_x" does not
        /// match anything.
        /// </summary>
        private Boolean IsIdMatched(string refSourceID, string atomID)
        {
            string[] parts = refSourceID.Split('_');

            if (parts.Length == 4 && (parts[0] + "_" + parts[1]) == atomID)
            {
                return true;
            }
            return false;
        }

        #region Command event
        /// <summary>
        /// Does nothing when the container refuses commands. Otherwise it marks this item as cut,
        /// stores it as the container's single cut context and posts a "time| text 【name】" message
        /// whose second '|'-segment the paste methods reuse.
        /// </summary>
        protected virtual void Cut(object obj)
        {
            if (!AlgoCntrViewModel.CanCommandDo())
            {
                return;
            }
            this.IsBeenCut = true;
            AlgoCntrViewModel.CutDataContext = this;
            AlgoCntrViewModel.MessageVm.Msg = $"{DateTime.Now}| {TranslateHelper.Translate("Atom.AlgoDisplaylItemViewModel.CopyBord", true, false)} 【{this.DisplayName}】 ";
        }
        protected virtual void Copy(object obj)
        {
            if (!AlgoCntrViewModel.CanCommandDo())
            {
                return;
            }
            this.IsBeenCopy = true;
            // Copy stores this view model as the container's copy context, but the paste path
            // (PaseAtom and DoCopyPast) reads the flow service's copy context instead.
            AlgoCntrViewModel.CopyDataContext = this;
            AlgoCntrViewModel.MessageVm.Msg = $"{DateTime.Now}| {TranslateHelper.Translate("Atom.AlgoDisplaylItemViewModel.CopyBord", true, false)} 【{this.DisplayName}】 ";
        }

        /// <summary>
        /// A pending copy in the flow service takes priority over a pending cut. Both branches pass
        /// AddAfter, so the mode argument does not change where the item lands; with neither
        /// pending nothing happens.
        /// </summary>
        public void PaseAtom(AddDisplayItemMode mode)
        {
            var copyCount = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAlgoAtomCopyContext().Count;

            if (copyCount > 0)
            {
                DoCopyPast(AddDisplayItemMode.AddAfter);
            }
            else if (AlgoCntrViewModel.CutDataContext != null)
            {
                DoCutPast(AddDisplayItemMode.AddAfter);
            }
        }
        /// <summary>
        /// Moves the cut item to this item's position within the same flow tree. Cross-flow moves
        /// are refused with a message box, and pasting an item onto itself is ignored.
        /// </summary>
        protected virtual void DoCutPast(AddDisplayItemMode addMode)
        {
            var cut = AlgoCntrViewModel.CutDataContext;
            var paste = this;
            if (cut.FlowTreeViewModel != paste.FlowTreeViewModel)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info", true, false)
                    , TranslateHelper.Translate("AlgoCntr.CannotCutCrossFlow", true, false), Core.Enums.MessageBoxButtonEnum.OKButton);
                return;
            }
            //stop cut and paste into itself
            if (cut == paste)
            {
                return;
            }

            CurrentAddMode = addMode;
            FlowTreeViewModel.MoveAlgoAtom(cut, paste);
            CurrentAddMode = AddDisplayItemMode.None;
            // The cut context is cleared after a successful move, so each cut can be pasted only
            // once.
            AlgoCntrViewModel.CutDataContext = null;
            // Keeps the text segment of the previous message; e.g. "12:00| Cut 【A】" splits into
            // two parts and pre becomes " Cut 【A】". A message without '|' leaves pre empty.
            var msgs = AlgoCntrViewModel.MessageVm.Msg.Split('|');
            var pre = "";
            if (msgs.Count() >= 2)
            {
                pre = msgs[1];
            }
            AlgoCntrViewModel.MessageVm.Msg = $@"{DateTime.Now}|{pre}| 【{cut.DisplayName}】 {TranslateHelper.Translate("Atom.AlgoDisplaylItemViewModel.HasPasted", true, false)}";
        }

        /// <summary>
        /// Clones the first atom in the flow service's copy context and inserts the clone next to
        /// or inside this item. The copy context is not cleared, so pasting again makes another
        /// clone.
        /// </summary>
        protected virtual void DoCopyPast(AddDisplayItemMode mode)
        {
            var offset = 0;

            var copyAtom = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAlgoAtomCopyContext().FirstOrDefault();
            if (copyAtom == null) return;
            // The target flow is set on the service before generating the new id and sequence, so
            // they come from the flow being pasted into.
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow = FlowTreeViewModel.CurrentFlowTree;
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow.GenerateIDAndSequence(out string regenerateId, out int regenerateSeq);
            ((AtomBase)copyAtom).PrepareGroupClone(regenerateId, regenerateSeq);
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().ClearCopyIDCache();
            var atomClone = copyAtom.Clone();
            // Old-to-new id mapping is registered before ExternChangeRefSources so that a cloned
            // container's internal references can be redirected; the cache is cleared afterward so
            // mappings do not leak into the next paste.
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RegisterCopyIDToCache(copyAtom.Id, atomClone.Id);
            if (atomClone is IAtomContainerObject containerClone)
            {
                AtomContainerObjectExtern.ExternChangeRefSources(containerClone);
            }
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().ClearCopyIDCache();
            ((AtomBase)copyAtom).FinishGroupClone();

            if (mode == AddDisplayItemMode.AddAfter)
            {
                // AddAfter inserts at this item's index plus one; e.g. an item at index 2 puts the
                // clone at 3, while other modes put it at 2, ahead of this item.
                offset = 1;
            }
            var msgs = AlgoCntrViewModel.MessageVm.Msg.Split('|');
            var pre = "";
            if (msgs.Count() >= 2)
            {
                pre = msgs[1];
            }
            if (mode == AddDisplayItemMode.AddInner)
            {
                // AddInner passes index -1 to this item's own DoPastItemIntoSelf, which does
                // nothing in this base class.
                DoPastItemIntoSelf(-1, new List<IAtom> { atomClone });
                AlgoCntrViewModel.MessageVm.Msg = $@"{DateTime.Now}|{pre}| 工具副本 【{atomClone.DisplayName}】 {TranslateHelper.Translate("Atom.AlgoDisplaylItemViewModel.HasPasted", true, false)}";
            }
            else
            {
                var parent = FlowTreeViewModel.FindParent(this);
                // The position is this item's index inside its parent; the clone is then inserted
                // through the parent.
                var index = parent.IndexOf(this) + offset;
                (parent as AlgoDisplaylItemViewModel).DoPastItemIntoSelf(index, new List<IAtom> { atomClone });
                AlgoCntrViewModel.MessageVm.Msg = $@"{DateTime.Now}|{pre}| 工具副本 【{atomClone.DisplayName}】 {TranslateHelper.Translate("Atom.AlgoDisplaylItemViewModel.HasPasted", true, false)}";
            }
            // Announces the clone through the flow service once it has been placed.
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RaiseCurrentAlgAtomChanged(atomClone);
        }

        /// <summary>
        /// Base implementation does nothing; container items override it to insert atoms at the
        /// given index.
        /// </summary>
        public virtual void DoPastItemIntoSelf(int index, IList<IAtom> atoms)
        {
        }

        private void Reset(object obj)
        {
            AlgoAtom.Reset();
        }
        /// <summary>
        /// Clears the run counters, then sets Status to Connected followed by Ready, so the atom
        /// ends in Ready.
        /// </summary>
        private void ResetRunningTimes(object obj)
        {
            (AlgoAtom as AtomBase).ResetRunTimes();
            AlgoAtom.Status = AtomStatus.Connected;
            AlgoAtom.Status = AtomStatus.Ready;
        }

        private void StopAtom(object obj)
        {
            // Atoms that do not implement IAtomStartStop cannot be stopped, and the command is
            // then a no-op.
            if (AlgoAtom is IAtomStartStop)
            {
                (AlgoAtom as IAtomStartStop).Stop();
            }
        }
        private void ChangeName(object obj)
        {
            
            // Editing stays flagged after the dialog closes; it is reset only when the item is
            // deselected.
            IsCustomizedNameEditable = true;
            ChangeNameDialog acvDlg = new ChangeNameDialog(TranslateHelper.Translate("Atom.AlgoCntr.ChangeName", true, false), CustomizedName);
            bool? bFinish = acvDlg.ShowDialog();

            // Only an explicit OK (true) applies the text; cancel or closing (false or null) keeps
            // the old name, and focus goes back to the tree either way.
            if (bFinish == true)
            {
                CustomizedName = acvDlg.InputText;
            }

            FlowTreeViewModel.RaiseNotifyToFocus();

        }

        private void EditComment(object obj)
        {
            // Follows the same dialog pattern as ChangeName; a confirmed text is written through
            // the Comment setter into the owning flow.
            IsCommentEditable = true;
            EditCommentDialog acvDlg = new EditCommentDialog(TranslateHelper.Translate("Atom.AlgoCntr.EditComment", true, false), Comment);
            bool? bFinish = acvDlg.ShowDialog();

            if (bFinish == true)
            {
                Comment = acvDlg.InputText;
            }

            FlowTreeViewModel.RaiseNotifyToFocus();
        }

        private void DeleteAtom(object obj)
        {
            // Makes this item the tree's selection before running the tree's delete command with
            // no argument.
            FlowTreeViewModel.SelectedDisplayItem = this;
            FlowTreeViewModel.DeleteCommand.Execute(null);
        }
        /// <summary>
        /// Toggles the atom's enabled flag, then refreshes the command's label and icon before
        /// calling the OnEnabledChanged hook.
        /// </summary>
        private void ChangeEnable(object obj)
        {
            // switch between enable and disable
            this.IsAtomEnabled = !this.IsAtomEnabled;

            UpdateEnabledState();

            OnEnabledChanged();
        }
        public virtual void OnEnabledChanged()
        {
           
        }
        private void UpdateEnabledState()
        {
            // The command always offers the opposite action: "Disable" with the disable icon while
            // enabled, "Enable" with the enable icon while disabled.
            ChangeEnableCommand.Description = IsAtomEnabled ? TranslateHelper.Translate("Atom.AlgoCntr.ChangeEnable.Disable", true, false) :TranslateHelper.Translate("Atom.AlgoCntr.ChangeEnable.Enabel", true, false);
            ChangeEnableCommand.Icon = IsAtomEnabled ? IconEnum.DISABLE_70037 : IconEnum.ENABLE_70038;
        }
        private void RunAtom(object obj)
        {
            // Runs on a thread-pool thread so the UI stays responsive; the atom must pass Validate
            // first, and atoms that are not IRunAtom are skipped.
            Task.Run(() =>
            {
                if (AlgoAtom.Validate())
                {
                    (AlgoAtom as IRunAtom)?.Run(false);
                }
            });

        }

        public virtual void MoveWith(int indexTarget, IAtomContainerObject thisParentAtom, IAtom sourceAtom)
        {
            // Delegates the insertion to the given parent atom's TempInsert at the target index.
            thisParentAtom.TempInsert(indexTarget, sourceAtom);
        }

        public virtual void AlgoAtom_StatusChanged(object sender, EventArgs e)
        {
            // Status updates are shown only while the ZALNOVIO service is not cycling. Only the first flow
            // view model's continuous-run flag is checked.
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.RUNNING)
            {
                return;
            }
            
            // Only the first flow view model's flag is checked.
            if (AlgoCntrViewModel.FlowViewModels.First().IsRunContinous)
            {
                //---sync of ui stauts issue---,because in the multi-thread env,the system invoke update "status" too much, sometimes UI does't update all status successfully.
                //                                   all StatusChangedEvent SendOrPostCallback will be stale at the time.
                return;
            }

            // The view refresh is posted to the main dispatcher because the event can be raised
            // from a worker thread, for example during RunAtom.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                UpdateStatus();
            }));
        }

        /// <summary>
        /// Raises change notifications for all bound status properties, then makes Run and Stop
        /// mutually exclusive: while the atom is Running only Stop is enabled and visible,
        /// otherwise only Run.
        /// </summary>
        public virtual void UpdateStatus()
        {
            try
            {
                RaisePropertyChanged("Status");
                RaisePropertyChanged("TimeUsed");
                RaisePropertyChanged("TotalTimeUsed");
                RaisePropertyChanged("Message");

                if (AlgoAtom != null && AlgoAtom.Status == AtomStatus.Running)
                {
                    // The null checks matter because a refresh posted by BeginInvoke can run after
                    // OnClean has set the commands and the atom to null.
                    if (StopAtomCommand != null)
                        StopAtomCommand.IsEnabled = true;
                    if (RunAtomCommand != null)
                        RunAtomCommand.IsEnabled = false;
                    if (StopAtomCommand != null)
                        StopAtomCommand.IsVisible = true;
                    if (RunAtomCommand != null)
                        RunAtomCommand.IsVisible = false;
                }
                else
                {
                    if (StopAtomCommand != null)
                        StopAtomCommand.IsEnabled = false;
                    if (RunAtomCommand != null)
                        RunAtomCommand.IsEnabled = true;
                    if (StopAtomCommand != null)
                        StopAtomCommand.IsVisible = false;
                    if (RunAtomCommand != null)
                        RunAtomCommand.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are written to the running log under a fixed code instead of being
                // thrown on the dispatcher.
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.MODULE_MAIN, GetType().Name, "0x00D0001A", ex.ToString());
            }
        }

        public virtual void Init()
        {
            
        }
        /// <summary>
        /// A failed validation marks the atom Broken; a passing one leaves the current status
        /// unchanged.
        /// </summary>
        public virtual void Validate()
        {
            if (!this.AlgoAtom.Validate())
            {
                AlgoAtom.Status = AtomStatus.Broken;
            }
        }

        /// <summary>
        /// call Atom service to change Atom Ini value
        /// </summary>
        public virtual void EditSelectedAtom()
        {
            try
            {
                var selectedAtom = this.AlgoAtom;
                var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                var atomKeeper = realTimeInteropService.Atom;
                // The interop service's current atom is swapped to this atom while the modal
                // settings window is open, then set back to the atom held before.
                realTimeInteropService.Atom = selectedAtom;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.ATOM_SETTING_WND, selectedAtom);
                realTimeInteropService.Atom = atomKeeper;
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00D00015", GetType().Name, ex.ToString());
            }
        }

        private void EditAtom(object obj)
        {
            EditSelectedAtom();
        }

        public void ExpandAllParents()
        {
            // Walks up through the tree, asking each ancestor of this view-model type to expand,
            // and stops at the first parent that is not one.
            if (FlowTreeViewModel.FindParent(this) is AlgoDisplaylItemViewModel parentItem)
            {
                parentItem.IsItemExpanded = true;
                parentItem.ExpandAllParents();
            }
        }
        #endregion

        /// <summary>
        /// Detaches from the atom and the tree before clearing the references, since the
        /// unsubscribe calls still need both objects; afterward every command and the command list
        /// are dropped.
        /// </summary>
        protected override void OnClean()
        {
            AlgoAtom.StatusChanged -= AlgoAtom_StatusChanged;
            FlowTreeViewModel.OnUpdateInputOutputLine -= CurrentFlowTreeVM_OnSelecetedAtomChanged;
            
            FlowTreeViewModel = null;
            AlgoCntrViewModel = null;
            
            AlgoAtom = null;

            RunAtomCommand = null;
            StopAtomCommand = null;
            ChangeEnableCommand = null;
            ChangeNameCommand = null;
            EditCommentCommand = null;
            DeleteCommand = null;
            ResetRunningTimesCommand = null;
            ResetCommand = null;
            CutAtomCommand = null;
            CopyCommand = null;
            EditAtomCommand = null;
            SeperatorCommand = null;
            // The shared list is cleared before the reference is dropped, so any view still bound
            // to it sees it emptied.
            Commands.Clear();
            Commands = null;

            base.OnClean();
        }
    }
}
