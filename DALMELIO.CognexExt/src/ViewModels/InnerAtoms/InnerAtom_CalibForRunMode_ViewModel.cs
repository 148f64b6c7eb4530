/*
 * Manages the calibration files for a run-mode calibration atom and tells the view which
 * calibration record to show. It lists the *.evrinex files in the atom's calibration directory
 * into both the setting's CalibFileList and an observable collection of item view models. A
 * FileSystemWatcher keeps that list in step with the disk. The user can load, export, delete or
 * select a file, and each of these except export makes the atom reload its calibration tool. The
 * image shown is sent through SelectedRecordChanged and comes from whichever of the atom's
 * CalibTool or CalibToolBlock is set. While this view model is alive it does the directory
 * watching in place of the atom: the constructor stops the atom's watching and starts its own, and
 * OnClean reverses both.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtom_CalibForRunMode_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>Module this view model logs under.</summary>
        private static VPModule CurrentModule => VPModule.Calibration;

        /// <summary>
        ///     Key for retrieving custom calibration record
        /// </summary>
        private const string CALIB_RECORD_KEY = "CalibrationImage";

        /// <summary>
        ///     Key for retrieving output image record
        /// </summary>
        private const string OUTPUT_IMAGE_RECORD_KEY = "OutputImage";

        /// <summary>
        ///     Input whether the image needs calibration or not
        /// </summary>
        private const string INPUT_NEED_DISTORTION_CORRECTION = "NeedDistortionCorrection";

        /// <summary>
        /// Created by StartWatching on the atom's calibration directory; StopWatching unhooks its
        /// handlers and disposes it.
        /// </summary>
        private FileSystemWatcher _watcher;

        /// <summary>
        /// Backing field for SelectedCalibItem. UpdateList sets it to the rebuilt item whose model
        /// IsSelected, and Item_PropertyChanged sets it when a selection is confirmed. Export,
        /// delete and the advanced editor all act on it.
        /// </summary>
        private CalibrationItem_ViewModel selectedCalibItem;

        /// <summary>
        /// The atom passed in must be an InnerAtom_CalibForRunMode, because the `as` cast gives
        /// null for any other type and the next line would then throw a NullReferenceException.
        /// </summary>
        public InnerAtom_CalibForRunMode_ViewModel(IAtom atom) : base(atom)
        {
            MyAtom = atom as InnerAtom_CalibForRunMode;
            MyAtom.StatusChanged += MyAtom_StatusChanged;
            MySetting = MyAtom.Setting;
            // Only the load, refresh, open-folder and toggle commands go into CalibCommands;
            // export, delete and the advanced editor are reached only through their own
            // properties.
            CalibCommands = new List<ButtonCommand>();
            LoadCalibFileCommand = new ButtonCommand("InnerAtom.CalibFroRunMode.ViewModel.LoadCalibFile", LoadCalibFile)
            {
                Icon = IconEnum.Progress_Download
            };
            RefreshCalibFileListCommand =
                new ButtonCommand(
                    "InnerAtom.CalibFroRunMode.ViewModel.RefreshCalibFileList", RefreshCalibFileList)
                {
                    Icon = IconEnum.Progress_Refresh
                };
            OpenCalibFolderCommand = new ButtonCommand("InnerAtom.CalibFroRunMode.ViewModel.OpenCalibFolder",
                OpenCalibFolder)
            {
                Icon = IconEnum.Folder_Open
            };
            ToggleDisplyImageCommand = new ButtonCommand(
                "InnerAtom.CalibFroRunMode.ViewModel.DisplayOutputImage", ToggleDisplyImage)
            {
                Icon = IconEnum.Property_Collapced
            };
            ExportSelectedCalibItemCommand = new ButtonCommand(
                "InnerAtom.CalibFroRunMode.ViewModel.ExportSelectedCalibItem", ExportSelectedCalibItem)
            {
                Icon = IconEnum.Save
            };
            DelteSelectedCalibItemCommand =
                new ButtonCommand(
                    "InnerAtom.CalibFroRunMode.ViewModel.DelteSelectedCalibItem", DelteSelectedCalibItem)
                {
                    Icon = IconEnum.Delete_Flat
                };
            OpenCalibAdvanceModeCommand = new ButtonCommand("InnerAtom.CalibFroRunMode.ViewModel.OpenCalibAdvance",
                OpenCalibAdvance);

            CalibCommands.Add(LoadCalibFileCommand);
            CalibCommands.Add(RefreshCalibFileListCommand);
            CalibCommands.Add(OpenCalibFolderCommand);
            CalibCommands.Add(ToggleDisplyImageCommand);

            // Builds the file list from disk before this view model's watcher exists, so the first
            // list does not depend on any file event.
            UpdateList();

            // The atom's own watching is stopped so that only this view model reacts to file
            // changes while it exists. OnClean calls MyAtom.StartWatching to hand watching back.
            MyAtom.StopWatching();
            StartWatching(MyAtom.CalibrationFileDirectory);

            // In run mode the calibration file is forced to reload by setting the flag and calling
            // Validate. A failure is only logged and is not rethrown, so construction still
            // completes.
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.RunMode)
            {
                MyAtom.NeedReloadCalibFile = true;
                try
                {
                    MyAtom.Validate();
                    if (InstanceLogBase.IsInfoEnable)
                    {
                        RunningLog.WriteInfo(CurrentModule, GetType().Name,
                            nameof(InnerAtom_CalibForRunMode_ViewModel), "calib file reloaded");
                    }
                }
                catch (Exception ex)
                {
                    if (InstanceLogBase.IsErrorEnable)
                    {
                        RunningLog.WriteError(CurrentModule, GetType().Name, Atom.Owner, "0x004F001D",
                            ex.ToString());
                    }
                }


            }
        }

        /// <summary>
        /// Stops this watcher before the item view models are cleared, so no watcher event can
        /// rebuild the list during teardown. Handing watching back to the atom comes next, and the
        /// status handler is detached last.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            StopWatching();
            foreach (var vm in MyCalibrationItem_ViewModels)
            {
                vm.Clean();
                vm.PropertyChanged -= Item_PropertyChanged;
            }
            MyCalibrationItem_ViewModels.Clear();
            MyAtom.StartWatching();
            MyAtom.StatusChanged -= MyAtom_StatusChanged;
            
        }

        /// <summary>
        /// Only the end states Passed and Failed refresh the display; other status changes are
        /// ignored.
        /// </summary>
        private void MyAtom_StatusChanged(object sender, EventArgs e)
        {
            if (MyAtom.Status == AtomStatus.Failed || MyAtom.Status == AtomStatus.Passed)
            {
                UpdateDisplay();
            }
        }

        /// <summary>
        /// DisplayCalibImage chooses the record to send: the calibration image from the current
        /// tool state, or the output image from the last run.
        /// </summary>
        public override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (DisplayCalibImage)
            {
                RaiseDisplayChanged(UpdateCalibRecord());
            }
            else
            {
                RaiseDisplayChanged(UpdateLastRunRecord());
            }
        }

        public InnerAtomSetting_CalibForRunMode MySetting { get; private set; }

        public InnerAtom_CalibForRunMode MyAtom { get; private set; }

        /// <summary>
        /// The payload is an ICogRecord, the atom's EmptyRecord when no record is found, or null
        /// when ToggleDisplyImage switches to the output view.
        /// </summary>
        public event EventHandler<object> SelectedRecordChanged;

        public CalibrationItem_ViewModel SelectedCalibItem
        {
            get => selectedCalibItem;
            set
            {
                selectedCalibItem = value;
                RaisePropertyChanged(nameof(SelectedCalibItem));
            }
        }

        public List<ButtonCommand> CalibCommands { get; set; }

        public ButtonCommand LoadCalibFileCommand { get; set; }

        public ButtonCommand RefreshCalibFileListCommand { get; set; }

        public ButtonCommand OpenCalibFolderCommand { get; set; }

        public ButtonCommand ToggleDisplyImageCommand { get; set; }

        public ButtonCommand ExportSelectedCalibItemCommand { get; set; }

        public ButtonCommand DelteSelectedCalibItemCommand { get; set; }

        public ButtonCommand OpenCalibAdvanceModeCommand { get; set; }


        /// <summary>
        /// Starts true, so the calibration image is shown first; only ToggleDisplyImage changes it.
        /// </summary>
        public bool DisplayCalibImage { get; set; } = true;

        public ObservableCollection<CalibrationItem_ViewModel> MyCalibrationItem_ViewModels { get; set; } =
            new ObservableCollection<CalibrationItem_ViewModel>();

        /// <summary>
        /// Serializes UpdateList between UI commands and FileSystemWatcher events, which arrive on
        /// thread pool threads.
        /// </summary>
        private object _fileUpdateLocker = new object();

        /// <summary>
        /// Rebuilds the list from the files on disk while keeping the previously selected file by
        /// name. For example, with a.evrinex selected and files a and b on disk, the new list is a
        /// (selected) and b. If a has been deleted, no item is selected and SelectedCalibItem is
        /// not reassigned. A caller that cannot take the lock within 500 ms returns without doing
        /// anything. Any exception, such as a missing directory in Directory.GetFiles, is logged,
        /// and the finally block releases the lock.
        /// </summary>
        private void UpdateList()
        {
            if (Monitor.TryEnter(_fileUpdateLocker, 500))
            {
                try
                {
                    // The observable collection is changed through the main dispatcher, so it is
                    // touched on the UI thread even when a watcher event triggers the rebuild. The
                    // old item view models are cleaned and unhooked before they are dropped.
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        foreach (var vm in MyCalibrationItem_ViewModels)
                        {
                            vm.Clean();
                            vm.PropertyChanged -= Item_PropertyChanged;

                        }
                        MyCalibrationItem_ViewModels.Clear();
                    });
                    var files = Directory.GetFiles(MyAtom.CalibrationFileDirectory, "*.evrinex");
                    // Only the first selected entry is remembered, so at most one item is selected
                    // after the rebuild.
                    var selectedItem = MySetting.CalibFileList.Where(x => x.IsSelected).FirstOrDefault();
                    MySetting.CalibFileList.Clear();
                    foreach (var file in files)
                    {
                        var item = new CalibrationItem { CalibFileName = new FileInfo(file).Name };
                        MySetting.CalibFileList.Add(item);
                        if ((selectedItem != null) && (item.CalibFileName == selectedItem.CalibFileName))
                        {
                            item.IsSelected = true;
                        }
                    }
                    // Runs after CalibFileList has been refilled, so it works on the new items.
                    MyAtom.UpdateAllFileIsExists();
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        foreach (var item in MySetting.CalibFileList)
                        {
                            var vm = new CalibrationItem_ViewModel(item);
                            // Each new item view model is hooked so that checking or unchecking it
                            // goes through Item_PropertyChanged.
                            vm.PropertyChanged += Item_PropertyChanged;
                            MyCalibrationItem_ViewModels.Add(vm);
                            if (item.IsSelected)
                            {
                                SelectedCalibItem = vm;
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    if (InstanceLogBase.IsErrorEnable)
                    {
                        RunningLog.WriteError(CurrentModule, GetType().Name, Atom.Owner, "0x004F001E",
                            ex.ToString());
                    }
                }
                finally
                {
                    Monitor.Exit(_fileUpdateLocker);
                }
            }
        }

        /// <summary>
        /// All items are unhooked first, so the IsSelected changes made inside this handler do not
        /// re-enter it; they are hooked again at the end. Checking an item asks for confirmation.
        /// If the user answers No, the check is undone without a reload. If the user answers Yes,
        /// every item is cleared, only this one is checked, it becomes SelectedCalibItem, the tool
        /// is reloaded and the calibration record is shown. For example, with A checked, checking B
        /// and confirming leaves only B checked and reloads the tool once. Unchecking an item
        /// reloads the tool without a prompt.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = sender as CalibrationItem_ViewModel;
            foreach (var vm2 in MyCalibrationItem_ViewModels)
            {
                vm2.PropertyChanged -= Item_PropertyChanged;
            }
            if ((e.PropertyName == nameof(CalibrationItem_ViewModel.IsSelected)) && vm.IsSelected)
            {
                if (ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox("提示", TranslateHelper.Translate("Atom.FeatureGrabbing.UseCalibration.FileChanged") ?? "",
                            MessageBoxButtonEnum.YesNo) ==
                    MessageBoxResultExtend.No)
                {
                    vm.IsSelected = false;
                }
                else
                {
                    foreach (var tmp_vm in MyCalibrationItem_ViewModels)
                    {
                        tmp_vm.IsSelected = false;
                    }

                    vm.IsSelected = true;
                    SelectedCalibItem = vm;
                    MyAtom.ReloadCalibTool();
                    RaiseDisplayChanged(UpdateCalibRecord());
                }
            }
            else if ((e.PropertyName == nameof(CalibrationItem_ViewModel.IsSelected)) && (!vm.IsSelected))
            {
                MyAtom.ReloadCalibTool();
            }

            foreach (var vm2 in MyCalibrationItem_ViewModels)
            {
                vm2.PropertyChanged += Item_PropertyChanged;
            }
        }

        /// <summary>
        /// The only place where SelectedRecordChanged is raised.
        /// </summary>
        private void RaiseDisplayChanged(ICogRecord record)
        {
            SelectedRecordChanged?.Invoke(this, record);
        }

        /// <summary>
        /// With CalibTool set, the result is the "CalibrationImage" sub-record of the current
        /// record, or EmptyRecord if that sub-record is missing. With only CalibToolBlock set, the
        /// NeedDistortionCorrection input is read, and it defaults to true when the input is absent
        /// or null.
        /// </summary>
        private ICogRecord UpdateCalibRecord()
        {
            try
            {
                if (MyAtom.CalibTool != null)
                {
                    var record = MyAtom.CalibTool.CreateCurrentRecord();
                    if (record.SubRecords.ContainsKey(CALIB_RECORD_KEY))
                    {
                        return record.SubRecords[CALIB_RECORD_KEY];
                    }
                }
                else if(MyAtom.CalibToolBlock != null)
                {
                    ICogRecord record = null;
                    var eableDistortionCorrection = true;
                    if(MyAtom.CalibToolBlock.Inputs.Contains(INPUT_NEED_DISTORTION_CORRECTION))
                    {
                        if( MyAtom.CalibToolBlock.Inputs[INPUT_NEED_DISTORTION_CORRECTION].Value!=null)
                        {
                            eableDistortionCorrection = (bool)MyAtom.CalibToolBlock.Inputs[INPUT_NEED_DISTORTION_CORRECTION].Value;
                        }
                    }
                    // The tools are scanned in order and the first match wins, taking sub-record 1
                    // of its current record. With correction on, either a checkerboard tool or an
                    // N-point tool matches; with it off, only an N-point tool does. For example,
                    // with tools [NPoint, Checkerboard] and correction on, the N-point tool at
                    // index 0 is used.
                    for(var i=0; i< MyAtom.CalibToolBlock.Tools.Count; i++)
                    {
                        if (eableDistortionCorrection)
                        {
                            if (MyAtom.CalibToolBlock.Tools[i] is CogCalibCheckerboardTool checkerboardTool)
                            {
                                record = checkerboardTool.CreateCurrentRecord().SubRecords[1];
                                break;
                            }
                            if (MyAtom.CalibToolBlock.Tools[i] is CogCalibNPointToNPointTool nPointToNPointTool)
                            {
                                record = nPointToNPointTool.CreateCurrentRecord().SubRecords[1];
                                break;
                            }
                        }
                        else
                        {
                            if (MyAtom.CalibToolBlock.Tools[i] is CogCalibNPointToNPointTool nPointToNPointTool)
                            {
                                record = nPointToNPointTool.CreateCurrentRecord().SubRecords[1];
                                break;
                            }
                        }
                    }



                    if (record == null)
                    {
                        record = MyAtom.EmptyRecord;
                    }

                    return record;
                }
            }
            catch
            {
            }

            return MyAtom.EmptyRecord;
        }

        /// <summary>
        /// Uses the last run rather than the current state. With CalibTool set, the result is the
        /// "OutputImage" sub-record; with only the tool block, it is sub-record 0 of the first
        /// N-point tool's last-run record. Checkerboard tools are not considered here. Missing
        /// records and exceptions both yield EmptyRecord.
        /// </summary>
        private ICogRecord UpdateLastRunRecord()
        {
            try
            {
                if (MyAtom.CalibTool != null)
                {
                    var record = MyAtom.CalibTool.CreateLastRunRecord();
                    if (record.SubRecords.ContainsKey(OUTPUT_IMAGE_RECORD_KEY))
                    {
                        return record.SubRecords[OUTPUT_IMAGE_RECORD_KEY];
                    }
                }
                else if (MyAtom.CalibToolBlock != null)
                {
                    ICogRecord record = null;

                    for (var i = 0; i < MyAtom.CalibToolBlock.Tools.Count; i++)
                    {
                        if (MyAtom.CalibToolBlock.Tools[i] is CogCalibNPointToNPointTool npointToNPointTool)
                        {
                            record = npointToNPointTool.CreateLastRunRecord().SubRecords[0];
                            break;
                        }
                    }



                    if (record == null)
                    {
                        record = MyAtom.EmptyRecord;
                    }

                    return record;
                }
            }
            catch
            {
                
            }

            return MyAtom.EmptyRecord;
        }

        /// <summary>
        /// Refuses to open unless a selected item names an existing file and at least one of the
        /// tool or the tool block is loaded. When both are loaded, the tool block branch is used
        /// here.
        /// </summary>
        private void OpenCalibAdvance(object obj)
        {
            if ((SelectedCalibItem == null) || (string.IsNullOrEmpty(SelectedCalibItem.CalibFileName)) ||
                (!File.Exists(MyAtom.GetFullCalibrationFilePath(SelectedCalibItem.CalibFileName))) ||
                ((MyAtom.CalibTool == null) && (MyAtom.CalibToolBlock == null)))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.Warning"),
                    TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.CalibFileNotExistOrToolIsNull"),
                    MessageBoxButtonEnum.HaveSaveButton);
                return;
            }else if(MyAtom.CalibToolBlock != null)
            {
                var _editor = new CogToolBlockEditV2();
                // The tool block must define an "InputImage" input, because the indexer is used
                // directly. The setting's InputImage is passed in so the editor has an image to
                // work on.
                MyAtom.CalibToolBlock.Inputs["InputImage"].Value = MySetting.InputImage;
                InitControl(_editor);
                _editor.Subject = MyAtom.CalibToolBlock;
                Form form = new Form();
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                    form.Size = new System.Drawing.Size(1000, 650);
                    form.Text = "Checkerboard";
                };
                Control control = _editor;
                {
                    control.Dock = DockStyle.Fill;
                };
                form.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.AutoSize = true;
                form.Controls.Add(control);

                // The dialog is modal, so the lines after it run only once the form has closed.
                // The editor's Subject is cleared before the editor is disposed, which leaves the
                // atom's tool detached from the disposed control.
                form.ShowDialog();
                form.Controls.Clear();
                _editor.Subject = null;
                form.Dispose();
                _editor.Dispose();

            }
            else
            {
                var _editor = new CogCalibCheckerboardEditV2();
                // Same steps as the tool block branch, but the checkerboard editor is used
                // directly and no toolbar buttons are hidden.
                MyAtom.CalibTool.InputImage = MySetting.InputImage;
                _editor.Subject = MyAtom.CalibTool;
                _editor.Dock = DockStyle.Fill;
                _editor.AutoScroll = true;
                _editor.AutoSize = true;
                _editor.ForeColor = System.Drawing.Color.Black;

                Form form = new Form();
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                    form.Size = new System.Drawing.Size(1000, 650);
                    form.Text = "Checkerboard";
                };
                Control control = _editor;
                {
                    control.Dock = DockStyle.Fill;
                };
                form.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.AutoSize = true;
                form.Controls.Add(control);

                form.ShowDialog();
                form.Controls.Clear();
                _editor.Subject = null;
                form.Dispose();
                _editor.Dispose();
            }


            
        }

        /// <summary>
        /// Finds the editor's non-public toolbar button fields by name through reflection and hides
        /// the run, loop, tbbElectric, open, save, save-as and reset buttons. Every named field
        /// must exist on the editor type: if one is missing, GetField returns null and GetValue
        /// throws.
        /// </summary>
        private void InitControl(CogToolBlockEditV2 _editor)
        {
            _editor.BackColor = System.Drawing.Color.White;
            _editor.ForeColor = System.Drawing.Color.Black;

            var mi_tbbRun = _editor.GetType().GetField("tbbRun", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbRun = (ToolBarButton)mi_tbbRun.GetValue(_editor);
            tbbRun.Visible = false;

            var mi_tbbLoop = _editor.GetType().GetField("tbbLoop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbLoop = (ToolBarButton)mi_tbbLoop.GetValue(_editor);
            tbbLoop.Visible = false;

            var mi_tbbElectric = _editor.GetType().GetField("tbbElectric", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbElectric = (ToolBarButton)mi_tbbElectric.GetValue(_editor);
            tbbElectric.Visible = false;


            var mi_tbbOpen = _editor.GetType().GetField("tbbOpen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbOpen = (ToolBarButton)mi_tbbOpen.GetValue(_editor);
            tbbOpen.Visible = false;

            var mi_tbbSave = _editor.GetType().GetField("tbbSave", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbSave = (ToolBarButton)mi_tbbSave.GetValue(_editor);
            tbbSave.Visible = false;

            var mi_bbSaveAs = _editor.GetType().GetField("tbbSaveAs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbSaveAs = (ToolBarButton)mi_bbSaveAs.GetValue(_editor);
            tbbSaveAs.Visible = false;


            var mi_tbbReset = _editor.GetType().GetField("tbbReset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var tbbReset = (ToolBarButton)mi_tbbReset.GetValue(_editor);
            tbbReset.Visible = false;
        }

        /// <summary>
        /// Refuses to delete the file that is currently checked as in use, and otherwise asks for
        /// OK or Cancel first. After the delete, the list is rebuilt and the tool is reloaded. If
        /// the file lies in the watched directory, the watcher's Deleted event also triggers a
        /// rebuild, which the lock serializes with this one.
        /// </summary>
        private void DelteSelectedCalibItem(object obj)
        {
            if (SelectedCalibItem != null)
            {
                var msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
                if (SelectedCalibItem.IsSelected)
                {
                    msgService.ShowMessageBox(TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.Warning"),
                        TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.InUsed") + SelectedCalibItem.CalibFileName,
                        MessageBoxButtonEnum.HaveSaveButton);
                    return;
                }

                if (msgService.ShowMessageBox(
                        TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.Warning"),
                        TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.DeleteWarning") + SelectedCalibItem.CalibFileName,
                        MessageBoxButtonEnum.OKCancel) == MessageBoxResultExtend.Cancel)
                {
                    return;
                }

                var file = MyAtom.GetFullCalibrationFilePath(SelectedCalibItem.CalibFileName);
                if (File.Exists(file))
                {
                    File.Delete(file);
                }

                UpdateList();
                MyAtom.ReloadCalibTool();
            }
        }

        /// <summary>
        /// Opens a save dialog starting at C:\ and stops if the dialog was cancelled (empty name)
        /// or nothing is selected. The copy happens only when the source exists and the target does
        /// not, so an existing target is left untouched without any message.
        /// </summary>
        private void ExportSelectedCalibItem(object obj)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                SaveFile(@"C:\", out var file);
                if (file == string.Empty || SelectedCalibItem == null)
                {
                    return;
                }

                var srcFile = MyAtom.GetFullCalibrationFilePath(SelectedCalibItem.CalibFileName);
                if ((File.Exists(srcFile)) && (!File.Exists(file)))
                {
                    File.Copy(srcFile, file);
                }
            });
        }

        /// <summary>
        /// The icon and description describe what the next click will do. Switching to the output
        /// view sends null, and the last-run record appears at the next UpdateDisplay, which
        /// follows a Passed or Failed status.
        /// </summary>
        private void ToggleDisplyImage(object obj)
        {
            if (DisplayCalibImage)
            {
                DisplayCalibImage = false;
                ToggleDisplyImageCommand.Icon = IconEnum.Property_Expanded;
                ToggleDisplyImageCommand.Description = TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.DisplayCalibImage");
                RaiseDisplayChanged(null);
            }
            else
            {
                DisplayCalibImage = true;
                ToggleDisplyImageCommand.Icon = IconEnum.Property_Collapced;
                ToggleDisplyImageCommand.Description = TranslateHelper.Translate("InnerAtom.CalibFroRunMode.ViewModel.DisplayOutputImage");
                RaiseDisplayChanged(UpdateCalibRecord());
            }
        }

        private void OpenCalibFolder(object obj)
        {
            // Passing a directory to Process.Start opens it with the shell's default handler.
            Process.Start(MyAtom.CalibrationFileDirectory);
        }

        private void RefreshCalibFileList(object obj)
        {
            UpdateList();
        }

        /// <summary>
        /// A cancelled dialog gives an empty name, and File.Exists returns false for it, so nothing
        /// happens. The chosen file is copied into the calibration directory under its own name. A
        /// different file with the same name there is deleted first and then replaced. Picking the
        /// file that is already the target copies nothing, but the list is still rebuilt and the
        /// tool reloaded.
        /// </summary>
        private void LoadCalibFile(object obj)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                OpenFile("evrinex File|*.evrinex", @"C:\", out var file);
                if (File.Exists(file))
                {
                    var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                    var tarPath = MyAtom.GetFullCalibrationFilePath(new FileInfo(file).Name);
                    if ((File.Exists(tarPath)) && (file != tarPath))
                    {
                        File.Delete(tarPath);
                        File.Copy(file, tarPath);
                    }
                    else if ((File.Exists(tarPath)) && (file == tarPath))
                    {

                    }
                    else
                    {
                        if ((!File.Exists(tarPath)) && (file != tarPath))
                        {
                            File.Copy(file, tarPath);
                        }
                    }


                    UpdateList();
                    MyAtom.ReloadCalibTool();
                }
            });
        }


        /// <summary>
        /// The dialog allows a single file that must exist. fileName is empty when the dialog is
        /// cancelled, and the return value mirrors the dialog result.
        /// </summary>
        private bool OpenFile(string filter, string initFolder, out string fileName)
        {
            var service = ServiceManager.Instance.GetService<IFileSupportService>();
            var context = new DetermineOpenFileContext
            {
                Filter = filter,
                IsMultiSelect = false,
                CheckFileExists = true,
                Title = TranslateHelper.Translate("OpenFile"),
                InitialDirectory = initFolder,
                RestoreDirectory = false
            };
            var dialogFile = service.DetermineOpenFile(context);
            fileName = dialogFile.Result ? dialogFile.FileName : string.Empty;
            return dialogFile.Result;
        }

        /// <summary>
        /// CheckFileExists is false so that a new file name can be entered; the filter offers only
        /// *.evrinex files.
        /// </summary>
        private bool SaveFile(string initFolder, out string fileName)
        {
            var service = ServiceManager.Instance.GetService<IFileSupportService>();
            var context = new DetermineSaveFileContext
            {
                CheckFileExists = false,
                Title = TranslateHelper.Translate("SaveFile"),
                InitialDirectory = initFolder,
                RestoreDirectory = false,
                Filter = "evrinex File|*.evrinex"
            };
            var dialogFile = service.DetermineSaveFile(context);
            fileName = dialogFile.Result ? dialogFile.FileName : string.Empty;
            return dialogFile.Result;
        }

        /// <summary>
        /// The directory must exist, because FileSystemWatcher rejects a missing Path.
        /// Subdirectories are not watched because IncludeSubdirectories keeps its default of false.
        /// Created, Deleted and Changed all go to OnChanged, and Renamed goes to OnRenamed.
        /// </summary>
        private void StartWatching(string directoryToWatch)
        {
            _watcher = new FileSystemWatcher
            {
                Path = directoryToWatch,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.DirectoryName
            };

            _watcher.Created += OnChanged;
            _watcher.Deleted += OnChanged;
            _watcher.Changed += OnChanged;
            _watcher.Renamed += OnRenamed;

            _watcher.EnableRaisingEvents = true;
            _watcher.InternalBufferSize = 65536;

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(CurrentModule, GetType().Name, nameof(InnerAtom_CalibForRunMode_ViewModel),
                    @"start monito " + directoryToWatch);
            }
        }

        /// <summary>
        /// Runs on a thread pool thread. A single file copy can raise several events, and each one
        /// rebuilds the list; while another rebuild holds the lock for more than 500 ms, the call
        /// is dropped. It also sets the same NeedReloadCalibFile flag that the constructor sets in
        /// run mode.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(CurrentModule, GetType().Name, nameof(InnerAtom_CalibForRunMode_ViewModel),
                    $"Event: {e.ChangeType}, file name: {e.FullPath}");
            }

            UpdateList();
            MyAtom.NeedReloadCalibFile = true;
        }

        /// <summary>
        /// Logs both the old and new names, then handles the rename like any other change: it
        /// rebuilds the list and sets NeedReloadCalibFile.
        /// </summary>
        private void OnRenamed(object source, RenamedEventArgs e)
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(CurrentModule, GetType().Name, nameof(InnerAtom_CalibForRunMode_ViewModel),
                    $"Event: {e.ChangeType}, old file name: {e.OldFullPath}, new file name: {e.FullPath}");
            }

            UpdateList();
            MyAtom.NeedReloadCalibFile = true;
        }

        /// <summary>
        /// The handlers are removed before raising is disabled and the watcher is disposed, so no
        /// further events reach this view model after OnClean. The null check covers the case where
        /// StartWatching never assigned a watcher.
        /// </summary>
        private void StopWatching()
        {
            if (_watcher != null)
            {
                _watcher.Created -= OnChanged;
                _watcher.Deleted -= OnChanged;
                _watcher.Changed -= OnChanged;
                _watcher.Renamed -= OnRenamed;

                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
            }
        }
    }
}
