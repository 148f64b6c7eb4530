/*
 * A WPF view model for editing a feature-grabbing package setting object that it holds and writes
 * through to. The constructor stores the setting, creates the commands and runs InitPackge, which
 * builds the step-manager, result-step and result view models from the setting. InitPackge also
 * hooks package-status and running-status events, and then DropDownOpen fills the output and
 * record name lists from the tool block. The name properties write each accepted value into the
 * setting. Import and export move the setting to or from an XML or evrinex file, and each import
 * runs InitPackge again. OnClean closes the popup and removes the event handlers that InitPackge
 * added.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.UserControls.InnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    /// Implements IAtomSettingViewModel, so Atom and IsAdvanceMode below are read straight from the
    /// wrapped setting.
    /// </summary>
    public class InnerAtomPackge_FeatureGrabbing_ViewModel : ViewModel, IAtomSettingViewModel
    {
        /// <summary>
        /// The setting this view model edits; the name setters, IsAdvanceMode and every import or
        /// export act on this object directly.
        /// </summary>
        private InnerAtomPackge_FeatureGrabbing _setting { get; set; }

        public InnerAtomStepManager_ViewModel ManagerViewModel
        {
            get => _managerViewModel;
            set
            {
                _managerViewModel = value;
                RaisePropertyChanged(nameof(ManagerViewModel));
            }
        }

        /// <summary>
        /// Looked up from ManagerViewModel by the setting's ResultStep in InitPackge, so it is
        /// replaced every time the manager is rebuilt.
        /// </summary>
        public InnerAtomStep_ViewModel ResultStepViewModel { get; set; }

        /// <summary>
        /// When this is an InnerAtom_FeatureGrabbingResult_ViewModel, the two global visibility
        /// flags below are pushed into it.
        /// </summary>
        public DALMELIO.CognexExt.ViewModels.InnerAtoms.Base.InnerAtomViewModelBase ResultInnerAtomViewModel { get; set; }

        public ButtonCommand ImportCommand { get; set; }
        public ButtonCommand ExportCommand { get; set; }

        public ButtonCommand ImportEvrinexCommand { get; set; }

        public ButtonCommand ExportEvrinexCommand { get; set; }

        public ButtonCommand DropDownOpenCommand { get; set; }

        public ButtonCommand PopupManagerViewCommand { get; set; }

        /// <summary>
        /// Used for the default export file name, both dialog filters and the import check, which
        /// compares FileInfo.Extension with ordinal, case-sensitive string equality, so a file
        /// named "a.GPKG" is skipped.
        /// </summary>
        public string ConfigExportImportExtension { get; set; } = ".gpkg";

        private bool _isRVisible = true;

        /// <summary>
        /// 初始阶段全局R按钮是否可见
        /// </summary>
        public bool IsRVisible
        {
            get => _isRVisible;

            // This setter has no equality check, so it forwards the value to the result view model
            // and raises the notification even when the value is unchanged.
            set
            {
                _isRVisible = value;
                if (ResultInnerAtomViewModel is InnerAtom_FeatureGrabbingResult_ViewModel resultViewModel)
                {
                    resultViewModel.IsRVisible = IsRVisible;
                }
                RaisePropertyChanged(nameof(IsRVisible));
            }
        }

        private bool _isRotation180Visible = true;

        /// <summary>
        /// 初始阶段全局180度是否可见
        /// </summary>
        public bool IsRotation180Visible
        {
            get => _isRotation180Visible;

            set
            {
                // An unchanged value returns here, so neither the result view model nor bindings
                // are touched.
                if (_isRotation180Visible == value)
                {
                    return;
                }
                _isRotation180Visible = value;
                if (ResultInnerAtomViewModel is InnerAtom_FeatureGrabbingResult_ViewModel resultViewModel)
                {
                    resultViewModel.IsRotation180Visible = IsRotation180Visible;
                }
                RaisePropertyChanged(nameof(IsRotation180Visible));
            }
        }

        public CogToolBlock ToolBlock
        {
            get => _toolBlock;
            set
            {
                _toolBlock = value;
                RaisePropertyChanged(nameof(ToolBlock));
            }
        }

        /// <summary>
        /// Filled by DropDownOpen through UpdateCollection, which adds and removes items in place
        /// instead of replacing the collection, so bound lists and their current selection survive
        /// a refresh.
        /// </summary>
        public ObservableCollection<string> CogToolOutPutNames { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> CogToolRecordNames { get; set; } = new ObservableCollection<string>();

        public DALMELIO.Models.Base.Specific.Procedure.IAtom Atom => _setting.ParentAtom;

        public bool AllowAdvanceMode { get; set; } = true;

        /// <summary>
        /// 专家模式
        /// </summary>
        public bool IsAdvanceMode
        {
            get
            {
                return _setting.IsAdvanceMode;
            }

            set
            {
                _setting.IsAdvanceMode = value;
                RaisePropertyChanged(nameof(IsAdvanceMode));
                // Raised after the property notification, carrying the value read back from the
                // setting, and raised even when the value did not change.
                IsAdvanceModeChanged?.Invoke(this, IsAdvanceMode);
            }
        }
        public event EventHandler<bool> IsAdvanceModeChanged;

        /// <summary>
        /// Notified both when the popup opens and when it closes, so bindings can enable or disable
        /// the popup button.
        /// </summary>
        public bool PopupWindowNotOpend => PopupWindow == null;

        private UiServiceAwareWindow PopupWindow { get; set; }

        private string _xOutputName;

        /// <summary>
        /// Toolblock output中对应的像素坐标的X点名
        /// </summary>
        public string XOutputName
        {
            get => _xOutputName;
            set
            {
                // A null value is ignored, so if the setting holds null when InitPackge copies it,
                // the field keeps its earlier value while the setting stays null; an equal value
                // causes no write and no notification.
                if (_xOutputName != value && value != null)
                {
                    _xOutputName = value;
                    _setting.XOutputName = value;
                    RaisePropertyChanged(nameof(XOutputName));
                }
            }
        }

        private string _yOutputName;

        /// <summary>
        /// Toolblock output中对应的像素坐标的Y点名
        /// </summary>
        public string YOutputName
        {
            get => _yOutputName;
            set
            {
                if (_yOutputName != value && value != null)
                {
                    _yOutputName = value;
                    _setting.YOutputName = value;
                    RaisePropertyChanged(nameof(YOutputName));
                }
            }
        }

        private string _rOutputName;

        /// <summary>
        /// Toolblock output中对应的像素坐标的R点名
        /// </summary>
        public string ROutputName
        {
            get => _rOutputName;
            set
            {
                if (_rOutputName != value && value != null)
                {
                    _rOutputName = value;
                    _setting.ROutputName = value;
                    RaisePropertyChanged(nameof(ROutputName));
                }
            }
        }

        private string _recordOutputName;

        /// <summary>
        /// Toolblock output中对应的像素坐标的Record名
        /// </summary>
        public string RecordOutputName
        {
            get => _recordOutputName;
            set
            {
                if (_recordOutputName != value && value != null)
                {
                    _recordOutputName = value;
                    _setting.RecordOutputName = value;
                    RaisePropertyChanged(nameof(RecordOutputName));
                }
            }
        }

        private CogToolBlock _toolBlock;

        private InnerAtomStepManager_ViewModel _managerViewModel;

        /// <summary>
        /// InitPackge must run before DropDownOpen, because DropDownOpen reads ToolBlock.Outputs
        /// and ToolBlock is only assigned inside InitPackge from the setting's CogToolBlock.
        /// </summary>
        public InnerAtomPackge_FeatureGrabbing_ViewModel(InnerAtomPackge_FeatureGrabbing packgeSetting)
        {
            _setting = packgeSetting;

            DropDownOpenCommand = new ButtonCommand("DropDownOpen", DropDownOpen);
            ImportCommand = new ButtonCommand("Import", Import);
            ExportCommand = new ButtonCommand("Export", Export);
            ImportEvrinexCommand = new ButtonCommand("Import", ImportEvrinex);
            ExportEvrinexCommand = new ButtonCommand("Export", ExportEvrinex);
            PopupManagerViewCommand = new ButtonCommand("Popup", PopupManagerView)
            {
                Icon = IconEnum.OpenInNewWin,
            };

            InitPackge();
            DropDownOpen(null);
        }


        /// <summary>
        /// A new view is built on every call, but it is only used when no window is open; otherwise
        /// the existing window is just brought to the front.
        /// </summary>
        private void PopupManagerView(object obj)
        {
            ContentControl content;
            content = new InnerAtomStepManager_View();
            // Binding DataContext to the ManagerViewModel path, rather than setting it once, lets
            // the popup follow the new manager view model after an import runs InitPackge.
            content.SetBinding(
                FrameworkElement.DataContextProperty,
                new System.Windows.Data.Binding
                {
                    Source = this,
                    Path = new PropertyPath("ManagerViewModel"),
                });

            if (PopupWindow == null)
            {
                PopupWindow = new UiServiceAwareWindow();

                // 使用弹出的窗口作为父窗口
                ServiceManager.Instance
                    .GetService<IWindowPopupService>()?
                    .SetOwner(
                        WindowType.MainWindow,
                        PopupWindow);

                PopupWindow.Width = 500;
                PopupWindow.Height = 700;
                PopupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // FindResource throws if no resource with this key is found, and the exception is
                // not caught here.
                PopupWindow.Style = PopupWindow.FindResource("DefaultWindowStyle") as Style;
                PopupWindow.Content = content;
                // The Closing handler clears PopupWindow, so the next popup command creates a new
                // window instead of activating a closed one.
                PopupWindow.Closing += PopupWindow_Closing;
                PopupWindow.Show();

                RaisePropertyChanged(nameof(PopupWindowNotOpend));
            }
            else
            {
                // 已经弹出过了，让窗口激活。
                PopupWindow.Activate();
            }
        }

        /// <summary>
        /// Detaches itself, clears the view's DataContext binding and empties the window, then
        /// nulls PopupWindow so the next call starts from a fresh window.
        /// </summary>
        private void PopupWindow_Closing(object sender, EventArgs e)
        {
            (sender as UiServiceAwareWindow).Closing -= PopupWindow_Closing;

            var window = sender as UiServiceAwareWindow;
            // A Window derives from ContentControl, so this cast gives access to the hosted view
            // through Content.
            var content = (ContentControl)window;
            (content.Content as UserControl).ClearValue(FrameworkElement.DataContextProperty);

            content.Content = null;
            PopupWindow = null;

            RaisePropertyChanged(nameof(PopupWindowNotOpend));
            RaisePropertyChanged(nameof(ManagerViewModel));
        }

        /// <summary>
        /// 初始化包
        /// </summary>
        public void InitPackge()
        {
            // 1 基础部分
            ManagerViewModel?.Clean();
            // Any previous manager view model was cleaned on the line above; on the first call
            // from the constructor it is null and the clean is skipped.
            ManagerViewModel = new InnerAtomStepManager_ViewModel(_setting.StepManager);
            ResultStepViewModel?.Clean();
            // Must come after the new manager is created, since the result step view model is
            // looked up inside that manager.
            ResultStepViewModel = ManagerViewModel.GetStepViewModel(_setting.ResultStep);
            ResultInnerAtomViewModel?.Clean();
            ResultInnerAtomViewModel = ResultStepViewModel.GetSingleInnerAtomViewModel();
            // Reapplies the current global flags, because the rebuilt result view model does not
            // carry the values set on the old one.
            if (ResultInnerAtomViewModel is InnerAtom_FeatureGrabbingResult_ViewModel resultViewModel)
            {
                resultViewModel.IsRVisible = IsRVisible;
                resultViewModel.IsRotation180Visible = IsRotation180Visible;
            }
            // Each manager status change makes the setting recompute and announce its package
            // status through StepManager_ManagerSettingStatusChanged.
            _setting.StepManager.ManagerSettingStatusChanged += StepManager_ManagerSettingStatusChanged;

            // 6 输出部分
            ToolBlock = _setting.CogToolBlock;
            // These go through the property setters, so each non-null name is also written back to
            // the setting, and null names leave the current values in place.
            XOutputName = _setting.XOutputName;
            YOutputName = _setting.YOutputName;
            ROutputName = _setting.ROutputName;
            RecordOutputName = _setting.RecordOutputName;

            // 7 更新
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= InnerAtomPackge_FeatureGrabbing_ViewModel_StatusChanged;
            // The handler is removed on the line above before being added, so repeated InitPackge
            // calls leave a single subscription on the service.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += InnerAtomPackge_FeatureGrabbing_ViewModel_StatusChanged;
            // Called directly once so IsEnabled matches the service status right away, without
            // waiting for the next change event.
            InnerAtomPackge_FeatureGrabbing_ViewModel_StatusChanged(null, null);
        }

        /// <summary>
        /// Disables the editor only while the service reports Running; any other status enables it.
        /// </summary>
        private void InnerAtomPackge_FeatureGrabbing_ViewModel_StatusChanged(object sender, EventArgs e)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// The bool argument is not used; the status is always recomputed from the setting's own
        /// GetPackgeStatus.
        /// </summary>
        private void StepManager_ManagerSettingStatusChanged(object sender, bool e)
        {
            _setting.RaisePackgeStatusChanged(_setting.GetPackgeStatus());
        }

        private void Export(object obj)
        {
            try
            {
                // Suggests FeatureGrabbingPackge.gpkg on the desktop; SaveFile takes the path by
                // ref, so the chosen location replaces it.
                var savepath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + $"\\FeatureGrabbingPackge{ConfigExportImportExtension}";
                // Nothing is written when the dialog returns false; any failure while saving is
                // logged with its code and not rethrown.
                if (DialogUtilities.SaveFile(ref savepath, $"配置文件(*{ConfigExportImportExtension})|*{ConfigExportImportExtension}"))
                {
                    XmlHelper.SaveToDiskDirectly(_setting.Serialize(), savepath);
                    ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox(
                        _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Export.Title"),
                        _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Export.Content")
                        );
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x004F0043", GetType().Name, ex.ToString());
            }
        }

        private void ExportEvrinex(object obj)
        {
            try
            {
                // Uses the fixed .evrinex extension rather than ConfigExportImportExtension.
                var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + $"\\FeatureGrabbingPackge.evrinex";
                if (DialogUtilities.SaveFile(ref path, $"Vison pro project 文件(*.evrinex)|*.evrinex"))
                {
                    // The tool block is saved together with its images. The success message is
                    // shown in every case, with any error text from SaveEvrinex appended below it.
                    _setting.SaveEvrinex(path, _setting.CogToolBlock, saveAll: true, out var errorMessage);
                    ServiceManager.Instance.GetService<IMessageBoxService>()
                    .ShowMessageBox(
                    _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Export.Title"),
                    _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Export.Content") + " \n" + errorMessage
                    );
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x004F0044", GetType().Name, ex.ToString());
            }
        }

        private void Import(object obj)
        {
            try
            {
                // Loads only when the dialog returns true and the chosen file's extension exactly
                // matches ConfigExportImportExtension; otherwise nothing happens and no message is
                // shown.
                if (DialogUtilities.OpenFile($"VP xml配置文件(*{ConfigExportImportExtension})|*{ConfigExportImportExtension}", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), out var path)
                    && new FileInfo(path).Extension == ConfigExportImportExtension)
                {
                    var saveData = System.Xml.Linq.XDocument.Load(path).Root;
                    // Deserialize loads the file into the existing setting object, and InitPackge
                    // below then rebuilds all view models from it; the name lists are not
                    // refreshed here but on the next DropDownOpen.
                    _setting.Deserialize(saveData);

                    // 重新初始化界面
                    InitPackge();

                    // 提示
                    ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox(
                        _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Import.Title"),
                        _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Import.Content")
                        );
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x004F0045", GetType().Name, ex.ToString());
            }
        }

        private void ImportEvrinex(object obj)
        {
            try
            {
                // As with Import, the extension check is an exact, case-sensitive match on
                // ".evrinex".
                if (DialogUtilities.OpenFile($"Vison pro project 文件(*.evrinex)|*.evrinex", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), out var path)
                    && new FileInfo(path).Extension == ".evrinex")
                {
                    // The setting reads the file itself; if it throws, InitPackge is skipped and
                    // the error is logged with its code.
                    _setting.UpdateEVRINEXFile(path);

                    // 重新初始化界面
                    InitPackge();

                    // 提示
                    ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox(
                        _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Import.Title"),
                        _setting.Translate("InnerAtomPackge.FeatureGrabbing.ViewModel.Import.Content")
                        );
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x004F0046", GetType().Name, ex.ToString());
            }
        }

        private void DropDownOpen(object obj)
        {
            // 只取需要的输出，再同步给Vision Pro输出
            var toolBlockOutputNames = ToolBlock.Outputs.Select(x => x.Name).ToList();
            UpdateCollection(CogToolOutPutNames, toolBlockOutputNames);

            // 获取record，只获取第一层Record Key
            var recordNames = GetRecordNames();
            UpdateCollection(CogToolRecordNames, recordNames);
            // These are local lists whose items have already been copied into the observable
            // collections, so clearing them does not empty the bound lists.
            toolBlockOutputNames.Clear();
            recordNames.Clear();
        }

        /// <summary>
        /// Adds what is missing and then removes what is extra, keeping surviving items in their
        /// places. For example, listA [X, Y] and listB [Y, Z] first becomes [X, Y, Z] after Z is
        /// added, then [Y, Z] after X is removed.
        /// </summary>
        public void UpdateCollection(IList<string> listA, IList<string> listB)
        {
            // Except returns distinct values, so a name that appears twice in listB is added once.
            var addItems = listB.Except(listA).ToList();
            foreach (var item in addItems)
            {
                listA.Add(item);
            }
            // Also distinct, and Remove deletes only the first match, so if listA held a stale
            // name twice, one copy would remain.
            var deleteItems = listA.Except(listB).ToList();
            foreach (var item in deleteItems)
            {
                listA.Remove(item);
            }
        }

        public List<string> GetRecordNames()
        {
            ICogRecords records = null;
            // Locks the tool block object while building its last-run record, so other code that
            // locks the same instance cannot run at the same time.
            lock (ToolBlock)
            {
                records = ToolBlock.CreateLastRunRecord().SubRecords;
            }

            List<string> recordNames = new List<string>();
            // 只获取第一层RecordKey
            foreach (ICogRecord record in records)
            {
                recordNames.Add(record.RecordKey);
            }
            return recordNames;
        }

        /// <summary>
        /// Does nothing when the manager has no image. Otherwise, for the first fixture name only,
        /// it removes from the image's coordinate space tree each subtree that FindNames returns
        /// for that name.
        /// </summary>
        public void UpdataNameSpace()
        {
            if (ManagerViewModel.Manager.CogImage == null)
            {
                return;
            }

            var cogCoordinateSpaceTree = ManagerViewModel.Manager.CogImage.CoordinateSpaceTree;
            var fixtureName = ManagerViewModel.Manager.Fixtures.FirstOrDefault();
            if (fixtureName != null)
            {
                var fixtureSpace = cogCoordinateSpaceTree.FindNames(fixtureName);
                foreach (var space in fixtureSpace)
                {
                    cogCoordinateSpaceTree.DeleteSubtree(space);
                }
            }
        }

        protected override void OnClean()
        {
            // Closing the popup first runs PopupWindow_Closing, which releases the view's binding
            // to ManagerViewModel before the manager is cleaned.
            PopupWindow?.Close();
            base.OnClean();
            // There is no null check here; this depends on InitPackge, which the constructor
            // calls, having created the manager.
            ManagerViewModel.Clean();
            CogToolOutPutNames.Clear();
            CogToolRecordNames.Clear();
            ResultStepViewModel?.Clean();
            ResultInnerAtomViewModel?.Clean();
            ResultStepViewModel = null;
            ResultInnerAtomViewModel = null;
            // Removes the two handlers that InitPackge added, so the cleaned view model no longer
            // reacts to step-manager or service status changes.
            _setting.StepManager.ManagerSettingStatusChanged -= StepManager_ManagerSettingStatusChanged;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= InnerAtomPackge_FeatureGrabbing_ViewModel_StatusChanged;
        }
    }
}
