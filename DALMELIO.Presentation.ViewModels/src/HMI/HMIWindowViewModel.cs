/*
 * Keeps one HMI window model and a canvas of tool thumbnail view models in step, and turns user
 * actions on that canvas into changes on the model. Tool view models are never added directly: the
 * model's IHMIToolsChanged event drives Items, creating view models through the factory on
 * additions and cleaning them on removals. Selection goes through the shared SelectionHelp
 * instance and is pushed to the real-time interop service. That service's change events then set
 * VmType and SettingDataContext, so the settings area shows either this window or one tool.
 * Context-menu and keyboard commands copy tools as XML into the service's shared clipboard, paste
 * them back inside the window bounds, delete, lock and reorder them, while drag commands move
 * selected tools and snap a single tool to the edges of the others. OnClean must run to detach
 * every handler the constructor attached to shared services.
 */
using DALMELIO.Services.Zalnovio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// Items holds one thumbnail view model per tool in the window model. The model is the source
    /// of truth, and Items follows its change events.
    /// </summary>
    public class HMIWindowViewModel : CollectionViewModel<HMIToolThumbnailViewModel>
    {
        #region 

        private IHMIWindow _hMIWindow;      // 自身的模型

        private DPoint _dropPosition;       // 右键点击菜单的位置
        private IHMIService _hMIService;    // 服务
        private IHMIFactoryManager _hMIFactoryManager; // 工厂管理服务
        /// <summary>
        /// Tool whose settings are shown. It is filled from the interop service's
        /// CurrentHMIToolViewModelChanged event and becomes null when that event carries anything
        /// other than a tool thumbnail view model.
        /// </summary>
        private HMIToolThumbnailViewModel _settingDataContext;

        private ICommand _dropItemCommand;
        private ICommand _deleteCommand; // 删除命令
        private ICommand _copyCommand;   // 复制命令
        private ICommand _pasteCommand;  // 粘贴命令

        private IList<MenuItemViewModelBase> _hMIToolMenuItems;    // Other控件的右击菜单
        /// <summary>
        /// Built together with the tool context menu on first access and always appended as that
        /// menu's last entry.
        /// </summary>
        private MenuItemViewModel _lockedMenuItemViewModel;
        private IList<MenuItemViewModelBase> _canvasMenuItems;     // ContentPanel的右击菜单

        /// <summary>
        /// Starts as this window view model itself, so the settings area shows window settings
        /// until a tool is selected.
        /// </summary>
        private object _vmType;                             // 当前与HMI设置相关ViewModel类型
        private AdornerParameters _alignLineParameters;     // 对齐线绘制参数

        private IRealTimeInteropService _realTimeInteropService;  // 通讯服务

        private readonly IDisplayManager _displayManager;

        #region 组件拖动辅助

        /// <summary>
        /// Snap distance used by both CreateAlignLine overloads; the test is strictly less than. A
        /// left edge at 103 against another tool at 100 differs by 3 and snaps, while one at 105
        /// differs by exactly 5 and does not.
        /// </summary>
        private const Int32 AUXILIART_SHIFT = 5;

        

        #endregion

        #region 导入导出

        /// <summary>
        /// Open and save dialog filter, so only .xml files are offered for import and export.
        /// </summary>
        private const String _fileFilter = "(*.xml)|*.xml";

        /// <summary>
        /// Computed again on every read as the desktop folder plus the current time, formatted as
        /// year, month and day, an underscore, then hours, minutes and seconds. Exports made in
        /// different seconds therefore get different default names. The name carries no extension;
        /// the dialog's .xml filter supplies the file type.
        /// </summary>
        private String FileDialogDefaultPath
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), DateTime.Now.ToString("yyyyMMdd_HHmmss"));

        #endregion

        #region 提示信息

        /// <summary>
        /// Translation keys for the prompt shown before an import replaces a window that still has
        /// tools.
        /// </summary>
        private const String SegConfirm = "Confirm";
        private const String SegSaveCurrent = "HMI.Window.SaveCurrent";

        #endregion

        /// <summary>
        /// Set by SetCurrent. It is cleared when any non-empty selection arrives and when another
        /// window becomes the settings target.
        /// </summary>
        private Boolean _isSelected; // 是否需要在HMI设置中显示界面层的配置参数  避免与其它Tool配置重合

        public EventHandler<List<HMIToolThumbnailViewModel>> MoveHMIItems;

        #endregion
        #region 构造方法

        /// <summary>
        /// 创建HMIWindowViewModel实例
        /// </summary>
        /// <param name="hMIWindow">HMIWindow实例</param>
        public HMIWindowViewModel(IHMIWindow hMIWindow)
            : base("Window")
        {
            _hMIWindow = hMIWindow;
            // Services are resolved once from the global ServiceManager and held for the lifetime
            // of this view model.
            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            _hMIFactoryManager = ServiceManager.Instance.GetService<IHMIFactoryManager>();
            _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();

            // While these subscriptions exist, the shared interop service holds a reference to
            // this view model. OnClean removes them, so it must be called when the window is
            // closed.
            _realTimeInteropService.CurrentHMIToolViewModelChanged += CurrentHMIToolViewModelChanged;
            _realTimeInteropService.HMISettingViewModelTypeChanged += HMISettingViewModelTypeChanged;

            _displayManager = ServiceManager.Instance.GetService<IDisplayManager>();

            // Both helpers receive this instance as their owner.
            HMIToolResizeVm = new HMIToolResizeViewModel(this);
            HMIWindowSettingVM = new HMIWindowSettingViewModel(this);

            // Existing tools get view models without selected set, so building a window does not
            // change the selection or the interop service's current tool. ToList passes AddTools a
            // snapshot of the model's list.
            AddTools(hMIWindow.HMIToolList.ToList());

            // From here on, additions and removals reported by the model are mirrored into Items
            // by MainWindow_IHMIToolsChanged.
            hMIWindow.IHMIToolsChanged += MainWindow_IHMIToolsChanged;

            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted);
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted);

            DragStartedMovingHMICommand = new Command("DragStartedMovingHMI", OnDragStartedMovingHMICommandExecuted);
            DragDeltaMovingHMICommand = new Command("DragDeltaMovingHMI", DragDeltaMovingHMICommandExecuted);
            DragCompletedMovingHMICommand = new Command("DragCompletedMovingHMI", DragCompletedMovingHMICommandExecuted);

            // The backing field is assigned directly, so no VmType change notification is raised
            // during construction.
            _vmType = this;
            // SelectionHelp is shared by all windows, so this handler also sees selections made in
            // other windows; OnClean detaches it.
            SelectionHelp.Instance.SelectionChanged += Instance_SelectionChanged;

            // Each checkbox header gets a translated label, a setter and a getter that read and
            // write a flag on the model directly. The checked state therefore lives in the window
            // model, and exported or imported XML carries it along.
            UserCheckBoxHeaderVM = new CheckBoxHeaderViewModel(
                TranslateHelper.Translate("HMI.Window.User"),
                x => _hMIWindow.UserValid = x,
                () => _hMIWindow.UserValid);

            FullScreenCheckBoxHeaderVM = new CheckBoxHeaderViewModel(
                TranslateHelper.Translate("HMI.Window.FullScreen"),
                x => _hMIWindow.FullScreenValid = x,
                () => _hMIWindow.FullScreenValid);

            LicenseCheckBoxHeaderVM = new CheckBoxHeaderViewModel(
                TranslateHelper.Translate("HMI.Window.License"),
                x => _hMIWindow.LicenseValid = x,
                () => _hMIWindow.LicenseValid);

            ZalnovioCheckBoxHeaderVM = new CheckBoxHeaderViewModel(
                TranslateHelper.Translate("HMI.Window.Zalnovio"),
                x => _hMIWindow.ZalnovioValid = x,
                () => _hMIWindow.ZalnovioValid);

            AdjustSizeCheckBoxHeaderVM = new CheckBoxHeaderViewModel(
                TranslateHelper.Translate("HMI.Window.AdjustSize"),
                x => _hMIWindow.AdjustSizeValid = x,
                () => _hMIWindow.AdjustSizeValid);
        }

        private void Instance_SelectionChanged(object sender, IList<ISelectable> e)
        {
            // An empty selection changes nothing, and only the first selected entry is considered.
            if (e.Count > 0)
            {
                var selectedDts = (HMIToolThumbnailViewModel)e[0];
                // Only a tool that belongs to this window becomes the settings target and the
                // current tool on the shared service.
                if (Items.Contains(selectedDts))
                {
                    VmType = selectedDts;

                    _realTimeInteropService.HMISettingViewModelType = selectedDts;
                    _realTimeInteropService.CurrentHMIToolViewModel = selectedDts;
                }

                // Cleared for any non-empty selection, even one made in another window, so the
                // window-level settings stop being shown once any tool is picked.
                IsSelected = false;
            }
        }

        /// <summary>
        /// 导出命令回调
        /// </summary>
        /// <param name="obj">无用</param>
        private void OnExportCommandExecuted(object obj)
        {
            try
            {
                var fileName = FileDialogDefaultPath;
                // SaveFile can replace fileName through ref with the path the user chose. A false
                // result, such as a cancelled dialog, ends the export with nothing written.
                if (DialogUtilities.SaveFile(ref fileName, _fileFilter, null))
                {
                    var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    // Overwriting needs an explicit Yes; No or closing the box returns before
                    // anything is written.
                    if (File.Exists(fileName))
                    {
                        if (messageBoxService.ShowMessageBox(
                            TranslateHelper.Translate("Export"),
                            TranslateHelper.Translate("HMI.Window.FileExist"),
                            MessageBoxButtonEnum.YesNo) != MessageBoxResultExtend.Yes)
                        {
                            return;
                        }
                    }

                    // Writes the whole window model's XML, including its tools and checkbox flags,
                    // to the chosen path.
                    XmlHelper.SaveToDiskDirectly(_hMIWindow.Serialize(), fileName);
                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("Export"), TranslateHelper.Translate("ExportSucceeded"), MessageBoxButtonEnum.OK);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, serialization or disk are logged through
                // RunningLog.ShowError with the window title and are not rethrown.
                RunningLog.ShowError("0x00800006", Title, ex.ToString());
            }
        }

        /// <summary>
        /// 导入命令回调
        /// </summary>
        /// <param name="obj">无用</param>
        private void OnImportCommandExecuted(object obj)
        {
            try
            {
                // Nothing happens unless the user picks a file.
                if (DialogUtilities.OpenFile(_fileFilter, FileDialogDefaultPath, out string fileName))
                {
                    var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    // The save prompt appears only when the current window has tools. Yes runs the
                    // full export flow first, and cancelling that export's own dialog still lets
                    // the import continue. No discards the current tools. Cancel returns without
                    // changes.
                    if (_hMIWindow.HMIToolList.Count > 0)
                    {
                        var result = messageBoxService.ShowMessageBox(
                            TranslateHelper.Translate(SegConfirm),
                            TranslateHelper.Translate(SegSaveCurrent),
                            MessageBoxButtonEnum.YesNoCancel);

                        if (result == MessageBoxResultExtend.Yes)
                        {
                            OnExportCommandExecuted(null);
                        }
                        else if (result == MessageBoxResultExtend.Cancel)
                        {
                            return;
                        }
                    }

                    // All current tools are removed from the model before the file is read. If
                    // XElement.Load or ImportWindow then throws, the window stays empty, and the
                    // exception is logged by the catch below.
                    _hMIWindow.RemoveTools(_hMIWindow.HMIToolList.ToArray());
                    XElement root = XElement.Load(fileName);
                    _hMIWindow.ImportWindow(root);

                    // Undo history is cleared so undo cannot step back across the import.
                    _hMIService.HMIWindowSet.UndoRedoManager.Clear();

                    // ImportWindow changes the model directly rather than through these setters,
                    // so Title, Width and Height are announced here by hand.
                    this.RaisePropertyChanged("Title");
                    this.RaisePropertyChanged("Width");
                    this.RaisePropertyChanged("Height");

                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("Import"), TranslateHelper.Translate("ImportSucceeded"), MessageBoxButtonEnum.OK);
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00800005", Title, ex.ToString());
            }
        }

        #endregion

        #region 属性
        #region 命令

        /// <summary>
        /// 导入窗口命令
        /// </summary>
        public ICommand ImportCommand { get; private set; }

        /// <summary>
        /// 导出窗口命令
        /// </summary>
        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// 删除命令
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if(_deleteCommand == null)
                {
                    // Created on first access and reused afterwards. The can-execute predicate
                    // always returns true, so the binding never disables Delete, and locked or
                    // unselected tools are filtered inside the handler instead.
                    _deleteCommand = new Command("Delete", OnDeleteCommandExecuted, null, obj=> true);
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 复制命令
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                {
                    // Same lazy creation as DeleteCommand; the context menu's Copy entry calls the
                    // same handler through its own Command.
                    _copyCommand = new Command("Copy", OnCopyCommandExecuted, null, obj => true);
                }
                return _copyCommand;
            }
        }

        /// <summary>
        /// 粘贴命令
        /// </summary>
        public ICommand PasteCommand
        {
            get
            {
                if (_pasteCommand == null)
                {
                    // The parameter must be a DPoint. MenuItem_OnPasteCommand supplies
                    // DropPosition here.
                    _pasteCommand = new Command("Paste", OnPasteCommandExecuted, null, obj => true);
                }
                return _pasteCommand;
            }
        }

        /// <summary>
        /// 拖动相关任务
        /// </summary>
        public ICommand DragStartedMovingHMICommand { get; }
        public ICommand DragDeltaMovingHMICommand { get; }
        public ICommand DragCompletedMovingHMICommand { get; }

        /// <summary>
        /// 创建组件命令
        /// </summary>
        public ICommand DropItemCommand
        {
            get
            {
                if(_dropItemCommand == null)
                {
                    // The command parameter is the dropped toolbox item; see DropItem.
                    _dropItemCommand = new Command("DropItem", DropItem);
                }

                return _dropItemCommand;
            }
        }

        #endregion

        #region 模型属性

        /// <summary>
        /// 窗口ID
        /// </summary>
        public String ID => _hMIWindow.Id;

        /// <summary>
        /// 窗口名称
        /// </summary>
        public String Title
        {
            get { return _hMIWindow.Title; }
            set
            {
                // Like the other model-backed setters below, this writes through to the model and
                // raises a notification only when the value actually changes.
                if (_hMIWindow.Title != value)
                {
                    _hMIWindow.Title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// 设置HMIWindow宽度
        /// </summary>
        public Double Width
        {
            get
            {
                return _hMIWindow.Width;
            }
            set
            {
                if (_hMIWindow.Width != value)
                {
                    _hMIWindow.Width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        /// <summary>
        /// 设置HMIWindow高度
        /// </summary>
        public Double Height
        {
            get
            {
                return _hMIWindow.Height;
            }
            set
            {
                if (_hMIWindow.Height != value)
                {
                    _hMIWindow.Height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// 设置HMIWindow图标路径
        /// </summary>
        public String IconPath
        {
            get => _hMIWindow.IconPath;
            set
            {
                if(_hMIWindow.IconPath != value)
                {
                    _hMIWindow.IconPath = value;
                    RaisePropertyChanged("IconPath");
                }
            }
        }

        /// <summary>
        /// 设置HMIWindow缩放比例
        /// </summary>
        public Double Scale
        {
            get => _hMIWindow.Scale;
            set
            {
                // The value is clamped to the range 0.1 to 5 before comparison: 0.05 becomes 0.1,
                // 7 becomes 5, and 1.5 is kept. Setting 7 while the scale is already 5 therefore
                // raises nothing.
                if(value < 0.1) value = 0.1; else if(value > 5) value = 5;

                if (_hMIWindow.Scale != value)
                {
                    _hMIWindow.Scale = value;
                    RaisePropertyChanged("Scale");
                }
            }
        }

        /// <summary>
        /// 设置HMIWindow是否是主窗口
        /// </summary>
        public Boolean IsMainWindow
        {
            // Writes straight to the model and raises no change notification.
            set { _hMIWindow.IsMainWindow = value; }
            get { return _hMIWindow.IsMainWindow; }
        }

        #endregion

        #region ViewModel属性

        /// <summary>
        /// 鼠标右击位置
        /// </summary>
        public DPoint DropPosition
        {
            get => _dropPosition;
            set
            {
                // Also the origin for DropItem, canvas paste and matrix paste, so it must be set
                // by the view before those commands run.
                if(_dropPosition != value)
                {
                    _dropPosition = value;
                    this.RaisePropertyChanged("DropPosition");
                }
            }
        }

        /// <summary>
        /// HMIWindow是否选中
        /// </summary>
        public Boolean IsSelected
        {
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }
            }
            get { return _isSelected; }
        }

        /// <summary>
        /// HMIWindow宽度最小阈值
        /// </summary>
        public Double MinWidth
        {
            set
            {
                if (_hMIWindow.MinWidth != value)
                {
                    _hMIWindow.MinWidth = value;
                    RaisePropertyChanged("MinWidth");
                }
            }
            get { return _hMIWindow.MinWidth; }
        }

        /// <summary>
        /// HMIWindow宽度最大阈值
        /// </summary>
        public Double MaxWidth
        {
            set
            {
                if (_hMIWindow.MaxWidth != value)
                {
                    _hMIWindow.MaxWidth = value;
                    RaisePropertyChanged("MaxWidth");
                }
            }
            get { return _hMIWindow.MaxWidth; }
        }

        /// <summary>
        /// HMIWindow高度最小阈值
        /// </summary>
        public Double MinHeight
        {
            set
            {
                if (_hMIWindow.MinHeight != value)
                {
                    _hMIWindow.MinHeight = value;
                    RaisePropertyChanged("MinHeight");
                }
            }
            get { return _hMIWindow.MinHeight; }
        }

        /// <summary>
        /// HMIWindow高度最大阈值
        /// </summary>
        public Double MaxHeight
        {
            set
            {
                if (_hMIWindow.MaxHeight != value)
                {
                    _hMIWindow.MaxHeight = value;
                    RaisePropertyChanged("MaxHeight");
                }
            }
            get { return _hMIWindow.MaxHeight; }
        }

        /// <summary>
        /// HMIWindow背景色
        /// </summary>
        public String Background
        {
            get
            {
                return _hMIWindow.Background;
            }
            set
            {
                if (_hMIWindow.Background != value)
                {
                    _hMIWindow.Background = value;
                    RaisePropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// HMIWindow边框厚度
        /// </summary>
        public Int32 BorderThickness
        {
            // Always reads 0, and assigned values are discarded.
            set { }
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The five checkbox header view models are created in the constructor and cleaned in
        /// OnClean.
        /// </summary>
        public CheckBoxHeaderViewModel UserCheckBoxHeaderVM { get; }

        public CheckBoxHeaderViewModel FullScreenCheckBoxHeaderVM { get; }

        public CheckBoxHeaderViewModel LicenseCheckBoxHeaderVM { get; }

        public CheckBoxHeaderViewModel ZalnovioCheckBoxHeaderVM { get; }

        public CheckBoxHeaderViewModel AdjustSizeCheckBoxHeaderVM { get; }

        #endregion

        #region 自身属性

        /// <summary>
        /// 添加到HMIWindow上HMITool菜单栏
        /// </summary>
        public IList<MenuItemViewModelBase> HMIToolMenuItems
        {
            get
            {
                // Built once on first access and cached. The order is: copy, remove, separator,
                // front, back, backward, forward, separator, lock.
                if (_hMIToolMenuItems == null)
                {
                    _hMIToolMenuItems = new ObservableCollection<MenuItemViewModelBase>();

                    // This entry gets its own Command object but calls the same handler as
                    // CopyCommand, so the menu and keyboard copy paths behave identically.
                    _hMIToolMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "Atom.Designer.MenuItem.Copy",
                        Command = new Command("CopyItem", OnCopyCommandExecuted),
                        Icon = IconEnum.Copy,
                        KeyGestureText = "Ctrl+C",
                    });

                    // Shares OnDeleteCommandExecuted with DeleteCommand, so locked tools are
                    // skipped here too.
                    _hMIToolMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "Atom.Designer.MenuItem.Remove",
                        Command = new Command("RemoveItem", OnDeleteCommandExecuted),
                        Icon = IconEnum.Delete,
                        KeyGestureText = "Del"
                    });

                    _hMIToolMenuItems.Add(new MenuSeparatorViewModel());

                    _hMIToolMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "ZIndex.Front",
                        Command = new Command("Front", OnBringToFrontCommandExecuted),
                        Icon = IconEnum.BringtoFront
                    });

                    _hMIToolMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "ZIndex.Back",
                        Command = new Command("Back", OnSendToBackCommandExecuted),
                        Icon = IconEnum.SendtoBack
                    });

                    _hMIToolMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "ZIndex.Backward",
                        Command = new Command("Backward", OnSendBackwardCommandExecuted),
                        Icon = IconEnum.SendBackward
                    });

                    _hMIToolMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "ZIndex.Forward",
                        Command = new Command("Forward", OnBringForwardCommandCommandExecuted),
                        Icon = IconEnum.BringForward
                    });

                    _hMIToolMenuItems.Add(new MenuSeparatorViewModel());

                    // The lock entry has no icon. It is stored in a field and added last.
                    _lockedMenuItemViewModel = new MenuItemViewModel()
                    {
                        Description = "HMI.Item.Lock",
                        Command = new Command("Lock", OnItemLockCommandCommandExecuted)
                    };

                    _hMIToolMenuItems.Add(_lockedMenuItemViewModel);
                }

                return _hMIToolMenuItems;
            }
        }

        /// <summary>
        /// 添加到HMIWindow上的菜单栏
        /// </summary>
        public IList<MenuItemViewModelBase> CanvasMenuItems
        {
            get
            {
                if (_canvasMenuItems == null)
                {
                    // Built once on first access. Both entries act at DropPosition, the
                    // right-click point on the empty canvas.
                    _canvasMenuItems = new ObservableCollection<MenuItemViewModelBase>();

                    _canvasMenuItems.Add(new MenuItemViewModel()
                    {
                        Description = "Atom.Designer.MenuItem.Paste",
                        Command = new Command("Paste", MenuItem_OnPasteCommand),
                        Icon = IconEnum.Paste,
                        KeyGestureText = "Ctrl+V"
                    });

                    // MenuItem_OnPasteMatrixCommand expects this menu item itself as its command
                    // parameter, because it reads the rows, columns and gaps from it. Any other
                    // parameter makes the command do nothing.
                    _canvasMenuItems.Add(new HMIPasteMatrixMeunItemViewModel()
                    {
                        Description = "Atom.Designer.MenuItem.PasteMatrix",
                        Command = new Command("PasteMatrix", MenuItem_OnPasteMatrixCommand),
                        Icon = IconEnum.PasteMatrix,
                    });
                }

                return _canvasMenuItems;
            }
        }

        /// <summary>
        /// 获取所属的模型
        /// </summary>
        public IHMIWindow HMIWindow
        {
            get { return _hMIWindow; }
        }

        /// <summary>
        /// 获取对齐线绘制参数
        /// </summary>
        public AdornerParameters AlignLineParameters
        {
            get { return _alignLineParameters; }
            set
            {
                // CreateAlignLine first sets null and then a new instance, so the view is told to
                // hide old lines before new ones are drawn.
                if (_alignLineParameters != value)
                {
                    _alignLineParameters = value;
                    RaisePropertyChanged("AlignLineParameters");
                }
            }
        }

        /// <summary>
        /// 获取或设置当前设置区域需要展示的类型
        /// </summary>
        public Object VmType
        {
            get { return _vmType; }
            set
            {
                // Compares object references, so assigning the same view model again raises
                // nothing.
                if (value != _vmType)
                {
                    _vmType = value;
                    RaisePropertyChanged("VmType");
                }
            }
        }

        /// <summary>
        /// 工具尺寸编辑辅助对象
        /// </summary>
        public HMIToolResizeViewModel HMIToolResizeVm { get; }

        /// <summary>
        /// 界面编辑属性区域
        /// </summary>
        public HMIWindowSettingViewModel HMIWindowSettingVM { get; }

        public HMIToolThumbnailViewModel SettingDataContext
        {
            get => _settingDataContext;
            // Raises a notification on every assignment, even when the value is unchanged.
            set
            {
                _settingDataContext = value;
                RaisePropertyChanged("SettingDataContext");
            }
        }

        #endregion

        #region 消息消化

        /// <summary>
        /// 当前窗口工具ViewModel
        /// </summary>
        private void CurrentHMIToolViewModelChanged(Object obj)
        {
            // The as cast yields null for anything that is not a tool thumbnail view model,
            // including a window view model. The tool settings context is therefore cleared
            // whenever a window becomes the target.
            SettingDataContext = obj as HMIToolThumbnailViewModel;
        }

        /// <summary>
        /// 当前设置工具ViewModel
        /// </summary>
        private void HMISettingViewModelTypeChanged(Object obj)
        {
            // 设置的目标是层主元素
            VmType = obj;
            // Only another window taking over the settings target deselects this one. A tool or
            // this window itself leaves IsSelected as it is.
            if (obj is HMIWindowViewModel item && item != this)
            {
                IsSelected = false;
            }
        }

        #endregion

        #endregion

        public void RemoveTool(HMIToolThumbnailViewModel item)
        {
            // The tool is taken out of the model, then out of the shared selection, then out of
            // Items, in that order.
            _hMIWindow.RemovTool(item.HMITool);
            SelectionHelp.Instance.Remove(item);
            base.Remove(item);
        }
        /// <summary>
        /// 清理资源
        /// </summary>
        protected override void OnClean()
        {
            // Every subscription made in the constructor is removed here, so the shared services
            // and the model no longer reference this view model.
            SelectionHelp.Instance.SelectionChanged -= Instance_SelectionChanged;

            _hMIWindow.IHMIToolsChanged -= MainWindow_IHMIToolsChanged;

            _realTimeInteropService.CurrentHMIToolViewModelChanged -= CurrentHMIToolViewModelChanged;

            _realTimeInteropService.HMISettingViewModelTypeChanged -= HMISettingViewModelTypeChanged;

            // Each tool view model is removed from the shared selection before being cleaned.
            foreach (var hMIToolViewModel in Items)
            {
                SelectionHelp.Instance.Remove(hMIToolViewModel);
                hMIToolViewModel.Clean();
            }

            if (_hMIToolMenuItems != null)
            {
                _hMIToolMenuItems.Clear();
            }

            if (_canvasMenuItems != null)
            {
                _canvasMenuItems.Clear();
            }

            UserCheckBoxHeaderVM.Clean();
            FullScreenCheckBoxHeaderVM.Clean();
            LicenseCheckBoxHeaderVM.Clean();
            ZalnovioCheckBoxHeaderVM.Clean();
            AdjustSizeCheckBoxHeaderVM.Clean();

            // This clears the whole shared selection, not only this window's entries, and runs
            // before the base class cleanup.
            SelectionHelp.Instance.Clear();

            base.OnClean();
        }

        /// <summary>
        /// 设置当前激活的窗口
        /// </summary>
        public void SetCurrent()
        {
            // Makes this window the service's current window and the settings target, then marks
            // it selected. A later non-empty selection or another window's SetCurrent clears the
            // flag again.
            _hMIService.CurrentWindow = _hMIWindow;

            _realTimeInteropService.HMISettingViewModelType = this;
            IsSelected = true;
        }

        /// <summary>
        /// 垂直方向上移动组件
        /// </summary>
        public void SetToolVerticalShift(Double shift)
        {
            // Moves each selected tool and clamps it between 0 and Height minus its own height.
            // With Height 600, a 100-high tool at Top 480 and shift 50, the result 530 would
            // overflow, so Top becomes 500. From Top 10 with shift -30, the result -20 becomes 0.
            // Each tool is clamped on its own, so a group pushed against an edge can lose its
            // spacing.
            foreach (var item in Items)
            {
                if (item.IsSelected)
                {
                    var top = item.Top + shift;
                    if (top < 0)
                    {
                        top = 0;
                    }
                    else if (top + item.Height > Height)
                    {
                        top = Height - item.Height;
                    }
                    item.Top = top;
                }
            }
        }

        /// <summary>
        /// 水平方向上移动组件
        /// </summary>
        public void SetToolHorizontalShift(Double shift)
        {
            // Same clamping as the vertical shift, bounded by Width: with Width 800, a 120-wide
            // tool at Left 700 and shift 20, Left becomes 680.
            foreach (var item in Items)
            {
                if (item.IsSelected)
                {
                    var left = item.Left + shift;
                    if (left < 0)
                    {
                        left = 0;
                    }
                    else if (left + item.Width > Width)
                    {
                        left = Width - item.Width;
                    }
                    item.Left = left;
                }
            }
        }

        /// <summary>
        /// 从已被复制出实例中重新构建新实例
        /// </summary>
        /// <param name="infos">已被复制的原始实例集</param>
        public void PasteHMITools(
            IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> infos,
            DPoint point)
        {
            // Only forwards to the model. The caller has already clamped the paste point and
            // subtracted the copied group's top-left corner.
            _hMIWindow.PasteHMITools(infos, point);
        }

        /// <summary>
        /// 创建对齐线
        /// </summary>
        /// <param name="selectedToolViewModel">选中组件</param>
        public void CreateAlignLine(HMIToolThumbnailViewModel selectedToolViewModel)
        {
            // Used while dragging a single tool. Each edge of the selected tool (left, right, top,
            // bottom) snaps at most once, to the first other tool in Items order whose matching
            // edge is within AUXILIART_SHIFT. A line is recorded at that edge, and the other
            // coordinate of its point is 0.
            AlignLineParameters = null;
            var alignLines = new List<KeyValuePair<DPoint, VPOrientationEnum>>();

            bool left = true;
            bool right = true;
            bool top = true;
            bool bottom = true;

            foreach (HMIToolThumbnailViewModel toolItem in Items)
            {
                if (toolItem != selectedToolViewModel)
                {
                    // Example: selected Left 103, other Left 100; the difference 3 is below 5, so
                    // Left becomes 100 and a vertical line is added at x 100.
                    if (left
                        && Math.Abs(selectedToolViewModel.Left - toolItem.Left) < AUXILIART_SHIFT)
                    {
                        left = false;
                        selectedToolViewModel.Left = toolItem.Left;

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(toolItem.Left, 0), VPOrientationEnum.Vertical));
                    }

                    // Matching right edges moves the tool rather than resizing it. If the left
                    // edge also snapped, this later assignment decides the final Left.
                    if (right
                        && Math.Abs((selectedToolViewModel.Left + selectedToolViewModel.Width) - (toolItem.Left + toolItem.Width)) < AUXILIART_SHIFT)
                    {
                        right = false;
                        selectedToolViewModel.Left = toolItem.Left + toolItem.Width - selectedToolViewModel.Width;

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(toolItem.Left + toolItem.Width, 0), VPOrientationEnum.Vertical));
                    }

                    // Same rule on the top edge, drawing a horizontal line at the other tool's
                    // top.
                    if (top
                        && Math.Abs(selectedToolViewModel.Top - toolItem.Top) < AUXILIART_SHIFT)
                    {
                        top = false;
                        selectedToolViewModel.Top = toolItem.Top;

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(0, toolItem.Top), VPOrientationEnum.Horizontal));
                    }

                    // Matching bottom edges moves the tool up or down, and can override a top snap
                    // made just before.
                    if (bottom
                        && Math.Abs((selectedToolViewModel.Top + selectedToolViewModel.Height) - (toolItem.Top + toolItem.Height)) < AUXILIART_SHIFT)
                    {
                        bottom = false;
                        selectedToolViewModel.Top = toolItem.Top + toolItem.Height - selectedToolViewModel.Height;

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(0, toolItem.Top + toolItem.Height), VPOrientationEnum.Horizontal));
                    }
                }
            }

            // Without any snap, AlignLineParameters stays null, so no lines are shown. The window
            // size is passed as the extent of the lines.
            if (alignLines.Count > 0)
            {
                AlignLineParameters = new AdornerParameters(alignLines, new DPoint(Width, Height));
            }
        }

        /// <summary>
        /// 创建对齐线
        /// </summary>
        /// <param name="selectedToolViewModel">选中组件</param>
        public void CreateAlignLine(HMIToolThumbnailViewModel selectedToolViewModel, ResizeDirectionEnums resizeDirection)
        {
            // Used while resizing. Only the edges named in resizeDirection may snap, and snapping
            // changes size, keeping the opposite edge fixed.
            AlignLineParameters = null;
            var alignLines = new List<KeyValuePair<DPoint, VPOrientationEnum>>();

            bool left = true;
            bool right = true;
            bool top = true;
            bool bottom = true;

            foreach (HMIToolThumbnailViewModel toolItem in Items)
            {
                if (toolItem != selectedToolViewModel)
                {
                    if (left
                        && resizeDirection.HasFlag(ResizeDirectionEnums.West)
                        && Math.Abs(selectedToolViewModel.Left - toolItem.Left) < AUXILIART_SHIFT)
                    {
                        left = false;

                        // Width is adjusted before Left is moved so the right edge stays put. With
                        // Left 103, Width 50 (right edge 153) and another tool's left at 100,
                        // Width becomes 53 and Left becomes 100, and the right edge is still 153.
                        selectedToolViewModel.Width += selectedToolViewModel.Left - toolItem.Left;
                        selectedToolViewModel.Left = toolItem.Left;

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(toolItem.Left, 0), VPOrientationEnum.Vertical));
                    }

                    if (right
                        && resizeDirection.HasFlag(ResizeDirectionEnums.East)
                        && Math.Abs((selectedToolViewModel.Left + selectedToolViewModel.Width) - (toolItem.Left + toolItem.Width)) < AUXILIART_SHIFT)
                    {
                        right = false;
                        // Only Width changes, so the left edge stays where it is. With Left 100,
                        // Width 48 and another tool's right edge at 150, Width becomes 50.
                        selectedToolViewModel.Width += (toolItem.Left + toolItem.Width) - (selectedToolViewModel.Left + selectedToolViewModel.Width);

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(toolItem.Left + toolItem.Width, 0), VPOrientationEnum.Vertical));
                    }

                    if (top
                        && resizeDirection.HasFlag(ResizeDirectionEnums.North)
                        && Math.Abs(selectedToolViewModel.Top - toolItem.Top) < AUXILIART_SHIFT)
                    {
                        top = false;

                        // Height grows by the distance the top edge moves, so the bottom edge
                        // stays fixed, as on the west side.
                        selectedToolViewModel.Height += selectedToolViewModel.Top - toolItem.Top;
                        selectedToolViewModel.Top = toolItem.Top;

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(0, toolItem.Top), VPOrientationEnum.Horizontal));
                    }

                    if (bottom
                        && resizeDirection.HasFlag(ResizeDirectionEnums.South)
                        && Math.Abs((selectedToolViewModel.Top + selectedToolViewModel.Height) - (toolItem.Top + toolItem.Height)) < AUXILIART_SHIFT)
                    {
                        bottom = false;

                        // Only Height changes, so the top edge stays fixed while the bottom edge
                        // lands on the other tool's bottom edge.
                        selectedToolViewModel.Height += (toolItem.Top + toolItem.Height) - (selectedToolViewModel.Top + selectedToolViewModel.Height);

                        alignLines.Add(new KeyValuePair<DPoint, VPOrientationEnum>(
                            new DPoint(0, toolItem.Top + toolItem.Height), VPOrientationEnum.Horizontal));
                    }
                }
            }

            if (alignLines.Count > 0)
            {
                AlignLineParameters = new AdornerParameters(alignLines, new DPoint(Width, Height));
            }
        }

        /// <summary>
        /// 创建组件命令回调
        /// </summary>
        /// <param name="obj">组件的ViewModel</param>
        private void DropItem(object obj)
        {
            // Any parameter that is not a ToolViewModel is ignored. The error log reads the name
            // with ?. so it works even in that case.
            var toolVm = obj as ToolViewModel;
            try
            {
                if (toolVm != null)
                {
                    // The shared selection is cleared first, so only the newly added tool can end
                    // up selected.
                    SelectionHelp.Instance.Clear();
                    // DropPosition is passed with Y first and then X; keep this order when
                    // changing the call.
                    _hMIWindow.AddTool(toolVm.Info, DropPosition.Y, DropPosition.X);
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00800007", toolVm?.Name, ex.ToString());
            }
        }

        #region 右击相关命令回调

        /// <summary>
        /// 删除选中命令回调
        /// </summary>
        private void OnDeleteCommandExecuted(Object obj)
        {
            try
            {
                // Unselected and locked tools are left out. ToArray fixes the list before
                // RemoveTools changes the model.
                var deletedTools = Items.Where(x => x.IsSelected && !x.IsLocked).Select(x => x.HMITool).ToArray();

                _hMIWindow.RemoveTools(deletedTools);

                // Selection and the service's current tool and settings target are reset only when
                // something was deleted. If every selected tool is locked, nothing changes.
                if (deletedTools.Count() > 0)
                {
                    SelectedItem = null;
                    _realTimeInteropService.CurrentHMIToolViewModel = null;
                    _realTimeInteropService.HMISettingViewModelType = null;
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00800008", Title, ex.ToString());
            }
        }

        /// <summary>
        /// 复制选中命令回调
        /// </summary>
        private void OnCopyCommandExecuted(Object obj)
        {
            try
            {
                // Each selected tool is stored in the shared service as its display cell plus
                // freshly saved XML, mapped to its tool info, so any window can paste it. An empty
                // selection stores an empty dictionary, which paste then treats as nothing to
                // paste.
                var selectedItems = Items.Where(p => p.IsSelected);

                _realTimeInteropService.CopyedTempItems = selectedItems.ToDictionary(
                    p => new KeyValuePair<IDisplayCell, XElement>(p.HMITool.DisplayCell, p.HMITool.Save()),
                    p => p.HMITool.ToolInfo);
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00800009", Title, ex.ToString());
            }
        }

        /// <summary>
        /// 粘贴选中命令回调
        /// </summary>
        /// <param name="obj">鼠标右击位置坐标</param>
        private void OnPasteCommandExecuted(Object obj)
        {
            try
            {
                // The parameter must be a DPoint; anything else throws here and is logged by the
                // catch.
                var point = (DPoint)obj;
                if (_realTimeInteropService.CopyedTempItems != null
                    && _realTimeInteropService.CopyedTempItems.Any())
                {
                    // The copied group's bounding box is measured from the display cells. Cells at
                    // (50,40) sized 100x60 and at (200,100) sized 50x50 give minLeft 50, minTop
                    // 40, width 200 and height 110.
                    var cells = _realTimeInteropService.CopyedTempItems.Keys.Select(p => p.Key);
                    var minLeft = cells.Min(a => a.Left.Value);
                    var minTop = cells.Min(a => a.Top.Value);
                    var maxRight = cells.Max(a => a.Left.Value + a.Width.Value) - minLeft;
                    var maxBottom = cells.Max(a => a.Top.Value + a.Height.Value) - minTop;
                    // The group is pulled back inside the window. In an 800x600 window, a click at
                    // (700,550) gives xSub 100 and ySub 60, so the point becomes (600,490). There
                    // is no lower clamp, so a group larger than the window yields negative
                    // coordinates.
                    var xSub = (point.X + maxRight) - Width;
                    var ySub = (point.Y + maxBottom) - Height;

                    if (xSub > 0)
                    {
                        point.X -= xSub;
                    }
                    if (ySub > 0)
                    {
                        point.Y -= ySub;
                    }

                    // The offset passed on is the point minus the group's top-left corner, in the
                    // example (550,450).
                    this.PasteHMITools(_realTimeInteropService.CopyedTempItems,
                        new DPoint(point.X - minLeft, point.Y - minTop));
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x0080000A", Title, ex.ToString());
            }
        }

        /// <summary>
        /// 选中的设备向前命令回调
        /// </summary>
        private void OnBringForwardCommandCommandExecuted(Object obj)
        {
            // Each selected tool's ZIndex goes up by 1 with no renumbering, so it can end up equal
            // to another tool's value.
            for (int i = 0; i < Items.Count; ++i)
            {
                var item = Items[i];
                if (item.IsSelected)
                {
                    ++item.ZIndex;
                }
            }
        }

        /// <summary>
        /// 设备锁定命令回调
        /// </summary>
        private void OnItemLockCommandCommandExecuted(Object obj)
        {
            var lastItem = HMIToolMenuItems.Last();
            // The lock toggles as a group. If any selected tool is unlocked, all selected tools
            // become locked; only when all are already locked are they all unlocked. Selecting one
            // locked and one unlocked tool locks both.
            var isSelectedLocked = false;
            //如果存在没有被锁定的选中对象则说明是锁定该选中对象;
            if (Items
                .Where(x => x.IsSelected)
                .FirstOrDefault(p => !p.IsLocked) != null)
            {
                isSelectedLocked = true;
            }

            for (int i = 0; i < Items.Count; ++i)
            {
                var item = Items[i];
                if (item.IsSelected)
                {
                    item.IsLocked = isSelectedLocked;
                }
            }
        }

        /// <summary>
        /// 选中的设备向后命令回调
        /// </summary>
        private void OnSendBackwardCommandExecuted(Object obj)
        {
            // Each selected tool's ZIndex goes down by 1 and may become negative.
            for (int i = 0; i < Items.Count; ++i)
            {
                var item = Items[i];
                if (item.IsSelected)
                {
                    --item.ZIndex;
                }
            }
        }

        /// <summary>
        /// 将选中设备放置到最顶层
        /// </summary>
        private void OnBringToFrontCommandExecuted(Object obj)
        {
            // All selected tools get the same value, the current maximum plus 1. With ZIndex
            // values 1, 4 and 2, each selected tool gets 5.
            var maxZIndex = Items.Max(p => p.ZIndex);
            for (int i = 0; i < Items.Count; ++i)
            {
                var item = Items[i];
                if (item.IsSelected)
                {
                    item.ZIndex = maxZIndex + 1;
                }
            }
        }

        /// <summary>
        /// 将选中设备放置到末尾
        /// </summary>
        private void OnSendToBackCommandExecuted(Object obj)
        {
            // maxZIndex here holds the smallest ZIndex, and every selected tool gets that value
            // minus 1. With values 1, 4 and 2, each selected tool gets 0.
            var maxZIndex = Items.Min(p => p.ZIndex);
            for (int i = 0; i < Items.Count; ++i)
            {
                var item = Items[i];
                if (item.IsSelected)
                {
                    item.ZIndex = maxZIndex - 1;
                }
            }
        }

        /// <summary>
        /// 界面空白处点击粘贴命令回调
        /// </summary>
        /// <param name="obj">命令参数</param>
        private void MenuItem_OnPasteCommand(Object obj)
        {
            // Goes through PasteCommand, so canvas paste gets the same edge clamping as keyboard
            // paste, at the right-click point.
            PasteCommand.Execute(DropPosition);
        }

        /// <summary>
        /// 界面空白处点击矩阵粘贴命令回调
        /// </summary>
        /// <param name="obj">命令参数</param>
        private void MenuItem_OnPasteMatrixCommand(Object obj)
        {
            if (obj is HMIPasteMatrixMeunItemViewModel vm)
            {
                // The point is captured now because DropPosition can change before the wizard
                // callback runs. It is not clamped to the window the way a single paste is.
                var startPoint = DropPosition;
                if (_realTimeInteropService.CopyedTempItems != null
                    && _realTimeInteropService.CopyedTempItems.Any())
                {
                    var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                    // A null translation falls back to an empty string. The paste itself runs
                    // inside the wizard callback as a named task from the task manager.
                    wizardManager.Startup("Paste", TranslateHelper.Translate("Atom.Designer.Paste.Tip") ?? "", () =>
                    {
                        ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("HMIPasteMatrix", () =>
                        {
                            try
                            {
                                // Rows, columns and gaps are read from the menu item when the task
                                // runs, not when the menu is clicked.
                                _hMIWindow.PasteMatrixHMITools(_realTimeInteropService.CopyedTempItems, startPoint,
                                    vm.Rows, vm.Columns, vm.HorizontalGap, vm.VerticalGap);
                            }
                            catch (Exception ex)
                            {
                               RunningLog.ShowError("0x0080000A", Title, ex.ToString());
                            }
                            finally
                            {
                               // The wizard is closed in finally, so it goes away whether the
                               // paste succeeds or throws.
                               wizardManager.Close();
                            }
                        });
                    },
                    Double.NaN, WizardButtonEnum.Cancel, true);
                }
            }
        }

        #endregion

        #region 组件任务
        private void DragCompletedMovingHMICommandExecuted(Object obj)
        {
            // Ends the move that earlier DragDelta calls drove on the shared move controller.
            _hMIService.HMIWindowSet.HMIMoveController.EndMove();
        }

        private void DragDeltaMovingHMICommandExecuted(Object obj)
        {
            // The raw event arguments are wrapped by the display manager; anything that does not
            // produce drag-delta arguments is ignored.
            var eventArgs = _displayManager.CreateIRoutedEventArgsContainer((obj as ICommandParameterArgs)?.EventArgs) as IDragDeltaEventArgs;
            if (eventArgs == null)
            {
                return;
            }

            // This is a lazy query over Items, evaluated again by each Any, Select, Count and
            // First below, so it always reflects the current selection.
            var selectedTools = Items.Where(it => it.IsSelected);
            if ((selectedTools == null)
                || !selectedTools.Any())
            {
                return;
            }

            // The window size is passed to the controller together with the pointer deltas as the
            // area the move must stay in.
            _hMIService.HMIWindowSet.HMIMoveController.Move(selectedTools.Select(x => x.HMITool),
                eventArgs.HorizontalChange, eventArgs.VerticalChange, new DSize(Width, Height));
            // Edge snapping runs only when exactly one tool is dragged. It can move that tool
            // again after the controller's move.
            if (selectedTools.Count() == 1)
            {
                CreateAlignLine(selectedTools.First());
            }

            // Marks the event as handled after a move.
            eventArgs.SetHandle(true);
        }

        /// <summary>
        /// Nothing is prepared at drag start; the move controller is driven only by DragDelta and
        /// DragCompleted.
        /// </summary>
        private void OnDragStartedMovingHMICommandExecuted(Object obj)
        {
        }

        #endregion

        #region 集合消息发送

        /// <summary>
        /// DisplayInfo属性值变化回调
        /// </summary>
        private void MainWindow_IHMIToolsChanged(object sender, CollectionChangedArgs<IHMITool> e)
        {
            // Additions are handled before removals, and removals are always passed on, even when
            // the list is empty.
            if (e.AddedItems.Any())
            {
                int index = 0;
                if (Items.Count > 0)
                {
                    // The current highest ZIndex is read before the new view models exist; with
                    // values 1, 4 and 2, it is 4. An empty window gives 0.
                    index = Items.Max(x => x.ZIndex);
                }

                var tools = e.AddedItems;

                // The new tools replace the existing selection.
                SelectionHelp.Instance.Clear();

                AddTools(tools, true);

                // 为了解决当显示层置顶显示的组件处于平级时导致之前时的顺序被打乱从而下次置顶显示该组件闪一下才置顶
                foreach (var hMIToolViewModel in Items.Where(p => tools.Contains(p.HMITool)))
                {
                    // Outside an import, the new tools get the current top value rather than one
                    // above it. During an import, the ZIndex stored with each tool is kept.
                    if (!_hMIWindow.Importing)
                    {
                        hMIToolViewModel.ZIndex = index;
                    }

                    // Every added tool joins the shared selection, so pasting several tools leaves
                    // all of them selected.
                    SelectionHelp.Instance.Add(hMIToolViewModel);
                }
            }

            RemoveTools(e.RemovedItems);
        }

        /// <summary>
        /// 添加组件集
        /// </summary>
        /// <param name="tools">添加的组件集</param>
        /// <param name="selected">添加导致的组件选中状态变化</param>
        private void AddTools(IList<IHMITool> tools, bool selected = false)
        {
            // An empty list returns immediately.
            if (tools.Count <= 0)
            {
                return;
            }

            foreach (var tool in tools)
            {
                try
                {
                    WriteDebugLog(tool?.ToolInfo?.Name, "Cteate Start");

                    // Each tool's view model comes from the factory; a result that is not a
                    // thumbnail view model is skipped without error.
                    var viewModel = _hMIFactoryManager.HMIVMCreatorFactory.CreateViewModel(tool) as HMIToolThumbnailViewModel;
                    if (viewModel != null)
                    {
                        base.Add(viewModel);
                    }

                    WriteDebugLog(tool?.ToolInfo?.Name, "Cteate End");
                }
                catch (Exception ex)
                {
                    // A failure on one tool is logged and the loop continues with the rest.
                    RunningLog.WriteError(
                        VPModule.ProcedureDesigner,
                        tool.ToolInfo.Name,
                        "0x00800001",
                        ex.ToString());
                }
            }

            // With selected true, a single added tool becomes the selected item, the service's
            // current tool and the settings target. Several tools leave no single selected item
            // and clear the current tool, while the settings target is left as it was.
            if (selected)
            {
                var newCreate = Items.Last();
                if (tools.Count == 1)
                {
                    SelectedItem = newCreate;
                    _realTimeInteropService.CurrentHMIToolViewModel = newCreate;

                    _realTimeInteropService.HMISettingViewModelType = newCreate;
                }
                else
                {
                    SelectedItem = null;
                    _realTimeInteropService.CurrentHMIToolViewModel = null;
                }
            }
        }

        /// <summary>
        /// 打印日志
        /// </summary>
        private void WriteDebugLog(String name, String message)
        {
            // Debug entries are written only when debug logging is on.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ProcedureDesigner, name, message);
            }
        }

        /// <summary>
        /// 移除组件集
        /// </summary>
        /// <param name="tools">移除的组件集</param>
        private void RemoveTools(IList<IHMITool> tools)
        {
            // An empty list returns immediately.
            if (tools.Count <= 0)
            {
                return;
            }

            foreach (var tool in tools)
            {
                try
                {
                    // The view model is found by the tool it wraps; tools without a view model are
                    // skipped.
                    var item = Items.FirstOrDefault(x => x.HMITool == tool);
                    if (item != null)
                    {
                        // The view model leaves the shared selection and Items before Clean runs
                        // on it.
                        SelectionHelp.Instance.Remove(item);
                        Remove(item);
                    }

                    if (item != null)
                    {
                        item.Clean();
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one tool is logged and the remaining tools are still removed.
                    RunningLog.WriteError(
                        VPModule.ProcedureDesigner,
                        tool.ToolInfo.Name,
                        "0x00800002",
                        ex.ToString());
                }
            }
        }

        #endregion
    }
}
