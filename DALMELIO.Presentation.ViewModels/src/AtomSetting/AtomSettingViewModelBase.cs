/*
 * Builds the settings-window view model for one atom. The constructor copies the atom's display
 * name and setting, creates the import, export and debug-reference commands, picks a container
 * view model by atom type, lets subclasses fill Items, and then initializes the container. It
 * subscribes to the IZalnovioService status event and re-evaluates IsRuntime on each change. While
 * the service is not Free, editable items and the import/export commands are disabled. OnClean
 * releases the container, unsubscribes from the service, then cleans and empties Items.
 */
using System;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using System.Collections.Generic;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Presentation.ViewModels.AtomSetting
{
    /// <summary>
    /// 算子配置模块ViewModel
    /// </summary>
    public abstract class ItemsViewModel : ViewModel
    {
        /// <summary>
        /// 配置项
        /// </summary>
        public ObservableCollection<HeaderControlViewModel> Items { get; } = new ObservableCollection<HeaderControlViewModel>();

        protected ItemsViewModel()
        {
        }

        /// <summary>
        /// 初始化设置项
        /// </summary>
        protected virtual void InitializeSettingItems()
        {
        }

        /// <summary>
        /// Each item's Clean runs while it is still in the collection, then the collection is
        /// emptied; base cleanup runs last, after the items are gone.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var headerControlViewModel in Items)
            {
                headerControlViewModel.Clean();
            }
            Items.Clear();
            base.OnClean();
        }
    }

    /// <summary>
    /// 算子配置模块ViewModel
    /// </summary>
    public class AtomSettingViewModelBase : ItemsViewModel, IAtomSettingViewModel
    {
        /// <summary>
        /// Obtained in the constructor and set to null in OnClean; IsRuntime treats a null service
        /// as not running, so after cleanup it reports false.
        /// </summary>
        private IZalnovioService _zalnovioService;

        public IAtom Atom { get; }

        /// <summary>
        /// Starts as the atom's Setting; the protected setter lets derived classes replace it after
        /// construction.
        /// </summary>
        protected IAtomInputSetting InputSetting { get; set; }

        /// <summary>
        /// Explicit interface implementation returning the same Atom instance as the public
        /// property.
        /// </summary>
        IAtom IAtomSettingViewModel.Atom => Atom;

        /// <summary>
        /// 算子配置界面容器
        /// </summary>
        public AtomSettingContainerViewModelBase ContainerViewModel { get; private set; }

        /// <summary>
        /// 消息列表
        /// </summary>
        public MessageViewModel MessageVm { get; }

        /// <summary>
        /// 导入命令
        /// </summary>
        public ButtonCommand ImportCommand { get; }

        /// <summary>
        /// 导出命令
        /// </summary>
        public ButtonCommand ExportCommand { get; }

        /// <summary>
        /// Visible only when ServiceManager.IsDebugMode is true at construction; the other two
        /// commands start hidden.
        /// </summary>
        public ButtonCommand ShowDebugReferenceCommand { get; }

        /// <summary>
        /// 窗口大小
        /// </summary>
        public virtual AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.Medium;

        /// <summary>
        /// 是否为运行状态
        /// </summary>
        public bool IsRuntime => _zalnovioService != null && !(_zalnovioService.Status == RunningStatus.Free);

        /// <summary>
        /// 手动运行时是否显示等待界面
        /// </summary>
        protected virtual bool ShowWaitingWindowWhenManualRun { get; } = true;

        /// <summary>
        /// GenerateContainerViewModel and InitializeSettingItems are virtual calls made from this
        /// constructor, so their overrides run before any derived class's own constructor body has
        /// executed.
        /// </summary>
        public AtomSettingViewModelBase(IAtom atom)
        {
            Description = atom.DisplayName;
            InputSetting = atom.Setting;
            Atom = atom;

            MessageVm = new MessageViewModel();

            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted)
            {
                Icon = IconEnum.Excel_Import,
                IsShowText = false,
                IsVisible = false,
            };

            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted)
            {
                Icon = IconEnum.Excel_Export,
                IsShowText = false,
                IsVisible = false,
            };

            ShowDebugReferenceCommand = new ButtonCommand("ShowDebugReference", OnShowDebugReferenceExecuted)
            {
                Icon = IconEnum.Reference,
                IsShowText = false,
                IsVisible = ServiceManager.IsDebugMode,
            };

            // The container must exist before the items are built, and its Initialize is called
            // only after InitializeSettingItems has filled Items.
            ContainerViewModel = GenerateContainerViewModel(atom);

            InitializeSettingItems();

            // Null-conditional because an override of GenerateContainerViewModel may return null.
            ContainerViewModel?.Initialize();

            // Subscribing and then invoking the handler once with null arguments applies the
            // current running status to the controls at once, instead of waiting for the first
            // StatusChanged event.
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += OnZalnovioServiceStatusChanged;
            OnZalnovioServiceStatusChanged(null, null);

            // 算子配置关闭时保存文件
            if (atom is IAttachFileAtom attachFileAtom)
                attachFileAtom.NeedSaveAttachFile = true;
        }

        /// <summary>
        /// Notifies that the computed IsRuntime changed, then re-applies the enabled states from
        /// its new value.
        /// </summary>
        private void OnZalnovioServiceStatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsRuntime));

            UpdateControlStatus();
        }

        /// <summary>
        /// Returns true only when the license service reports exactly 1 for the atom's feature
        /// code; 0 or any other value gives false.
        /// </summary>
        public bool CheckLicense()
        {
            ILicenseService service = ServiceManager.Instance.GetService<ILicenseService>();

            return 1 == service.GetFeatureData(Atom.FeatureCode);
        }

        #region 导入导出

        /// <summary>
        /// The success box appears only when DoExport returns true; a false result shows nothing.
        /// </summary>
        private void OnExportCommandExecuted(object obj)
        {
            if (DoExport(obj))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                 TranslateHelper.Translate("Info"), TranslateHelper.Translate("ExportSucceeded"));
            }
        }

        private void OnImportCommandExecuted(object obj)
        {
            if (DoImport(obj))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                   TranslateHelper.Translate("Info"), TranslateHelper.Translate("ImportSucceeded"));
            }
        }

        /// <summary>
        /// The default reports failure, so no success message is shown unless an override returns
        /// true; DoImport below follows the same rule.
        /// </summary>
        protected virtual bool DoExport(object obj)
        {
            return false;
        }

        protected virtual bool DoImport(object obj)
        {
            return false;
        }

        #endregion 导入导出

        /// <summary>
        /// The atom is assigned to the real-time interop service before the debug reference window
        /// is opened.
        /// </summary>
        private void OnShowDebugReferenceExecuted(object obj)
        {
            IWindowPopupService windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

            IRealTimeInteropService service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service.Atom = Atom;

            windowPopupService.ShowWindow(Models.Base.Specific.Enums.WindowType.DebugReferenceWindow);
        }

        #region 控件状态更新

        /// <summary>
        /// Running state locks editing: every item except reference items, plus both import and
        /// export commands, gets IsEnabled = !IsRuntime.
        /// </summary>
        protected virtual void UpdateControlStatus()
        {
            foreach (var item in Items)
            {
                // Reference items are skipped and keep whatever enabled state they already have.
                if (item is RefItemControlViewModel)
                {
                    continue;
                }
                item.IsEnabled = !IsRuntime;
            }
            ImportCommand.IsEnabled = !IsRuntime;
            ExportCommand.IsEnabled = !IsRuntime;
        }

        #endregion 控件状态更新

        /// <summary>
        /// The container is cleaned before base cleanup empties Items.
        /// </summary>
        protected override void OnClean()
        {
            ContainerViewModel?.Clean();
            ContainerViewModel = null;

            // Removing the handler stops the service from calling UpdateControlStatus on this
            // cleaned view model and drops the service's event reference to it.
            _zalnovioService.StatusChanged -= OnZalnovioServiceStatusChanged;
            _zalnovioService = null;

            base.OnClean();
        }

        /// <summary>
        /// 验证配置有效性
        /// </summary>
        public virtual void Validate()
        {
            // Validation happens only in the Inactivated or Ready status; in any other status the
            // previous results are left untouched.
            if (Atom.Status == AtomStatus.Inactivated || Atom.Status == AtomStatus.Ready)
            {
                // Results are cleared first, so a disabled atom ends with no validation results
                // rather than stale ones.
                Atom.CleanValidateResult();

                if (Atom.IsEnabled)
                    Atom.Validate();
            }
        }

        /// <summary>
        /// Chooses the container by atom type, in order: signal container, menu-button container,
        /// default container.
        /// </summary>
        protected virtual AtomSettingContainerViewModelBase GenerateContainerViewModel(IAtom atom)
        {
            // Tested first, so an atom that implements both IAtomSignal and IAtomAlgoCntr gets the
            // signal container.
            if (atom is IAtomSignal)
            {
                return new SingalAtomSettingContainerViewModel(this);
            }
            if (atom is IAtomAlgoCntr)
            {
                return new MenuButtonAddableAtomSettingContainerViewModel(this, atom);
            }

            // Only this default container receives the ShowWaitingWindowWhenManualRun value; the
            // menu-button container is built without it.
            return new AtomSettingContainerViewModel(this, atom)
            {
                ShowWaitingWindowWhenManualRun = ShowWaitingWindowWhenManualRun,
            };
        }
    }

    /// <summary>
    /// Base for the container view models. It stores the owning settings view model. Its public
    /// Initialize forwards to the overridable OnInitialize, which the owner calls after its items
    /// are built.
    /// </summary>
    public class AtomSettingContainerViewModelBase : ViewModel
    {
        public AtomSettingContainerViewModelBase(AtomSettingViewModelBase owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The setter is protected so derived containers can drop the owner reference during their
        /// own cleanup.
        /// </summary>
        public AtomSettingViewModelBase Owner { get; protected set; }

        #region 初始化相关方法

        /// <summary>
        /// Exists so the owner can trigger initialization without OnInitialize being public.
        /// </summary>
        public void Initialize()
        {
            OnInitialize();
        }

        protected virtual void OnInitialize()
        { }

        #endregion 初始化相关方法
    }

    /// <summary>
    /// 配置为信号的算子专用容器
    /// </summary>
    public class SingalAtomSettingContainerViewModel : AtomSettingContainerViewModelBase
    {
        /// <summary>
        /// Stores only the owner; unlike the other containers, the atom is not passed to the base.
        /// </summary>
        public SingalAtomSettingContainerViewModel(AtomSettingViewModelBase owner) : base(owner)
        { }
    }

    /// <summary>
    /// 窗口内使用菜单按钮一键测试的算子专用容器
    /// </summary>
    public class MenuButtonAddableAtomSettingContainerViewModel : AtomSettingContainerViewModel
    {
        /// <summary>
        /// 菜单命令
        /// </summary>
        public List<ButtonCommand> MenuCommands { get; set; }

        /// <summary>
        /// The menu starts with one entry, the RunOnceCommand inherited from the base container.
        /// </summary>
        public MenuButtonAddableAtomSettingContainerViewModel(AtomSettingViewModelBase owner, IAtom atom) : base(owner, atom)
        {
            MenuCommands = new List<ButtonCommand>
            {
                RunOnceCommand,
            };
        }

        /// <summary>
        /// Base cleanup runs first. Each menu command is then cleaned and the list emptied, and
        /// Owner is cleared last.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var command in MenuCommands)
            {
                command.Clean();
            }
            MenuCommands.Clear();
            Owner = null;
        }
    }
}
