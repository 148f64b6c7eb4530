/*
 * Presents the pin rows of an AtomDLSetPin as row view models and turns UI commands into calls on
 * the atom's AtomDLSetPinSetting. The setting owns the rows and the current row and pin, and this
 * class reads selection back from it by matching names. After construction, RowVMs is only changed
 * in the PinRowChanged handler and cleared in OnClean, so row edits go through the setting and
 * come back as events. SelectedIndex picks what EditPinVMs exposes: 0 is the "All" entry of
 * RowNames and gives every pin, k gives the pins of the k-th row. Locking, running and CSV import
 * and export act on that EditPinVMs scope.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Globalization;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class PinRowCollectionViewModel : ViewModel
    {
        /// <summary>
        /// Transform handed to every row view model; the Mat setter keeps all rows in step with it.
        /// </summary>
        private VPTransform _mat;
        
        /// <summary>
        /// Reassigned in the constructor to hold only RunRowCommand, so the inline list is replaced
        /// before use.
        /// </summary>
        public List<ButtonCommand> ButtonCommands { get; } = new List<ButtonCommand>();

        public ObservableCollection<PinRowViewModel> RowVMs { get; set; } = new ObservableCollection<PinRowViewModel>();

        /// <summary>
        /// Index into RowNames, not RowVMs: 0 is the "All" entry, so the default of 1 stands for
        /// the first row.
        /// </summary>
        private int _selectedIndex = 1;

        public PinRowCollectionViewModel(AtomDLSetPin atom, List<PinParameterRow> rows)
        {
            Atom = atom;
            RunRowCommand = new ButtonCommand("Run", OnRunRowCommandExecuted) { Icon = IconEnum.Run, Description = Translate("Run") };
            ButtonCommands = new List<ButtonCommand>() { RunRowCommand };
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted);
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpCommandExecuted);
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownCommandExecuted);
            RemoveRowCommand = new ButtonCommand("RemoveRow", OnRemoveRowCommandExecuted) { IsShowText = false, Icon = IconEnum.Remove, Description = Translate("Remove") };
            CopyRowCommand = new ButtonCommand("CopyRow", OnCopyRowCommandExecuted) { IsShowText = false, Icon = IconEnum.Copy, Description = Translate("Copy") };
            FitRowCommand = new ButtonCommand("FitRow", OnFitRowCommandExecuted) { IsShowText = false, Icon = IconEnum.ZoomToFit, Description = Translate("Fit") };
            SingleLockCommand = new ButtonCommand("SingleLock", OnSingleLockCommandExecuted) { Description = Translate("SingleLock") };
            RunSelectedPinsCommand = new ButtonCommand("RunSelectedPins", OnRunSelectedPinsCommandExecuted) { IsShowText = false, Icon = IconEnum.Run, Description = Translate("Run") };
            ImportROICommand = new ButtonCommand("ImportROI", OnImportROICommandExecuted) { IsShowText = false, Icon = IconEnum.Import, Description = Translate("ImportROI") };
            ExportROICommand = new ButtonCommand("ExportROI", OnExportROICommandExecuted) { IsShowText = false, Icon = IconEnum.Export, Description = Translate("ExportROI") };
            SetROICommand = new ButtonCommand("SetROI", OnSetROICommandExecuted) { IsShowText = false, Icon = IconEnum.PinPostion, Description = Translate("SetROI") };
            UpdateParameterToOtherPinCommand = new ButtonCommand("UpdateParameterToOtherPin", OnUpdateParameterToOtherPinCommandExecuted) { IsShowText = false, Icon = IconEnum.CopyParameter, Description = Translate("UpdateParameterToOtherPin") };
            EditToolCommand = new ButtonCommand("EditTool", OnEditToolCommandExecuted) { IsShowText = false, Icon = IconEnum.EditTool, Description = Translate("EditTool") };
            foreach (var item in rows)
            {
                // Each row gets the value Mat holds at this point; a later Mat assignment pushes
                // the new transform to every row.
                var vm = new PinRowViewModel(item, Mat);
                // Removing before adding keeps one subscription per handler even if the same
                // instance is wired twice.
                vm.PinSelectionChanged -= Vm_PinSelectionChanged;
                vm.PinSelectionChanged += Vm_PinSelectionChanged;
                vm.RowSelectionChanged -= Vm_RowSelectionChanged;
                vm.RowSelectionChanged += Vm_RowSelectionChanged;
                RowVMs.Add(vm);
            }
            // Rows added, removed, renamed, reordered or reselected in the setting reach this view
            // model only through this event.
            Setting.PinRowChanged -= Setting_PinRowChanged;
            Setting.PinRowChanged += Setting_PinRowChanged;
            // Brings CurrentRowVM, CurrentPinVM and SelectedIndex in line with whatever selection
            // the setting already holds.
            UpdateSelection();
        }  
        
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

        public AtomDLSetPin Atom { get; }
        
        /// <summary>
        /// Cast with as; every member here reads the setting through this property and assumes it
        /// is an AtomDLSetPinSetting.
        /// </summary>
        public AtomDLSetPinSetting Setting => Atom.Setting as AtomDLSetPinSetting;

        /// <summary>
        /// Rebuilt on every read, with the translated "All" label first, so RowNames[i] matches
        /// RowVMs[i - 1] for i of 1 or more. With rows "A" and "B" the list is "All", "A", "B".
        /// </summary>
        public List<string> RowNames
        {
            get
            {
                var names = new List<string>() { TranslateHelper.Translate("Atom.SetPin.All") };
                names.AddRange(RowVMs.Select(x => x.Name));
                return names;
            }
        }

        public VPTransform Mat
        {
            get { return _mat; }
            set
            {
                _mat = value;
                RaisePropertyChanged();
                // The setter does not compare with the old value, so every assignment reaches
                // every row.
                foreach (var item in RowVMs)
                {
                    item.Mat = value;
                }
            }
        }
        
        public PinRectViewModel CurrentPinVM
        {
            get
            {
                // Selection is stored as model objects in the setting, so the matching view model
                // is found by row name and then pin name. If two rows share a name, FirstOrDefault
                // returns the first in RowVMs.
                if(Setting.CurrentPin==null)
                {
                    return null;
                }
                var rowVM = RowVMs.FirstOrDefault(x=>x.Name == Setting.CurrentPin?.Row.Name);
                if(rowVM==null)
                {
                    return null;
                }
                return rowVM.PinVMs.FirstOrDefault(x=>x.Name == Setting.CurrentPin?.Name);
            }
            set
            {
                var rowVM = RowVMs.FirstOrDefault(x=>x.Name == Setting.CurrentPin?.Row.Name);
                var vm = rowVM?.PinVMs.FirstOrDefault(x=>x.Name == Setting.CurrentPin?.Name);
                // A no-op when both sides are null or name the same pin, so setting the current
                // pin again does not reselect it in the setting or raise a notification.
                if(vm==null && value==null || vm?.Name==value?.Name )
                {
                    return;
                }
                if(value!=null)
                {
                    // Only the setting is updated here; the getter then finds the view model
                    // through the new Setting.CurrentPin.
                    Setting.SelectPin(value.Pin);
                }
                else
                {
                    Setting.ClearSelection();
                }
                RaisePropertyChanged();
            }
        }

        public PinRowViewModel CurrentRowVM
        {
            get
            {
                // Like CurrentPinVM, this matches by name, so the result is the first row view
                // model with the current row's name.
                if(Setting.CurrentRow==null)
                {
                    return null;
                }
                var rowVM = RowVMs.FirstOrDefault(x=>x.Name == Setting.CurrentRow?.Name);
                return rowVM;
            }
            set
            {
                var rowVM = RowVMs.FirstOrDefault(x=>x.Name == Setting.CurrentRow?.Name);
                // Selecting the row that is already current, or clearing when nothing is selected,
                // returns without touching the setting.
                if(value==null && rowVM==null || value?.Name==rowVM?.Name )
                {
                    return;
                }
                if(value!=null)
                {
                    Setting.SelectRow(value.Row);
                }
                else
                {
                    // Setting null clears the whole selection in the setting, which includes any
                    // current pin, not only the row.
                    Setting.ClearSelection();
                }
                RaisePropertyChanged();
            }
        }

        public int SelectedIndex
        {
            get
            {
                // Clamps to the row count, so when rows are removed the index falls back to the
                // last row. With _selectedIndex 3 and two rows the getter returns 2. Values of 0
                // or below pass through as they are.
                if(RowVMs.Count>=_selectedIndex)
                {
                    return _selectedIndex;
                }
                return RowVMs.Count;
            }
            set
            {
                // The raw value is stored even when it exceeds the row count; the getter clamps it
                // on read.
                _selectedIndex = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(EditPinVMs));
                if(value>0)
                {
                    // Only reselects when the index names a different row than the current one, so
                    // UpdateSelection writing back the current row's index does not select it
                    // again.
                    if(CurrentRowVM==null || value-1!= RowVMs.IndexOf(CurrentRowVM))
                    {
                        // RowNames index value maps to RowVMs[value - 1]; e.g. 2 selects the
                        // second row.
                        Setting.SelectRow(RowVMs[value-1].Row);
                    }
                }
            }
        }

        public System.Collections.Generic.IList<PinRectViewModel> EditPinVMs
        {
            get
            {
                if (RowVMs.Count < SelectedIndex)
                {
                    return null;
                }
                if (SelectedIndex == 0)
                {
                    // Index 0 flattens every row's pins into a new list, so changes to that list
                    // do not reach the rows.
                    return RowVMs.SelectMany(x => x.PinVMs).ToList();
                }
                else if (SelectedIndex > 0)
                {
                    // Returns the row's own PinVMs collection rather than a copy.
                    return RowVMs[SelectedIndex - 1].PinVMs;
                }
                return null;
            }
        }
        
        public bool LockedAll
        {
            // True when every pin in the current scope is locked; with no pins in scope All gives
            // true.
            get { return EditPinVMs.All(x => x.Locked); }
            set
            {
                // Writes Locked on each pin in the current scope only, e.g. just the selected
                // row's pins when SelectedIndex is 2.
                foreach (var item in EditPinVMs)
                {
                    item.Locked = value;
                }
                RaisePropertyChanged();
            }
        }

        public bool NeedCreateROIGraphic
        {
            get { return Setting.NeedCreateROIGraphic; }
            set 
            {
                // Skips the write and the notification when the value is unchanged, so bindings
                // echoing the same value raise nothing.
                if(Setting.NeedCreateROIGraphic==value)
                {
                    return;
                }
                Setting.NeedCreateROIGraphic = value;
                RaisePropertyChanged();
            }
        }

        public PinLabelMode LabelGraphicMode
        {
            get { return Setting.LabelGraphicMode; }
            set
            {
                // Same guard as NeedCreateROIGraphic: unchanged values are neither stored nor
                // announced.
                if (Setting.LabelGraphicMode == value)
                {
                    return;
                }
                Setting.LabelGraphicMode = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// The next four methods forward straight to the setting; the view model updates when the
        /// setting raises PinRowChanged.
        /// </summary>
        public void ClearSelection()
        {
            Setting.ClearSelection();
        }

        public void SelectRow(PinParameterRow row)
        {
            Setting.SelectRow(row);
        }

        public void SelectPin(PinParameter pin)
        {
            Setting.SelectPin(pin);
        }

        /// <summary>
        /// Returns false for a null row view model; otherwise the setting's own result.
        /// </summary>
        public bool RenameRow(PinRowViewModel rowVM, string newName)
        {
            if(rowVM==null)
            {
                return false;
            }
            return Setting.RenameRow(rowVM.Row, newName);
        }

        /// <summary>
        /// Does nothing for a null row view model; the pin view models are rebuilt if the setting
        /// reports PinChanged.
        /// </summary>
        public void UpdatePinCount(PinRowViewModel rowVM, int count)
        {
            if(rowVM==null)
            {
                return;
            }
            Setting.UpdatePinCount(rowVM.Row, count);
        }

        /// <summary>
        /// Returns false for a null row view model; otherwise whatever the setting returns.
        /// </summary>
        public bool UpdateFirstPinIndex(PinRowViewModel rowVM, int index)
        {
            if(rowVM==null)
            {
                return false;
            }
            return Setting.UpdateFirstPinIndex(rowVM.Row, index);
        }

        /// <summary>
        /// 通知所有状态变更
        /// </summary>
        public void NotifyStatusChanged()
        {
            // Asks each row to refresh its status bindings, as done after running pins.
            foreach (var item in RowVMs)
            {
                item.NotifyStatusChanged();
            }
        }

        protected override void OnClean()
        {
            // RunRowCommand is in ButtonCommands, so it is cleaned here as well as directly below.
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
            // Detaching from the setting keeps it from calling back into this view model after
            // cleanup.
            Setting.PinRowChanged -= Setting_PinRowChanged;
            base.OnClean();

            // Each row's handlers are removed before the row is cleaned and the collection
            // cleared.
            foreach (var item in RowVMs)
            {
                item.PinSelectionChanged -= Vm_PinSelectionChanged;
                item.RowSelectionChanged -= Vm_RowSelectionChanged;
                item.Clean();
            }
            RowVMs.Clear();
        }

        #region Private Methods

        private void Vm_PinSelectionChanged(PinRectViewModel oldSelection, PinRectViewModel newSelection)
        {
            // A null new selection is ignored, so deselecting a pin in a row leaves the setting's
            // current pin as it was.
            if (newSelection != null)
            {
                Setting.SelectPin(newSelection.Pin);
            }
        }

        private void Vm_RowSelectionChanged(PinRowViewModel sender, bool selected)
        {
            // Only selections are forwarded; a row reporting deselection does not clear the
            // setting's current row.
            if (selected)
            {
                Setting.SelectRow(sender.Row);
            }
        }
        
        private void Setting_PinRowChanged(PinParameterRow row, PinRowChangeMode mode)
        {
            switch (mode)
            {
                case PinRowChangeMode.Added:
                    {
                        // New rows are appended at the end of RowVMs, whatever position the
                        // setting gave them.
                        var rowVM=new PinRowViewModel(row, Mat);
                        rowVM.PinSelectionChanged -= Vm_PinSelectionChanged;
                        rowVM.PinSelectionChanged += Vm_PinSelectionChanged;
                        rowVM.RowSelectionChanged -= Vm_RowSelectionChanged;
                        rowVM.RowSelectionChanged += Vm_RowSelectionChanged;
                        RowVMs.Add(rowVM);
                        UpdateSelection();
                        RaisePropertyChanged(nameof(RowNames));
                        RaisePropertyChanged(nameof(EditPinVMs));
                        break;
                    }
                case PinRowChangeMode.Removed:
                    {
                        // Looked up by name; if no row view model has that name, only the
                        // notifications below run.
                        var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                        if (rowVM != null)
                        {
                            int index = RowVMs.IndexOf(rowVM);
                            rowVM.PinSelectionChanged -= Vm_PinSelectionChanged;
                            rowVM.RowSelectionChanged -= Vm_RowSelectionChanged;
                            RowVMs.Remove(rowVM);
                            // Cleaned after removal so the discarded row view model releases its
                            // own resources.
                            rowVM.Clean();
                        }
                        UpdateSelection();
                        RaisePropertyChanged(nameof(RowNames));
                        RaisePropertyChanged(nameof(EditPinVMs));
                        break;
                    }
                case PinRowChangeMode.Renamed:
                    {
                        // Renaming keeps the same row view models; these notifications make
                        // bindings re-read names and the RowNames list.
                        RaisePropertyChanged(nameof(RowVMs));
                        RaisePropertyChanged(nameof(RowNames));
                        RaisePropertyChanged(nameof(EditPinVMs));
                        break;
                    }
                case PinRowChangeMode.PinChanged:
                    {
                        // The row's pins changed, so its view model is replaced by a new one
                        // rather than updated, keeping its position in RowVMs.
                        var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                        int index = RowVMs.IndexOf(rowVM);
                        if (rowVM != null)
                        {                            
                            rowVM.PinSelectionChanged -= Vm_PinSelectionChanged;
                            rowVM.RowSelectionChanged -= Vm_RowSelectionChanged;
                            RowVMs.Remove(rowVM);
                            rowVM.Clean();
                        }
                        var newRowVM = new PinRowViewModel(row, Mat);
                        // The new instance has no handlers yet, so they are only added here.
                        newRowVM.PinSelectionChanged += Vm_PinSelectionChanged;
                        newRowVM.RowSelectionChanged += Vm_RowSelectionChanged;
                        // Inserted at the old index, so a row at position 2 stays at position 2
                        // with freshly built pin view models.
                        RowVMs.Insert(index, newRowVM);
                        UpdateSelection();
                        RaisePropertyChanged(nameof(RowNames));
                        RaisePropertyChanged(nameof(EditPinVMs));
                        break;
                    }
                case PinRowChangeMode.SelectionChanged:
                    {
                        // Only selection moved; RowNames is re-raised so a bound selector re-reads
                        // it next to the new SelectedIndex.
                        UpdateSelection();
                        RaisePropertyChanged(nameof(RowNames));
                        break;
                    }
                case PinRowChangeMode.MoveUp:
                    {
                        var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                        if (rowVM != null)
                        {
                            int index = RowVMs.IndexOf(rowVM);
                            // The first row stays in place; Move keeps the same view model
                            // instance, so no rebuild is needed.
                            if (index > 0)
                            {
                                RowVMs.Move(index, index - 1);
                            }
                        }
                        RaisePropertyChanged(nameof(RowNames));
                        break;
                    }
                case PinRowChangeMode.MoveDown:
                    {
                        var rowVM = RowVMs.FirstOrDefault(x => x.Name == row.Name);
                        if (rowVM != null)
                        {
                            int index = RowVMs.IndexOf(rowVM);
                            // The last row stays in place when asked to move down.
                            if (index < RowVMs.Count - 1)
                            {
                                RowVMs.Move(index, index + 1);
                            }
                        }
                        RaisePropertyChanged(nameof(RowNames));
                        break;
                    }
            }
        }

        private void UpdateSelection()
        {
            // Raising these first makes bindings re-read the current row and pin from the setting.
            RaisePropertyChanged(nameof(CurrentPinVM));
            RaisePropertyChanged(nameof(CurrentRowVM));
            foreach (var item in RowVMs)
            {
                // Each row and pin re-reads its own selected state, since several may have changed
                // at once.
                item.NotifySelectedChanged();
                foreach (var pin in item.PinVMs)
                {
                    pin.NotifySelectedChanged();
                }
            }
            // While the "All" entry is chosen, selecting a row or pin does not switch the scope to
            // that row.
            if (SelectedIndex == 0)
            {
                return;
            }
            if (CurrentRowVM != null)
            {
                var nameItem = RowNames.FirstOrDefault(x => x == CurrentRowVM.Name);
                if (nameItem != null)
                {
                    // Writes through the SelectedIndex setter; because the index already matches
                    // CurrentRowVM, the setter does not call SelectRow again. If the current row
                    // is the second row, RowNames gives index 2.
                    SelectedIndex = RowNames.IndexOf(nameItem);
                }
            }
        }

        #endregion

        #region Commands

        private void OnRunRowCommandExecuted(object obj)
        {
        }

        private void OnAddCommandExecuted(object obj)
        {
            // Rows can only be added once the PMAlign executor's last result is true and the
            // setting has an image to process; any other result just shows an error.
            if (Atom.PMAlignExecutor.RunResult != true || Setting.GetImageForProcess() == null)
            {
                var message = ServiceManager.Instance.GetService<IMessageBoxService>();
                var isOk = message.ShowMessageBox(Translate("Error"), " " + Translate("FixtureNotCompleted"), MessageBoxButtonEnum.OK);
            }
            else
            {
                // RowVMs is not touched here; the new row appears when the setting raises
                // PinRowChanged with Added.
                Setting.AddRow();
            }
        }

        private void OnMoveUpCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                // Reordering is done by the setting and mirrored here by the MoveUp branch of the
                // PinRowChanged handler.
                Setting.MoveUpRow(CurrentRowVM.Row);
            }
        }

        private void OnMoveDownCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                Setting.MoveDownRow(CurrentRowVM.Row);
            }
        }

        private void OnRemoveRowCommandExecuted(object obj)
        {
            var message = ServiceManager.Instance.GetService<IMessageBoxService>();
            // The user must confirm with OK before anything is removed; any other answer returns.
            var isOk = message.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveRow?"), MessageBoxButtonEnum.OKCancel);
            if (MessageBoxResultExtend.OK != isOk)
            {
                return;
            }
            if (CurrentRowVM != null)
            {
                Setting.RemoveRow(CurrentRowVM.Row);
            }
        }

        private void OnCopyRowCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                // Copying has the same requirement as adding: a successful PMAlign run and an
                // image to process.
                if (Atom.PMAlignExecutor.RunResult != true || Setting.GetImageForProcess() == null)
                {
                    var message = ServiceManager.Instance.GetService<IMessageBoxService>();
                    var isOk = message.ShowMessageBox(Translate("Error"), " " + Translate("FixtureNotCompleted"), MessageBoxButtonEnum.OK);
                }
                else
                {
                    Setting.CopyRow(CurrentRowVM.Row);
                }
            }
        }

        private void OnFitRowCommandExecuted(object obj)
        {
            if (CurrentRowVM != null)
            {
                var message = ServiceManager.Instance.GetService<IMessageBoxService>();
                var isOk = message.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToFitRowToImage?"), MessageBoxButtonEnum.OKCancel);
                if (MessageBoxResultExtend.OK == isOk)
                {
                    // Refits the current row in the setting using the PMAlign space name. The row
                    // view model is then told its layout changed, because this path does not
                    // rebuild it.
                    Setting.UpdateRow(CurrentRowVM.Row, Setting.PMAlignSpaceName, false);
                    CurrentRowVM.NotifyLauoutChanged();
                }
            }
        }
        
        private void OnSingleLockCommandExecuted(object obj)
        {
            // Only re-raises LockedAll so bindings recompute it from the pins' current Locked
            // values after one pin was toggled.
            RaisePropertyChanged(nameof(LockedAll));
        }

        private void OnRunSelectedPinsCommandExecuted(object obj)
        {
            if (EditPinVMs != null)
            {
                // Runs exactly the pins in the current scope: every pin when "All" is chosen,
                // otherwise the selected row's pins.
                Atom.SearchPinExecutor.RunPins(EditPinVMs.Select(x => x.Pin).ToList());
                // Results come back through the pin models, so the rows are told to refresh their
                // status.
                NotifyStatusChanged();
            }
        }

        private void OnImportROICommandExecuted(object obj)
        {
            var filter = "Csv files (*.csv)|*.csv;";
            var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if(DialogUtilities.OpenFile(filter, path, out string file))
            {
                // Each line is split on commas only; a pin name that contains a comma shifts every
                // later column.
                var dataList = File.ReadAllLines(file).Select(x => x.Split(',')).ToList();
                // The first line is the header that export writes, so a file with only that line
                // changes nothing.
                if (dataList.Count > 1)
                {
                    dataList.RemoveAt(0);
                    foreach (var item in dataList)
                    {
                        var data = item;
                        // Only pins in the current scope are matched by name; lines naming other
                        // pins are skipped.
                        var pin = EditPinVMs.FirstOrDefault(x => x.Name == data[0]);
                        if (pin != null)
                        {
                            // Numbers are parsed with the invariant culture, the same culture
                            // string.Format uses on export.
                            pin.CenterX = double.Parse(data[1], CultureInfo.InvariantCulture);
                            pin.CenterY = double.Parse(data[2], CultureInfo.InvariantCulture);
                            pin.Width = double.Parse(data[3], CultureInfo.InvariantCulture);
                            pin.Height = double.Parse(data[4], CultureInfo.InvariantCulture);
                            pin.Rotation = double.Parse(data[5], CultureInfo.InvariantCulture);
                            pin.Skew = double.Parse(data[6], CultureInfo.InvariantCulture);
                        }
                    }
                }
                // Shown whenever a file was chosen, even if no line matched a pin.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"),
                                                                                        TranslateHelper.Translate("ImportSucceeded"),
                                                                                        MessageBoxButtonEnum.OK);
            }
        }

        private void OnExportROICommandExecuted(object obj)
        {
            var filter = "Csv files (*.csv)|*.csv;";
            var savePath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Suggests a file on the desktop named after the atom; the dialog can change it
            // through the ref argument.
            var fileName = Path.Combine(savePath, Atom.DisplayName + ".csv");
            if (DialogUtilities.SaveFile(ref fileName, filter, null))
            {
                // The header row is what import skips, and its column order is what import reads.
                var dataList = new List<string>() { "Name,X,Y,Width,Height,Rotation,Skew" };
                // Exports the pins in the current scope only, in EditPinVMs order.
                foreach (var item in EditPinVMs)
                {
                    // The invariant culture writes a period as the decimal mark, so 12.5 stays
                    // "12.5" and does not become "12,5", which would split into two fields.
                    dataList.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}",
                                               item.Name,
                                               item.CenterX,
                                               item.CenterY,
                                               item.Width,
                                               item.Height,
                                               item.Rotation,
                                               item.Skew));
                }
                File.WriteAllLines(fileName, dataList);
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Info"),
                                                                                        TranslateHelper.Translate("ExportSucceeded"),
                                                                                        MessageBoxButtonEnum.OK);
            }
        }

        private void OnSetROICommandExecuted(object obj)
        {
            // Needs a current pin; without one the command does nothing.
            if (CurrentPinVM == null)
            {
                return;
            }
            Atom.SearchPinExecutor.EditPinROI(CurrentPinVM);
        }

        private void OnUpdateParameterToOtherPinCommandExecuted(object obj)
        {
            if(CurrentPinVM==null)
            {
                return;
            }
            // Passes this view model together with the current pin to the executor.
            Atom.SearchPinExecutor.UpdateParameterToOtherPin(this, CurrentPinVM);
        }

        private void OnEditToolCommandExecuted(object obj)
        {
            if(CurrentPinVM==null)
            {
                return;
            }
            // Picks the editor from the current pin's search method; any other method does
            // nothing.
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

        private void EditBlob()
        {
            if(CurrentPinVM==null)
            {
                return;
            }
            // Each editor method checks CurrentPinVM again, so it does nothing without a current
            // pin.
            Atom.SearchPinExecutor.EditPinParameter(SearchPinMethod.Blob, CurrentPinVM);
        }

        private void EditToolBlock()
        {
            if(CurrentPinVM==null)
            {
                return;
            }
            Atom.SearchPinExecutor.EditPinParameter(SearchPinMethod.ToolBlock, CurrentPinVM);
        }

        private void EditPMAlign()
        {
            if(CurrentPinVM==null)
            {
                return;
            }
            Atom.SearchPinExecutor.EditPinParameter(SearchPinMethod.PMAlign, CurrentPinVM);
        }

        private void EditSearchMax()
        {
            if(CurrentPinVM==null)
            {
                return;
            }
            Atom.SearchPinExecutor.EditPinParameter(SearchPinMethod.SearchMax, CurrentPinVM);
        }

        #endregion

        #region Translate

        public string Translate(string key)
        {
            // Keys are prefixed with "Atom.SetPin.", so Translate("Run") looks up
            // "Atom.SetPin.Run".
            return TranslateHelper.Translate("Atom.SetPin." + key);
        }

        #endregion
    }
}
