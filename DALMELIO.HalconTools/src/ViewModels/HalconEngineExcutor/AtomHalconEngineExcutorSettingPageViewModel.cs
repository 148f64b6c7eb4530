/*
 * Backs the settings page of a Halcon engine executor atom. It lets the user pick an .hdev program
 * and one of its procedures, map procedure inputs and outputs onto the atom, and start or stop a
 * debug server. Loading a file or procedure goes through the setting object (InitHdevProgram,
 * InitHProcedure, SyncProcdureInputOutput), after which the computed procedure properties are
 * re-raised and input bindings are checked again. A FileSystemWatcher on the program's folder
 * offers a reload when the file is saved elsewhere. Handlers for the host service's status and the
 * atom's status switch debug mode and command availability, and OnClean undoes every subscription
 * made in the constructor.
 */
using HalconDotNet;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.HalconTools.Models;
using DALMELIO.HalconTools.UserControls;
using DALMELIO.HalconTools.ViewModels.Atom.EngineExcutor;
using DALMELIO.HalconTools.ViewModels.HalconEngineExcutor;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.HalconTools.ViewModels.HalconEngineExcutor
{
    public class AtomHalconEngineExcutorSettingPageViewModel : AtomHalconSettingPageViewModelBase
    {
        /// <summary>
        /// Setting and atom of the page. The constructor fills them from the IAtom passed in, and
        /// every method here reads or changes them directly.
        /// </summary>
        public AtomHalconEngineExcutorSetting mySetting;
        public AtomHalconEngineExcutor myAtom;

        /// <summary>
        /// Watcher over the folder of the current .hdev file. It is null when no existing file is
        /// configured, and OpenMonitor replaces it whenever the file changes.
        /// </summary>
        private FileSystemWatcher fileSystemWatcher;

        /// <summary>
        /// Starts at construction time, so only writes made after the page was built can trigger
        /// the reload prompt.
        /// </summary>
        private DateTime lastFileChangeTime = DateTime.Now;

        public override string DataTemplateKey => "Atom.Setting.HdevengineExcutorPage.DataTemplate";

        public ButtonTextBoxHeaderViewModel HdevFileSelectViewModel { get; set; }

        public CheckBoxHeaderViewModel EnableDebugModeViewModel { get; set; }

        public StringSettableChoiceHeaderViewModel ProcureNameChoiceViewModel { get; set; }

        public AtomRefInputItemCollectionControlViewModel InputObjectItemConfigsViewModel { get; set; }
        public AtomRefInputItemCollectionControlViewModel InputTupleItemConfigsViewModel { get; set; }
        /// <summary>
        /// These expose the setting's own lists, so the input/output dialog edits the configuration
        /// in place.
        /// </summary>
        public List<ProcedureOutputItem> OutputObjectItemConfigsViewModel => mySetting.OutputObjectItemConfigs;
        public List<ProcedureOutputItem> OutputTupleItemConfigsViewModel => mySetting.OutputTupleItemConfigs;
        public ProcedureOutputItem SelectedOutputItem { get; set; }

        public ButtonCommand SelectHdevFileCommand { get; set; }
        public ButtonCommand ReloadHdevFileCommand { get; set; }
        public ButtonCommand OpenInputOutputSettingWindowCommand { get; set; }
        public ButtonCommand OpenProcdureSelectionWindowCommand { get; set; }
        public ButtonCommand OpenHdevelopEditorCommand { get; set; }
        public ButtonCommand ApplyRecommendCommand { get; set; }

        public ButtonCommand StartDebugServerCommand { get; set; }

        public ButtonCommand StopDebugServerCommand { get; set; }

        /// <summary>
        /// Computed on every read and null when no program content is loaded. Callers raise
        /// PropertyChanged for it after each load.
        /// </summary>
        public List<string> ProcedureNames => mySetting?.MyHdevContent?.ProcdureContents?.Select(x => x.ProcdureName).ToList();

        public string ProcedureDeclaration => mySetting?.SelectedProcdureContent?.ProcdureDeclaration;

        public string ProcedureCode => mySetting?.SelectedProcdureContent?.ProcdureCode;

        /// <summary>
        /// The setter never assigns the name itself. A different name goes through
        /// LoadNewProcdureContent, which asks for confirmation and writes
        /// mySetting.SelectedProcdureName only on Yes.
        /// </summary>
        public string SelectedProcedureName
        {
            get { return mySetting?.SelectedProcdureName; }

            set
            {
                if (value != mySetting.SelectedProcdureName)
                {
                    LoadNewProcdureContent(value);
                }
            }
        }

        /// <summary>
        /// True when at least one input in reference mode has no entry in the setting's reference
        /// sources (see ChecekInputBindingStatus).
        /// </summary>
        private bool hasInputNotBinding = false;

        public bool HasInputNotBinding
        {
            get { return hasInputNotBinding; }

            set
            {
                hasInputNotBinding = value;
                RaisePropertyChanged(nameof(HasInputNotBinding));
            }
        }

        private DebugModeStatus _myDebugModeStatus;

        public DebugModeStatus MyDebugModeStatus
        {
            get { return _myDebugModeStatus; }

            set
            {
                _myDebugModeStatus = value;
                RaisePropertyChanged(nameof(MyDebugModeStatus));
            }
        }

        /// <summary>
        /// Starts true. The two status handlers switch it off while the service is not in Edit
        /// status or while the atom is running.
        /// </summary>
        private bool _enableDebugMode = true;

        public bool EnableDebugMode
        {
            get { return _enableDebugMode; }

            set
            {
                _enableDebugMode = value;
                RaisePropertyChanged(nameof(EnableDebugMode));
            }
        }

        /// <summary>
        /// The atom is expected to be an AtomHalconEngineExcutor, and its events are subscribed
        /// right away. The three subscriptions here are removed again in OnClean.
        /// </summary>
        public AtomHalconEngineExcutorSettingPageViewModel(IAtom atom, AtomHalconSettingViewModelBase parentVM) : base(parentVM)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            myAtom = atom as AtomHalconEngineExcutor;
            myAtom.DebugModeChanged += MyAtom_DebugModeChanged;
            myAtom.StatusChanged += MyAtom_StatusChanged;

            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += AtomHalconEngineExcutorSettingPageViewModel_StatusChanged;
            mySetting = atom.Setting as AtomHalconEngineExcutorSetting;

            SelectHdevFileCommand = new ButtonCommand("Atom.Halcon.HalconEngine.SelectHdevFile", SelectHdevFile)
            {
                Icon = IconEnum.OpenFolder
            };
            OpenInputOutputSettingWindowCommand = new ButtonCommand("Atom.Halcon.HalconEngine.OpenInputOutputSettingWindow", OpenInputOutputSettingWindow)
            {
                Icon = IconEnum.Setting
            };
            OpenProcdureSelectionWindowCommand = new ButtonCommand("Atom.Halcon.HalconEngine.OpenProcdureSelectionWindow", OpenProcdureSelectionWindow)
            {
                Icon = IconEnum.InspectionLast,
            };
            ReloadHdevFileCommand = new ButtonCommand("Atom.Halcon.HalconEngine.SelectHdevFile", ReloadHdevFile)
            {
                Icon = IconEnum.Refresh3,
            };
            OpenHdevelopEditorCommand = new ButtonCommand("Atom.Halcon.HalconEngine.OpenHdevelopEditor", OpenHdevelopEditor)
            {
                Icon = IconEnum.Refresh3,
            };
            ApplyRecommendCommand = new ButtonCommand("Atom.Halcon.HalconEngine.ApplyRecommend", ApplyRecommend)
            {
                Icon = IconEnum.Setting,
            };

            // Only one of Start and Stop is enabled at a time. Stop starts disabled because no
            // debug session runs yet.
            StartDebugServerCommand = new ButtonCommand("Start", StartDebugServer)
            {
                Icon = IconEnum.Link,
            };

            StopDebugServerCommand = new ButtonCommand("Stop", StopDebugServer)
            {
                Icon = IconEnum.BrokenLink,
                IsEnabled = false
            };

            // The text box's setter delegate loads a new program from the entered name, and its
            // getter shows the stored HdevFileName.
            HdevFileSelectViewModel = new ButtonTextBoxHeaderViewModel(
                "Atom.Halcon.HalconEngine.SelectHdevFile",
                SelectHdevFileCommand,
                x =>
                {
                    LoadNewHdevProgram(x);
                    return;
                },
                () =>
                {
                    return mySetting.HdevFileName;
                })
            { IsReadOnly = false };

            // Order matters: the status handler sets IsEnabled on the commands and on
            // HdevFileSelectViewModel, so all of them must exist first. Passing null, null applies
            // the current service status once at startup.
            ChecekInputBindingStatus();
            OpenMonitor();
            AtomHalconEngineExcutorSettingPageViewModel_StatusChanged(null, null);
        }

        /// <summary>
        /// Acts only while the service is in Edit status. A running atom stops any active debug
        /// session and disables debug mode, and any other atom status re-enables it. Command enable
        /// states are left to the service status handler.
        /// </summary>
        private void MyAtom_StatusChanged(object sender, EventArgs e)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Edit)
            {
                if (myAtom.Status == AtomStatus.Running)
                {
                    if (MyDebugModeStatus != DebugModeStatus.Idle)
                    {
                        this.myAtom.MyEngine.StopDebugServer();
                    }
                    EnableDebugMode = false;
                }
                else
                {
                    EnableDebugMode = true;
                }
            }
        }

        /// <summary>
        /// Runs the body on the main dispatcher so the properties and command states bound to the
        /// view are set on the UI thread. Outside Edit status, an active debug session is stopped
        /// and all editing commands are disabled together with debug mode.
        /// </summary>
        private void AtomHalconEngineExcutorSettingPageViewModel_StatusChanged(object sender, EventArgs e)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Edit)
                {
                    EnableDebugMode = true;
                }
                else
                {
                    if (MyDebugModeStatus != DebugModeStatus.Idle)
                    {
                        this.myAtom.MyEngine.StopDebugServer();
                    }
                    EnableDebugMode = false;
                }
                SelectHdevFileCommand.IsEnabled = EnableDebugMode;
                ReloadHdevFileCommand.IsEnabled = EnableDebugMode;
                OpenHdevelopEditorCommand.IsEnabled = EnableDebugMode;
                ApplyRecommendCommand.IsEnabled = EnableDebugMode;
                OpenInputOutputSettingWindowCommand.IsEnabled = EnableDebugMode;
                HdevFileSelectViewModel.IsEnabled = EnableDebugMode;
            });
        }

        /// <summary>
        /// Does nothing unless the debug status is Idle. StartServerDebug runs on a background
        /// task, and the buttons flip back to Start-enabled on the UI thread only after it returns.
        /// </summary>
        private void StartDebugServer(object obj)
        {
            if (MyDebugModeStatus == DebugModeStatus.Idle)
            {
                StartDebugServerCommand.IsEnabled = false;
                StopDebugServerCommand.IsEnabled = true;
                Task.Run(() =>
                {
                    myAtom.StartServerDebug();
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        StartDebugServerCommand.IsEnabled = true;
                        StopDebugServerCommand.IsEnabled = false;
                    });
                });
            }
        }
        /// <summary>
        /// The stop request goes to the engine. The Start button is re-enabled by the task in
        /// StartDebugServer once StartServerDebug returns.
        /// </summary>
        private void StopDebugServer(object obj)
        {
            if (MyDebugModeStatus != DebugModeStatus.Idle)
            {
                this.myAtom.MyEngine.StopDebugServer();
            }
        }

        /// <summary>
        /// Mirrors the atom's debug status into a bindable property, which the start, stop and
        /// status handlers compare against Idle.
        /// </summary>
        private void MyAtom_DebugModeChanged(object sender, DebugModeStatus e)
        {
            MyDebugModeStatus = e;
        }

        /// <summary>
        /// Applies the recommended type only to the output selected in the dialog. With nothing
        /// selected this does nothing.
        /// </summary>
        private void ApplyRecommend(object obj)
        {
            if (SelectedOutputItem != null)
            {
                SelectedOutputItem.ApplyRecommendType();
            }
        }
        /// <summary>
        /// Disables events and detaches the handler before dropping the watcher, so a stale watcher
        /// cannot raise a reload prompt.
        /// </summary>
        private void CloseMonitor()
        {
            if (fileSystemWatcher != null)
            {
                fileSystemWatcher.EnableRaisingEvents = false;
                fileSystemWatcher.Changed -= FileSystemWatcher_Changed;
                fileSystemWatcher = null;
            }
        }
        /// <summary>
        /// Always closes the previous watcher first. A new one is created only when the full path
        /// is non-null and the file exists. It watches the whole folder for LastWrite changes on
        /// *.hdev files, and the handler filters down to the configured file.
        /// </summary>
        private void OpenMonitor()
        {
            CloseMonitor();
            if (mySetting.HdevFileFullPath != null && File.Exists(mySetting.HdevFileFullPath))
            {
                fileSystemWatcher = new FileSystemWatcher
                {
                    Path = Path.GetDirectoryName(mySetting.HdevFileFullPath),
                    Filter = "*.hdev",
                    NotifyFilter = NotifyFilters.LastWrite
                };
                fileSystemWatcher.Changed += FileSystemWatcher_Changed;
                fileSystemWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Hands the .hdev path to the shell, which opens it with the associated program. Any
        /// failure, such as a missing file or no association, is shown in a message box instead of
        /// being thrown.
        /// </summary>
        private void OpenHdevelopEditor(object obj)
        {
            try
            {
                System.Diagnostics.Process.Start(mySetting.HdevFileFullPath);
            }
            catch (Exception ex)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                                "Error",
                                ex.Message,
                                    MessageBoxButtonEnum.Ok
                                );
            }
        }

        /// <summary>
        /// The folder-wide watcher also reports other .hdev files, so only the configured full path
        /// is handled. One save can raise several Changed events with the same LastWriteTime. For
        /// example, two events that both read time T: the first sees T later than the stored time,
        /// stores T and prompts, and the second sees T equal and is ignored.
        /// </summary>
        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.FullPath == mySetting.HdevFileFullPath)
            {
                FileInfo fileInfo = new FileInfo(e.FullPath); // 检查文件状态之前一定要先更新文件状态信息
                DateTime lastModifiedTime = fileInfo.LastWriteTime; // 获取当前修改时间
                if (lastModifiedTime > lastFileChangeTime)
                {
                    lastFileChangeTime = lastModifiedTime; // 更新最后修改时间
                    MessageBoxResultExtend result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                                "Info",
                                TranslateHelper.Translate("Atom.Halcon.HalconEngine.HdevFileChanged", true, false),

                                    MessageBoxButtonEnum.YesNo
                                );
                    if (result == MessageBoxResultExtend.Yes)
                    {
                        // The reload touches bound properties, so it is marshalled to the main
                        // dispatcher after the user confirms.
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            ReloadHdevProgram();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the current file and procedure without clearing inputs and outputs, unlike
        /// choosing a new procedure.
        /// </summary>
        private void ReloadHdevFile(object obj)
        {
            ReloadHdevProgram();
        }
        /// <summary>
        /// Opens a modal list of the loaded procedures with the current one preselected. On OK, the
        /// choice goes through the SelectedProcedureName setter, so an unchanged name does nothing
        /// and a new one still asks for confirmation. The window view model is cleaned whether or
        /// not the dialog was accepted.
        /// </summary>
        private void OpenProcdureSelectionWindow(object obj)
        {
            var vm = new HalconEngineProcdureSelectWindowViewModel()
            {
                ProcdureContents = mySetting.MyHdevContent.ProcdureContents
            };
            vm.SelectedProcdureContent = vm.ProcdureContents.FirstOrDefault(x => x.ProcdureName == SelectedProcedureName);

            HalconEngineProcdureSelectWindow selectWindow = new HalconEngineProcdureSelectWindow();
            selectWindow.DataContext = vm;

            ServiceManager.Instance.GetService<IWindowPopupService>().SetOwner(WindowType.ParameterEditor, selectWindow);
            if (selectWindow.ShowDialog() == true)
            {
                SelectedProcedureName = vm.SelectedProcdureContent.ProcdureName;
            }
            vm.Clean();
        }

        /// <summary>
        /// Sequence: snapshot the current outputs and build the input editors, let the dialog edit
        /// this view model, then apply the output changes to the atom, recheck bindings and release
        /// the input editors. The changes are applied whatever the dialog returns.
        /// </summary>
        private void OpenInputOutputSettingWindow(object obj)
        {
            PrepareEditoInputAndOutputs();
            var window = new HalconEngineInpusOutputsSettingWindow();
            window.DataContext = this;
            ServiceManager.Instance.GetService<IWindowPopupService>().SetOwner(WindowType.ParameterEditor, window);
            window.ShowDialog();
            CreateAtomOutputItems();
            ChecekInputBindingStatus();
            FinishEditorInputAndOutputs();
        }
        /// <summary>
        /// The input editors wrap the setting's input lists. Each tuple output that currently holds
        /// an HTuple gets a recommended type from that value. The old name and type of every output
        /// are recorded so CreateAtomOutputItems can tell renames and type changes apart from new
        /// entries.
        /// </summary>
        private void PrepareEditoInputAndOutputs()
        {
            InputObjectItemConfigsViewModel = new AtomRefInputItemCollectionControlViewModel(myAtom, mySetting.InputObjectItemConfigs, null, DataSource.Atom);
            InputTupleItemConfigsViewModel = new AtomRefInputItemCollectionControlViewModel(myAtom, mySetting.InputTupleItemConfigs, null, DataSource.Atom);
            foreach (var item in OutputTupleItemConfigsViewModel)
            {
                var propertyValue = myAtom.OutputItems.GetValueByName(item.ProcedureOutputName);
                if (propertyValue != null)
                {
                    if (propertyValue is HTuple hTuple)
                    {
                        item.RecommendType = GetTupleRecommendType(hTuple);
                    }
                }
            }
            OutputTupleItemConfigsViewModel.ForEach(x =>
            {
                x._OldProcedureOutputName = x.ProcedureOutputName;
                x._OldDataType = x.DataType;
            });
            OutputObjectItemConfigsViewModel.ForEach(x =>
            {
                x._OldProcedureOutputName = x.ProcedureOutputName;
                x._OldDataType = x.DataType;
            });
        }
        /// <summary>
        /// Releases the input editors created in PrepareEditoInputAndOutputs. They are rebuilt each
        /// time the dialog opens.
        /// </summary>
        private void FinishEditorInputAndOutputs()
        {
            InputObjectItemConfigsViewModel.Clean();
            InputTupleItemConfigsViewModel.Clean();
        }

        /// <summary>
        /// Derives a .NET type from the element types of a tuple. Null, EMPTY and zero-length
        /// tuples map to HTuple. Several elements give an array type and one element gives a scalar
        /// type. Integers mixed with doubles widen to double, and any other mix gives object.
        /// Example: [1, 2.5] has INTEGER and DOUBLE elements with length 2, so the result is
        /// double[]. [3] gives int, and [1, "a"] gives object[].
        /// </summary>
        private Type GetTupleRecommendType(HTuple tuple)
        {
            if (tuple == null) return typeof(HTuple);
            if (tuple.Type == HTupleType.EMPTY) return typeof(HTuple);
            if (tuple.Length == 0) return typeof(HTuple);
            var typeElems = tuple.TupleTypeElem();
            var hasInt = typeElems.LArr.Any(x => { return x == (long)HTupleType.INTEGER; });
            var hasDouble = typeElems.LArr.Any(x => { return x == (long)HTupleType.DOUBLE; });
            var hasString = typeElems.LArr.Any(x => { return x == (long)HTupleType.STRING; });
            // Despite its name, hasBool is set by HANDLE elements, which map to object or
            // object[].
            var hasBool = typeElems.LArr.Any(x => { return x == (long)HTupleType.HANDLE; });
            if (typeElems.Length > 1)
            {
                if (hasInt && !hasDouble && !hasString && !hasBool) return typeof(int[]);
                if (!hasInt && hasDouble && !hasString && !hasBool) return typeof(double[]);
                if (!hasInt && !hasDouble && hasString && !hasBool) return typeof(string[]);
                if (!hasInt && !hasDouble && !hasString && hasBool) return typeof(object[]);
                if (hasInt && hasDouble && !hasString && !hasBool) return typeof(double[]);
                return typeof(object[]);
            }
            if (typeElems.Length == 1)
            {
                if (hasInt && !hasDouble && !hasString && !hasBool) return typeof(int);
                if (!hasInt && hasDouble && !hasString && !hasBool) return typeof(double);
                if (!hasInt && !hasDouble && hasString && !hasBool) return typeof(string);
                if (!hasInt && !hasDouble && !hasString && hasBool) return typeof(object);
                if (hasInt && hasDouble && !hasString && !hasBool) return typeof(double);
                return typeof(object);
            }
            typeElems?.Dispose();
            return typeof(HTuple);
        }

        /// <summary>
        /// A file inside the host's ZalnovioFolder is stored as a path relative to that folder,
        /// with the folder prefix and a leading backslash removed, so "&lt;folder&gt;\progs\a.hdev"
        /// becomes "progs\a.hdev". Files outside it keep their absolute path.
        /// </summary>
        private void SelectHdevFile(object obj)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "hdev files (*.hdev)|*.hdev";

            if (dlg.ShowDialog() == true)
            {
                var zalnovioFolder = ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFolder;
                if (dlg.FileName.Contains(zalnovioFolder))
                {
                    var filePath = dlg.FileName.Replace(zalnovioFolder, "");
                    if (filePath.StartsWith("\\")) filePath = filePath.Substring(1);
                    // Setting Value hands the path to the header view model, whose setter delegate
                    // from the constructor is LoadNewHdevProgram.
                    HdevFileSelectViewModel.Value = (filePath);
                }
                else
                {
                    HdevFileSelectViewModel.Value = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Re-reads the program from the stored file name and reinitialises the selected procedure.
        /// The inputs and outputs are synced only when the procedure loads, and each failure shows
        /// the setting's own load message. The computed properties and the binding check are
        /// refreshed in every case.
        /// </summary>
        private void ReloadHdevProgram()
        {
            var msgbox = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (mySetting.InitHdevProgram())
            {
                if (!mySetting.InitHProcedure())
                {
                    msgbox.ShowMessageBox(TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeProcdureTitle", true, false),
                    mySetting.hProcdureLoadMessage,
                        MessageBoxButtonEnum.Ok
                    );
                }
                else
                {
                    mySetting.SyncProcdureInputOutput();
                }
            }
            else
            {
                msgbox.ShowMessageBox(TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeProcdureTitle", true, false),
                    mySetting.hdevFileLoadMessage,
                        MessageBoxButtonEnum.Ok
                    );
            }
            RaisePropertyChanged(nameof(ProcedureDeclaration));
            RaisePropertyChanged(nameof(ProcedureNames));
            RaisePropertyChanged(nameof(ProcedureCode));
            ChecekInputBindingStatus();
        }


        /// <summary>
        /// Asks before switching programs, so No leaves HdevFileName unchanged. The name is
        /// assigned before InitHdevProgram is called. On success the first procedure of the file is
        /// loaded without a second prompt, and the watcher is moved to the new file's folder.
        /// </summary>
        private void LoadNewHdevProgram(string newHdevFileName)
        {
            var msgbox = ServiceManager.Instance.GetService<IMessageBoxService>();
            MessageBoxResultExtend result = msgbox.ShowMessageBox(
                TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeHdevTitle", true, false),
                TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeHdevQuestion", true, false),
                    MessageBoxButtonEnum.YesNo
                );
            if (result == MessageBoxResultExtend.Yes)
            {
                mySetting.HdevFileName = newHdevFileName;
                if (mySetting.InitHdevProgram())
                {
                    var procedureName = mySetting?.MyHdevContent?.ProcdureContents?.FirstOrDefault()?.ProcdureName;
                    if (procedureName != null)
                    {
                        LoadNewProcdureContent(procedureName, true);
                    }
                    OpenMonitor();
                    RaisePropertyChanged(nameof(ProcedureDeclaration));
                    RaisePropertyChanged(nameof(ProcedureNames));
                    RaisePropertyChanged(nameof(ProcedureCode));
                }
                else
                {
                    msgbox.ShowMessageBox(TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeHdevTitle", true, false),
                        mySetting.hdevFileLoadMessage,
                            MessageBoxButtonEnum.Cancel
                        );
                }
            }
        }

        /// <summary>
        /// With unCheck true the confirmation is skipped, as when a new program loads its first
        /// procedure. On Yes the old inputs and outputs are cleared before InitHProcedure, and the
        /// new procedure's ports are synced only if it loads.
        /// </summary>
        private void LoadNewProcdureContent(string newProcdureName, bool unCheck = false)
        {
            var msgbox = ServiceManager.Instance.GetService<IMessageBoxService>();
            MessageBoxResultExtend result = unCheck == true ? MessageBoxResultExtend.Yes : msgbox.ShowMessageBox(
                TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeProcdureTitle", true, false),
                TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeProcdureQuestion", true, false),
                    MessageBoxButtonEnum.YesNo
                );
            if (result == MessageBoxResultExtend.Yes)
            {

                mySetting.SelectedProcdureName = newProcdureName;
                ClearInputOutput();
                if (!mySetting.InitHProcedure())
                {
                    msgbox.ShowMessageBox(TranslateHelper.Translate("Atom.Halcon.HalconEngine.ChangeProcdureTitle", true, false),
                    mySetting.hProcdureLoadMessage,
                        MessageBoxButtonEnum.Ok
                    );
                }
                else
                {
                    mySetting.SyncProcdureInputOutput();
                }
                RaisePropertyChanged(nameof(ProcedureDeclaration));
                RaisePropertyChanged(nameof(ProcedureCode));
                RaisePropertyChanged(nameof(ProcureNameChoiceViewModel));
                ChecekInputBindingStatus();
            }
            // Raised even when the user declines, so a bound selector that already shows the new
            // name switches back to the stored one.
            RaisePropertyChanged(nameof(SelectedProcedureName));
        }

        /// <summary>
        /// Removes every atom output except ResultRecord, then drops the setting's references held
        /// by both input lists before emptying all four config lists. The ids are copied into a
        /// list first so the output collection is not changed while it is being enumerated.
        /// </summary>
        private void ClearInputOutput()
        {
            myAtom.OutputItems.Items.Where(x => x.Name != "ResultRecord").Select(x => x.Id)
                .ToList().Foreach(id =>
                {
                    myAtom.RemoveOutputItem(id);
                });
            mySetting.InputObjectItemConfigs.ForEach(x =>
            {
                mySetting.RemoveReference(x.Item);
            });
            mySetting.InputTupleItemConfigs.ForEach(x =>
            {
                mySetting.RemoveReference(x.Item);
            });
            mySetting.InputObjectItemConfigs.Clear();
            mySetting.InputTupleItemConfigs.Clear();
            mySetting.OutputObjectItemConfigs.Clear();
            mySetting.OutputTupleItemConfigs.Clear();
        }
        /// <summary>
        /// Applies the edited output configs to the atom's outputs. Each config finds its existing
        /// output by the name recorded before editing. A blank new name falls back to that old
        /// name. If no output is found, a new one is added; otherwise it is renamed or retyped only
        /// where name or type changed. Finally, outputs named by no config, except ResultRecord,
        /// are removed.
        /// </summary>
        private void CreateAtomOutputItems()
        {

            foreach (var item in mySetting.OutputObjectItemConfigs)
            {
                // Object outputs get their type from the bitmap flag, so toggling TryPraseToBitmap
                // leads to ChangeType on the existing output below.
                if (item.TryPraseToBitmap == true)
                {
                    item.DataType = typeof(IBitmap);
                }
                else
                {
                    item.DataType = typeof(HObject);
                }
                IOutputItem outputItem = null;
                if (item._OldProcedureOutputName != null)
                {
                    if (item.ProcedureOutputName == null || item.ProcedureOutputName == "")
                    {
                        item.ProcedureOutputName = item._OldProcedureOutputName;
                    }
                    // Example: a config renamed from "Region" to "Edges" finds the output "Region"
                    // here and renames it to "Edges", so the removal pass below keeps it.
                    outputItem = myAtom.OutputItems.GetItemByName(item._OldProcedureOutputName);
                }
                if (outputItem == null)
                {
                    myAtom.AddOutputItem(item.ProcedureOutputName, false, item.DataType);
                }
                else
                {
                    if (item._OldProcedureOutputName != item.ProcedureOutputName)
                    {
                        outputItem.Rename(item.ProcedureOutputName);
                    }
                    if (item._OldDataType != item.DataType)
                    {
                        outputItem.ChangeType(item.DataType);
                    }
                }
            }
            foreach (var item in mySetting.OutputTupleItemConfigs)
            {
                IOutputItem outputItem = null;
                if (item._OldProcedureOutputName != null)
                {
                    if (item.ProcedureOutputName == null || item.ProcedureOutputName == "")
                    {
                        item.ProcedureOutputName = item._OldProcedureOutputName;
                    }
                    outputItem = myAtom.OutputItems.GetItemByName(item._OldProcedureOutputName);
                }
                if (outputItem == null)
                {
                    myAtom.AddOutputItem(item.ProcedureOutputName, false, item.DataType);
                }
                else
                {
                    if (item._OldProcedureOutputName != item.ProcedureOutputName)
                    {
                        outputItem.Rename(item.ProcedureOutputName);
                    }
                    if (item._OldDataType != item.DataType)
                    {
                        outputItem.ChangeType(item.DataType);
                    }
                }
            }
            // Removal candidates are collected first and removed afterwards, because removing
            // while iterating OutputItems.Items would change the collection being enumerated.
            var itemsForRemove = new List<IDataItem>();
            foreach (var item in myAtom.OutputItems.Items)
            {
                if (mySetting.OutputObjectItemConfigs.Any(x => x.ProcedureOutputName == item.Name)) continue;
                if (mySetting.OutputTupleItemConfigs.Any(x => x.ProcedureOutputName == item.Name)) continue;
                if (item.Name == "ResultRecord") continue;
                itemsForRemove.Add(item);
            }
            foreach (var item in itemsForRemove)
            {
                myAtom.RemoveOutputItem(item.Id);
            }
            itemsForRemove.Clear();
        }
        /// <summary>
        /// The local flag starts true and becomes false as soon as any reference-mode input id is
        /// missing from the reference sources. Inputs not in reference mode are ignored. The
        /// property stores the negation. Example: two reference inputs, one of them unregistered,
        /// give local false and HasInputNotBinding true. Empty input lists give false.
        /// </summary>
        private void ChecekInputBindingStatus()
        {
            bool hasInputNotBinding = true;
            foreach (var x in mySetting.InputObjectItemConfigs)
            {
                if (x.Item.IsReferenceMode)
                {
                    hasInputNotBinding &= mySetting.GetRefSources().ContainsKey(x.Item.Id);
                }
            }
            foreach (var x in mySetting.InputTupleItemConfigs)
            {
                if (x.Item.IsReferenceMode)
                {
                    hasInputNotBinding &= mySetting.GetRefSources().ContainsKey(x.Item.Id);
                }
            }
            HasInputNotBinding = !hasInputNotBinding;
        }
        /// <summary>
        /// Stops the file watcher and any debug session. The engine gets a multi-window operator
        /// set over the atom's virtualWindow, and the three event subscriptions made in the
        /// constructor are detached so this page no longer receives them.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            CloseMonitor();
            if (MyDebugModeStatus != DebugModeStatus.Idle)
            {
                this.myAtom.MyEngine.StopDebugServer();
            }
            myAtom.MyEngine.SetHDevOperators(new HDevOpMultiWindowImpl(new HTuple[] { myAtom.virtualWindow }));
            myAtom.DebugModeChanged -= MyAtom_DebugModeChanged;
            myAtom.StatusChanged -= MyAtom_StatusChanged;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= AtomHalconEngineExcutorSettingPageViewModel_StatusChanged;
        }
    }
}
