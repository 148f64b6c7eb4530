/*
 * Presents the pin-parameter rows of a set-pin atom as row view models and forwards every edit and
 * selection to the atom's AtomSetPinSetting, which holds the actual data. Changes come back one
 * way: the setting raises PinRowChanged, and Setting_PinRowChanged adds, removes, rebuilds or
 * reorders RowVMs and then re-announces the selection and the derived lists. Row and pin selection
 * is not stored here; CurrentRowVM and CurrentPinVM look up the view model whose name matches
 * Setting.CurrentRow or Setting.CurrentPin, so names act as keys. SelectedIndex indexes RowNames,
 * where entry 0 stands for all rows and entry n for RowVMs[n-1], and EditPinVMs follows it. The
 * tool-editing commands copy a pin's rectangle into a VisionPro tool, show a shared editor window,
 * then apply the edited rectangle back to the pin's row as deltas.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.SearchMax;
using Cognex.VisionPro.ToolBlock;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using SearchPinMethod = DALMELIO.Models.Base.Specific.DLSetPin.SearchPinMethod;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// 行参数表ViewModel
    /// </summary>
    public class PinRowCollectionViewModel : ViewModel
    {
        /// <summary>
        /// Transform handed to every row view model. Rows built in the constructor get whatever Mat
        /// holds at that moment, which is still null, so they receive the transform only when Mat
        /// is assigned later.
        /// </summary>
        private ICogTransform2D _mat;
        /// <summary>
        /// Backing field of Image; OnClean drops it without raising a change notification.
        /// </summary>
        private ICogImage _image;

        /// <summary>
        /// 作用于整个类的按钮
        /// </summary>
        public List<ButtonCommand> ButtonCommands { get; } = new List<ButtonCommand>();

        /// <summary>
        /// Each command is assigned once in the constructor, and its handler reads the current
        /// selection when it runs, not when the command is created.
        /// </summary>
        public ButtonCommand AddCommand { get; }
        public ButtonCommand MoveUpCommand { get; }
        public ButtonCommand MoveDownCommand { get; }
        public ButtonCommand RemoveRowCommand { get; }
        public ButtonCommand CopyRowCommand { get; }
        public ButtonCommand FitRowCommand { get; }
        public ButtonCommand LockAllCommand { get; }
        public ButtonCommand SingleLockCommand { get; }
        public ButtonCommand RunRowCommand { get; }
        public ButtonCommand RunSelectedPinsCommand { get; }
        public ButtonCommand ImportROICommand { get; }
        public ButtonCommand ExportROICommand { get; }
        public ButtonCommand SetROICommand { get; }
        public ButtonCommand UpdateParameterToOtherPinCommand { get; }
        public ButtonCommand EditToolCommand { get; }

        /// <summary>
        /// Holds one view model per PinParameterRow, in the order the rows were passed in or later
        /// moved to. Lookups by name use FirstOrDefault, so two rows with the same name would
        /// always resolve to the first.
        /// </summary>
        public ObservableCollection<PinRowViewModel> RowVMs { get; set; } = new ObservableCollection<PinRowViewModel>();


        /// <summary>
        /// 本套工作流程对象
        /// </summary>
        public AtomSetPin Atom { get; }

        /// <summary>
        /// 当前配置器
        /// </summary>
        public AtomSetPinSetting Setting => Atom.Setting as AtomSetPinSetting;

        /// <summary>
        /// Index into RowNames, not into RowVMs: 0 means all rows and n means RowVMs[n-1]. It
        /// starts at 1, the first row.
        /// </summary>
        private int _selectedIndex = 1;

        /// <summary>
        /// Built fresh on every read, so bound lists see a change only after
        /// RaisePropertyChanged(nameof(RowNames)), which is raised after rows are added, removed,
        /// renamed, rebuilt or moved.
        /// </summary>
        public List<string> RowNames
        {
            get
            {
                // The translated all-rows entry goes first so that list positions line up with
                // SelectedIndex; for example, rows A and B give [All, A, B], and index 2 selects
                // B.
                List<string> ls = new List<string>()
                {
                    TranslateHelper.Translate("Atom.SetPin.All",true,false),
                };
                ls.AddRange(RowVMs.Select(x => x.Name));
                return ls;
            }
        }

        /// <summary>
        /// 当前配置器里用于创建Mask和ROI的转换矩阵
        /// </summary>
        public ICogTransform2D Mat
        {
            get => _mat;
            set
            {
                // Setting the transform always raises a notification and pushes the value to each
                // existing row. Rows added afterwards read Mat in their constructor instead.
                _mat = value;
                RaisePropertyChanged(nameof(Mat));

                // 通知下面的引脚矩形对象
                foreach (var vm in RowVMs)
                {
                    vm.Mat = value;
                }
            }
        }

        /// <summary>
        /// Stored for binding; setting it raises a change notification even when the value is
        /// unchanged.
        /// </summary>
        public ICogImage Image
        {
            get => _image;
            set
            {
                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }

        /// <summary>
        /// 当前选中的引脚
        /// </summary>
        public PinRectViewModel CurrentPinVM
        {
            get
            {
                // The selected pin is resolved in two steps: first the row whose name equals the
                // selected pin's row name, then the pin in that row with the same pin name. A miss
                // at either step gives null.
                if (Setting.CurrentPin == null) return null;

                var rowVM = RowVMs.FirstOrDefault(x => x.Name == Setting.CurrentPin?.Row.Name);

                if (rowVM == null) return null;

                var pinVM = rowVM.PinVMs.FirstOrDefault(x => x.Name == Setting.CurrentPin?.Name);
                return pinVM;
            }
            set
            {
                var rowVM = RowVMs.FirstOrDefault(x => x.Name == Setting.CurrentPin?.Row.Name);
                var pinVM = rowVM?.PinVMs.FirstOrDefault(x => x.Name == Setting.CurrentPin?.Name);
                // Returns early when both sides are null or the names already match. This stops a
                // view that writes the value back from selecting the same pin again and raising
                // more notifications. Pins are compared by name only.
                if ((pinVM == null && value == null) || pinVM?.Name == value?.Name) return;
                // The selection itself lives in Setting. This class refreshes its views only when
                // Setting reports PinRowChangeMode.SelectionChanged.
                if (value != null) Setting.SelectPin(value.Pin);
                else Setting.ClearSelection();
                RaisePropertyChanged(nameof(CurrentPinVM));
            }
        }


        /// <summary>
        /// 当前选中的行
        /// </summary>
        public PinRowViewModel CurrentRowVM
        {
            get
            {
                // Looks up the row view model by the name of the setting's current row, so a row
                // renamed in the setting is found only under its new name.
                if (Setting.CurrentRow == null) return null;
                return RowVMs.FirstOrDefault(x => x.Name == Setting.CurrentRow?.Name);
            }
            set
            {
                var rowVM = RowVMs.FirstOrDefault(x => x.Name == Setting.CurrentRow?.Name);
                // Same name-based early return as CurrentPinVM, so assigning the already selected
                // row does nothing. Assigning null clears both the row and the pin selection in
                // the setting.
                if ((value == null && rowVM == null) || value?.Name == rowVM?.Name) return;
                if (value != null) Setting.SelectRow(value.Row);
                else Setting.ClearSelection();
                RaisePropertyChanged(nameof(CurrentRowVM));
            }
        }

        /// <summary>
        /// 选中当前名称的行
        /// </summary>
        public int SelectedIndex
        {
            // Clamps the stored index to the row count. With 3 rows a stored 5 reads as 3, and
            // with no rows the default 1 reads as 0, the all-rows entry.
            get => RowVMs.Count >= _selectedIndex ? _selectedIndex : RowVMs.Count;
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
                // EditPinVMs depends on the index, so it is re-announced together with it.
                RaisePropertyChanged(nameof(EditPinVMs));
                // Index 0 only changes the edit list and leaves the row selection alone.
                if (value > 0)
                {
                    // For n > 0, the setting selects RowVMs[n-1] only if that row is not already
                    // current. For example, choosing index 2 while the first row is current
                    // selects RowVMs[1]. Without this check, the write-back from UpdateSelection
                    // would call SelectRow again.
                    if (CurrentRowVM == null || value - 1 != RowVMs.IndexOf(CurrentRowVM))
                    {
                        Setting.SelectRow(RowVMs[value - 1].Row);
                    }
                }
            }
        }

        /// <summary>
        /// Setting.NeedCreateROIGraphic的双向绑定
        /// </summary>
        public bool NeedCreateROIGraphic
        {
            // Reads straight through to Setting. The setter skips equal values, so a two-way
            // binding does not raise redundant notifications.
            get => Setting.NeedCreateROIGraphic;
            set
            {
                if (Setting.NeedCreateROIGraphic == value) return;
                Setting.NeedCreateROIGraphic = value;
                RaisePropertyChanged(nameof(NeedCreateROIGraphic));
            }
        }

        public PinLabelMode LabelGraphicMode
        {
            // Follows the same pass-through pattern as NeedCreateROIGraphic, for the mode the pin
            // labels are drawn in.
            get => Setting.LabelGraphicMode;
            set
            {
                if (Setting.LabelGraphicMode == value) return;
                Setting.LabelGraphicMode = value;
                RaisePropertyChanged(nameof(LabelGraphicMode));
            }
        }


        /// <summary>
        /// 取消当前引脚矩形与当前行的选中
        /// </summary>
        public void ClearSelection()
        {
            // This method and those below delegate to Setting and never touch RowVMs directly. The
            // view models follow only when Setting raises PinRowChanged.
            Setting.ClearSelection();
        }

        /// <summary>
        /// 选中行
        /// </summary>
        /// <param name="row"></param>
        public void SelectRow(PinParameterRow row)
        {
            Setting.SelectRow(row);
        }

        /// <summary>
        /// 选中引脚
        /// </summary>
        /// <param name="pin"></param>
        public void SelectPin(PinParameter pin)
        {
            Setting.SelectPin(pin);
        }

        /// <summary>
        /// 重命名行
        /// </summary>
        public bool RenameRow(PinRowViewModel rowVM, string newName)
        {
            // A null row view model is reported as failure instead of being passed on; otherwise
            // the result comes from Setting.RenameRow.
            if (rowVM == null) return false;
            return Setting.RenameRow(rowVM.Row, newName);
        }

        /// <summary>
        /// 更新行的引脚数量
        /// </summary>
        public void UpdatePinCount(PinRowViewModel rowVM, int count)
        {
            // A null row view model is ignored. If the setting reports PinChanged for this row,
            // the row view model is replaced, so references to the old rowVM stop reflecting the
            // row.
            if (rowVM == null) return;
            Setting.UpdatePinCount(rowVM.Row, count);
        }

        /// <summary>
        /// 更新行的首个引脚序号
        /// </summary>
        public bool UpdateFirstPinIndex(PinRowViewModel rowVM, int index)
        {
            // Works like RenameRow: null gives false, and otherwise the setting decides whether
            // the index is accepted.
            if (rowVM == null) return false;
            return Setting.UpdateFirstPinIndex(rowVM.Row, index);
        }

        /// <summary>
        /// 通知所有行状态变化
        /// </summary>
        public void NotifyStatusChanged()
        {
            // Called after each run command, so every row refreshes the status it shows for its
            // pins.
            foreach (var rowVM in RowVMs)
            {
                rowVM.NotifyStatusChanged();
            }
        }


        public IList<PinRectViewModel> EditPinVMs
        {
            get
            {
                // The pins offered for editing follow SelectedIndex. Index 0 flattens all rows'
                // pins into a new list, and n returns the live PinVMs list of RowVMs[n-1]. Because
                // the all-rows case is a copy, changing that list does not change any row.
                if (RowVMs.Count < SelectedIndex) return null;
                else if (SelectedIndex == 0) return RowVMs.SelectMany(x => x.PinVMs).ToList();
                else if (SelectedIndex > 0) return RowVMs[SelectedIndex - 1].PinVMs;
                return null;
            }
        }


        public bool LockedAll
        {
            // True only when every pin in the edit list is locked; for an empty list, All returns
            // true.
            get => EditPinVMs.All(x => x.Locked);
            set
            {
                // Writing the property gives every pin in the current edit list the same lock
                // state. That means all rows when SelectedIndex is 0.
                foreach (var item in EditPinVMs)
                {
                    item.Locked = value;
                }
                RaisePropertyChanged(nameof(LockedAll));
            }
        }

        public PinRowCollectionViewModel(AtomSetPin atom, List<PinParameterRow> rows)
        {
            // Atom must be set first, because Setting, used further down, is read through it.
            this.Atom = atom;

            // RunRowCommand is the only command in ButtonCommands, the list of buttons that act on
            // the whole collection. The list created by the property initializer is replaced here.
            RunRowCommand = new ButtonCommand("Run", OnRunRowCommandExecuted)
            {
                Icon = Infrastructure.Enums.IconEnum.Run,
                Description = Translate("Run")
            };
            ButtonCommands = new List<ButtonCommand>()
            {
                RunRowCommand,
            };

            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted);
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpCommandExecuted);
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownCommandExecuted);
            // The row-level commands from here on hide their text and show only an icon with a
            // translated description.
            RemoveRowCommand = new ButtonCommand("RemoveRow", OnRemoveRowCommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Delete,
                Description = Translate("Remove")
            };
            CopyRowCommand = new ButtonCommand("CopyRow", OnCopyRowCommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Copy,
                Description = Translate("Copy")
            };
            FitRowCommand = new ButtonCommand("FitRow", OnFitRowCommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Refresh,
                Description = Translate("Fit")
            };
            SingleLockCommand = new ButtonCommand("SingleLock", OnSingleLockCommandExecuted)
            {
                Description = Translate("SingleLock")
            };
            RunSelectedPinsCommand = new ButtonCommand("RunSelectedPins", OnRunSelectedPinsCommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Run,
                Description = Translate("Run")
            };
            ImportROICommand = new ButtonCommand("ImportROI", OnImportROICommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Import,
                Description = Translate("ImportROI")
            };
            ExportROICommand = new ButtonCommand("ExportROI", OnExportROICommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Export,
                Description = Translate("ExportROI")
            };
            SetROICommand = new ButtonCommand("SetROI", OnSetROICommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.Edit,
                Description = Translate("SetROI")
            };
            UpdateParameterToOtherPinCommand = new ButtonCommand("UpdateParameterToOtherPin", OnUpdateParameterToOtherPinCommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.MenuSettings,
                Description = Translate("UpdateParameterToOtherPin")
            };
            EditToolCommand = new ButtonCommand("EditTool", OnEditToolCommandExecuted)
            {
                IsShowText = false,
                Icon = Infrastructure.Enums.IconEnum.MenuTools,
                Description = Translate("EditTool")
            };

            foreach (var item in rows)
            {
                // Mat is still null at this point, so these rows get their transform later through
                // the Mat setter.
                var vm = new PinRowViewModel(item, Mat);
                // Removing before adding ensures each handler is attached exactly once to this
                // view model.
                vm.PinSelectionChanged -= Vm_PinSelectionChanged;
                vm.PinSelectionChanged += Vm_PinSelectionChanged;
                vm.RowSelectionChanged -= Vm_RowSelectionChanged;
                vm.RowSelectionChanged += Vm_RowSelectionChanged;
                RowVMs.Add(vm);
            }

            // This subscription keeps RowVMs in step with the setting, and OnClean removes the
            // same handler. Removing it first avoids a duplicate subscription.
            Setting.PinRowChanged -= Setting_PinRowChanged;
            Setting.PinRowChanged += Setting_PinRowChanged;

            // Announces the initial selection and brings SelectedIndex in line with the setting's
            // current row.
            UpdateSelection();
        }

        private void Vm_PinSelectionChanged(PinRectViewModel oldSelection, PinRectViewModel newSelection)
        {
            // Only a new non-null pin is forwarded. A deselection never clears the setting's
            // selection, so deselecting one pin while selecting another cannot leave nothing
            // selected.
            if (newSelection != null)
            {
                Setting.SelectPin(newSelection.Pin);
            }
        }

        private void Vm_RowSelectionChanged(PinRowViewModel sender, bool selected)
        {
            // Only a row reporting itself selected is forwarded; a row reporting deselection is
            // ignored, as with pins.
            if (selected)
            {
                Setting.SelectRow(sender.Row);
            }
        }

        /// <summary>
        /// Mirrors each structural change in the setting onto RowVMs. Rows are found by name, so
        /// for Removed, PinChanged, MoveUp and MoveDown, the row must still carry the name it has
        /// in RowVMs.
        /// </summary>
        private void Setting_PinRowChanged(PinParameterRow row, PinRowChangeMode mode)
        {

            if (mode == PinRowChangeMode.Added)
            {
                // Added rows are appended at the end of RowVMs and get the current Mat.
                var vm = new PinRowViewModel(row, Mat);
                vm.PinSelectionChanged -= Vm_PinSelectionChanged;
                vm.PinSelectionChanged += Vm_PinSelectionChanged;
                vm.RowSelectionChanged -= Vm_RowSelectionChanged;
                vm.RowSelectionChanged += Vm_RowSelectionChanged;
                RowVMs.Add(vm);
                UpdateSelection();
                // RowNames and EditPinVMs are derived from RowVMs, so both are re-announced after
                // each change to the collection.
                RaisePropertyChanged(nameof(RowNames));
                RaisePropertyChanged(nameof(EditPinVMs));
            }
            else if (mode == PinRowChangeMode.Removed)
            {
                var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                if (rowVM != null)
                {
                    // Handlers are detached before Clean, so the discarded view model can no
                    // longer push selections into the setting.
                    rowVM.PinSelectionChanged -= Vm_PinSelectionChanged;
                    rowVM.RowSelectionChanged -= Vm_RowSelectionChanged;
                    RowVMs.Remove(rowVM);
                    rowVM.Clean();
                }

                // The selection is refreshed because the removed row may have been the current
                // one, and SelectedIndex is clamped to the smaller count.
                UpdateSelection();
                RaisePropertyChanged(nameof(RowNames));
                RaisePropertyChanged(nameof(EditPinVMs));
            }
            else if (mode == PinRowChangeMode.Renamed)
            {
                // 更新界面
                RaisePropertyChanged(nameof(RowVMs));
                // No view model is replaced on rename; only the properties derived from names are
                // re-announced, so lookups and lists use the new name.
                RaisePropertyChanged(nameof(RowNames));
                RaisePropertyChanged(nameof(EditPinVMs));
            }
            else if (mode == PinRowChangeMode.PinChanged)
            {
                // The row view model is rebuilt instead of patched, so its PinVMs match the row's
                // new pins.
                var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                // The old position is captured before removal so the new view model goes back into
                // the same slot. For example, a row at index 2 of 4 is reinserted at 2.
                var queue = RowVMs.IndexOf(rowVM);
                if (rowVM != null)
                {
                    rowVM.PinSelectionChanged -= Vm_PinSelectionChanged;
                    rowVM.RowSelectionChanged -= Vm_RowSelectionChanged;
                    RowVMs.Remove(rowVM);
                    rowVM.Clean();
                }

                var vm = new PinRowViewModel(row, Mat);
                // A fresh instance has nothing to unsubscribe, so the handlers are simply added.
                vm.PinSelectionChanged += Vm_PinSelectionChanged;
                vm.RowSelectionChanged += Vm_RowSelectionChanged;
                RowVMs.Insert(queue, vm);
                UpdateSelection();
                RaisePropertyChanged(nameof(RowNames));
                RaisePropertyChanged(nameof(EditPinVMs));
            }
            else if (mode == PinRowChangeMode.SelectionChanged)
            {
                // Only selection flags and the row list change; RowVMs itself stays as it is.
                UpdateSelection();
                RaisePropertyChanged(nameof(RowNames));
            }
            else if (mode == PinRowChangeMode.MoveUp)
            {
                var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                if (rowVM != null)
                {
                    var index = RowVMs.IndexOf(rowVM);
                    // Moves the view model one slot up unless it is already first; for example,
                    // index 3 goes to 2. The Move keeps the same instance, so its handlers stay
                    // attached.
                    if (index > 0) RowVMs.Move(index, index - 1);
                }
                // RowNames is re-announced because its order follows RowVMs.
                RaisePropertyChanged(nameof(RowNames));
            }
            else if (mode == PinRowChangeMode.MoveDown)
            {
                var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                if (rowVM != null)
                {
                    var index = RowVMs.IndexOf(rowVM);
                    // Moves down one slot unless the row is already last, mirroring the MoveUp
                    // case.
                    if (index < RowVMs.Count - 1) RowVMs.Move(index, index + 1);
                }
                RaisePropertyChanged(nameof(RowNames));
            }
        }

        /// <summary>
        /// Re-announces the selection properties and asks each row and pin view model to
        /// re-evaluate its selected state, since this class never sets those flags directly.
        /// </summary>
        private void UpdateSelection()
        {
            RaisePropertyChanged(nameof(CurrentPinVM));
            RaisePropertyChanged(nameof(CurrentRowVM));
            foreach (var rowVM in RowVMs)
            {
                rowVM.NotifySelectedChanged();
                foreach (var pinVM in rowVM.PinVMs)
                {
                    pinVM.NotifySelectedChanged();
                }
            }

            // While a single row is shown, the index follows the setting's current row. Its name
            // is looked up in RowNames, where the all-rows entry shifts positions by one, so the
            // list index equals the SelectedIndex; for example, current row B in [All, A, B] gives
            // 2. In all-rows mode the index is left alone.
            if (SelectedIndex != 0)
            {
                if (CurrentRowVM != null)
                {
                    var name = RowNames.FirstOrDefault(x => x == CurrentRowVM.Name);
                    // Because that row already matches, writing the index back does not call
                    // SelectRow again.
                    if (name != null) SelectedIndex = RowNames.IndexOf(name);
                }
            }

        }






        // 执行命令

        /// <summary>
        /// 运行选中的行的CTM集
        /// </summary>
        /// <param name="obj"></param>
        void OnRunRowCommandExecuted(object obj)
        {
            // Runs only the current row's pins, then gives the atom's record to the shared display
            // used by this atom and refreshes each row's status so the results appear.
            if (CurrentRowVM != null)
            {
                Atom.RunPins(CurrentRowVM.Row.Pins);
                RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(Atom.Record, Atom);
                NotifyStatusChanged();
            }
        }

        /// <summary>
        /// 添加行参数
        /// </summary>
        /// <param name="obj"></param>
        void OnAddCommandExecuted(object obj)
        {
            // Adding a row requires the fixture tool to have run with an Accept result and an
            // image to be available for processing. Otherwise an error box is shown and nothing is
            // added.
            if (Setting.PMAlignInnerAtom.FixtureTool.RunStatus.Result != CogToolResultConstants.Accept ||
                Setting.GetImageForProcess() == null)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(Translate("Error"), " " + Translate("FixtureNotCompleted"), Core.Enums.MessageBoxButtonEnum.YesOnly, true);
                return;
            }
            // The new row view model arrives through the Added event, not here.
            Setting.AddRow();
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="obj"></param>
        void OnMoveUpCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                // The reorder reaches RowVMs only when the setting raises MoveUp for this row.
                Setting.MoveUpRow(CurrentRowVM.Row);
            }
        }
        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="obj"></param>
        void OnMoveDownCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                // Like MoveUp, the list changes only through the setting's MoveDown event.
                Setting.MoveDownRow(CurrentRowVM.Row);
            }
        }

        /// <summary>
        /// 移除行参数
        /// </summary>
        /// <param name="obj"></param>
        void OnRemoveRowCommandExecuted(object obj)
        {
            var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
            // The current row is read after the user confirms, so the row removed is the one
            // selected when the dialog closes.
            var res = messageService.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveRow?"), Core.Enums.MessageBoxButtonEnum.OkAndCancel, true);
            if (Core.Enums.MessageBoxResultExtend.Yes == res)
            {
                if (CurrentRowVM != null)
                {
                    Setting.RemoveRow(CurrentRowVM.Row);
                }
            }
        }

        /// <summary>
        /// 拷贝行参数
        /// </summary>
        /// <param name="obj"></param>
        void OnCopyRowCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                // Copying has the same precondition as adding: an accepted fixture result and an
                // image to process.
                if (Setting.PMAlignInnerAtom.FixtureTool.RunStatus.Result != CogToolResultConstants.Accept ||
                Setting.GetImageForProcess() == null)
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(Translate("Error"), " " + Translate("FixtureNotCompleted"), Core.Enums.MessageBoxButtonEnum.YesOnly, true);
                    return;
                }
                // The copy appears in RowVMs through the Added event.
                Setting.CopyRow(CurrentRowVM.Row);
            }
        }
        /// <summary>
        /// 将行适应到当前图片
        /// </summary>
        /// <param name="obj"></param>
        void OnFitRowCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                // Refitting changes the row's rectangles, so the user must confirm it first.
                var res = messageService.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToFitRowToImage?"), Core.Enums.MessageBoxButtonEnum.OkAndCancel, true);
                if (Core.Enums.MessageBoxResultExtend.Yes == res)
                {
                    // The row is recomputed in the setting's coordinate space. NotifyLauoutChanged
                    // then lets the row view model refresh its rectangles.
                    Setting.UpdateRow(CurrentRowVM.Row, Setting.SpaceName, false);
                    CurrentRowVM.NotifyLauoutChanged();
                }

            }
        }

        /// <summary>
        /// 刷新全部锁定状态
        /// </summary>
        /// <param name="obj"></param>
        void OnSingleLockCommandExecuted(object obj)
        {
            // Locking a single pin happens on the pin itself. This command only re-reads
            // LockedAll, so the all-lock toggle reflects the new mix.
            RaisePropertyChanged(nameof(LockedAll));
        }

        /// <summary>
        /// 运行选中的引脚
        /// </summary>
        /// <param name="obj"></param>
        void OnRunSelectedPinsCommandExecuted(object obj)
        {
            if (EditPinVMs != null)
            {
                // Runs the pins in the current edit list: every pin when SelectedIndex is 0,
                // otherwise the selected row's pins.
                Atom.RunPins(EditPinVMs.Select(x => x.Pin).ToList());
                RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(Atom.Record, Atom);
                NotifyStatusChanged();
            }
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="obj"></param>
        void OnImportROICommandExecuted(object obj)
        {
            // Import expects the layout the export writes: a header line, then
            // Name,X,Y,Width,Height,Rotation,Skew for each pin.
            string filter = "Csv files (*.csv)|*.csv;";

            string startPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string filePath;
            if (DialogUtilities.OpenFile(filter, startPath, out filePath))
            {
                var datas = File.ReadAllLines(filePath).Select(x => x.Split(',')).ToList();
                // An empty or header-only file changes nothing. The first line is always dropped
                // as a header, whatever it contains.
                if (datas.Count > 1)
                {
                    datas.RemoveAt(0);

                    foreach (var data in datas)
                    {
                        // Lines are matched by pin name within EditPinVMs only, so with a single
                        // row shown, lines for pins of other rows are skipped. Unmatched names are
                        // ignored without notice. For example, the line P3,10.5,20,4,6,0,0 sets
                        // P3's centre to (10.5, 20) and its size to 4 by 6.
                        var vm = EditPinVMs.FirstOrDefault(x => x.Name == data[0]);
                        if (vm != null)
                        {
                            // Numbers are parsed with the invariant culture, the same culture the
                            // export writes them in.
                            vm.CenterX = double.Parse(data[1], CultureInfo.InvariantCulture);
                            // A line with fewer than seven fields, or a value that is not a
                            // number, throws, and the pins already read keep their new values.
                            vm.CenterY = double.Parse(data[2], CultureInfo.InvariantCulture);
                            vm.Width = double.Parse(data[3], CultureInfo.InvariantCulture);
                            vm.Height = double.Parse(data[4], CultureInfo.InvariantCulture);
                            vm.Rotation = double.Parse(data[5], CultureInfo.InvariantCulture);
                            vm.Skew = double.Parse(data[6], CultureInfo.InvariantCulture);
                        }

                    }
                }

                // The success message is shown whenever a file was chosen, even if no line
                // matched.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info", true), TranslateHelper.Translate("ImportSucceeded", true));
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="obj"></param>
        void OnExportROICommandExecuted(object obj)
        {
            string filter = "Csv files (*.csv)|*.csv;";

            // The default file is named after the atom's display name on the desktop. The dialog
            // can change the path through ref.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), $"{Atom.DisplayName}.csv");
            if (DialogUtilities.SaveFile(ref path, filter))
            {
                List<string> datas = new List<string>();
                datas.Add("Name,X,Y,Width,Height,Rotation,Skew");
                // Only the pins in the current edit list are written, so exporting with one row
                // selected gives that row's pins only.
                foreach (var vm in EditPinVMs)
                {
                    // Invariant formatting keeps '.' as the decimal separator, so the field commas
                    // stay unambiguous; 12.5 is written as 12.5, not 12,5, under a culture that
                    // uses decimal commas.
                    datas.Add(FormattableString.Invariant($"{vm.Name},{vm.CenterX},{vm.CenterY},{vm.Width},{vm.Height},{vm.Rotation},{vm.Skew}"));
                }
                // WriteAllLines replaces an existing file, so exporting over a file that already
                // exists keeps only the new header and rows.
                File.WriteAllLines(path, datas);
                // The message is shown after a successful write; an exception from WriteAllLines
                // is not caught here.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info", true), TranslateHelper.Translate("ExportSucceeded", true));
            }
        }

        /// <summary>
        /// 将ROI设置到当前矩形里
        /// </summary>
        /// <param name="obj"></param>
        void OnSetROICommandExecuted(object obj)
        {
            // Acts on the selected pin only; with no pin selected it does nothing.
            if (CurrentPinVM == null) return;
            CurrentPinVM.SetROI();
        }

        /// <summary>
        /// 更新参数至其他Pin
        /// </summary>
        /// <param name="obj"></param>
        void OnUpdateParameterToOtherPinCommandExecuted(object obj)
        {
            if (CurrentPinVM == null) return;
            var window = new UpdateParameterToOtherPinsWindow();
            // The dialog works on this collection and the chosen pin through its own view model.
            window.DataContext = new UpdateParameterToOtherPinsWindowViewModel(this, CurrentPinVM);

            // The window is exposed through the real-time interop service only around the
            // ShowWindow call. The reference is cleared right after ShowWindow returns, and the
            // DataContext is cleared after that.
            var realTimeInterop = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInterop.ConnectorUpdateParameterToOtherPinsWindow = window;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorUpdateParameterToOtherPinsWindow);
            realTimeInterop.ConnectorUpdateParameterToOtherPinsWindow = null;

            window.DataContext = null;
        }

        /// <summary>
        /// 编辑工具
        /// </summary>
        /// <param name="obj"></param>
        void OnEditToolCommandExecuted(object obj)
        {
            if (CurrentPinVM == null) return;

            // Dispatches on the pin's search method; any other value does nothing.
            switch (CurrentPinVM.Method)
            {
                case SearchPinMethod.Blob:
                    EditBlob();
                    break;
                case SearchPinMethod.ToolBlock:
                    EditToolBlock();
                    break;
                case SearchPinMethod.PMAlign:
                    EditPMAlign();
                    break;
                case SearchPinMethod.SearchMax:
                    EditSearchMax();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a temporary blob tool from the pin's parameters and rectangle, and lets the
        /// shared blob editor change it. It then copies the parameters back and turns the rectangle
        /// change into row adjustments.
        /// </summary>
        void EditBlob()
        {
            if (CurrentPinVM == null) return;
            var window = new BlobConfigForm();
            window.Text = $"{CurrentPinVM.Name} - Blob";

            CogBlobTool blob = new CogBlobTool();
            blob.RunParams = CurrentPinVM.Params.BlobParams;
            CogRectangleAffine roi = new CogRectangleAffine();
            roi.Interactive = true;
            roi.GraphicDOFEnable = CogRectangleAffineDOFConstants.All;
            roi.CenterX = CurrentPinVM.CenterX;
            roi.CenterY = CurrentPinVM.CenterY;
            roi.SideXLength = CurrentPinVM.Width;
            roi.SideYLength = CurrentPinVM.Height;
            // Pin angles are stored in degrees, while the rectangle takes radians; for example, 90
            // becomes 90 / 180 * PI = PI/2.
            roi.Rotation = CurrentPinVM.Rotation / 180 * Math.PI;
            roi.Skew = CurrentPinVM.Skew / 180 * Math.PI;
            // The rectangle is placed in the setting's coordinate space, the same space name that
            // FitRow passes to UpdateRow.
            roi.SelectedSpaceName = Setting.SpaceName;
            blob.Region = roi;
            blob.InputImage = Setting.GetImageForProcess();

            // The editor control is a single shared instance. Its Subject is set before the window
            // opens and reset afterwards, so each edit sees only its own tool.
            BlobEditor.InstanceUsedByAtomSetPin._editor.Subject = blob;

            var realTimeInterop = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInterop.ConnectorBlobConfigWindow = window;
            // The lines after this read the editor's results, so they depend on ShowWindow
            // returning only after the window is closed.
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorBlobConfigWindow);
            realTimeInterop.ConnectorBlobConfigWindow = null;

            // The edited run parameters are copied back even when the user changed nothing.
            CurrentPinVM.Params.BlobParams = BlobEditor.InstanceUsedByAtomSetPin._editor.Subject.RunParams;

            // If the editor's region is not an affine rectangle, the rectangle built above is used
            // instead, and all deltas come out as zero.
            roi = (BlobEditor.InstanceUsedByAtomSetPin._editor.Subject.Region as CogRectangleAffine) ?? roi;
            // Changes are measured against the pin's values before editing. For example, a centre
            // moved from 100 to 104 gives deltaCenterX = 4.
            var deltaCenterX = roi.CenterX - CurrentPinVM.CenterX;
            var deltaCenterY = roi.CenterY - CurrentPinVM.CenterY;
            // Radians are converted back to degrees before subtracting; a region at PI/4 on a pin
            // at 30 degrees gives 45 - 30 = 15.
            var rotation = roi.Rotation / Math.PI * 180 - CurrentPinVM.Rotation;
            var skew = roi.Skew / Math.PI * 180 - CurrentPinVM.Skew;
            // These hold side-length differences, not radii; for example, a width of 20 edited to
            // 24 gives 4.
            var radiusX = roi.SideXLength - CurrentPinVM.Width;
            var radiusY = roi.SideYLength - CurrentPinVM.Height;
            // The changes are applied through the pin's row view model. Translate receives this
            // pin and the centre shift, and ResizeAll, RotateAll and SkewAll apply the size, angle
            // and skew changes across the row.
            CurrentPinVM.RowVM.Translate(CurrentPinVM, deltaCenterX, deltaCenterY);
            CurrentPinVM.RowVM.ResizeAll(radiusX, radiusY);
            CurrentPinVM.RowVM.RotateAll(rotation);
            CurrentPinVM.RowVM.SkewAll(skew);

            // Clearing Subject detaches the temporary tool from the shared editor, so the next
            // edit starts without it.
            BlobEditor.InstanceUsedByAtomSetPin._editor.Subject = null;


            // 回收资源
            blob.RunParams = null;
        }

        /// <summary>
        /// Unlike the other editors, this edits the pin's own ToolBlock rather than a temporary
        /// tool. Only its image input is refreshed first, and no rectangle change is carried back.
        /// </summary>
        void EditToolBlock()
        {
            if (CurrentPinVM == null) return;
            var window = new ToolBlockConfigWindow();
            window.Title = $"{CurrentPinVM.Name} - ToolBlock";
            CogToolBlock toolBlock = CurrentPinVM.Params.ToolBlock;
            // The tool block needs an input terminal named Image, which receives the current
            // processing image.
            toolBlock.Inputs["Image"].Value = Setting.GetImageForProcess();

            ToolBlockEditorContainer.InstanceUsedByAtomSetPin.EditorControl.Subject = toolBlock;

            var realTimeInterop = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInterop.ConnectorToolBlockConfigWindow = window;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorToolBlockConfigWindow);
            realTimeInterop.ConnectorToolBlockConfigWindow = null;
            window.DataContext = null;

            // The editor's Subject is written back, so a tool block replaced inside the editor
            // becomes the pin's.
            CurrentPinVM.Params.ToolBlock = ToolBlockEditorContainer.InstanceUsedByAtomSetPin.EditorControl.Subject;

            ToolBlockEditorContainer.InstanceUsedByAtomSetPin.EditorControl.Subject = null;
        }

        /// <summary>
        /// Follows the same flow as EditBlob. The pin rectangle serves as the search region, and
        /// the trained pattern is looked up in the setting by the pin's pattern name.
        /// </summary>
        void EditPMAlign()
        {
            if (CurrentPinVM == null) return;
            var window = new PMAlignConfigWindow();
            window.Title = $"{CurrentPinVM.Name} - PMAlign";
            // Unlike the blob window, this window gets its own view model bound to the setting and
            // the pin.
            window.DataContext = new PMAlignConfigWindowViewModel(Setting, CurrentPinVM);
            CogPMAlignTool pmAlign = new CogPMAlignTool();
            pmAlign.RunParams = CurrentPinVM.Params.PMAlignParams;
            pmAlign.Pattern = Setting.GetPMAlignPattern(CurrentPinVM.Params.PMAlignPatternName);
            CogRectangleAffine roi = new CogRectangleAffine();
            roi.Interactive = true;
            roi.GraphicDOFEnable = CogRectangleAffineDOFConstants.All;
            roi.CenterX = CurrentPinVM.CenterX;
            roi.CenterY = CurrentPinVM.CenterY;
            roi.SideXLength = CurrentPinVM.Width;
            roi.SideYLength = CurrentPinVM.Height;
            roi.Rotation = CurrentPinVM.Rotation / 180 * Math.PI;
            roi.Skew = CurrentPinVM.Skew / 180 * Math.PI;
            roi.SelectedSpaceName = Setting.SpaceName;
            pmAlign.SearchRegion = roi;
            pmAlign.InputImage = Setting.GetImageForProcess();

            PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = pmAlign;

            var realTimeInterop = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInterop.ConnectorPMAlignConfigWindow = window;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorPMAlignConfigWindow);
            realTimeInterop.ConnectorPMAlignConfigWindow = null;
            window.DataContext = null;

            CurrentPinVM.Params.PMAlignParams = PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.RunParams;
            // The search region is read back for the same row-wide delta update as in EditBlob.
            roi = PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.SearchRegion as CogRectangleAffine;
            var deltaCenterX = roi.CenterX - CurrentPinVM.CenterX;
            var deltaCenterY = roi.CenterY - CurrentPinVM.CenterY;
            var rotation = roi.Rotation / Math.PI * 180 - CurrentPinVM.Rotation;
            var skew = roi.Skew / Math.PI * 180 - CurrentPinVM.Skew;
            var radiusX = roi.SideXLength - CurrentPinVM.Width;
            var radiusY = roi.SideYLength - CurrentPinVM.Height;
            CurrentPinVM.RowVM.Translate(CurrentPinVM, deltaCenterX, deltaCenterY);
            CurrentPinVM.RowVM.ResizeAll(radiusX, radiusY);
            CurrentPinVM.RowVM.RotateAll(rotation);
            CurrentPinVM.RowVM.SkewAll(skew);

            PMAlignEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = null;
            // 回收资源
            pmAlign.RunParams = null;
            // Clearing RunParams and Pattern on the temporary tool leaves the pin with only the
            // parameters copied back above.
            pmAlign.Pattern = null;
        }

        /// <summary>
        /// Works like EditPMAlign, but with a SearchMax tool and the setting's SearchMax pattern
        /// lookup.
        /// </summary>
        void EditSearchMax()
        {
            if (CurrentPinVM == null) return;
            var window = new SearchMaxConfigWindow();
            window.Title = $"{CurrentPinVM.Name} - SearchMax";
            window.DataContext = new SearchMaxConfigWindowViewModel(Setting, CurrentPinVM);
            CogSearchMaxTool searchMax = new CogSearchMaxTool();
            searchMax.RunParams = CurrentPinVM.Params.SearchMaxParams;
            searchMax.Pattern = Setting.GetSearchMaxPattern(CurrentPinVM.Params.SearchMaxPatternName);
            CogRectangleAffine roi = new CogRectangleAffine();
            roi.Interactive = true;
            roi.GraphicDOFEnable = CogRectangleAffineDOFConstants.All;
            roi.CenterX = CurrentPinVM.CenterX;
            roi.CenterY = CurrentPinVM.CenterY;
            roi.SideXLength = CurrentPinVM.Width;
            roi.SideYLength = CurrentPinVM.Height;
            roi.Rotation = CurrentPinVM.Rotation / 180 * Math.PI;
            roi.Skew = CurrentPinVM.Skew / 180 * Math.PI;
            roi.SelectedSpaceName = Setting.SpaceName;
            searchMax.SearchRegion = roi;
            searchMax.InputImage = Setting.GetImageForProcess();

            SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = searchMax;

            var realTimeInterop = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInterop.ConnectorSearchMaxConfigWindow = window;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorSearchMaxConfigWindow);
            realTimeInterop.ConnectorSearchMaxConfigWindow = null;
            window.DataContext = null;

            // Parameters and region are read from the shared editor's Subject, as in EditPMAlign.
            CurrentPinVM.Params.SearchMaxParams = SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.RunParams;
            roi = SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject.SearchRegion as CogRectangleAffine;
            var deltaCenterX = roi.CenterX - CurrentPinVM.CenterX;
            var deltaCenterY = roi.CenterY - CurrentPinVM.CenterY;
            var rotation = roi.Rotation / Math.PI * 180 - CurrentPinVM.Rotation;
            var skew = roi.Skew / Math.PI * 180 - CurrentPinVM.Skew;
            var radiusX = roi.SideXLength - CurrentPinVM.Width;
            var radiusY = roi.SideYLength - CurrentPinVM.Height;
            CurrentPinVM.RowVM.Translate(CurrentPinVM, deltaCenterX, deltaCenterY);
            CurrentPinVM.RowVM.ResizeAll(radiusX, radiusY);
            CurrentPinVM.RowVM.RotateAll(rotation);
            CurrentPinVM.RowVM.SkewAll(skew);

            SearchMaxEditor.InstanceUsedByAtomSetPin.EditorControl.Subject = null;
            // 回收资源
            searchMax.RunParams = null;
            // As in EditPMAlign, the temporary tool's references are cleared once the results have
            // been copied.
            searchMax.Pattern = null;
        }

        #region Translate

        public string Translate(string key)
        {
            // Prefixes every key with the set-pin namespace; for example, Run is looked up as
            // Atom.SetPin.Run. The two flags are passed to TranslateHelper unchanged.
            return TranslateHelper.Translate($"Atom.SetPin.{key}", true, false);
        }

        #endregion

        #region 清理

        /// <summary>
        /// 执行清理对象
        /// </summary>
        protected override void OnClean()
        {
            // Commands are cleaned first. Then the setting subscription is removed, and finally
            // each row is detached and cleaned before RowVMs is emptied.
            foreach (var item in ButtonCommands)
            {
                item.Clean();
            }
            ButtonCommands.Clear();

            RunRowCommand.Clean();
            AddCommand.Clean();
            MoveUpCommand.Clean();
            MoveDownCommand.Clean();
            RemoveRowCommand.Clean();
            CopyRowCommand.Clean();
            SingleLockCommand.Clean();
            RunSelectedPinsCommand.Clean();
            ImportROICommand.Clean();
            ExportROICommand.Clean();
            SetROICommand.Clean();
            UpdateParameterToOtherPinCommand.Clean();
            EditToolCommand.Clean();

            // Removing this handler means the setting's event no longer references this object,
            // and no later PinRowChanged reaches a cleaned view model.
            Setting.PinRowChanged -= Setting_PinRowChanged;
            base.OnClean();
            _image = null;
            // Each row's handlers are removed before it is cleaned, as in the Removed case, so no
            // selection event reaches this object during teardown.
            foreach (var rowVM in RowVMs)
            {
                rowVM.PinSelectionChanged -= Vm_PinSelectionChanged;
                rowVM.RowSelectionChanged -= Vm_RowSelectionChanged;
                rowVM.Clean();
            }
            RowVMs.Clear();
        }
        #endregion
    }
}
