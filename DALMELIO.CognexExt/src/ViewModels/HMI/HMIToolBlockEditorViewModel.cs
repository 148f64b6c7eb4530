/*
 * Lets an HMI screen keep an ordered list of tool block items and open, run, save and export the
 * Cognex tool block behind the one marked for display. Each change to the list is made twice, once
 * on Setting.HMIToolBlockItems and once on HMIToolBlockItemViewModels, so the two stay in the same
 * order. Editing opens either a WPF dialog or a WinForms form, chosen by app setting. The WinForms
 * form hosts a shared CogToolBlockEditV2 above a small panel of run, save and copy buttons that
 * route into the same commands as the WPF side. Status changes from the running service switch
 * editing on only while that service is stopped.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.UserControls.HMI;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.CognexExt.ViewModels.HMI
{
    public class HMIToolBlockEditorViewModel : HMIToolThumbnailViewModel
    {
        private HMIToolBlockInputSetting Setting { get; set; }

        /// <summary>
        /// Selection in the item list; delete and move act on this one.
        /// </summary>
        private HMIToolBlockItemViewModel selectedHMIToolBlockItemViewModel;
        /// <summary>
        /// Holds every atom on any child flow page that implements IAtomToolBlockEditByHMI,
        /// refreshed by UpdateAtoms.
        /// </summary>
        private ObservableCollection<IAtom> toolBlockAtoms = new ObservableCollection<IAtom>();
        public ObservableCollection<IAtom> ToolBlockAtoms
        {
            get { return toolBlockAtoms; }
        }
        /// <summary>
        /// Rebuilds the atom list as a difference rather than a reset: atoms found on the pages but
        /// not held are added, and held atoms no longer found are removed. Atoms present in both
        /// keep their place and identity. Membership uses Contains, so equality is whatever the
        /// atom types define.
        /// </summary>
        public void UpdateAtoms()
        {
            List<IAtom> atoms = new List<IAtom>();
            ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(page =>
            {
                atoms.AddRange(page.Atoms.Where(x => x is IAtomToolBlockEditByHMI));
            });
            List<IAtom> removeAtoms = toolBlockAtoms.Where(x => !atoms.Contains(x)).ToList();
            List<IAtom> addAtoms = atoms.Where(x => !toolBlockAtoms.Contains(x)).ToList();

            toolBlockAtoms.AddRange(addAtoms);
            toolBlockAtoms.RemoveRange(removeAtoms);
        }

        private HMIToolBlockItemViewModel selectedDisplayItemViewModel;
        public HMIToolBlockItemViewModel SelectedHMIToolBlockItemViewModel
        {
            get => selectedHMIToolBlockItemViewModel;
            set
            {
                selectedHMIToolBlockItemViewModel = value;
                RaisePropertyChanged(nameof(SelectedHMIToolBlockItemViewModel));
            }
        }
        /// <summary>
        /// The getter does not read the backing field; it returns the first item whose model has
        /// DisplaySelected set, or null if none has.
        /// </summary>
        public HMIToolBlockItemViewModel SelectedDisplayItemViewModel
        {
            get => HMIToolBlockItemViewModels.Where(x => x.CurrentItem.DisplaySelected).FirstOrDefault();
            // A null value is ignored, so the display selection can be moved but never cleared
            // through this setter. The flag is cleared on every item in Setting and then set on
            // the chosen one, so at most one item is marked as long as the view models wrap items
            // from Setting.
            set
            {
                if (value == null) { return; }
                selectedDisplayItemViewModel = value;
                RaisePropertyChanged(nameof(SelectedDisplayItemViewModel));
                foreach (var toolBlockItem in Setting.HMIToolBlockItems)
                {
                    toolBlockItem.DisplaySelected = false;
                }
                selectedDisplayItemViewModel.CurrentItem.DisplaySelected = true;
            }
        }
        public ObservableCollection<HMIToolBlockItemViewModel> HMIToolBlockItemViewModels { get; set; } = new ObservableCollection<HMIToolBlockItemViewModel>();
        public ButtonCommand EditToolBlockCommand { get; set; }
        public ButtonCommand AddCommand { get; set; }
        public ButtonCommand UpCommand { get; set; }
        public ButtonCommand DownCommand { get; set; }
        public ButtonCommand DeleteCommand { get; set; }
        public ButtonCommand RunCommand { get; set; }
        public ButtonCommand SaveCommand { get; set; }
        public ButtonCommand CopyCommand { get; set; }
        /// <summary>
        /// The order below matters. InitFromControls must create the WinForms buttons before the
        /// status handler is first called, because that handler sets their Enabled state. The
        /// direct call with null arguments brings IsEditEnable in line with the service's current
        /// status without waiting for the first event.
        /// </summary>
        public HMIToolBlockEditorViewModel(IHMITool tool) : base(tool)
        {
            _ = ToolBlockAtoms;
            Setting = tool.InputSetting as HMIToolBlockInputSetting;

            HMIToolBlockItemViewModels.Clear();
            EditToolBlockCommand = new ButtonCommand("HMI.EditToolBlock", EditToolBlock, null, null, null) { Icon = IconEnum.Test };
            AddCommand = new ButtonCommand("HMI.AddTB", Add, null, null, null);
            UpCommand = new ButtonCommand("HMI.UpTB", UpMove, null, null, null);
            DownCommand = new ButtonCommand("HMI.DownTB", DownMove, null, null, null);
            DeleteCommand = new ButtonCommand("HMI.DeleteTB", Delete, null, null, null) { Icon = IconEnum.Clear };
            RunCommand = new ButtonCommand("HMI.RunTB", RunCogToolBlock, null, null, null) { Icon = IconEnum.TNRunCurrentSection };
            SaveCommand = new ButtonCommand("HMI.SaveTB", SaveCogToolBlock, null, null, null) { Icon = IconEnum.Save };
            CopyCommand = new ButtonCommand("HMI.CopyTB", CopyCogToolBlock, null, null, null) { Icon = IconEnum.Copy };

            UpdateAtoms();
            InitFromControls();
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += HMIToolBlockEditorViewModel_StatusChanged;
            HMIToolBlockEditorViewModel_StatusChanged(null, null);

            // Builds one view model per stored item, in stored order, so indexes in both lists
            // match from the start.
            foreach (var item in Setting.HMIToolBlockItems)
            {
                HMIToolBlockItemViewModel viewModel = new HMIToolBlockItemViewModel(item);
                HMIToolBlockItemViewModels.Add(viewModel);
            }
            // The save command is disabled once here and is not re-enabled by status changes
            // later.
            if (ServiceManager.Instance.GetService<IZalnovioService>().SaveValid == false)
            {
                SaveCommand.IsEnabled = false;
            }
        }

        /// <summary>
        /// The editor control comes from a shared container, and the panel and buttons are built
        /// once per view model. All of them are reused each time the WinForms editor form is
        /// opened.
        /// </summary>
        private Cognex.VisionPro.ToolBlock.CogToolBlockEditV2 toolBlockEdit;
        private Panel panel;
        private Button runButton;
        private Button saveButton;
        private Button copyButton;
        /// <summary>
        /// The panel is 30 pixels high at the top of the form. The three 40-pixel buttons sit at x
        /// = 5, 50 and 95, leaving 5 pixels between them. Each click handler only executes the
        /// matching command, so the buttons behave the same as the WPF bindings.
        /// </summary>
        private void InitFromControls()
        {
            toolBlockEdit = ToolBlockEditorContainer.InstanceUsedByHMI.EditorControl;
            panel = new Panel() { Width = 300, Height = 30, Location = new Point(0, 0) };
            runButton = new Button() { Text = TranslateHelper.Translate("HMI.RunTB", true), Width = 40, Height = 30, Location = new Point(5, 0) };
            runButton.Click += DoRunButtonClick;
            saveButton = new Button() { Text = TranslateHelper.Translate("HMI.SaveTB", true), Width = 40, Height = 30, Location = new Point(50, 0) };
            saveButton.Click += DoSaveButtonClick;
            copyButton = new Button() { Text = TranslateHelper.Translate("HMI.CopyTB", true), Width = 40, Height = 30, Location = new Point(95, 0) };
            copyButton.Click += DoCopyButtonClick;
            panel.Controls.Add(runButton);
            panel.Controls.Add(saveButton);
            panel.Controls.Add(copyButton);
        }
        /// <summary>
        /// Disposes the WinForms controls this class created, but leaves the shared editor control
        /// alone. Unsubscribing from StatusChanged stops the service from keeping this instance
        /// alive and from calling the handler after the buttons are gone.
        /// </summary>
        protected override void OnClean()
        {
            panel.Controls.Clear();
            panel.Dispose();
            panel = null;
            runButton.Dispose();
            runButton = null;
            saveButton.Dispose();
            saveButton = null;
            copyButton.Dispose();
            copyButton = null;
            base.OnClean();
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= HMIToolBlockEditorViewModel_StatusChanged;
            foreach (HMIToolBlockItemViewModel item in HMIToolBlockItemViewModels)
            {
                item.Clean();
            }
            HMIToolBlockItemViewModels.Clear();
            ToolBlockAtoms.Clear();
        }

        private void DoCopyButtonClick(object sender, EventArgs e)
        {
            CopyCommand.Execute(null);
        }

        private void DoSaveButtonClick(object sender, EventArgs e)
        {
            SaveCommand.Execute(null);
        }

        private void DoRunButtonClick(object sender, EventArgs e)
        {
            RunCommand.Execute(null);
        }

        /// <summary>
        /// Counts openings of the WinForms editor, so log lines from one opening can be matched up.
        /// </summary>
        private int count;
        /// <summary>
        /// Editing is allowed only when the status is exactly RunningStatus.Stop; any other status
        /// disables it. The button updates go through the main dispatcher because WinForms controls
        /// must be changed on the thread that created them. The save button is not toggled here.
        /// </summary>
        private void HMIToolBlockEditorViewModel_StatusChanged(object sender, EventArgs e)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stop)
            {
                IsEditEnable = true;
            }
            else
            {
                IsEditEnable = false;
            }
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                runButton.Enabled = IsEditEnable;
                copyButton.Enabled = IsEditEnable;
            });
        }

        private bool isEditEnable = true;
        public bool IsEditEnable
        {
            get => isEditEnable;
            set
            {
                isEditEnable = value;
                RaisePropertyChanged(nameof(IsEditEnable));
            }
        }
        /// <summary>
        /// Removes the selected item from both the stored settings and the view-model list. Both
        /// removals are needed or the lists drift apart.
        /// </summary>
        private void Delete(object obj)
        {
            if (SelectedHMIToolBlockItemViewModel != null)
            {
                Setting.HMIToolBlockItems.Remove(SelectedHMIToolBlockItemViewModel.CurrentItem);
                HMIToolBlockItemViewModels.Remove(SelectedHMIToolBlockItemViewModel);
            }
        }

        /// <summary>
        /// The settings list is moved first, while the selection still points at the item. The
        /// selection is saved and then set again after the view model moves, so the same item stays
        /// selected even if removing it from the bound collection resets the selection.
        /// </summary>
        private void UpMove(object obj)
        {
            if (SelectedHMIToolBlockItemViewModel != null)
            {
                MoveUp(Setting.HMIToolBlockItems, SelectedHMIToolBlockItemViewModel.CurrentItem);
                var tempToolBlockItem = SelectedHMIToolBlockItemViewModel;
                MoveUp(HMIToolBlockItemViewModels, SelectedHMIToolBlockItemViewModel);
                SelectedHMIToolBlockItemViewModel = tempToolBlockItem;
            }
        }

        private void DownMove(object obj)
        {
            if (SelectedHMIToolBlockItemViewModel != null)
            {
                MoveDown(Setting.HMIToolBlockItems, SelectedHMIToolBlockItemViewModel.CurrentItem);
                var tempToolBlockItem = SelectedHMIToolBlockItemViewModel;
                MoveDown(HMIToolBlockItemViewModels, SelectedHMIToolBlockItemViewModel);
                SelectedHMIToolBlockItemViewModel = tempToolBlockItem;
            }
        }
        /// <summary>
        /// Moves by removing and reinserting one slot earlier, e.g. index 2 becomes index 1. An
        /// item already at index 0, or missing from the list (index -1), is left where it is.
        /// </summary>
        public void MoveUp<T>(IList<T> objects, T item)
        {
            int index = objects.IndexOf(item);
            if (index > 0)
            {
                objects.Remove(item);
                objects.Insert(--index, item);
            }
        }
        /// <summary>
        /// Moves by removing and reinserting one slot later, e.g. index 2 in a list of five becomes
        /// index 3. The last item is left where it is.
        /// </summary>
        public void MoveDown<T>(IList<T> objects, T item)
        {
            int index = objects.IndexOf(item);
            if (index < objects.Count - 1)
            {
                objects.Remove(item);
                objects.Insert(++index, item);
            }
        }

        /// <summary>
        /// Collects the number from each existing name that matches ToolBlock followed by digits.
        /// Removing the prefix from "ToolBlock2" leaves "2". A name that still does not parse, such
        /// as "MyToolBlock5x", counts as 0. The new item and its view model are both appended,
        /// keeping the two lists aligned.
        /// </summary>
        private void Add(object obj)
        {
            string nameStart = "ToolBlock";
            List<int> nameIndexList = (from x in Setting.HMIToolBlockItems
                                       where Regex.Match(x.ItemName, nameStart + @"\d+").Success
                                       select int.TryParse(x.ItemName.Replace(nameStart, ""), out int index) ? index : 0).ToList();
            string name = GetName(nameIndexList, nameStart);
            HMIToolBlockItem item = new HMIToolBlockItem() { ItemName = name };

            Setting.HMIToolBlockItems.Add(item);
            HMIToolBlockItemViewModel viewModel = new HMIToolBlockItemViewModel(item);

            HMIToolBlockItemViewModels.Add(viewModel);
        }

        /// <summary>
        /// Reuses the lowest free number below the highest one in use, otherwise takes the highest
        /// plus one. For [1, 2, 4] the loop checks 1 to 3 and returns "ToolBlock3". For [1, 2, 3]
        /// it finds no gap and returns "ToolBlock4". An empty list gives "ToolBlock1". A 0 entry
        /// never matters because the loop starts at 1. The passed list is cleared before returning.
        /// </summary>
        private string GetName(List<int> nameIndexList, string nameStart)
        {
            string name = string.Empty;
            if (!nameIndexList.Any())
            {
                name = nameStart + "1";
            }
            else
            {
                for (int i = 1; i < nameIndexList.Max(); i++)
                {
                    if (!nameIndexList.Contains(i))
                    {
                        name = string.Format($"{nameStart}{i}");
                        break;
                    }
                }
                if (name == string.Empty)
                {
                    name = string.Format($"{nameStart}{nameIndexList.Max() + 1}");
                }
            }

            nameIndexList.Clear();
            return name;
        }

        /// <summary>
        /// Does nothing unless the display-marked item has a tool block and its atom is an
        /// AtomToolBlock. IsEditing stays true for as long as the modal editor is open. The finally
        /// block resets it even if opening or closing the editor throws.
        /// </summary>
        private void EditToolBlock(object obj)
        {
            if (SelectedDisplayItemViewModel != null && SelectedDisplayItemViewModel.ToolBlock != null)
            {
                AtomToolBlock maybeToolBlock = SelectedDisplayItemViewModel.TBAtom as AtomToolBlock;
                if (maybeToolBlock == null)
                {
                    return;
                }
                try
                {
                    maybeToolBlock.IsEditing = true;
                    if (SelectedDisplayItemViewModel.TBAtom is IAttachFileAtom attachFileAtom)
                    {
                        //防止由於程序停止營規VPP丟失
                        attachFileAtom.NeedSaveAttachFile = true;
                    }
                    WriteUserOperationLog
                    (
                        TranslateHelper.Translate("OpenToolBlockWindow", true), SelectedDisplayItemViewModel.TBAtom.DisplayName
                    );



                    // The app setting picks the editor type; when the key is absent the default is
                    // "WPF", and any other value opens the WinForms form.
                    if (ResourceManager.AppSettings("HMIAtomSettingWindow", "ToolBlockWindowType", "WPF") == "WPF")
                    {
                        HMIToolBlockEditorContainer win = new HMIToolBlockEditorContainer();
                        // This field is set only while the WPF dialog is open, so SaveCogToolBlock
                        // can show its success message over that window. The save prompt runs
                        // after ShowDialog returns, and only then are the window reference,
                        // DataContext and shared tool block released.
                        _tbEditorWindow = win;
                        win.Title = "(" + SelectedDisplayItemViewModel.ItemName + " : " + SelectedDisplayItemViewModel.TBAtom.DisplayName + ")";
                        ToolBlockEditorContainer.InstanceUsedByHMI.ToolBlock = SelectedDisplayItemViewModel.ToolBlock;
                        win.DataContext = this;
                        win.ShowDialog();
                        ShowSaveDialog();
                        _tbEditorWindow = null;
                        win.DataContext = null;
                        ToolBlockEditorContainer.InstanceUsedByHMI.ToolBlock = null;
                    }
                    else
                    {
                        count++;
                        WriteLog($"show form start , NO. {count}");
                        // The auto-logout timer is stopped while the modal form is open and
                        // started again afterwards.
                        ServiceManager.Instance.GetService<IAccountAuthorityService>().StopAutoLogoutTimer();

                        Form form = new Form();
                        RunningLog.WriteDebug(VPModule.HMI, "HMITB", $"new form");
                        form.Text = "(" + SelectedDisplayItemViewModel.ItemName + " : " + SelectedDisplayItemViewModel.TBAtom.DisplayName + ")";
                        WriteLog("set title");
                        form.StartPosition = FormStartPosition.CenterScreen;
                        WriteLog("set start position");
                        form.WindowState = FormWindowState.Maximized;
                        WriteLog("set window state");
                        // The handlers are attached before ShowDialog and detached after it
                        // returns. Load fills the form, FormClosing empties it and SizeChanged
                        // resizes its contents.
                        form.Load += TbEditorForm_Load;
                        WriteLog("set load event");
                        form.FormClosing += TbEditorForm_FormClosing;
                        WriteLog("register form closing event");
                        form.SizeChanged += TbEditorForm_SizeChanged;
                        WriteLog("register size changed event");
                        form.ShowDialog();
                        form.Load -= TbEditorForm_Load;
                        WriteLog("unregister load event");
                        form.SizeChanged -= TbEditorForm_SizeChanged;
                        WriteLog("unregister size changed event");
                        form.FormClosing -= TbEditorForm_FormClosing;
                        WriteLog("unregister form closing event");
                        // This dispose does not affect the shared editor and panel, because
                        // FormClosing has already removed them from the form's controls.
                        form.Dispose();
                        WriteLog("tbeditorform dispose");
                        GC.Collect();
                        WriteLog("GC");

                        ServiceManager.Instance.GetService<IAccountAuthorityService>().StartAutoLogoutTimer(false);
                        WriteLog($"show form end , NO. {count} ");

                    }
                    WriteUserOperationLog
                    (
                        TranslateHelper.Translate("CloseToolBlockWindow", true), SelectedDisplayItemViewModel.TBAtom.DisplayName
                    );
                }
                finally
                {
                    maybeToolBlock.IsEditing = false;
                }
            }
        }

        /// <summary>
        /// Runs when the form first loads and places the shared editor on it.
        /// </summary>
        private void TbEditorForm_Load(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                WriteLog("zalnovio is stoped , try open tbEdit in main thread");
                WriteLog("Set TBEdit DataContext in main thread");
                SetTBEditDataContext(form);
                WriteLog("Set TBEdit DataContext in main thread");
            }
        }

        /// <summary>
        /// Runs on the main dispatcher. The editor gets the display item's tool block and sits at y
        /// = 30, just under the button panel, sized to the form less 20 pixels in width and 40 in
        /// height. The editor is added before the panel, which makes it Controls[0], and the size
        /// handler relies on that. The editor's own private tbbRun button is found by reflection
        /// and hidden, so runs go only through the panel's button. If that field cannot be found,
        /// GetField returns null, the next call throws, and the catch logs it as an error.
        /// </summary>
        private void SetTBEditDataContext(Form tbEditorForm)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                try
                {
                    toolBlockEdit.Subject = SelectedDisplayItemViewModel.ToolBlock;
                    WriteLog("set tbEdit subject = toolblock");
                    toolBlockEdit.Location = new Point(0, 30);
                    toolBlockEdit.Width = tbEditorForm.Width - 20;
                    WriteLog("set tbEdit width");
                    toolBlockEdit.Height = tbEditorForm.Height - 40;
                    WriteLog("set tbEdit height");
                    tbEditorForm.Controls.Add(toolBlockEdit);
                    WriteLog("add tbEdit to form");
                    tbEditorForm.Controls.Add(panel);
                    WriteLog("add panel to form");
                    ToolBarButton tbbRun = typeof(CogToolBlockEditV2).GetField("tbbRun", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(toolBlockEdit) as ToolBarButton;
                    WriteLog("get run btn");
                    tbbRun.Visible = false;
                    WriteLog("set btn Visible = false");
                }
                catch (Exception err)
                {
                    WriteLog($"Set TBEdit DataContext Error : {err}", true);
                }
            });
        }

        /// <summary>
        /// Asks about saving while the tool block is still attached. The shared editor and panel
        /// are then detached from the form so that disposing the form does not dispose them;
        /// Control.Dispose also disposes child controls.
        /// </summary>
        private void TbEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                ShowSaveDialog();
                toolBlockEdit.Subject = null;
                WriteLog("set tbEdit subject = null");
                form.Controls.Remove(toolBlockEdit);
                WriteLog("remove tbEdit from form");
                form.Controls.Remove(panel);
                WriteLog("remove panel from form");
            }
        }

        /// <summary>
        /// Errors are always written to both the running log and Logger under their fixed code.
        /// Info messages are written only when verbose logging is enabled.
        /// </summary>
        public void WriteLog(string info, bool isError = false)
        {
            if (isError)
            {
                RunningLog.WriteError(VPModule.HMI, GetType().Name, "ToolBlockEditor", "0x00830001", info);
                Logger.ForceWriteLine(info);
            }
            else
            {
                if (InstanceLogBase.IsVerboseEnable)
                {
                    RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "ToolBlockEditor", info);
                    Logger.ForceWriteLine(info);
                }
            }
        }

        private UiServiceAwareWindow _tbEditorWindow;

        /// <summary>
        /// The prompt is skipped only when the setting is exactly "false"; a missing key defaults
        /// to "true". When saving is allowed, choosing Yes runs the save command and No does
        /// nothing. When saving is not allowed, an OK-only notice is shown instead.
        /// </summary>
        public void ShowSaveDialog()
        {
            if (ResourceManager.AppSettings("HMIAtomSettingWindow", "ToolBlockWindowSaveMessage", "true")=="false")
            {
                return;
            }

            if (ServiceManager.Instance.GetService<IZalnovioService>().SaveValid == true)
            {
                MessageBoxResultExtend result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips"), TranslateHelper.Translate("Atom.SaveImage.SaveOK"), MessageBoxButtonEnum.YesNo);
                if (result == MessageBoxResultExtend.Yes)
                {
                    SaveCommand.Execute(null);
                }
                else
                {
                    return;
                }
            }
            else
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips"), TranslateHelper.Translate("SaveToolBlock.EVRINEXSaveInValid.Closing"), MessageBoxButtonEnum.OK);
            }
        }
        /// <summary>
        /// Controls[0] is the editor, since it was added first. It is resized to the form width
        /// less 10 and height less 40 whenever the form's size changes.
        /// </summary>
        private void TbEditorForm_SizeChanged(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form != null && form.Controls.Count > 0)
            {
                form.Controls[0].Width = form.Width - 10;
                form.Controls[0].Height = form.Height - 40;
            }
        }

        /// <summary>
        /// ExportToolBlock receives whatever path is left in str after the save-file dialog reports
        /// success, and that path is also written to the operation log.
        /// </summary>
        private void CopyCogToolBlock(object obj)
        {
            if (SelectedDisplayItemViewModel?.TBAtom != null)
            {

                // The suggested export target is 1.evrinex on the desktop. The user can change it in
                // the dialog.
                string str = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "1.evrinex");
                if (DialogUtilities.SaveFile(ref str, "evrinex file(*.evrinex)|*.evrinex", null))
                {
                    (SelectedDisplayItemViewModel.TBAtom as AtomToolBlock).ExportToolBlock(str);
                    WriteUserOperationLog
                    (
                        TranslateHelper.Translate("CopyToolBlock", true), str
                    );
                }

            }
        }

        /// <summary>
        /// Stops before starting the wizard when the service reports that saving is not valid. The
        /// code after Startup reads the result and error text from these captured locals, so it
        /// depends on the action having run by then.
        /// </summary>
        private void SaveCogToolBlock(object obj)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().SaveValid == false)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Error"), TranslateHelper.Translate("SaveToolBlock.EVRINEXSaveInValid"), MessageBoxButtonEnum.OK);
                return;
            }
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();

            bool saveResult = false;
            string saveErrorMsg = "";
            wizardManager.Startup("Starting", TranslateHelper.Translate("Evrinex.Saving") ?? "", () =>
            {
                try
                {
                    if (SelectedDisplayItemViewModel != null && SelectedDisplayItemViewModel.ToolBlock != null)
                    {
                        // Saves the tool block data to its own FullPath. A failed save leaves
                        // saveResult false, and the message written to saveErrorMsg is shown after
                        // the wizard.
                        AtomToolBlockSetting setting = SelectedDisplayItemViewModel.TBAtom.Setting as AtomToolBlockSetting;
                        if (!setting.SaveEvrinex(setting.ToolBlockData.FullPath, setting.ToolBlockData.ToolBlock, false, out saveErrorMsg))
                        {
                            saveResult = false;
                        }
                        else
                        {
                            WriteUserOperationLog
                            (
                                TranslateHelper.Translate("SaveToolBlock", true), setting.ToolBlockData.FullPath
                            );
                            saveResult = true;
                        }
                        // NeedSaveAttachFile is cleared after any save attempt that reached
                        // SaveEvrinex, whether it succeeded or not.
                        if (SelectedDisplayItemViewModel.TBAtom is IAttachFileAtom attachFileAtom)
                        {
                            attachFileAtom.NeedSaveAttachFile = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On an exception this shows an error, and saveResult stays false, so the
                    // failure branch below also runs with whatever saveErrorMsg holds. The finally
                    // block closes the wizard in every case.
                    RunningLog.ShowError("0x00430071", this.GetType().Name, ex.ToString());
                }
                finally
                {

                    wizardManager.Close();
                }
            }, double.NaN, WizardButtonEnum.Ignore, true);
            if (saveResult)
            {
                // The success box is given the WPF editor window as owner only while that window
                // is open and loaded. Otherwise it is shown with no owner, which includes every
                // save made from the WinForms form.
                if (_tbEditorWindow != null &&
                     _tbEditorWindow.IsLoaded)
                {
                    IRootWindow targetWindow = WindowContainer.Create(_tbEditorWindow, _tbEditorWindow.GetType().Name);
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Evrinex.SavingSuccess.Title"), TranslateHelper.Translate("Evrinex.SavingSuccess"), MessageBoxButtonEnum.OK, true, targetWindow);
                }
                else
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Evrinex.SavingSuccess.Title"), TranslateHelper.Translate("Evrinex.SavingSuccess"), MessageBoxButtonEnum.OK, true, null);
                }
            }
            else
            {
                RunningLog.ShowError("0x00430071", this.GetType().Name, saveErrorMsg);
            }
        }

        /// <summary>
        /// Runs the display item's atom and then records the run in the operation log. Nothing
        /// happens when no item is marked for display.
        /// </summary>
        private void RunCogToolBlock(object obj)
        {
            if (SelectedDisplayItemViewModel?.TBAtom != null)
            {
                SelectedDisplayItemViewModel.TBAtom.Run(false);
                WriteUserOperationLog
                (
                    TranslateHelper.Translate("RunToolBlock", true), SelectedDisplayItemViewModel.TBAtom.DisplayName
                );
            }

        }

        /// <summary>
        /// Every entry goes under the translated "HMIToolBlockEditor" category, with the action as
        /// mode and a name or path as detail.
        /// </summary>
        private static void WriteUserOperationLog(string mode, string operationInfo)
        {
            ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteOperationLog
            (
                TranslateHelper.Translate("HMIToolBlockEditor", true), mode, operationInfo
            );
        }



    }
}
