/*
 * Backs the editor for a group module: it shows the group's own flow page as diagram items and
 * edits the group's inputs, outputs, loop and mode settings. It also runs and stops the group,
 * guards editing with an optional password, and imports or exports the group as a .VPGrp package.
 * Two status sources decide which commands are enabled: the group atom's running status and the
 * shared service's status, which UpdateCommandEnabel combines with PasswordEnabled on the main
 * dispatcher. Every assignment to PasswordEnabled goes through LockdChanged, which re-runs both
 * status handlers so visibility and enabled flags are recomputed together. Import and export run
 * inside a wizard plus a background task and pass through a temporary folder under the system temp
 * path; package import also rewrites atom ids in the loaded XML before MyAtom.Import. The
 * constructor attaches event handlers that OnClean detaches, and ReBuildViewModels swaps in fresh
 * setting view models after an import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Module
{
    public class GroupDiagramDesignerViewModel : DiagramDesignerViewModel, IGroupDiagramDesignerViewModel
    {
        const string segInputs = "Inputs";
        const string segOutPuts = "OutPuts";

        /// <summary>
        /// The handlers are detached before StopGroup. ZalnovioService is already null by that point, so
        /// a status event arriving during the stop cannot reach this view model.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            ZalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            ZalnovioService = null;
            MyAtom.GroupRunningStatusChanged -= MyAtom_GroupRunningStatusChanged;
            StopGroup(null);
            // Once the mode handler is detached, nothing here reacts to the group mode radios; the
            // flow page's undo and redo history is then cleared so no step refers to this closed
            // editor.
            GroupModeViewModel.SelectItemChanged -= GroupModeViewModel_SelectItemChanged;
            ((IUndoRedo)FlowPage).UndoRedoClear();
        }

        #region Command Properties and Public Virables

        /// <summary>
        /// The input and output collection view models exist only while their list dialog is open
        /// (and the input one after a package import); otherwise they are null.
        /// </summary>
        public AtomRefInputItemCollectionControlViewModel RefInputItemCollectionControlViewModel { get; set; }
        public RefGroupOutputCollectionViewModel RefOutputItemCollectionControlViewModel { get; set; }
        public RefItemControlViewModel EnableLoopViewModel { get; set; }
        public RefItemControlViewModel LoopNumViewModel { get; set; }
        public EnumSettableRadiosHeaderViewModel GroupModeViewModel { get; set; }
        public CheckBoxHeaderViewModel IsSyncSaveViewModel { get; set; }
        public RefItemControlViewModel SelectedRecipeViewModel { get; set; }

        /// <summary>
        /// Inputs and messages of the lock, unlock and change password dialogs;
        /// ResetInfoMessageAndInputText empties all of them before the lock or unlock dialog opens.
        /// </summary>
        private string _oldPasswordInput = string.Empty;
        public string OldPasswordInput
        {
            get => _oldPasswordInput;
            set
            {
                _oldPasswordInput = value;
                RaisePropertyChanged("OldPasswordInput");
            }
        }

        private string _newPassswordInput = string.Empty;
        /// <summary>
        /// A refused value leaves the stored password unchanged, but PropertyChanged is raised
        /// either way, so anything bound re-reads the stored value and the refused text is replaced
        /// by the old one.
        /// </summary>
        public string NewPassswordInput
        {
            get => _newPassswordInput;
            set
            {
                if (_textAllowable(value))//防止输入全角符号进入密码中
                {
                    _newPassswordInput = value;
                }
                RaisePropertyChanged("NewPassswordInput");
            }
        }

        /// <summary>
        /// Accepts the empty string, so resetting the field to "" always works, and otherwise only
        /// letters, digits and underscores: "abc_1" passes, while "ab c" or "ab-c" fails.
        /// </summary>
        bool _textAllowable(string text)
        {
            if (text == string.Empty) return true;
            string reg = @"^[A-Za-z0-9_]+$";
            return System.Text.RegularExpressions.Regex.IsMatch(text, reg);//字母数字下划线
        }

        private string _newPassswordCheckInput = string.Empty;
        public string NewPassswordCheckInput
        {
            get => _newPassswordCheckInput;
            set
            {
                _newPassswordCheckInput = value;
                RaisePropertyChanged("NewPassswordCheckInput");
            }
        }

        /// <summary>
        /// ChangePassword fills exactly one of this and ChangePasswordErrorInfo and empties the
        /// other, so the dialog shows a single outcome.
        /// </summary>
        private string _changePasswordOKInfo = string.Empty;
        public string ChangePasswordOKInfo
        {
            get => _changePasswordOKInfo;
            set
            {
                _changePasswordOKInfo = value;
                RaisePropertyChanged("ChangePasswordOKInfo");
            }
        }

        private string _changePasswordErrorInfo = string.Empty;
        public string ChangePasswordErrorInfo
        {
            get => _changePasswordErrorInfo;
            set
            {
                _changePasswordErrorInfo = value;
                RaisePropertyChanged("ChangePasswordErrorInfo");
            }
        }

        /// <summary>
        /// ClearPassword writes its success text here, and ResetInfoMessageAndInputText empties it.
        /// </summary>
        private string _clearPasswordErrorInfo = string.Empty;
        public string ClearPasswordErrorInfo
        {
            get => _clearPasswordErrorInfo;
            set
            {
                _clearPasswordErrorInfo = value;
                RaisePropertyChanged("ClearPasswordErrorInfo");

            }
        }

        /// <summary>
        /// True while the group is locked behind its password. It is stored in
        /// MySetting.EnableGroupPassword, so it travels with the setting, and every assignment
        /// re-runs LockdChanged to update command visibility and enabled state.
        /// </summary>
        public bool PasswordEnabled
        {
            get => MySetting.EnableGroupPassword;
            set
            {
                MySetting.EnableGroupPassword = value;
                RaisePropertyChanged("PasswordEnabled");
                LockdChanged();
            }
        }

        /// <summary>
        /// True when MyAtom is null or its Id differs from the fixed id compared here;
        /// UpdateCommandEnabel uses it to hide both the Start and Stop commands for that one id.
        /// </summary>
        bool IsNotVirtualModule => MyAtom is null ? true : MyAtom.Id != "ATOM_2147483647";
        #region Group Related

        /// <summary>
        /// The group atom and its setting object passed to the constructor; nearly every command
        /// reads or writes through these two.
        /// </summary>
        public AtomSettingGroupModule MySetting { get; set; }
        public AtomGroupModule MyAtom { get; set; }

        public ICommand ImportGroupFlowPageCommand { get; set; }
        public ICommand ExportGroupFlowPageCommand { get; set; }
        public ICommand OpenInputListCommand { get; set; }
        public ICommand OpenOutPutListCommand { get; set; }

        public ButtonCommand StartGroupCommand { get; set; }
        public ButtonCommand StopGroupCommand { get; set; }
        public ButtonCommand OpenSettingWindowCommand { get; set; }
        public ButtonCommand LockModuleCommand { get; set; }
        public ButtonCommand UnlockModuleCommand { get; set; }
        public ButtonCommand ChangePasswordCommand { get; set; }
        public ButtonCommand ClearPasswordCommand { get; set; }
        public IconEnum SetModuleLockIcon { get; set; } = IconEnum.VM_PLAY_MEDIUM;

        /// <summary>
        /// Taken from ServiceManager in the constructor, whose StatusChanged drives
        /// CanCommandExecute; OnClean unsubscribes and sets it to null.
        /// </summary>
        public IZalnovioService ZalnovioService { get; set; }

        /// <summary>
        /// True only while the service status is Terminated, as set by
        /// ZalnovioService_StatusChanged; it gates editing and starting the group.
        /// </summary>
        private bool canCommandExecute = true;

        public bool CanCommandExecute
        {
            get { return canCommandExecute; }
            set
            {
                canCommandExecute = value;
                RaisePropertyChanged("CanCommandExecute");
            }
        }

        #endregion

        public List<Type> FilterTypes { get; set; } = new List<Type>();
        #endregion
        #region Methods
        /// <summary>
        /// Stores the atom and setting, subscribes to the group status, builds the commands and the
        /// setting view models, then applies the current password and status state and fills the
        /// designer from FlowPage.
        /// </summary>
        public GroupDiagramDesignerViewModel(IFlowPage flowPage, AtomGroupModule atom, AtomSettingGroupModule setting) : base(flowPage)
        {
            MyAtom = atom;
            MySetting = setting;
            // This subscription and the one to the service's StatusChanged are removed in OnClean;
            // a new subscription added here needs a matching removal there.
            MyAtom.GroupRunningStatusChanged += MyAtom_GroupRunningStatusChanged;
            ImportGroupFlowPageCommand = new ButtonCommand("GroupDiagramDesignerViewModel.Import", ImportGroupFlowPage)
            {
                Icon = IconEnum.VM_IMPORT_FOLDER,
                IsShowText = true
            };
            ExportGroupFlowPageCommand = new ButtonCommand("GroupDiagramDesignerViewModel.Export", ExportGroupFlowPage)
            {
                Icon = IconEnum.VM_EXPORT_FOLDER,
                IsShowText = true
            };
            OpenInputListCommand = new ButtonCommand("GroupDiagramDesignerViewModel.Input", OpenInputList) { Icon = IconEnum.VM_PRODUCT_MELT_BIG, IsShowText = true };
            OpenOutPutListCommand = new ButtonCommand("GroupDiagramDesignerViewModel.Output", OpenOutPutList) { Icon = IconEnum.VM_PRODUCT_CUT_BIG, IsShowText = true };
            StartGroupCommand = new ButtonCommand("GroupDiagramDesignerViewModel.StartGroup", StartGroup) { Icon = IconEnum.VM_PLAY_BACKGROUD_SMALL, IsShowText = true };
            StopGroupCommand = new ButtonCommand("GroupDiagramDesignerViewModel.StopGroup", StopGroup) { Icon = IconEnum.VM_STOP_BACKGROUND_SMALL, IsShowText = true };
            OpenSettingWindowCommand = new ButtonCommand("GroupDiagramDesignerViewModel.OpenSettingWindow", OpenSettingWindow) { Icon = IconEnum.MOVE_SELECTED_TO_CMD_BIG, IsShowText = true };
            ChangePasswordCommand = new ButtonCommand("GroupDiagramDesignerViewModel.ChangePassword", ChangePassword) { Icon = IconEnum.INSPECT_RESULT_SET, IsShowText = true };
            LockModuleCommand = new ButtonCommand("GroupDiagramDesignerViewModel.LockModule", LockModule) { Icon = IconEnum.VM_UNLOCK, IsShowText = true, Description = TranslateHelper.Translate("Atom.ViewModel.Group.Lock") };
            UnlockModuleCommand = new ButtonCommand("GroupDiagramDesignerViewModel.UnlockModule", UnlockModule) { Icon = IconEnum.VM_UNLOCK2, IsShowText = true, Description = TranslateHelper.Translate("Atom.ViewModel.Group.Unlock") };
            ClearPasswordCommand = new ButtonCommand("GroupDiagramDesignerViewModel.ClearPassword", ClearPassword);
            // Must be assigned before the calls further down, because LockdChanged and
            // ZalnovioService_StatusChanged read ZalnovioService.Status.
            ZalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            ZalnovioService.StatusChanged += ZalnovioService_StatusChanged;

            EnableLoopViewModel = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.EnableLoop)
            {
                Description = TranslateHelper.Translate("Atom.GroupModule.SettingWindow.EnableLoop"),
            };

            // The loop count is bounded to 1 through 100 by this control; ReBuildViewModels
            // repeats the same bounds.
            LoopNumViewModel = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.LoopNum)
            {
                Description = TranslateHelper.Translate("Atom.GroupModule.SettingWindow.LoopNum"),
                MaxValue = 100,
                MinValue = 1
            };

            SelectedRecipeViewModel = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.SelectedRecipe)
            {
                Description = TranslateHelper.Translate("Atom.GroupModule.SettingWindow.GroupContent"),
                DataSourceFilter = DataSource.Recipe,
                IsReferenceMode = true,
            };

            // The radios write the chosen GroupMode straight into MySetting through the setter
            // lambda and read it back through the getter, so no copy of the mode is kept here.
            GroupModeViewModel = new EnumSettableRadiosHeaderViewModel("Atom.GroupModule.SettingWindow.GroupMode", typeof(GroupMode), v => MySetting.GroupMode = (GroupMode)v, () => MySetting.GroupMode);

            GroupModeViewModel.SelectItemChanged += GroupModeViewModel_SelectItemChanged;

            IsSyncSaveViewModel = new CheckBoxHeaderViewModel("Atom.GroupModule.SettingWindow.SyncSave", v => MySetting.SyncSave = v, () => MySetting.SyncSave);

            // These run in this order because TogglePasswordMaskVisible sets PasswordEnabled. That
            // calls LockdChanged, which needs the commands and the ZalnovioService subscription created
            // above.
            TogglePasswordMaskVisible();
            // The group status handler runs before the service handler here, but LockdChanged
            // (reached through TogglePasswordMaskVisible) has already called both in the reverse
            // order.
            MyAtom_GroupRunningStatusChanged(null, MyAtom.GroupRunningStatus);
            ZalnovioService_StatusChanged(null, null);

            // Fills the designer from FlowPage only after the commands and settings exist.
            LoadDesignerItems();

            // Called once by hand so the Dynamic only controls get the right visibility for the
            // mode loaded from MySetting.
            GroupModeViewModel_SelectItemChanged(null, null);
        }

        /// <summary>
        /// The sync save and recipe controls are only shown in Dynamic mode; for any other
        /// GroupMode both are hidden.
        /// </summary>
        private void GroupModeViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            IsSyncSaveViewModel.IsVisible = MySetting.GroupMode == GroupMode.Dynamic;
            SelectedRecipeViewModel.IsVisible = MySetting.GroupMode == GroupMode.Dynamic;
        }

        #region Group Atom SettingWindow Related
        /// <summary>
        /// Clears the stored password only while the group is unlocked; TogglePasswordMaskVisible
        /// then sets PasswordEnabled to false, which makes LockdChanged show the Lock command
        /// again. While locked nothing is cleared, but RaisePasswordChanged is still raised.
        /// </summary>
        private void ClearPassword(object obj)
        {
            if (PasswordEnabled == false)
            {
                MySetting.GroupPassword = string.Empty;
                TogglePasswordMaskVisible();
                ClearPasswordErrorInfo = TranslateHelper.Translate("Atom.ViewModel.Group.ResetPasswordSuccess");
            }

            MyAtom.RaisePasswordChanged();

        }
        /// <summary>
        /// Both lock dialogs get this view model as their data context and start with empty inputs
        /// and messages.
        /// </summary>
        private void UnlockModule(object obj)
        {
            ResetInfoMessageAndInputText();
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.UnlockPasswordViewWindow, this);
        }
        private void LockModule(object obj)
        {
            ResetInfoMessageAndInputText();
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.LockPasswordViewWindow, this);
        }
        /// <summary>
        /// Checks in order: the old password must equal the stored one, then the new password must
        /// equal its confirmation. With stored "abc", old "abc", new "x1" and check "x1", the
        /// stored password becomes "x1". Entering an empty new password twice stores "", so Lock
        /// shows again. PasswordEnabled is not changed here, so a successful change does not lock
        /// the group.
        /// </summary>
        public void ChangePassword(object obj)
        {
            if (OldPasswordInput != MySetting.GroupPassword)
            {
                ChangePasswordOKInfo = string.Empty;
                ChangePasswordErrorInfo = TranslateHelper.Translate("Atom.ViewModel.Group.ChangePasswordError");
            }
            else if (NewPassswordInput != NewPassswordCheckInput)
            {
                ChangePasswordOKInfo = string.Empty;
                ChangePasswordErrorInfo = TranslateHelper.Translate("Atom.ViewModel.Group.PasswordNotSame");
            }
            else
            {
                MySetting.GroupPassword = NewPassswordInput;
                ChangePasswordErrorInfo = string.Empty;
                ChangePasswordOKInfo = TranslateHelper.Translate("Atom.ViewModel.Group.ChangePasswordSuccess");
            }
            // Runs on success and failure alike, so command visibility always reflects the stored
            // password after this call.
            LockdChanged();
            MyAtom.RaisePasswordChanged();
        }
        /// <summary>
        /// While locked (PasswordEnabled true), Lock, Unlock and Import are all hidden. While
        /// unlocked, Import shows, and exactly one of Lock or Unlock shows: Unlock when a password
        /// is stored, Lock when it is empty.
        /// </summary>
        private void LockdChanged()
        {
            if (PasswordEnabled)
            {
                LockModuleCommand.IsVisible = false;
                UnlockModuleCommand.IsVisible = false;
                ((ButtonCommand)ImportGroupFlowPageCommand).IsVisible = false;
            }
            else
            {
                LockModuleCommand.IsVisible = true;
                UnlockModuleCommand.IsVisible = true;
                ((ButtonCommand)ImportGroupFlowPageCommand).IsVisible = true;
                if (MySetting.GroupPassword != string.Empty)
                    LockModuleCommand.IsVisible = false;
                else
                    UnlockModuleCommand.IsVisible = false;

            }
            // The service handler runs first and sets CanCommandExecute, and the group handler
            // then refines the result with the group's own status; swapping them would let the
            // service handler's enable value win.
            ZalnovioService_StatusChanged(null, null);
            MyAtom_GroupRunningStatusChanged(null, MyAtom.GroupRunningStatus);
        }
        public void ResetInfoMessageAndInputText()
        {
            OldPasswordInput = "";
            NewPassswordInput = "";
            NewPassswordCheckInput = "";
            ChangePasswordOKInfo = "";
            ChangePasswordErrorInfo = "";
            ClearPasswordErrorInfo = "";
        }
        /// <summary>
        /// Derives the locked state from the stored password: a non-empty password locks the group
        /// and an empty one unlocks it. Both branches raise RaisePasswordChanged, and the
        /// PasswordEnabled assignment re-runs LockdChanged.
        /// </summary>
        public void TogglePasswordMaskVisible()
        {
            if (MySetting.GroupPassword != string.Empty)
            {
                PasswordEnabled = true;
                MyAtom.RaisePasswordChanged();
            }
            else
            {
                PasswordEnabled = false;
                MyAtom.RaisePasswordChanged();
            }
        }
        private void OpenSettingWindow(object obj)
        {
            ServiceManager.Instance.GetService<IWindowPopupService>()
              .ShowDialogWindow(WindowType.GroupSettingView, this);
        }

        /// <summary>
        /// Skipped while the service is not Terminated, because ZalnovioService_StatusChanged has
        /// already disabled everything for that state. Otherwise commands are enabled only when the
        /// group itself is Terminated.
        /// </summary>
        private void MyAtom_GroupRunningStatusChanged(object sender, RunningStatus e)
        {
            if (!CanCommandExecute)
                return;
            UpdateCommandEnabel(e == RunningStatus.Terminated);
        }

        /// <summary>
        /// Passes CanCommandExecute as the enable flag, so when the service is Terminated this call
        /// enables editing without looking at the group's status; LockdChanged follows it with the
        /// group handler.
        /// </summary>
        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            CanCommandExecute = ZalnovioService.Status == RunningStatus.Terminated;
            UpdateCommandEnabel(CanCommandExecute);
        }

        /// <summary>
        /// Runs on the main dispatcher because the status events can be raised off the UI thread,
        /// for example from the group started on a background task. Example: service Terminated
        /// (CanCommandExecute true) and group running (enable false) give Start disabled and
        /// hidden, Stop enabled and visible, and the settings disabled. Import additionally
        /// requires the group to be unlocked.
        /// </summary>
        private void UpdateCommandEnabel(bool enable)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                ((ButtonCommand)ImportGroupFlowPageCommand).IsEnabled = !PasswordEnabled && enable && CanCommandExecute;

                ((ButtonCommand)ExportGroupFlowPageCommand).IsEnabled = enable && CanCommandExecute;
                StartGroupCommand.IsEnabled = enable && CanCommandExecute;
                StartGroupCommand.IsVisible = StartGroupCommand.IsEnabled && IsNotVirtualModule;
                StopGroupCommand.IsEnabled = !enable || !CanCommandExecute;
                StopGroupCommand.IsVisible = StopGroupCommand.IsEnabled && IsNotVirtualModule;
                LockModuleCommand.IsEnabled = enable;
                UnlockModuleCommand.IsEnabled = enable;
                OpenSettingWindowCommand.IsEnabled = enable;

                EnableLoopViewModel.IsEnabled = enable;
                LoopNumViewModel.IsEnabled = enable;
                IsSyncSaveViewModel.IsEnabled = enable;
                SelectedRecipeViewModel.IsEnabled = enable;
                GroupModeViewModel.IsEnabled = enable;
                IsSyncSaveViewModel.IsEnabled = enable;
            });
        }
        /// <summary>
        /// Exceptions from MyAtom.Stop are logged and swallowed, so the Stop command and OnClean
        /// never throw from here.
        /// </summary>
        private void StopGroup(object obj)
        {
            try
            {
                MyAtom.Stop();
            }
            catch (Exception ex) { Logger.WriteLineError("GroupRunning ex:{0}", ex); }
        }
        /// <summary>
        /// Both statuses are read on the calling thread, and the group starts only if the service
        /// and the group are both Terminated. The build result service is reset even when nothing
        /// starts.
        /// </summary>
        private void StartGroup(object obj)
        {
            var zalnovioStatus = ServiceManager.Instance.GetService<IZalnovioService>().Status;

            ServiceManager.Instance.GetService<IBuildResultService>().Reset();

            RunningStatus groupStatus = MyAtom.GroupRunningStatus;
            if (zalnovioStatus == RunningStatus.Terminated && groupStatus == RunningStatus.Terminated)
            {
                // Validation and MyAtom.Start run on a pool thread, so the UI stays responsive
                // while the group runs.
                Task.Run(() =>
                {
                    try
                    {
                        MyAtom.CleanValidateResult();
                        // If the owning page cannot be found, atoms is null and reference
                        // validation is skipped rather than failing.
                        var atoms = ((IFlowPageRetrival)ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet
                            .GetOwnerPage(MyAtom))?.GetFlowpageAvailableAtoms(MyAtom);
                        if (atoms is not null && !MyAtom.ReferenceDataValidata(atoms, out var error))
                        {
                            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                                TranslateHelper.Translate("Atom.ReadData.Warnning"),
                                TranslateHelper.Translate("GroupModule.ViewModel.Validate.Error"));
                            return;
                        }

                        MyAtom.Start();
                    }
                    catch (Exception ex)
                    {
                        // A failed start resets the group status to Terminated and logs the
                        // exception text under the atom's display name.
                        MyAtom.GroupRunningStatus = RunningStatus.Terminated;
                        RunningLog.ShowError("0x00C00015", MyAtom.DisplayName, ex.ToString());
                    }
                });
            }
        }
        #endregion
        #region GroupFlowPage Editor
        /// <summary>
        /// Atoms are added as a first batch, and connectors and notes as a second, so every atom
        /// item is already in the designer before any connector item is added. With a null FlowPage
        /// the designer stays empty.
        /// </summary>
        private void LoadDesignerItems()
        {
            if (FlowPage is not null)
            {
                List<DesignerCompositionViewModel> compositionViewModels = new List<DesignerCompositionViewModel>();
                foreach (IAtom atom in FlowPage.Atoms)
                {
                    compositionViewModels.Add(AddAtom(atom));
                }
                AddRange(compositionViewModels);

                compositionViewModels = new();

                foreach (IConnector conn in FlowPage.Connectors)
                {
                    compositionViewModels.Add(AddConnector(conn));
                }

                foreach (INote note in FlowPage.Notes)
                {
                    compositionViewModels.Add(AddNote(note));
                }

                AddRange(compositionViewModels);
            }
        }
        /// <summary>
        /// Creates the output list view model just for the dialog, mirrors its edits onto the
        /// atom's outputs through RefInputItemChanged, and after the dialog call returns, cleans
        /// it, detaches the handler and drops the reference.
        /// </summary>
        private void OpenOutPutList(object obj)
        {
            RefOutputItemCollectionControlViewModel = new RefGroupOutputCollectionViewModel(MyAtom, MySetting.RefItemOutputs, DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe);
            RefOutputItemCollectionControlViewModel.DefaultType = typeof(object);
            RefOutputItemCollectionControlViewModel.DefaultName = "Output";
            RefOutputItemCollectionControlViewModel.RefInputItemChanged += RefOutputItemCollectionControlViewModel_RefInputItemChanged;

            // While locked or while the service is running, rows can be viewed but not added or
            // removed.
            if (PasswordEnabled || !CanCommandExecute)
            {
                ((ButtonCommand)RefOutputItemCollectionControlViewModel.AddCommand).IsEnabled = false;
                ((ButtonCommand)RefOutputItemCollectionControlViewModel.RemoveCommand).IsEnabled = false;
            }

            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.RefOutPutListView, this);
            RefOutputItemCollectionControlViewModel.Clean();
            RefOutputItemCollectionControlViewModel.RefInputItemChanged -= RefOutputItemCollectionControlViewModel_RefInputItemChanged;
            RefOutputItemCollectionControlViewModel = null;
        }

        /// <summary>
        /// Keeps MyAtom.OutputItems in step with the output list, matching outputs by name. Added
        /// replaces any output of the same name, whatever its type, with a fresh one: adding
        /// "Output" when "Output" exists leaves one "Output" of the new type. Removed matches name
        /// and type, Renamed matches the old name, and Type matches the name. Changes with no
        /// matching output are ignored.
        /// </summary>
        private void RefOutputItemCollectionControlViewModel_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Added)
            {
                RefInputItem refInputItem = e.NewValue as RefInputItem;
                IOutputItem resultWithSameName = MyAtom.OutputItems.Items.Where(x => x.Name == refInputItem.Name).FirstOrDefault();
                if (resultWithSameName is not null)
                {
                    MyAtom.RemoveOutputItem(resultWithSameName.Id);
                }

                MyAtom.AddOutputItem(refInputItem.Name, false, refInputItem.Type);
            }
            else if (mode == RefChangeMode.Removed)
            {
                RefInputItem refInputItem = e.Source as RefInputItem;
                IOutputItem outputItem = MyAtom.OutputItems.Items.Where(x => x.Name == refInputItem.Name && x.Type == refInputItem.Type).FirstOrDefault();
                if (outputItem is not null)
                {
                    string removedItemID = outputItem.Id;
                    MyAtom.RemoveOutputItem(removedItemID);
                }
            }
            else if (mode == RefChangeMode.Renamed)
            {
                IOutputItem outputItem = MyAtom.OutputItems.Items.Where(x => x.Name == e.OldValue.ToString()).FirstOrDefault();
                if (outputItem is not null)
                {
                    string id = outputItem.Id;
                    MyAtom.RenameOutputItem(id, e.NewValue.ToString());
                }
            }
            else if (mode == RefChangeMode.Type)
            {
                RefInputItem refInputItem = e.Source as RefInputItem;
                IOutputItem outputItem = MyAtom.OutputItems.Items.Where(x => x.Name == refInputItem.Name).FirstOrDefault();
                if (outputItem is not null)
                {
                    string id = outputItem.Id;
                    MyAtom.ChangeOutputItemType(id, refInputItem.Type);
                }
            }
        }

        /// <summary>
        /// Same dialog lifecycle as OpenOutPutList, but inputs may also come from group inputs,
        /// system variables and the flow inputs and variables listed here. Forward and backward
        /// moves are hidden, and inputs are pushed to the referenced data service after the dialog
        /// call returns.
        /// </summary>
        private void OpenInputList(object obj)
        {
            RefInputItemCollectionControlViewModel = new AtomRefInputItemCollectionControlViewModel(MyAtom, MySetting.RefItemsInputs,null, DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe| DataSource.GroupInput
                | DataSource.SystemVariable | DataSource.AlgoCntrFlowInput | DataSource.AlgoCntrFlowVariable);

            ((ButtonCommand)RefInputItemCollectionControlViewModel.MoveForewardCommand).IsVisible = false;
            ((ButtonCommand)RefInputItemCollectionControlViewModel.MoveBackwardCommand).IsVisible = false;
            RefInputItemCollectionControlViewModel.DefaultName = "Input_";
            RefInputItemCollectionControlViewModel.DefaultType = typeof(object);
            if (PasswordEnabled || !CanCommandExecute)
            {
                ((ButtonCommand)RefInputItemCollectionControlViewModel.AddCommand).IsEnabled = false;
                ((ButtonCommand)RefInputItemCollectionControlViewModel.RemoveCommand).IsEnabled = false;
            }

            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.RefInputListView, this);
            GroupModuleVmUpdateInputValue();
            RefInputItemCollectionControlViewModel.Clean();
            RefInputItemCollectionControlViewModel = null;
        }
        /// <summary>
        /// Clears the setting's current service data items, then adds each entry of
        /// MySetting.GetInputList(MyAtom) to the referenced data service, so the service holds the
        /// list as it stands after editing.
        /// </summary>
        private void GroupModuleVmUpdateInputValue()
        {
            MySetting.ClearCurrentServiceDataItem();
            var service = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var item in MySetting.GetInputList(MyAtom))
            {
                service.AddItem(item);
            }
        }

        /// <summary>
        /// Builds the package in a temporary folder, which is deleted first if it exists so no
        /// leftover files end up in the zip. The XML is saved under the package name with ".VPGrp"
        /// replaced by MySetting.SegGroupConfigFileExtension, and the whole folder is zipped to
        /// folder\name. Progress goes 10, 65, then 100. The finally block reports 100 and deletes
        /// the folder even on failure, and any exception reaches the caller, so true means success.
        /// </summary>
        public bool ExportGroupTpPackge(string folder, string name, IWizardManager manager)
        {
            string tempFolder = Path.GetTempPath() + "VpGroupExport";
            if (Directory.Exists(tempFolder))
                Directory.Delete(tempFolder, true);
            Directory.CreateDirectory(tempFolder);
            try
            {
                // Points the module export path at the temporary folder, so files written during
                // MyAtom.Export land there and are zipped along with the XML.
                ServiceManager.Instance.GetService<IRealTimeInteropService>().ModuleExportPath = tempFolder;
                manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Export.Preparing"), 10);

                var xml = MyAtom.Export();
                manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Export.Ziping"), 65);
                XmlHelper.SaveToDiskDirectly(xml, tempFolder + "\\" + name.Replace(".VPGrp", MySetting.SegGroupConfigFileExtension));
                ZipHelper.CreateZipArchive(tempFolder, folder + "\\" + name);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Finished"), 100);
                Directory.Delete(tempFolder, true);
            }
            return true;
        }

        /// <summary>
        /// Asks for a target file, defaulting to GroupExport.VPGrp on the desktop, and returns if
        /// the dialog is cancelled or yields an empty path. The package is then written by
        /// ExportGroupTpPackge inside a wizard, on a task started through ITaskManager.
        /// </summary>
        private void ExportGroupFlowPage(object obj)
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var ret = true;
            Exception exception = null;

            FileInfo fileInfo = null;
            var initalName = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\GroupExport.VPGrp";
            if (DialogUtilities.SaveFile(ref initalName, "(*.VPGrp)|*.VPGrp"))
            {
                if (initalName != string.Empty)
                    fileInfo = new FileInfo(initalName);
                else return;
            }
            else return;
            var folder = fileInfo.Directory.FullName;
            string fname = fileInfo.Name;
            // If the file exists: Yes keeps the name so the file is overwritten, Cancel aborts,
            // and No appends seconds and milliseconds. At second 7 and millisecond 123,
            // "GroupExport.VPGrp" becomes "GroupExport_07123.VPGrp".
            if (File.Exists(folder + "\\" + fname))
            {
                var ret1 = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips"),
                    string.Format(TranslateHelper.Translate("Atom.Module.Export.FileExistsInfo"), folder + "\\" + fname),
                    "", MessageBoxButtonEnum.YesNoCancel);
                if (ret1 == MessageBoxResultExtend.Cancel)
                    return;
                if (ret1 == MessageBoxResultExtend.No)
                {
                    fname = fname.Replace(".VPGrp", "");
                    fname = fname + DateTime.Now.ToString("_ssfff") + ".VPGrp";
                }
            }

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            wizardManager.Startup("ModuleExporting", TranslateHelper.Translate("GroupModule.ViewModel.Exporting"),
                () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("ModuleExporting", () =>
                    {
                        // The wizard is closed on both paths; a failure is shown in a message box
                        // with the exception message instead of being rethrown, so nothing escapes
                        // the background task.
                        try
                        {
                            ret = ExportGroupTpPackge(folder, fname, wizardManager);
                            wizardManager.Close();
                        }
                        catch (Exception ex)
                        {
                            wizardManager.Close();
                            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                              TranslateHelper.Translate("GroupModule.ViewModel.Export.Title"),
                              string.Format(TranslateHelper.Translate("GroupModule.ViewModel.Export.Content"), "Error", ex.Message),
                              MessageBoxButtonEnum.Error);

                            ret = false;
                            exception = ex;
                        }
                        return;
                    });
                },
                wizardButtonStyle: WizardButtonEnum.Cancel);
        }

        /// <summary>
        /// Loads a group XML file and rewrites the child atom ids of its flow page through
        /// AtomSettingGroupModule.ReplaceFlowPageChildAtomsId, which also returns the group id
        /// stored in the file. The group's own id is then mapped onto MyAtom.Id before
        /// MyAtom.Import applies the result. Runs on the import task, so the view model work at the
        /// end goes through the main dispatcher.
        /// </summary>
        private void LoadGroupConfig(string xmlFileName)
        {
            XElement atomEle = XDocument.Load(xmlFileName).Root;
            //审查GroupAtom 的FlowPage是否存在与Module和服务中冲突的atomId 如果有，就替换、逐个修正与之对应的refSource
            XElement settingFlowPageEle = atomEle.Element("Setting").Element("FlowPage");
            XElement updatedEle = AtomSettingGroupModule.ReplaceFlowPageChildAtomsId(MyAtom, settingFlowPageEle, out string origId);
            atomEle.Element("Setting").Element("FlowPage").ReplaceWith(updatedEle);
            //修正Module中refSource对应GroupAtom的AtomId
            string currentID = MyAtom.Id;
            if (!string.IsNullOrEmpty(origId))
            {
                // Dashes are removed from the stored id before matching: a stored id "ab-12" is
                // searched as "ab12" in the XML text.
                atomEle = ReplaceOutputRefSourceId(atomEle, origId.Replace("-", ""), currentID);
            }
            bool lastEnableState = MyAtom.IsEnabled;
            //确保Module还原成功后，模块还是禁用的状态不变
            MyAtom.Import(atomEle, true);
            MyAtom.IsEnabled = lastEnableState;

            // Removing and re-adding the atom makes the referenced data service hold the imported
            // content rather than the previous registration.
            var service = ServiceManager.Instance.GetService<IReferencedDataService>();
            service.RemoveAtom(MyAtom);
            service.AddAtom(MyAtom);
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                RefInputItemCollectionControlViewModel?.Clean();
                // Replaces any open input collection view model with one built on the imported
                // MySetting.RefItemsInputs and the same data sources as OpenInputList.
                RefInputItemCollectionControlViewModel = new AtomRefInputItemCollectionControlViewModel(MyAtom, MySetting.RefItemsInputs, null, DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe| DataSource.GroupInput
                   | DataSource.SystemVariable | DataSource.AlgoCntrFlowInput | DataSource.AlgoCntrFlowVariable);
                RefInputItemCollectionControlViewModel.DefaultName = "Input";
            });
        }
        /// <summary>
        /// Rewrites ids by plain text replacement on the serialized XML and re-parses it, so every
        /// occurrence in names, attributes and values changes. In RefSources only an id followed by
        /// "-" is replaced ("ab12-Out" becomes currentId + "-Out"); in OutputItems each occurrence
        /// is replaced. Returns the same element, modified in place.
        /// </summary>
        private XElement ReplaceOutputRefSourceId(XElement ele, string importId, string currentId)
        {
            XElement refSourceElement = ele.Element("Setting").Element("RefSources");
            XElement newelement = XDocument.Parse(refSourceElement.ToString().Replace(importId + "-", currentId + "-")).Root;

            XElement outputElement = ele.Element("OutputItems");
            XElement newoutputElement = XDocument.Parse(outputElement.ToString().Replace(importId, currentId)).Root;
            refSourceElement.ReplaceWith(newelement);
            outputElement.ReplaceWith(newoutputElement);
            return ele;
        }
        /// <summary>
        /// Accepts a .VPGrp package or a bare .xml file; any other extension throws, which the
        /// catch turns into a message box and a false result. The temporary folder is deleted and
        /// progress reports 100 in every case.
        /// </summary>
        private bool ImportGroupPackge(string folder, string name, IWizardManager manager)
        {
            string file = Path.Combine(folder, name);
            string tempFolder = Path.GetTempPath() + "VpGroupExport";
            try
            {
                // Removes the previous flow page's attached files before the new content is
                // loaded.
                MyAtom.MySetting.MyGroupFlowPage.ClearAllAttachedFile(); //清理可能存在的先前流程页的文件
                string fileToopen = file;
                FileInfo fi = new FileInfo(file);
                if (fi.Extension == ".VPGrp")
                {
                    manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Extracting"), 10);
                    ZipHelper.ExtractZipArchive(file, tempFolder);
                    manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Importing"), 45);
                    var fis = Directory.GetFiles(tempFolder, "*.xml");
                    // Only the first extracted XML whose root Key attribute is "Module.ModuleIdoc"
                    // is loaded. If none matches, nothing is imported and the method still returns
                    // true.
                    foreach (var item in fis)
                    {
                        FileInfo ifi = new FileInfo(item);
                        if (ifi.Exists)
                        {
                            XElement ele = XElement.Load(item);
                            if (XmlHelper.GetAttributeValue<string>(ele, "Key", "") == "Module.ModuleIdoc")
                            {
                                fileToopen = ifi.FullName;
                                ServiceManager.Instance.GetService<IRealTimeInteropService>().ModuleImportPath = tempFolder;//giving this path is to enable Module has a chance to read configuration
                                                                                                                            //relative configuration files in the folder
                                LoadGroupConfig(fileToopen);
                                break;
                            }
                        }

                    }
                }
                else if (fi.Extension == ".xml")
                {
                    manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Importing"), 50);
                    LoadGroupConfig(file);
                }
                else
                {
                    throw new Exception(fi.Extension + " " + TranslateHelper.Translate("GroupModule.ViewModel.Import.FileExtError"));
                }
            }
            catch (Exception ex)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("提示", TranslateHelper.Translate("GroupModule.ViewModel.Import.Error") + "\n" + ex.Message, MessageBoxButtonEnum.OK);
                return false;
            }
            finally
            {
                if (Directory.Exists(tempFolder)) //执行完后需要删除缓存的临时文件夹
                    Directory.Delete(tempFolder, true);
                manager.UpdateProgress(TranslateHelper.Translate("GroupModule.ViewModel.Import.Finished"), 100);
            }
            return true;
        }
        /// <summary>
        /// When the page holds more than one atom, asks for confirmation because the import
        /// replaces the current content. Dynamic mode passes the chosen file to
        /// MySetting.DynamicImportGroup; any other mode imports the package through
        /// ImportGroupPackge.
        /// </summary>
        private void ImportGroupFlowPage(object obj)
        {
            if (FlowPage.Atoms.Count > 1)
            {
                var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips"),
                 TranslateHelper.Translate("GroupModule.ViewModel.Import.Warning"), "", MessageBoxButtonEnum.YesNo);
                if (result == MessageBoxResultExtend.No)
                    return;
            }
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var ret = true;
            Exception exception = null;
            FileInfo importFinfo = null;
            string fname;
            //---------需要导入的文件路径名
            if (DialogUtilities.OpenFile("(*.VPGrp)|*.VPGrp", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), out fname))
            {
                if (fname != string.Empty)
                    importFinfo = new FileInfo(fname);
                else return;
            }
            else return;
            // The import body runs on a task started through ITaskManager inside the wizard; any
            // exception closes the wizard and is shown in a message box instead of escaping the
            // task.
            wizardManager.Startup("ModuleImporting", TranslateHelper.Translate("GroupModule.ViewModel.Importing"),
                () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("ModuleImporting", () =>
                    {
                        try
                        {
                            if (MySetting.GroupMode == GroupMode.Dynamic)
                            {
                                string xmlFileName = Path.Combine(importFinfo.Directory.FullName, importFinfo.Name);
                                MySetting.DynamicImportGroup(xmlFileName);
                            }
                            else
                            {
                                ret = ImportGroupPackge(importFinfo.Directory.FullName, importFinfo.Name, wizardManager);
                            }

                            wizardManager.Close();
                        }
                        catch (Exception ex)
                        {
                            wizardManager.Close();
                            ret = false;
                            exception = ex;
                            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                              TranslateHelper.Translate("GroupModule.ViewModel.Export.Title"),
                              string.Format(TranslateHelper.Translate("GroupModule.ViewModel.Import.Content"), "Error", exception?.Message),
                              MessageBoxButtonEnum.Error);
                        }
                        return;
                    });
                },
                0,
                wizardButtonStyle: WizardButtonEnum.Cancel);
            // Runs once wizardManager.Startup returns, so the setting view models are rebuilt
            // against whatever MySetting holds at that point.
            ReBuildViewModels();
        }

        /// <summary>
        /// Cleans each setting view model and creates a new one bound to the current MySetting
        /// values, raising PropertyChanged so bound views pick up the new instances. The group mode
        /// handler moves from the old radios to the new ones, and the last call restores the
        /// Dynamic only visibility. Enabled flags are not reapplied here.
        /// </summary>
        private void ReBuildViewModels()
        {
            EnableLoopViewModel?.Clean();
            EnableLoopViewModel = null;
            EnableLoopViewModel = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.EnableLoop)
            {
                Description = TranslateHelper.Translate("Atom.GroupModule.SettingWindow.EnableLoop"),
            };
            RaisePropertyChanged("EnableLoopViewModel");

            LoopNumViewModel?.Clean();
            LoopNumViewModel = null;
            LoopNumViewModel = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.LoopNum)
            {
                Description = TranslateHelper.Translate("Atom.GroupModule.SettingWindow.LoopNum"),
                MaxValue = 100,
                MinValue = 1
            };

            RaisePropertyChanged("LoopNumViewModel");

            SelectedRecipeViewModel?.Clean();
            SelectedRecipeViewModel = null;
            SelectedRecipeViewModel = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.SelectedRecipe)
            {
                Description = TranslateHelper.Translate("Atom.GroupModule.SettingWindow.GroupContent"),
                DataSourceFilter = DataSource.Recipe,
                IsReferenceMode = true,
            };

            RaisePropertyChanged("SelectedRecipeViewModel");

            GroupModeViewModel.SelectItemChanged -= GroupModeViewModel_SelectItemChanged;
            GroupModeViewModel?.Clean();
            GroupModeViewModel = null;
            GroupModeViewModel = new EnumSettableRadiosHeaderViewModel("Atom.GroupModule.SettingWindow.GroupMode", typeof(GroupMode), v => MySetting.GroupMode = (GroupMode)v, () => MySetting.GroupMode);
            GroupModeViewModel.SelectItemChanged += GroupModeViewModel_SelectItemChanged;
            RaisePropertyChanged("GroupModeViewModel");

            IsSyncSaveViewModel?.Clean();
            IsSyncSaveViewModel = null;
            IsSyncSaveViewModel = new CheckBoxHeaderViewModel("Atom.GroupModule.SettingWindow.SyncSave", v => MySetting.SyncSave = v, () => MySetting.SyncSave);
            RaisePropertyChanged("IsSyncSaveViewModel");

            GroupModeViewModel_SelectItemChanged(null, null);
        }

        #endregion
        /// <summary>
        /// A matching input unlocks the group, which re-runs LockdChanged through PasswordEnabled,
        /// and returns true. A wrong input returns false while locked, but true if the group was
        /// already unlocked.
        /// </summary>
        public bool CheckPassword(string passwordInput)
        {
            if (passwordInput == MySetting.GroupPassword)
            {
                PasswordEnabled = false;
            }
            return !PasswordEnabled;
        }
        #endregion
    }
}
