/*
 * Backs the settings editor of a Cognex VisionPro tool block atom. It keeps the CogToolBlock's
 * input and output terminals in step with the atom's ref input items and output items, manages
 * record outputs in a common or an advanced record mode, and runs import, export and a debug-only
 * comparison against a saved .evrinex file. Changes flow both ways: terminal events arrive through
 * the ToolBlock*Command handlers and are pushed into the item collection view models, while
 * collection edits arrive through OnRefInputItemChanged and OnOutputChanged and are applied to the
 * tool block. The shared _ignoreTrigger flag stops each side from echoing the other's change back.
 * InitializeSettingItems must run before the handlers, since most of them read _setting.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;
using Microsoft.Win32;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.EvrinexCompare;
using DALMELIO.CognexExt.UserControls.AtomSetting.Cognex;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DALMELIO.Core.UtilityService;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingToolBlockViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Casts the atom to AtomToolBlock and marks it as being edited; OnClean clears that flag
        /// again, so the two calls bracket the editor's lifetime. The constructor only wires
        /// commands. View model state built from the setting is created later in
        /// InitializeSettingItems, and the record mode lambdas below read _setting, so they rely on
        /// that having run first.
        /// </summary>
        public AtomSettingToolBlockViewModel(IAtom atom)
            : base(atom)
        {
            (atom as AtomToolBlock).IsEditing = true; 
            ImportCommand.IsVisible = true;
            ExportCommand.IsVisible = true;
            // Each terminal command receives a NotifyEventArgs wrapper from the tool block editor.
            // The handlers pattern-match its payload and silently ignore any other argument type.
            ToolBlockInputAddedCommand = new Command("ToolBlockInputAdded", OnToolBlockInputAddedCommandExecuted);
            ToolBlockInputRemovedCommand = new Command("ToolBlockInputRemoved", OnToolBlockInputRemovedCommandExecuted);
            ToolBlockInputMovedCommand = new Command("ToolBlockInputMoved", OnToolBlockInputMovedCommandExecuted);
            ToolBlockInputRenamedCommand = new Command("ToolBlockInputRenamed", OnToolBlockInputRenamedCommandExecuted);
            ToolBlockOutputAddedCommand = new Command("ToolBlockOutputAdded", OnToolBlockOutputAddedCommandExecuted);
            ToolBlockOutputRemovedCommand = new Command("ToolBlockOutputRemoved", OnToolBlockOutputRemovedCommandExecuted);
            ToolBlockOutputMovedCommand = new Command("ToolBlockOutputMoved", OnToolBlockOutputMovedCommandExecuted);
            ToolBlockOutputRenamedCommand = new Command("ToolBlockOutputRenamed", OnToolBlockOutputRenamedCommandExecuted);
            DropDownOpenedCommand = new Command("DropDownOpened", OnDropDownOpenedCommandExecuted);
            // AddRecord and RemoveRecord act on whichever record list RecordMode selects at the
            // moment they run.
            AddRecordCommand = new ButtonCommand("AddRecord", OnAddRecordCommandExecuted) { Icon = IconEnum.Add }; 
            RemoveRecordCommand = new ButtonCommand("RemoveRecord", OnRemoveRecordCommandExecuted) { Icon = IconEnum.Remove }; 
            // Runs after a click on the common mode radio. The RecordMode setter sets
            // _isRecordModeChanged only when the mode really changed, so a click on the mode that
            // is already selected returns here with nothing to do. When advanced records exist,
            // the user must confirm, because switching discards them together with the output
            // items named after them; cancelling writes Advanced back.
            RecordCommonModeClickCommand = new ButtonCommand("RecordCommonModeClick", x =>
            {
                if (!_isRecordModeChanged)
                {
                    _isRecordModeChanged = false;
                    return;
                }
                if (_setting.AdvancedRecords.Count > 0)
                {
                    var mes = ServiceManager.Instance.GetService<IMessageBoxService>();
                    // Translate prefixes the key with Atom.ToolBlock.; a null translation becomes
                    // an empty message text.
                    var res = mes.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToSwitchRecordMode?") ?? "", MessageBoxButtonEnum.OkCancel, true);
                    if (res == MessageBoxResultExtend.OK)
                    {
                        RecordMode = ToolBlockRecordMode.Common;
                        // clear
                        AdvancedRecordVMs.Clear();
                        // Each advanced record owns an output item of the same name, added by
                        // OnAddRecordCommandExecuted, so those outputs are removed before the
                        // record list itself is cleared.
                        foreach (var item in _setting.AdvancedRecords)
                        {
                            Atom.RemoveOutputItemByName(item.Name);
                        }
                        _setting.AdvancedRecords.Clear();
                    }
                    else
                        RecordMode = ToolBlockRecordMode.Advanced;
                }
                else
                    RecordMode = ToolBlockRecordMode.Common;

                // Writing RecordMode above sets the flag again, so it is reset last; otherwise the
                // next click would act even though no new mode change happened.
                _isRecordModeChanged = false;
            });
            // Mirror of the common mode command. Switching to advanced discards the common records
            // and their output items after confirmation, and cancelling writes Common back so the
            // displayed mode matches the records that were kept. With no common records the switch
            // happens without asking.
            RecordAdvancedModeClickCommand = new ButtonCommand("RecordAdvancedModeClick", x =>
            {
                if (!_isRecordModeChanged)
                {
                    _isRecordModeChanged = false;
                    return;
                }

                if (_setting.CommonRecords.Count > 0)
                {
                    var mes = ServiceManager.Instance.GetService<IMessageBoxService>();
                    var res = mes.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToSwitchRecordMode?") ?? "", MessageBoxButtonEnum.OkCancel, true);
                    if (res == MessageBoxResultExtend.OK)
                    {
                        RecordMode = ToolBlockRecordMode.Advanced;
                        // clear
                        CommonRecordVMs.Clear();
                        foreach (var item in _setting.CommonRecords)
                        {
                            Atom.RemoveOutputItemByName(item.Name);
                        }

                        _setting.CommonRecords.Clear();
                    }
                    else
                        RecordMode = ToolBlockRecordMode.Common;
                }
                else
                    RecordMode = ToolBlockRecordMode.Advanced;

                _isRecordModeChanged = false;
            });
            // Opens the graphic selection popup for one advanced record. The record's graphic
            // configuration is first merged with the current tool block, then the view model's
            // graphic list is rebuilt from the merged result before the model is handed over. The
            // argument is expected to be an AdvancedRecordItemViewModel; any exception thrown
            // along the way is caught and logged under the atom name.
            EditGraphicCommand = new ButtonCommand("EditGraphic", x =>
            {
                var toolBlockAtom = Atom as AtomToolBlock;

                var cogService = ServiceManager.Instance.GetService<ICogService>();
                try
                {
                    var vm = x as AdvancedRecordItemViewModel;
                    var result = (vm.Item as AdvancedRecordItem).Graphics;
                    toolBlockAtom.MergeResultGraphicConfig(ref result, _setting.ToolBlockData.ToolBlock);
                    (vm.Item as AdvancedRecordItem).Graphics = result;
                    vm.UpdateGraphicViewModels(vm.Item as AdvancedRecordItem);

                    // The popup takes its record view model and a fresh SelectGraphicControl from
                    // the interop service, so both are set before ShowWindow opens it.
                    var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                    realTimeInteropService.AdvancedRecordItemViewModel = vm;
                    realTimeInteropService.SelectCogGraphicControl = new SelectGraphicControl() { Margin = new Thickness(20) };
                    var pwService = ServiceManager.Instance.GetService<IWindowPopupService>();
                    pwService.ShowWindow(WindowType.SelectGraphic);
                }
                catch (Exception e)
                {
                    RunningLog.ShowError("0x00410A55", Atom?.Name, e.ToString());
                }
            });

            CompareCommand = new ButtonCommand("Compare", OnCompareCommandExecuted) { Icon = IconEnum.compare, IsShowText = true };
            // The compare button is shown only when the FactoryDebug/IsDebugMode application
            // setting equals "1"; a missing setting defaults to "0" and hides it.
            CompareCommand.IsVisible = ResourceManager.AppSettings("FactoryDebug", "IsDebugMode", "0") == "1" ? true : false;
        }

        /// <summary>
        /// Re-entrancy guard shared by every sync handler. While one handler edits the tool block
        /// or an item collection, the events that edit raises on the other side find the flag set
        /// and return at once, so a change is applied once instead of bouncing between the two
        /// sides.
        /// </summary>
        private bool _ignoreTrigger;
        /// <summary>
        /// Typed view of InputSetting, assigned in InitializeSettingItems; holds the tool block
        /// data, the input items, both record lists, the record mode and the panel visibility.
        /// </summary>
        private AtomToolBlockSetting _setting;
        private AtomRefInputItemCollectionControlViewModel _inputItemCollectionViewModel;
        private OutputItemCollectionControlViewModel _outputItemCollectionViewModel;
        private CogToolBlock _toolBlock;
        private List<string> _recordNames;
        private List<string> _imageNames;
        /// <summary>
        /// Set by the RecordMode setter when the mode really changes, then consumed and reset by
        /// the two record mode click commands.
        /// </summary>
        private bool _isRecordModeChanged;
        ObservableCollection<CommonRecordItemViewModel> _commonRecordVMs = new ObservableCollection<CommonRecordItemViewModel>();
        ObservableCollection<AdvancedRecordItemViewModel> _advancedRecordVMs = new ObservableCollection<AdvancedRecordItemViewModel>();
        /// <summary>
        /// Width restored for the right column when inputs and outputs are shown again; 450 until
        /// the view writes a new width.
        /// </summary>
        private double _rightSideColumnPreviousWidth = 450d;
        /// <summary>
        /// Prefix for generated record names; GetNewRecordName appends a number to it.
        /// </summary>
        private string _defaultRecordName = "Record";

        #region command
        public ICommand ImportEvrinexCommand { get; private set; }
        public ICommand ExportEvrinexCommand { get; private set; }
        public ICommand ToolBlockInputAddedCommand { get; private set; }
        public ICommand ToolBlockInputRemovedCommand { get; private set; }
        public ICommand ToolBlockInputMovedCommand { get; private set; }
        public ICommand ToolBlockInputRenamedCommand { get; private set; }
        public ICommand ToolBlockOutputAddedCommand { get; private set; }
        public ICommand ToolBlockOutputRemovedCommand { get; private set; }
        public ICommand ToolBlockOutputMovedCommand { get; private set; }
        public ICommand ToolBlockOutputRenamedCommand { get; private set; }
        public ICommand DropDownOpenedCommand { get; private set; }
        public ButtonCommand CompareCommand { get; private set; }

        public ICommand AddRecordCommand { get; private set; }
        public ICommand RemoveRecordCommand { get; private set; }
        public ICommand RecordCommonModeClickCommand { get; private set; }
        public ICommand RecordAdvancedModeClickCommand { get; private set; }
        public ICommand EditGraphicCommand { get; private set; }
        #endregion

        #region property
        public override AtomSettingWindowSize WindowSize { get { return AtomSettingWindowSize.ToolBlock; } }
        public AtomRefInputItemCollectionControlViewModel InputItemCollectionViewModel
        {
            get { return _inputItemCollectionViewModel; }
            set
            {
                _inputItemCollectionViewModel = value;
                RaisePropertyChanged(nameof(InputItemCollectionViewModel));
            }
        }

        public OutputItemCollectionControlViewModel OutputItemCollectionViewModel
        {
            get { return _outputItemCollectionViewModel; }
            set
            {
                _outputItemCollectionViewModel = value;
                RaisePropertyChanged(nameof(OutputItemCollectionViewModel));
            }
        }

        /// <summary>
        /// Created in InitializeSettingItems and cleaned in DoOnClean, so it is null before
        /// initialization and after cleanup. Its setter raises no change notification.
        /// </summary>
        public EnumSettableRadiosHeaderViewModel RecordModeViewModel { get; set; }
        /// <summary>
        /// Stored on the setting, so the panel state is kept with the atom. Changing it also raises
        /// ExpanderVisibility and RightColumnWidth, which are computed from this value and have no
        /// notifications of their own.
        /// </summary>
        public Visibility InputOutputVisibility
        {
            get
            {
                return _setting.IsInputOutputVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                _setting.IsInputOutputVisible = value == Visibility.Visible;
                RaisePropertyChanged(nameof(InputOutputVisibility));
                RaisePropertyChanged(nameof(ExpanderVisibility));
                RaisePropertyChanged(nameof(RightColumnWidth));
            }
        }

        /// <summary>
        /// Always the opposite of InputOutputVisibility: the expander shows only while the
        /// input/output panel is collapsed.
        /// </summary>
        public Visibility ExpanderVisibility
        {
            get
            {
                return InputOutputVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// A shown panel uses the last width written through the setter (450 until then); a
        /// collapsed panel gets a fixed 46. The setter only records the width and raises nothing.
        /// </summary>
        public GridLength RightColumnWidth
        {
            get
            {
                return InputOutputVisibility == Visibility.Visible ? new GridLength(_rightSideColumnPreviousWidth) : new GridLength(46);
            }
            set
            {
                _rightSideColumnPreviousWidth = value.Value;
            }
        }

        public CogToolBlock ToolBlock
        {
            get { return _toolBlock; }
            set
            {
                _toolBlock = value;
                RaisePropertyChanged(nameof(ToolBlock));
            }
        }

        /// <summary>
        /// Replaced wholesale in InitializeSettingItems; the add and remove commands edit it in
        /// step with _setting.CommonRecords.
        /// </summary>
        public ObservableCollection<CommonRecordItemViewModel> CommonRecordVMs
        {
            get
            {
                return _commonRecordVMs;
            }
            set
            {
                _commonRecordVMs = value;
                RaisePropertyChanged(nameof(CommonRecordVMs));
            }
        }

        /// <summary>
        /// Replaced wholesale in InitializeSettingItems; kept in step with _setting.AdvancedRecords
        /// by the add, remove and mode switch commands.
        /// </summary>
        public ObservableCollection<AdvancedRecordItemViewModel> AdvancedRecordVMs
        {
            get
            {
                return _advancedRecordVMs;
            }
            set
            {
                _advancedRecordVMs = value;
                RaisePropertyChanged(nameof(AdvancedRecordVMs));
            }
        }
        /// <summary>
        /// Backed by _setting.RecordMode. A real change raises notification and sets
        /// _isRecordModeChanged, which tells the click commands that a switch needs handling;
        /// assigning the current mode does nothing at all.
        /// </summary>
        public ToolBlockRecordMode RecordMode
        {
            get
            {
                return _setting.RecordMode;
            }
            set
            {
                if (_setting.RecordMode == value)
                    return;

                _setting.RecordMode = value;
                RaisePropertyChanged(nameof(RecordMode));

                _isRecordModeChanged = true;

            }
        }

        /// <summary>
        /// Backed by _setting.SaveAll; assigning the current value raises no notification.
        /// </summary>
        public bool SaveAll
        {
            get
            {
                return _setting.SaveAll;
            }
            set
            {
                if (_setting.SaveAll == value)
                    return;

                _setting.SaveAll = value;
                RaisePropertyChanged(nameof(SaveAll));
            }
        }

        /// <summary>
        /// Filled from the atom on the tool block's task at initialization and whenever a drop-down
        /// opens.
        /// </summary>
        public List<string> RecordNames
        {
            get { return _recordNames; }
            set
            {
                _recordNames = value;
                RaisePropertyChanged(nameof(RecordNames));
            }
        }

        /// <summary>
        /// Also refreshed by UpdateAdvancedItemRecordName after an input is renamed, removed or
        /// retyped.
        /// </summary>
        public List<string> ImageNames
        {
            get { return _imageNames; }
            set
            {
                _imageNames = value;
                RaisePropertyChanged(nameof(ImageNames));
            }
        }
        #endregion
        #region command execute function
        /// <summary>
        /// Adds a record in the current mode. Each record gets a matching ICogRecord output item on
        /// the atom under the same name, which is why GetNewRecordName looks for free names among
        /// the atom's outputs.
        /// </summary>
        private void OnAddRecordCommandExecuted(object obj)
        {
            if (_setting.RecordMode == ToolBlockRecordMode.Common)
            {
                var setting = new CommonRecordItem()
                {
                    Name = GetNewRecordName(),
                };
                _setting.CommonRecords.Add(setting);
                var vm = new CommonRecordItemViewModel(setting);
                CommonRecordVMs.Add(vm);
                Atom.AddOutputItem(setting.Name, false, typeof(ICogRecord), null, true);
            }
            else
            {

                // Advanced records start from their default graphics merged with the current tool
                // block, so the new record's graphic list is filled before its view model is built
                // from it.
                var setting = new AdvancedRecordItem()
                {
                    Name = GetNewRecordName(),
                };

                var atom = Atom as AtomToolBlock;
                var result = setting.Graphics;
                atom.MergeResultGraphicConfig(ref result, _setting.ToolBlockData.ToolBlock);
                setting.Graphics = result;
                _setting.AdvancedRecords.Add(setting);
                var vm = new AdvancedRecordItemViewModel(setting);
                AdvancedRecordVMs.Add(vm);

                Atom.AddOutputItem(setting.Name, false, typeof(ICogRecord), null, true);

            }
        }

        /// <summary>
        /// Removes the given record view model, its setting item and its output item. Nothing
        /// happens when the argument type does not match the current mode, for example a common
        /// record view model while in advanced mode. The output is looked up by name first because
        /// it may already be gone.
        /// </summary>
        private void OnRemoveRecordCommandExecuted(object obj)
        {
            if (_setting.RecordMode == ToolBlockRecordMode.Common)
            {
                if (obj is CommonRecordItemViewModel vm)
                {
                    CommonRecordVMs.Remove(vm);
                    _setting.CommonRecords.Remove(vm.Item as CommonRecordItem);

                    if (Atom.OutputItems.ContainsByName(vm.Name))
                    {
                        Atom.RemoveOutputItemByName(vm.Name);
                    }
                }
            }
            else if (_setting.RecordMode == ToolBlockRecordMode.Advanced)
            {
                if (obj is AdvancedRecordItemViewModel vm)
                {
                    AdvancedRecordVMs.Remove(vm);
                    _setting.AdvancedRecords.Remove(vm.Item as AdvancedRecordItem);

                    if (Atom.OutputItems.ContainsByName(vm.Name))
                    {
                        Atom.RemoveOutputItemByName(vm.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the atom's input data into the tool block through ICogService.ExecuteInTask,
        /// under a task name built from the atom id like the other tool block calls here;
        /// exceptions are logged rather than rethrown.
        /// </summary>
        private void SetInputData()
        {
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            cogService.ExecuteInTask(Atom.Id, $"ToolBlockViewModel_{Atom.Id}", () =>
            {
                try
                {
                    (Atom as AtomToolBlock).SetInputData();
                }
                catch (Exception e)
                {
                    RunningLog.ShowError("0x00410A56", Atom?.Name, e.ToString());
                }
            });
        }

        /// <summary>
        /// Exports the tool block to a .evrinex file, offering "1.evrinex" on the desktop as the default
        /// name. The export itself runs in a background task while a wizard shows progress, and the
        /// wizard is always closed afterwards.
        /// </summary>
        protected override bool DoExport(object obj)
        {
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string fileName = Path.Combine(desktopPath, $"1.evrinex");
            // The dialog may change fileName through ref before it is used; false is returned when
            // the user cancels.
            if (DialogUtilities.SaveFile(ref fileName, "evrinex file(*.evrinex)|*.evrinex", null))
            {
                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                wizardManager.Startup("Exporting", TranslateHelper.Translate("Atom.ToolBlock.Exporting", true, false) ?? "", () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Exporting", () =>
                    {
                        try
                        {
                            (Atom as AtomToolBlock).ExportToolBlock(fileName);
                        }
                        catch (Exception e)
                        {
                            RunningLog.ShowError("0x00410A58", Atom?.Name, e.ToString());
                        }
                        finally
                        {
                            wizardManager.Close();
                        }
                    });
                });
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Imports a .evrinex file into the atom and then rebuilds every sub view model from the
        /// reloaded setting.
        /// </summary>
        protected override bool DoImport(object obj)
        {
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The dialog opens in the desktop folder; false is returned when the user cancels.
            if (DialogUtilities.OpenFile("evrinex file(*.evrinex)|*.evrinex", desktopPath, out string fullPath))
            {
                var atom = Atom as AtomToolBlock;
                var rtn = true;
                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                wizardManager.Startup("Importing", TranslateHelper.Translate("Atom.ToolBlock.Importing", true, false) ?? "", () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Importing", () =>
                    {
                        try
                        {
                            // InitializeSettingItems has to follow ImportToolBlock because it
                            // reads the reloaded setting. An exception from the import skips the
                            // rebuild and sets rtn to false.
                            atom.ImportToolBlock(fullPath);
                            InitializeSettingItems();
                        }
                        catch (Exception e)
                        {
                            rtn = false;
                            RunningLog.ShowError("0x00410A57", Atom?.Name, e.ToString());
                        }
                        finally
                        {
                            wizardManager.Close();
                        }
                    });
                });
                return rtn;
            }
            else
                return false;
        }

        /// <summary>
        /// Mirrors a terminal added in the tool block editor into the ref input items. A name that
        /// is already present means the add came from OnRefInputItemChanged or duplicates an item,
        /// so it is skipped. The item is inserted at the terminal's index so both lists keep the
        /// same order, e.g. a terminal added as the third input lands at index 2.
        /// </summary>
        private void OnToolBlockInputAddedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>> e)
                {
                    var terminal = e.Instance.NewValue;
                    if (_setting.InputItems.Any(x => x.Name == terminal.Name))
                    {
                        // Early returns reset the flag themselves; the finally block resets it as
                        // well.
                        _ignoreTrigger = false;
                        return;
                    }

                    var index = _setting.ToolBlockData.ToolBlock.Inputs.IndexOf(terminal);
                    InputItemCollectionViewModel.InsertInputItem(index, terminal.Name, terminal.ValueType);
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Removes the matching ref input item only when both its name and its type agree with the
        /// removed terminal. Advanced records that referenced the input by name are then set to an
        /// empty record name, even when no ref item matched.
        /// </summary>
        private void OnToolBlockInputRemovedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>> e)
                {
                    var terminal = e.Instance.OldValue;

                    var refItem = _setting.InputItems.FirstOrDefault(x => x.Name == terminal.Name);
                    if (refItem != null && terminal.ValueType == refItem.Type)
                    {
                        InputItemCollectionViewModel.RemoveInputItem(refItem);
                    }
                    UpdateAdvancedItemRecordName(terminal.Name, string.Empty);
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// The tool block has already moved the terminal, so the terminal now at newIndex is the
        /// moved one. If its ref item is missing or already sits at newIndex the two lists agree
        /// and nothing moves; otherwise the ref item collection is moved by the same indices, e.g.
        /// 0 to 2.
        /// </summary>
        private void OnToolBlockInputMovedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<int>> e)
                {
                    var oldIndex = e.Instance.OldValue;
                    var newIndex = e.Instance.NewValue;

                    var terminal = _setting.ToolBlockData.ToolBlock.Inputs[newIndex];
                    var refItem = _setting.InputItems.FirstOrDefault(x => x.Name == terminal.Name);
                    if (refItem == null || _setting.InputItems.IndexOf(refItem) == newIndex)
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    InputItemCollectionViewModel.MoveInputItem(oldIndex, newIndex);
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Renames the ref input item that carries the old name, then renames record bindings, so
        /// an advanced record bound to input A follows it to B.
        /// </summary>
        private void OnToolBlockInputRenamedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<string>> e)
                {
                    var oldName = e.Instance.OldValue;
                    var newName = e.Instance.NewValue;

                    var refItem = _setting.InputItems.FirstOrDefault(x => x.Name == oldName);
                    if (refItem != null)
                    {
                        InputItemCollectionViewModel.RenameInputItem(refItem, oldName, newName);
                    }
                    UpdateAdvancedItemRecordName(oldName, newName);
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }


        /// <summary>
        /// Output counterpart of the input add handler, checking the atom's OutputItems for a name
        /// clash. The output item is appended rather than inserted at the terminal's index.
        /// </summary>
        private void OnToolBlockOutputAddedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>> e)
                {
                    var terminal = e.Instance.NewValue;
                    if (Atom.OutputItems.Items.Any(x => x.Name == terminal.Name))
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    OutputItemCollectionViewModel.AddOutputItem(terminal.Name, terminal.ValueType);
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Removes the atom output item only when its name and type match the removed terminal;
        /// unlike inputs, record names are not touched here.
        /// </summary>
        private void OnToolBlockOutputRemovedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>> e)
                {
                    var terminal = e.Instance.OldValue;

                    var outputItem = Atom.OutputItems.Items.FirstOrDefault(x => x.Name == terminal.Name);
                    if (outputItem != null && terminal.ValueType == outputItem.Type)
                    {
                        OutputItemCollectionViewModel.RemoveOutputItem(outputItem);
                    }
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Moves the output item by the terminal's old and new indices when an output of that name
        /// exists. Unlike the input handler it does not first check whether the item already sits
        /// at newIndex.
        /// </summary>
        private void OnToolBlockOutputMovedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<int>> e)
                {
                    var oldIndex = e.Instance.OldValue;
                    var newIndex = e.Instance.NewValue;

                    var terminal = _setting.ToolBlockData.ToolBlock.Outputs[newIndex];
                    if (Atom.OutputItems.Items.FirstOrDefault(x => x.Name == terminal.Name) == null)
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    OutputItemCollectionViewModel.MoveOutputItem(oldIndex, newIndex);
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Renames the atom output item that carries the old name. Record bindings are not updated
        /// for outputs.
        /// </summary>
        private void OnToolBlockOutputRenamedCommandExecuted(object obj)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (obj is NotifyEventArgs<ValueChangedEventArgs<string>> e)
                {
                    var oldName = e.Instance.OldValue;
                    var newName = e.Instance.NewValue;

                    var outputItem = Atom.OutputItems.Items.FirstOrDefault(x => x.Name == oldName);
                    if (outputItem != null)
                    {
                        OutputItemCollectionViewModel.RenameOutputItem(outputItem, oldName, newName);
                    }
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Refreshes the record and image name lists each time a drop-down opens, running on the
        /// tool block's task keyed by the atom id.
        /// </summary>
        private void OnDropDownOpenedCommandExecuted(object obj)
        {
            var atom = Atom as AtomToolBlock;
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            cogService.ExecuteInTask(Atom.Id, $"ToolBlockViewModel_{Atom.Id}", () =>
            {
                RecordNames = atom.GetRecordNames();
                ImageNames = atom.GetImageNames();
            });
        }
        #endregion

        /// <summary>
        /// Builds the editor state from InputSetting. DoOnClean first detaches the handlers and
        /// cleans the previous collection view models, which matters when an import calls this
        /// again. If InputSetting is not an AtomToolBlockSetting, _setting becomes null and nothing
        /// else is built.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            DoOnClean();
            this._setting = InputSetting as AtomToolBlockSetting;
            if (this._setting != null)
            {
                if (InputItemCollectionViewModel != null)
                {
                    InputItemCollectionViewModel.RefInputItemChanged -= OnRefInputItemChanged;
                }
                // The input collection edits _setting.InputItems, and its RefInputItemChanged
                // event drives OnRefInputItemChanged, which applies each change to the tool block
                // terminals. New inputs default to the object type and the name prefix Input.
                var collectionVM = new AtomRefInputItemCollectionControlViewModel(Atom, _setting.InputItems, null)
                {
                    DefaultType = typeof(object),
                    DefaultName = "Input",
                    
                };
                this.InputItemCollectionViewModel = collectionVM;
                this.InputItemCollectionViewModel.RefInputItemChanged += OnRefInputItemChanged;


                if (OutputItemCollectionViewModel != null)
                {
                    OutputItemCollectionViewModel.OutputChanged -= OnOutputChanged; 
                }
                // Items edited here are the atom's own OutputItems, which also hold the record
                // outputs; OutputChanged drives OnOutputChanged.
                OutputItemCollectionViewModel = new OutputItemCollectionControlViewModel(Atom, Atom.OutputItems)
                {
                    DefaultType = typeof(object),
                    DefaultName = "Output",
                    IsEditable = true
                };
                OutputItemCollectionViewModel.OutputChanged += OnOutputChanged;

                // Radio header for the record mode. A selection asks for confirmation and sets
                // RecordMode on OK; on cancel the radio whose value equals the current mode is
                // selected again. The second lambda supplies the current mode for display.
                RecordModeViewModel = new EnumSettableRadiosHeaderViewModel("Atom.ToolBlock.RecordMode", typeof(ToolBlockRecordMode), x =>
                {
                    var mes = ServiceManager.Instance.GetService<IMessageBoxService>();
                    var res = mes.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToSwitchRecordMode?") ?? "", MessageBoxButtonEnum.OkCancel, true);
                    if (res == MessageBoxResultExtend.OK)
                    {
                        RecordMode = (ToolBlockRecordMode)x;
                    }
                    else
                        RecordModeViewModel.SelectedItem = RecordModeViewModel.Items.FirstOrDefault(b => (ToolBlockRecordMode)b.Value == RecordMode);
                }, () =>
                {
                    return RecordMode;
                });

                var atom = Atom as AtomToolBlock;

                // Each advanced record's graphic configuration is merged with the current tool
                // block before view models are built from it.
                foreach (var item in _setting.AdvancedRecords)
                {
                    var result = item.Graphics;
                    atom.MergeResultGraphicConfig(ref result, _setting.ToolBlockData.ToolBlock);
                    item.Graphics = result;
                }

                CommonRecordVMs = new ObservableCollection<CommonRecordItemViewModel>(_setting.CommonRecords.Select(x => new CommonRecordItemViewModel(x)));
                AdvancedRecordVMs = new ObservableCollection<AdvancedRecordItemViewModel>(_setting.AdvancedRecords.Select(x => new AdvancedRecordItemViewModel(x)));
                // ToolBlock is exposed for the editor control; the sync handlers still go through
                // _setting.ToolBlockData.ToolBlock.
                ToolBlock = _setting.ToolBlockData.ToolBlock;
                var cogService = ServiceManager.Instance.GetService<ICogService>();
                // The name lists are read on the tool block's task rather than on the calling
                // thread.
                cogService.ExecuteInTask(Atom.Id, $"ToolBlockViewModel_{Atom.Id}", () =>
                {
                    RecordNames = atom.GetRecordNames();
                    ImageNames = atom.GetImageNames();
                });
            }
        }

        /// <summary>
        /// Applies a change made in the ref input collection to the tool block's Inputs terminals;
        /// RefChangeMode selects the case. Each case returns early when the tool block already
        /// matches, so a change that is already applied is not applied twice.
        /// </summary>
        private void OnRefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> args)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (mode == RefChangeMode.Type)
                {
                    // A value type is changed by removing the terminal and inserting a new one of
                    // the new type at the same index, so order is kept: Input2 at index 1 going
                    // from object to double becomes a new double terminal at index 1. Records
                    // bound to it are cleared because the old terminal is gone.
                    var refItem = args.Source as RefInputItem;
                    var newType = (Type)args.NewValue;
                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    var terminal = toolBlock.Inputs[refItem.Name];
                    if (terminal == null || terminal.ValueType == newType)
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    var index = toolBlock.Inputs.IndexOf(terminal);
                    toolBlock.Inputs.Remove(terminal);
                    var newTerminal = new CogToolBlockTerminal(refItem.Name, newType);
                    toolBlock.Inputs.Insert(index, newTerminal); 
                   
                    UpdateAdvancedItemRecordName(terminal.Name, string.Empty);
                }
                else if (mode == RefChangeMode.Rename)
                {
                    // Renames the terminal in place. If setting Name throws, the ref item, which
                    // already carries newName, is renamed back to oldName so the two lists stay
                    // alike; with _ignoreTrigger still set, that revert does not come back into
                    // this handler.
                    var oldName = args.OldValue as string;
                    var newName = args.NewValue as string;

                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (!toolBlock.Inputs.Contains(oldName))
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    var terminal = toolBlock.Inputs[oldName];
                    try
                    {
                        terminal.Name = newName;
                        UpdateAdvancedItemRecordName(oldName, newName);
                    }
                    catch
                    {
                        var refItem = _setting.InputItems.FirstOrDefault(x => x.Name == newName);
                        InputItemCollectionViewModel.RenameInputItem(refItem, newName, oldName);
                    }
                }
                else if (mode == RefChangeMode.AddItem)
                {
                    // AddItem hands the ref item to the atom's SetInputData directly on the
                    // calling thread, not through the tool block task used by this class's own
                    // SetInputData.
                    var refItem = (args.Source as RefInputItem);
                    (Atom as AtomToolBlock).SetInputData(refItem);
                }
                else if (mode == RefChangeMode.Added)
                {
                    // Appends a terminal with the item's name and type unless a terminal of that
                    // name already exists.
                    var refItem = (args.NewValue as RefInputItem);
                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (toolBlock.Inputs.Contains(refItem.Name))
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    var terminal = new CogToolBlockTerminal(refItem.Name, refItem.Type);
                    toolBlock.Inputs.Add(terminal);
                }
                else if (mode == RefChangeMode.Removed)
                {
                    // Removes the terminal only when both name and type match the removed item,
                    // then clears record bindings to that name either way.
                    var refItem = (args.OldValue as RefInputItem);
                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (toolBlock.Inputs.Contains(refItem.Name) && toolBlock.Inputs[refItem.Name].ValueType == refItem.Type)
                    {
                        toolBlock.Inputs.Remove(refItem.Name);
                    }
                    UpdateAdvancedItemRecordName(refItem.Name, string.Empty);
                }
                else if (mode == RefChangeMode.Moved)
                {
                    // The ref item collection is already reordered, so the item now at newIndex is
                    // the moved one. Its terminal is moved to newIndex when its current index
                    // differs; the terminal's own index, not oldIndex, is used as the source.
                    var oldIndex = (int)args.OldValue;
                    var newIndex = (int)args.NewValue;
                    var refItem = _setting.InputItems[newIndex];

                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (toolBlock.Inputs.Contains(refItem.Name))
                    {
                        var terminal = toolBlock.Inputs[refItem.Name];
                        var terminalIndex = toolBlock.Inputs.IndexOf(terminal);
                        if (terminalIndex != newIndex)
                            toolBlock.Inputs.Move(terminalIndex, newIndex);
                    }
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Output counterpart of OnRefInputItemChanged, applying OutputChangeMode changes from the
        /// output collection to the tool block's Outputs terminals. Unlike the input side it never
        /// touches record bindings or image names.
        /// </summary>
        private void OnOutputChanged(object sender, OutputChangeMode mode, ExtendedValueChangedEventArgs<object> args)
        {
            if (_ignoreTrigger)
                return;

            _ignoreTrigger = true;
            try
            {
                if (mode == OutputChangeMode.ChangeType)
                {
                    var outputItem = args.Source as IOutputItem;
                    var newType = (Type)args.NewValue;
                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    var terminal = toolBlock.Outputs[outputItem.Name];
                    if (terminal == null || terminal.ValueType == newType)
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    // Same replace-at-index approach as for inputs: the old terminal is removed
                    // and a new one with the new type is inserted where it was.
                    var index = toolBlock.Outputs.IndexOf(terminal);
                    toolBlock.Outputs.Remove(terminal);
                    var newTerminal = new CogToolBlockTerminal(outputItem.Name, newType);
                    toolBlock.Outputs.Insert(index, newTerminal);
                }
                else if (mode == OutputChangeMode.Rename)
                {
                    var oldName = args.OldValue as string;
                    var newName = args.NewValue as string;

                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (!toolBlock.Outputs.Contains(oldName))
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    var terminal = toolBlock.Outputs[oldName];
                    try
                    {
                        // If the tool block refuses the new name by throwing, the output item is
                        // renamed back from newName to oldName while the guard is still set.
                        terminal.Name = newName;
                    }
                    catch
                    {
                        var outputItem = Atom.OutputItems.Items.FirstOrDefault(x => x.Name == newName);
                        OutputItemCollectionViewModel.RenameOutputItem(outputItem, newName, oldName);
                    }
                }
                else if (mode == OutputChangeMode.AddItem)
                {
                    // For outputs, AddItem carries the new item in NewValue and appends a terminal
                    // of the same name and type when none exists.
                    var outputItem = (args.NewValue as IOutputItem);
                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (toolBlock.Outputs.Contains(outputItem.Name))
                    {
                        _ignoreTrigger = false;
                        return;
                    }

                    var terminal = new CogToolBlockTerminal(outputItem.Name, outputItem.Type);
                    toolBlock.Outputs.Add(terminal);
                }
                else if (mode == OutputChangeMode.DeleteItem)
                {
                    // Removes the terminal only when its name and value type both match the
                    // deleted output item.
                    var outputItem = (args.OldValue as IOutputItem);
                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (toolBlock.Outputs.Contains(outputItem.Name) && toolBlock.Outputs[outputItem.Name].ValueType == outputItem.Type)
                    {
                        toolBlock.Outputs.Remove(outputItem.Name);
                    }
                }
                else if (mode == OutputChangeMode.MoveItem)
                {
                    var oldIndex = (int)args.OldValue;
                    var newIndex = (int)args.NewValue;
                    // The output view models are already reordered, so the item at newIndex is the
                    // one that moved; its terminal is moved there if it sits elsewhere.
                    var outputItem = OutputItemCollectionViewModel.OutputViewModels[newIndex].OutputItem;

                    var toolBlock = _setting.ToolBlockData.ToolBlock;
                    if (toolBlock.Outputs.Contains(outputItem.Name))
                    {
                        var terminal = toolBlock.Outputs[outputItem.Name];
                        var terminalIndex = toolBlock.Outputs.IndexOf(terminal);
                        if (terminalIndex != newIndex)
                            toolBlock.Outputs.Move(terminalIndex, newIndex);
                    }
                }
            }
            finally
            {
                _ignoreTrigger = false;
            }
        }

        /// <summary>
        /// Merges graphics for every advanced record once more so the stored configuration matches
        /// the tool block at close, then lets the base clean up, drops the tool block and terminal
        /// commands, detaches the collection view models and finally clears IsEditing set in the
        /// constructor. The atom is cast before base.OnClean runs and reused after it.
        /// </summary>
        protected override void OnClean()
        {
            var atom = Atom as AtomToolBlock;
            foreach (var item in _setting.AdvancedRecords)
            {
                var result = item.Graphics;
                atom.MergeResultGraphicConfig(ref result, _setting.ToolBlockData.ToolBlock);
                item.Graphics = result;
            }
            base.OnClean();
            ToolBlock = null;
            ToolBlockInputAddedCommand = null;
            ToolBlockInputRemovedCommand = null;
            ToolBlockInputMovedCommand = null;
            ToolBlockInputRenamedCommand = null;
            ToolBlockOutputAddedCommand = null;
            ToolBlockOutputRemovedCommand = null;
            ToolBlockOutputMovedCommand = null;
            ToolBlockOutputRenamedCommand = null;
            DoOnClean();
            atom.IsEditing = false;
        }

        /// <summary>
        /// Detaches each sync handler before cleaning its collection view model, so events raised
        /// while cleaning no longer reach this class, and nulls all three view models so
        /// InitializeSettingItems starts fresh.
        /// </summary>
        private void DoOnClean()
        {
            if (InputItemCollectionViewModel != null)
            {
                InputItemCollectionViewModel.RefInputItemChanged -= OnRefInputItemChanged;
                InputItemCollectionViewModel.Clean();
            }

            InputItemCollectionViewModel = null;

            if (OutputItemCollectionViewModel != null)
            {
                OutputItemCollectionViewModel.OutputChanged -= OnOutputChanged;
                OutputItemCollectionViewModel.Clean();
            }

            OutputItemCollectionViewModel = null;

            RecordModeViewModel?.Clean();
            RecordModeViewModel = null;
        }
        /// <summary>
        /// Looks up translation keys under the Atom.ToolBlock. prefix.
        /// </summary>
        private string Translate(string key)
        {
            return TranslateHelper.Translate("Atom.ToolBlock." + key, true, false);
        }

        /// <summary>
        /// Returns Record followed by the smallest positive number whose name is not yet an output
        /// of the atom, counting from 1. With outputs Record1 and Record3, Record2 is returned;
        /// with none, Record1. Any output, not only records, blocks a name.
        /// </summary>
        private string GetNewRecordName()
        {
            var count = 1;
            while (Atom.OutputItems.ContainsByName($"{_defaultRecordName}{count}"))
            {
                count++;
            }
            return $"{_defaultRecordName}{count}";
        }

        /// <summary>
        /// Points advanced records that referenced oldName to newName; an empty newName unbinds
        /// them. Common records are left alone, and in common mode only ImageNames is refreshed.
        /// ImageNames is read directly here, not through the tool block task used elsewhere.
        /// </summary>
        private void UpdateAdvancedItemRecordName(string oldName, string newName)
        {
            if (_setting.RecordMode == ToolBlockRecordMode.Advanced)
            {
                foreach (var item in AdvancedRecordVMs.Where(x => x.Record == oldName))
                {
                    item.Record = newName;
                }
            }
            ImageNames = (Atom as AtomToolBlock).GetImageNames();
        }

        /// <summary>
        /// Index of the script chosen in the compare view.
        /// </summary>
        private int _selectedScriptTbIndex;

        /// <summary>
        /// A changed index loads that script's code lines before the value is stored and notified;
        /// assigning the same index loads nothing.
        /// </summary>
        public int SelectedScriptTbIndex
        {
            get { return _selectedScriptTbIndex; }
            set
            {
                if (value != _selectedScriptTbIndex)
                {
                    SelectTbNameChanged(value);
                }
                _selectedScriptTbIndex = value;
                this.RaisePropertyChanged(nameof(SelectedScriptTbIndex));
            }
        }
        /// <summary>
        /// Result of the last Compare run; its oldCodes and newCodes tables feed the two code
        /// panes.
        /// </summary>
        private EvrinexCompareTool compare;
        /// <summary>
        /// Compares the tool block with its saved .evrinex in a background task behind a wizard. The
        /// message then depends on the tri-state result of Compare.
        /// </summary>
        private void OnCompareCommandExecuted(object obj)
        {
            var wizard = ServiceManager.Instance.GetService<IWizardManager>();

            // A true value shows a finished message and empties the diff and code lists, false
            // reports that nothing changed, and null reports a missing evrinex file.
            bool? compareRet = true;
            wizard.Startup("Comparing", $" comparing...", () =>
            {
                Task.Run(() =>
                {
                    compareRet = Compare(wizard);
                    wizard.Close();
                });
            });

            if (compareRet == true)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "compare finished , please read operator log", MessageBoxButtonEnum.OK, true);
                DiffText.Clear();
                OldCodes.Clear();
                NewCodes.Clear();
            }
            else if (compareRet == false)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "this toolblock has no changes", MessageBoxButtonEnum.OK, true);

            }
            else if (compareRet == null)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "not found the evrinex file, the zalnovio should been save first", MessageBoxButtonEnum.OK, true);
            }

        }

        /// <summary>
        /// Copies the code lines of the script at index into OldCodes and NewCodes. The same index
        /// is applied to both tables through ElementAt on their Values, so the two tables have to
        /// list scripts in the same order. Indexes outside the newCodes count are ignored and leave
        /// the panes as they were.
        /// </summary>
        private void SelectTbNameChanged(int index)
        {
            if (compare.newCodes.Count > index && index >= 0)
            {
                OldCodes.Clear();
                NewCodes.Clear();

                OldCodes.AddRange(compare.oldCodes.Values.ElementAt(index));
                NewCodes.AddRange(compare.newCodes.Values.ElementAt(index));
            }
        }

        /// <summary>
        /// true compare finished
        /// false no changes
        /// null not found the evrinex file
        /// </summary>
        /// <param name="wizard"></param>
        public bool? Compare(IWizardManager wizard)
        {
            // The bound collections are cleared through the main dispatcher because Compare is
            // called from a background task.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                DiffText.Clear();
                OldCodes.Clear();
                NewCodes.Clear();
            });
            // A new EvrinexCompareTool is made for every run, so tables from an earlier run are
            // not reused.
            compare = new EvrinexCompareTool(Atom.DisplayName, null);
            // Compares against the current evrinex path, and falls back to the old evrinex path when that
            // file does not exist. A null result from the tool is reported as a missing file.
            var compareEvrinexPath = _setting.GetEvrinexFilePath();

            if (!File.Exists(compareEvrinexPath))
            {
                compareEvrinexPath = _setting.GetOldEvrinexFilePath();
            }
            // A null result from the tool maps to null, an empty list to false, and any other list
            // to true.
            var res = compare.Compare(compareEvrinexPath, ToolBlock);
            if (res != null)
            {
                if (res.Count == 0)
                    return false;

                // Results are published on the dispatcher: diff lines, script names from newCodes,
                // then index 0. SelectTbNameChanged(0) is called directly because the
                // SelectedScriptTbIndex setter loads code only when the index changes, and it may
                // already be 0 from an earlier run.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    DiffText.AddRange(res);
                    ScriptTbNames.Clear();
                    ScriptTbNames.AddRange(compare.newCodes.Keys);
                    SelectedScriptTbIndex = 0;
                    SelectTbNameChanged(0);
                });
                return true;
            }
            return null;
        }

        /// <summary>
        /// Diff lines from the last comparison; cleared at the start of each run.
        /// </summary>
        public ObservableCollection<string> DiffText { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// Script names from the last comparison, in newCodes key order, so a position here matches
        /// the index SelectTbNameChanged uses.
        /// </summary>
        public ObservableCollection<string> ScriptTbNames { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Code lines of the selected script from the comparison's old and new tables, replaced
        /// whenever the selected script changes.
        /// </summary>
        public ObservableCollection<CodeLine> OldCodes { get; set; } = new ObservableCollection<CodeLine>();
        public ObservableCollection<CodeLine> NewCodes { get; set; } = new ObservableCollection<CodeLine>();
    }
}
