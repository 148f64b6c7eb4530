/*
 * Drives the editing screen for a two-level tree of image-adjustment templates: groups sit in the
 * setting's DataTemplates, and each group holds its items in its own Setting.DataTemplates. The
 * add, copy, remove and move commands work on whichever level CurrentSelected is, then select the
 * last item. Rename opens a modal dialog that checks the new name is unique among siblings. Import
 * replaces the tree by deserializing an .mpass XML file inside a task shown by a progress wizard,
 * and export serializes the setting to such a file. The selected item's template view model is
 * tracked: its UpdateData events refresh TableItems and its CanEidtChanged events set CanEdit.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.UtilityService;
using System.Collections.ObjectModel;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class MPAAdjustImageTemplateSettingViewModel:MPAItemSourceViewModel
    {
        /// <summary>
        /// Root list of groups: group-level commands edit it directly, while item-level commands go
        /// through the item's Owne group.
        /// </summary>
        private IMPASetting<IMPADataGroup> _setting;
        /// <summary>
        /// Template view model whose events are currently subscribed; it is swapped in
        /// UpdateSelected and released in OnClean.
        /// </summary>
        private MPAAdjustImageDataViewModel _dataViewModel;
        public MPAAdjustImageTemplateSettingViewModel(IMPASetting<IMPADataGroup> setting) : base(setting, false)
        {
            _setting = setting;
            // Each handler below acts on CurrentSelected, which may be a group view model, an item
            // view model or null.
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted);
            RemoveCommand = new ButtonCommand("Remove", OnRemoveCommandExecuted);
            CopyCommand = new ButtonCommand("Copy", OnCopyCommandExecuted);
            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted);
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted);
            // Foreward and Backward show as icons only, so their translated text goes into
            // Description instead.
            ForewardCommand = new ButtonCommand("Foreward", OnForewardCommandExecuted) { IsShowText = false, Description = Translate("Foreward") };
            BackwardCommand = new ButtonCommand("Backward", OnBackwardCommandExecuted) { IsShowText = false, Description = Translate("Backward") };
            RenameCommand = new ButtonCommand("Rename", OnRenameCommandExecuted);
        }

        public ICommand RenameCommand { get; }
        public ICommand ImportCommand { get; }
        public ICommand ExportCommand { get; }
        public ICommand AddCommand { get;  }
        public ICommand CopyCommand { get;  }
        public ICommand RemoveCommand { get;  }
        public ICommand ForewardCommand { get; }
        public ICommand BackwardCommand { get; }

        /// <summary>
        /// Detaches the handlers attached in UpdateSelected so the last tracked template view model
        /// no longer calls back into this one.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            if (_dataViewModel != null)
            {
                _dataViewModel.UpdateData -= DataViewModel_UpdateData;
                _dataViewModel.CanEidtChanged -= DataViewModel_CanEidtChanged;
            }
        }

        protected override void UpdateSelected()
        {
            // Handlers come off the previous template view model before they are attached to the
            // new one, so only the current selection can update the table or edit state. When
            // nothing is selected, the old one simply stays detached.
            if (_dataViewModel != null)
            {
                _dataViewModel.UpdateData -= DataViewModel_UpdateData;
                _dataViewModel.CanEidtChanged -= DataViewModel_CanEidtChanged;
            }
            if (SelectedImageData != null)
            {
                _dataViewModel = SelectedImageData.TemplateVM;
                _dataViewModel.UpdateData += DataViewModel_UpdateData;
                _dataViewModel.CanEidtChanged += DataViewModel_CanEidtChanged;
            }
        }

        private void DataViewModel_CanEidtChanged(object sender, EventArgs e)
        {
            // CanEdit is the inverse of NeedCaptureImage: editing is blocked while the selected
            // template still needs an image captured.
            if(_dataViewModel.NeedCaptureImage)
            {
                CanEdit = false;
            }
            else
            {
                CanEdit = true;
            }
        }

        private void DataViewModel_UpdateData(object sender, UpdateDataInfo e)
        {
            // Does nothing when TableItems has not been built yet.
            TableItems?.UpdateData(e, _dataViewModel);
        }
        private string Translate(string key)
        {
            return TranslateHelper.Translate(key);
        }

        void OnRenameCommandExecuted(object obj)
        {
            if (CurrentSelected == null)
                return;
            // The dialog starts with the current display name, or an empty string if the selection
            // is neither a group nor an item.
            var name = string.Empty;
            if (CurrentSelected is MPAItemGroupViewModel selectedGroup)
            {
                name = selectedGroup.DisplayName;
            }
            else if (CurrentSelected is MPADataViewModel selectedItem)
            {
                name = selectedItem.DisplayName;
            }
            var renameWindowViewModel = new RenameWindowViewModel(
                  name,
                 (string newName) =>
                 {
                     // Rejects empty and whitespace-only names, since Trim turns "  " into an
                     // empty string.
                     var result = !string.IsNullOrEmpty(newName) && !string.IsNullOrEmpty(newName.Trim());
                     if (CurrentSelected is MPAItemGroupViewModel groupVM)
                     {
                         // A group name must differ from every other group's name, and the group
                         // itself is excluded so that keeping the current name passes. For
                         // example, with groups A and B, renaming B to A fails while renaming B to
                         // B succeeds.
                         result &=!_setting.DataTemplates.Any(x => x != groupVM.Data && x.DisplayName == newName);
                     }
                     else if (CurrentSelected is MPADataViewModel itemVM)
                     {
                         // Items are checked only against siblings in the same owning group, so
                         // two groups may each hold an item with the same name.
                         result &= !itemVM.Owne.Setting.DataTemplates.Any(x => x != itemVM.Data && x.DisplayName == newName);
                     }
                     return result;
                 },
                 (string newName) =>
                {
                    if (CurrentSelected is MPAItemGroupViewModel groupVM)
                    {
                        groupVM.DisplayName = newName;
                    }
                    else if (CurrentSelected is MPADataViewModel itemVM)
                    {
                        itemVM.DisplayName = newName;
                    }
                });
            // The dialog finds its view model through the interop service, which holds it only for
            // the duration of the modal ShowDialogWindow call and is cleared afterwards.
            var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInteropService.RenameWindowViewModel = renameWindowViewModel;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.Rename);
            realTimeInteropService.RenameWindowViewModel = null;
        }
        void OnExportCommandExecuted(object obj)
        {
            var filter = "MPA(*.mpass)|*.mpass";
            // The suggested name is a timestamp down to milliseconds, placed on the desktop, so
            // successive exports get distinct default names.
            var fileName =Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), $"{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss.fff")}.mpass");
            if (DialogUtilities.SaveFile(ref fileName, filter))
            {
                try
                {
                    // The explicit cast to ISerialize throws for a setting that does not implement
                    // it; that error, like a failed save, is logged together with the target file
                    // name.
                    var xml = ((ISerialize)_setting)?.Serialize();
                    xml?.Save(fileName);
                }
                catch (Exception ex)
                {
                    RunningLog.ShowError("0x00A00011", fileName, ex.ToString());
                }
            }
        }
        void OnImportCommandExecuted(object obj)
        {
            var filter = "MPA(*.mpass)|*.mpass";
            var dir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile(filter, dir, out string fileName))
            {
                // Existing groups are cleaned, and all templates and the selection are dropped
                // before loading, so an import replaces the tree rather than merging into it.
                foreach (var item in GroupTemplates)
                {
                    item.Clean();
                }
                GroupTemplates.Clear();
                _setting.DataTemplates.Clear();
                SelectedImageData = null;
                try
                {
                    LoadInTemp(fileName);
                }
                catch (Exception ex)
                {
                    RunningLog.ShowError("0x00A00010", fileName, ex.ToString());
                }
            }
        }
        /// <summary>
        /// Shows a progress wizard on the UI dispatcher and performs the load inside a task. The
        /// finally block closes the wizard whether or not reading or deserializing the XML throws.
        /// </summary>
        void LoadInTemp(string fileName)
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                var title = TranslateHelper.Translate("MPA.DataProcessing");
                wizardManager.Startup("", title, () =>
                {
                    var taskManager = ServiceManager.Instance.GetService<ITaskManager>();
                    taskManager.StartNewTaskProxy("DataProcessing", () =>
                    {
                        try
                        {
                            var groups = new List<MPAItemGroupViewModel>();
                            foreach (var item in _setting.DataTemplates)
                            {
                                groups.Add(new MPAItemGroupViewModel(item, false));
                            }
                            // GroupTemplates is rebuilt from the templates present at this point,
                            // before the file's contents are deserialized into _setting.
                            GroupTemplates = new ObservableCollection<MPAItemGroupViewModel>(groups);
                            var xml = XElement.Load(fileName);
                            _setting.Deserialize(xml);
                        }
                        finally
                        {
                            wizardManager.Close();
                        }
                    });
                }, double.NaN, WizardButtonEnum.Cancel, true);
            });
        }
        void OnAddCommandExecuted(object obj)
        {
            // With no selection or a group selected, a new group is created and immediately given
            // one item, so the added group does not start empty. With an item selected, the new
            // item goes into that item's owning group.
            if (CurrentSelected == null || CurrentSelected is MPAItemGroupViewModel)
            {
                _setting.Add().Setting.Add();
            }
            else if (CurrentSelected is MPADataViewModel groupVM)
            {
                groupVM.Owne.Setting.Add();
            }
            // Selects the last item so the tree has a selection after the change.
            SetSelected();
        }
        void OnCopyCommandExecuted(object obj)
        {
            // The name is captured before the copy so that the error log can say which template
            // failed.
            var name = string.Empty;
            try
            {
                if (CurrentSelected == null)
                {
                    return;
                }
                if (CurrentSelected is MPAItemGroupViewModel groupVM)
                {
                    name = groupVM.DisplayName;
                    // Copies at the same level as the selection: a group is duplicated into the
                    // root setting, and an item into its owning group.
                    _setting.Copy(groupVM.Data);
                }
                else if (CurrentSelected is MPADataViewModel itemVM)
                {
                    name = itemVM.DisplayName;
                    itemVM.Owne.Setting.Copy(itemVM.Data);
                }
                SetSelected();
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00A00012", name, ex.ToString());
            }
        }
        void OnRemoveCommandExecuted(object obj)
        {
            var name = string.Empty;
            try
            {
                if (CurrentSelected == null)
                {
                    return;
                }
                if (CurrentSelected is MPAItemGroupViewModel groupVM)
                {
                    name = groupVM.DisplayName;
                    _setting.Remove(groupVM.Data);
                }
                else if (CurrentSelected is MPADataViewModel itemVM)
                {
                    // For an item, the owning group's name is the one logged on failure.
                    name = itemVM.Owne.DisplayName;
                    itemVM.Owne.Setting.Remove(itemVM.Data);
                    // Removing a group's last item also removes the now empty group from the root
                    // setting.
                    if (itemVM.Owne.Setting.DataTemplates.Count == 0)
                    {
                        _setting.Remove(itemVM.Owne);
                    }
                }
                SetSelected();
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00A00013", name, ex.ToString());
            }
        }

        /// <summary>
        /// Moves the selection one place up among its siblings through ChangeIndex. For example,
        /// index 2 becomes 1, while an entry at index 0 stays where it is.
        /// </summary>
        void OnForewardCommandExecuted(object obj)
        {
            if (CurrentSelected == null)
                return;
            if(CurrentSelected is MPAItemGroupViewModel groupVM)
            {
                int idx = _setting.DataTemplates.IndexOf(groupVM.Data);
                if (idx == 0)
                    return;
                _setting.ChangeIndex(idx, idx - 1);
            }
            else if (CurrentSelected is MPADataViewModel itemVM)
            {
                int idx = itemVM.Owne.Setting.DataTemplates.IndexOf(itemVM.Data);
                if (idx == 0)
                    return;
                itemVM.Owne.Setting.ChangeIndex(idx, idx - 1);
            }
        }
        /// <summary>
        /// Mirror of Foreward: moves the selection one place down, and an entry already at Count -
        /// 1 stays where it is.
        /// </summary>
        void OnBackwardCommandExecuted(object obj)
        {
            if (CurrentSelected == null)
                return;
            if (CurrentSelected is MPAItemGroupViewModel groupVM)
            {
                int idx = _setting.DataTemplates.IndexOf(groupVM.Data);
                if (idx == (_setting.DataTemplates.Count - 1))
                    return;
                _setting.ChangeIndex(idx, idx + 1);
            }
            else if (CurrentSelected is MPADataViewModel itemVM)
            {
                int idx = itemVM.Owne.Setting.DataTemplates.IndexOf(itemVM.Data);
                if (idx == (itemVM.Owne.Setting.DataTemplates.Count - 1))
                    return;
                itemVM.Owne.Setting.ChangeIndex(idx, idx + 1);
            }
        }
        /// <summary>
        /// Marks the last item of the last group as selected. The guard skips this when there are
        /// no groups or the first group has no items.
        /// </summary>
        void SetSelected()
        {
            if (GroupTemplates.Count > 0 && GroupTemplates[0].DataTemplates.Count > 0)
            {
                var itemVM = GroupTemplates.Last()
                     .DataTemplates.Last();
                itemVM.IsSelected = true;
            }
        }
    }
}
