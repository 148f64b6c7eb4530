/*
 * Backs the settings panel of a Python script atom. It loads the script text into an editable
 * property, exposes the input and output reference lists, and keeps the chosen Python environment
 * in step across every open panel. The constructor registers with GlobalEnvironmentManager. It
 * then either pushes this atom's saved environment to the manager, when this is the only
 * registered panel and the global state is still Project with no path, or copies the global
 * environment into itself and its Setting. The environment setters write through to Setting and
 * call SwitchEnvironment, while outside updates go through UpdateEnvironmentFromGlobal, which
 * writes the backing fields directly so no switch is triggered. OnClean saves the code and undoes
 * every subscription and registration the constructor made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Python.Runtime;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// Python脚本设置ViewModel
    /// 提供Python脚本的配置、代码编辑、环境管理等功能
    /// </summary>
    public class PythonScriptViewModel : AtomSettingViewModelBase
    {
        #region 全局环境管理器
        /// <summary>
        /// 环境设置变化事件
        /// </summary>
        public static event Action<PythonEnvironmentType, string> EnvironmentSelectionChanged;
        #endregion

        #region 输入输出引用集合控制器
        /// <summary>
        /// 输入引用集合控制器
        /// </summary>
        public AtomRefInputItemCollectionControlViewModel RefInputItemCollectionCtrlVM { get; set; }
        
        /// <summary>
        /// 输出引用集合控制器
        /// </summary>
        public AtomRefInputItemCollectionControlViewModel OutputItemCollectionCtrlVM { get; set; }
        #endregion

        #region 脚本代码编辑
        /// <summary>
        /// 脚本代码（双向绑定）
        /// </summary>
        public string ScriptCode
        {
            get => scriptCode;
            // Raises a change notification on every assignment, even of an equal value, and
            // mirrors the text into the model. This keeps PyAtomModel.ScriptCode equal to the
            // editor text, which is what OnClean saves; callers that want to avoid a redundant
            // notification compare first, as OnCodeUpdated does.
            set
            {
                scriptCode = value;
                RaisePropertyChanged(nameof(ScriptCode));
                
                // 同步到模型
                if (PyAtomModel != null)
                {
                    PyAtomModel.ScriptCode = value;
                }
            }
        }
        
        /// <summary>
        /// Starts empty until the constructor loads code from the user file or the model.
        /// </summary>
        private string scriptCode = string.Empty;
        #endregion

        #region UI控制
        /// <summary>
        /// 状态是否可启用（运行时禁用编辑）
        /// </summary>
        public bool StatusEnable
        {
            get => statusEnable;
            set
            {
                statusEnable = value;
                RaisePropertyChanged(nameof(StatusEnable));
            }
        }
        
        /// <summary>
        /// 添加多输入命令
        /// </summary>
        public ButtonCommand AddMultipleInputEXCommand { get; set; }
        
        private bool statusEnable = true;
        #endregion

        #region 运行环境管理 - ViewModel层独立管理
        /// <summary>
        /// 当前选中的环境类型
        /// </summary>
        public PythonEnvironmentType SelectedEnvironmentType
        {
            get => selectedEnvironmentType;
            set
            {
                // Only a real change proceeds: assigning the current type neither notifies nor
                // calls SwitchEnvironment, which is why the constructor also calls
                // GlobalEnvironmentManager.UpdateEnvironment directly.
                if (selectedEnvironmentType != value)
                {
                    selectedEnvironmentType = value;
                    RaisePropertyChanged(nameof(SelectedEnvironmentType));
                    
                    // 同步到Setting模型
                    if (Setting != null)
                    {
                        Setting.EnvironmentType = value;
                    }
                    
                    // The three Is...Selected flags are computed from this property, so they must
                    // be re-raised here or bound selectors would keep showing the old choice.
                    RaisePropertyChanged(nameof(IsCustomEnvironmentSelected));
                    RaisePropertyChanged(nameof(IsBuiltInEnvironmentSelected));
                    RaisePropertyChanged(nameof(IsProjectEnvironmentSelected));
                    
                    // 实际的环境切换操作
                    SwitchEnvironment();
                }
            }
        }
        
        /// <summary>
        /// 自定义虚拟环境路径
        /// </summary>
        public string CustomVenvPath
        {
            get => customVenvPath;
            set
            {
                // Same-value guard as the type setter; a new path only triggers a switch when
                // Custom is selected, while for BuiltIn and Project only Setting is updated.
                if (customVenvPath != value)
                {
                    customVenvPath = value;
                    RaisePropertyChanged(nameof(CustomVenvPath));
                    
                    // 同步到Setting模型
                    if (Setting != null)
                    {
                        Setting.CustomVenvPath = value;
                    }
                    
                    // 如果当前选择的是自定义环境，刷新环境路径
                    if (SelectedEnvironmentType == PythonEnvironmentType.Custom)
                    {
                        SwitchEnvironment();
                    }
                }
            }
        }
        
        /// <summary>
        /// 是否选择内置环境
        /// </summary>
        public bool IsBuiltInEnvironmentSelected => SelectedEnvironmentType == PythonEnvironmentType.BuiltIn;
        
        /// <summary>
        /// 是否选择项目环境
        /// </summary>
        public bool IsProjectEnvironmentSelected => SelectedEnvironmentType == PythonEnvironmentType.Project;
        
        /// <summary>
        /// 是否选择自定义环境
        /// </summary>
        public bool IsCustomEnvironmentSelected => SelectedEnvironmentType == PythonEnvironmentType.Custom;
        
        /// <summary>
        /// 保持原有的IsUseCustomVenv属性兼容性
        /// </summary>
        public bool IsUseCustomVenv
        {
            // 兼容性属性，映射到新的枚举类型
            get => SelectedEnvironmentType == PythonEnvironmentType.Custom;
            // False always selects Project, never BuiltIn; for example, with BuiltIn selected,
            // assigning false moves to Project and calls SwitchEnvironment through the type
            // setter.
            set
            {
                if (value)
                    SelectedEnvironmentType = PythonEnvironmentType.Custom;
                else
                    SelectedEnvironmentType = PythonEnvironmentType.Project;
            }
        }
        
        /// <summary>
        /// Project is the default, so on a fresh instance UpdateEnvironmentFromGlobal compares
        /// incoming values against Project and an empty path, and the constructor's first-instance
        /// check treats a global Project with no path as not yet chosen.
        /// </summary>
        private PythonEnvironmentType selectedEnvironmentType = PythonEnvironmentType.Project;
        private string customVenvPath = string.Empty;
        #endregion

        #region 模型引用
        /// <summary>
        /// Python原子模型
        /// </summary>
        public PythonScript PyAtomModel { get; set; }
        /// <summary>
        /// Python脚本设置
        /// </summary>
        public PythonScriptSetting Setting { get; set; }
        /// <summary>
        /// 原子配置窗口大小
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Expanded;
        #endregion

        #region 构造函数


        /// <summary>
        /// 构造函数
        /// </summary>
        public PythonScriptViewModel(IAtom atom) : base(atom)
        {
            // Both casts use as, so a different atom type leaves PyAtomModel null and skips the
            // code loading and environment setup below.
            PyAtomModel = atom as PythonScript;
            Setting = atom.Setting as PythonScriptSetting;

            // 注册当前实例到全局管理器
            GlobalEnvironmentManager.RegisterViewModel(this);
            
            // 初始化脚本代码
            if (PyAtomModel != null)
            {
                // 🔧 加载用户代码（优先加载用户代码文件）
                string userFilePath = PyAtomModel.GetUserScriptFilePath();

                // A saved user script file takes priority over the code stored in the model.
                if (File.Exists(userFilePath))
                {
                    try
                    {
                        string userCode = File.ReadAllText(userFilePath, System.Text.Encoding.UTF8);
                        ScriptCode = userCode;
                        PyAtomModel.ScriptCode = userCode;
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.AtomFramework, "PythonTest", $"PythonScriptViewModel use {userFilePath} code to ScriptCode.");
                        }
                    }
                    catch
                    {
                        // Fallback when the user file exists but cannot be read: any exception is
                        // swallowed, the model's code (or empty when that is null) is used, and
                        // the failure is only logged in debug mode.
                        ScriptCode = PyAtomModel.ScriptCode ?? string.Empty;
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.AtomFramework, "PythonTest", $"PythonScriptViewModel {userFilePath} read failed use {ScriptCode} to ScriptCode.");
                        }
                    }
                }
                else
                {
                    ScriptCode = PyAtomModel.ScriptCode ?? string.Empty;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AtomFramework, "PythonTest", $"PythonScriptViewModel {userFilePath} not exist use {ScriptCode} to ScriptCode.");
                    }
                }
                
                // 🆕 订阅代码更新事件
                PyAtomModel.CodeUpdated += OnCodeUpdated;

                // 🔥 处理所有实例的环境初始化
                if (Setting != null)
                {
                    // The count already includes this instance, registered just above, so 1 means
                    // no other panel is open.
                    int instanceCount = GlobalEnvironmentManager.GetRegisteredViewModelCount();
                    var globalEnvType = GlobalEnvironmentManager.CurrentEnvironmentType;
                    var globalCustomPath = GlobalEnvironmentManager.CurrentCustomVenvPath;

                    RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript",
                        $"New instance initalize- Global instance count: {instanceCount}, Global env count: {globalEnvType}, local env type: {Setting.EnvironmentType}");

                    // A global Project with no custom path matches the defaults and is read as
                    // unset, so this atom's saved choice becomes the global one; in every other
                    // case the existing global choice wins over what this atom saved.
                    if (instanceCount == 1 && globalEnvType == PythonEnvironmentType.Project && string.IsNullOrEmpty(globalCustomPath))
                    {
                        //第一个实例：用本地设置更新全局环境
                        RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript", $"1st instance, use local env to update global env.");
                        // Type is assigned before path so that, for a saved Custom environment
                        // with path P, the path setter already sees Custom selected and switches
                        // again with P; each assignment may call SwitchEnvironment.
                        this.SelectedEnvironmentType = Setting.EnvironmentType;
                        // Setters skip unchanged values, so a saved Project with an empty path
                        // triggers no switch at all; the explicit UpdateEnvironment call that
                        // follows writes the global state in that case too.
                        this.CustomVenvPath = Setting.CustomVenvPath ?? string.Empty;

                        // 🎯 设置全局状态
                        GlobalEnvironmentManager.UpdateEnvironment(SelectedEnvironmentType, CustomVenvPath);
                    }
                    else
                    {
                        //后续实例：用全局环境初始化
                        RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript", $"Use global env to initalize new instance.");
                        // On a fresh instance the fields hold Project and empty, so a global
                        // Project with no path changes nothing in this call; the check below then
                        // copies the global values into Setting regardless.
                        this.UpdateEnvironmentFromGlobal(globalEnvType, globalCustomPath);

                        // 🎯 确保后续实例的Setting也同步全局值（如果存在差异）
                        if (Setting.EnvironmentType != globalEnvType || Setting.CustomVenvPath != globalCustomPath)
                        {
                            Setting.EnvironmentType = globalEnvType;
                            Setting.CustomVenvPath = globalCustomPath;
                        }
                    }
                }
            }
            
            // 添加多输入命令
            this.AddMultipleInputEXCommand = new ButtonCommand("AtomDataUnpack.AddMulitInput", this.AddMulitInputEX)
            {
                Icon = IconEnum.AddColumn,
                IsShowText = false
            };
            
            // Both reference lists operate on the Setting's own InputItems and OutputItems
            // collections, and new rows default to the object type with the given base name.
            var rCtrlVM = new AtomRefInputItemCollectionControlViewModel(atom, Setting.InputItems)
            {
                DefaultType = typeof(object),
                DefaultName = "InputData"
            };
            RefInputItemCollectionCtrlVM = rCtrlVM;
            
            var rCtrlVM2 = new AtomRefInputItemCollectionControlViewModel(atom, Setting.OutputItems)
            {
                DefaultType = typeof(object),
                DefaultName = "OutputData"
            };
            OutputItemCollectionCtrlVM = rCtrlVM2;

            // Type selection is hidden on every row that exists when the panel is built, in both
            // lists.
            foreach(var itemVM in RefInputItemCollectionCtrlVM.InputViewModels)
            {
                itemVM.ShowSelectType = false;
            }

            foreach (var itemVM in OutputItemCollectionCtrlVM.InputViewModels)
            {
                itemVM.ShowSelectType = false;
            }

            // 注册服务状态变化
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // The add-inputs command's enabled state follows the service status from the next
            // StatusChanged onwards.
            zalnovioService.StatusChanged += AtomPyScriptSettingVM_StatusChanged;
            
            // 订阅环境选择变化事件
            EnvironmentSelectionChanged += OnEnvironmentSelectionChanged;
        }
        #endregion

        #region 环境管理方法
        
        /// <summary>
        /// 切换环境（ViewModel层逻辑）
        /// </summary>
        private void SwitchEnvironment()
        {
            // Any exception from the global update or the follow-up steps is logged as a warning
            // and swallowed, so the property setters that call this do not throw from here.
            try
            {
                RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript", $"Switch env to {SelectedEnvironmentType}.");
                
                // 🎯 更新全局状态
                GlobalEnvironmentManager.UpdateEnvironment(SelectedEnvironmentType, CustomVenvPath);
                
                NotifyAllPythonScriptsToReinitialize();
                
                // 刷新环境路径显示
                RefreshEnvironmentPaths();
            }
            catch(Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Switch env to {SelectedEnvironmentType} failed: {ex.Message}.");
            }
        }
        
        /// <summary>
        /// 通知所有PythonScript实例重新初始化
        /// </summary>
        private void NotifyAllPythonScriptsToReinitialize()
        {
            try
            {
                if(InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.AtomFramework, "PythonScript", $"Notified all PythonScript instance to re-initalize env.");
                }
            }
            catch(Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Notify PythonScript instance failed: {ex.Message}.");
            }
        }
        
        /// <summary>
        /// 通知所有ViewModel实例更新UI（如果需要的话）
        /// </summary>
        private void NotifyAllViewModelsToUpdateUI()
        {
            try
            {
                // Raising the static event reaches every subscribed instance, this one included,
                // whose handler then finds its values already current and only logs.
                EnvironmentSelectionChanged?.Invoke(SelectedEnvironmentType, CustomVenvPath);
                if(InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.AtomFramework, "PythonScript", $"Notified all PythonScript instance to update UI, env type: {SelectedEnvironmentType}.");
                }
            }
            catch(Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Notified all viewmodel failed: {ex.Message}.");
            }
        }
        
        /// <summary>
        /// 从全局环境管理器更新环境（统一方法）
        /// </summary>
        public void UpdateEnvironmentFromGlobal(PythonEnvironmentType environmentType, string customVenvPath)
        {
            try
            {
                // Comparing against the current fields makes repeated broadcasts harmless: an
                // instance already on the given type and path only writes a log line.
                if (SelectedEnvironmentType != environmentType || CustomVenvPath != customVenvPath)
                {
                    //与上一次加载值不同，执行更新；
                    RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript", $"Update env from global env manager: {environmentType}, path : {customVenvPath}.");

                    // 🎯 最佳实践：确保UI线程安全
                    if (System.Windows.Application.Current?.Dispatcher != null)
                    {
                        // Dispatcher.Invoke is synchronous, so the fields are updated before this
                        // method returns; when already on the UI thread the delegate runs
                        // directly.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            UpdateEnvironmentProperties(environmentType, customVenvPath);
                        });
                    }
                    else
                    {
                        // 无Dispatcher时直接调用（如ViewModel级别更新）
                        UpdateEnvironmentProperties(environmentType, customVenvPath);
                    }
                }
                else
                {
                    RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript", $"Env not need to update to {environmentType}, it sis already latest.");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Update env from global env manager: {environmentType} failed: {ex.Message}.");
            }
        }
        
        /// <summary>
        /// 更新环境属性（UI层同步方法）
        /// </summary>
        private void UpdateEnvironmentProperties(PythonEnvironmentType environmentType, string customVenvPath)
        {
            try
            {
                // 🎯 更新内部字段而非公共属性，避免循环调用
                this.selectedEnvironmentType = environmentType;
                this.customVenvPath = customVenvPath;

                // 同步到当前实例的Setting
                if (Setting != null)
                {
                    // Setting is overwritten to match, so the atom's saved configuration follows
                    // the global choice.
                    Setting.EnvironmentType = environmentType;
                    Setting.CustomVenvPath = customVenvPath;
                }

                // 通知UI更新
                RaisePropertyChanged(nameof(SelectedEnvironmentType));
                // Notifications are raised only after both fields and Setting have changed, so
                // bindings read a consistent type and path.
                RaisePropertyChanged(nameof(CustomVenvPath));
                RaisePropertyChanged(nameof(IsBuiltInEnvironmentSelected));
                RaisePropertyChanged(nameof(IsProjectEnvironmentSelected));
                RaisePropertyChanged(nameof(IsCustomEnvironmentSelected));

                if(InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.AtomFramework, "PythonScript", $"ViewModel UI updated to new env : {environmentType}.");
                }
            }
            catch(Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Update env property failed: {ex.Message}.");
            }
        }
        
        /// <summary>
        /// 环境选择变化事件处理
        /// </summary>
        private void OnEnvironmentSelectionChanged(PythonEnvironmentType environmentType, string customVenvPath)
        {
            // Every live instance is subscribed through the static event, so one raise updates all
            // of them; each applies the values without calling SwitchEnvironment, so no further
            // broadcast follows.
            UpdateEnvironmentFromGlobal(environmentType, customVenvPath);
        }
        
        /// <summary>
        /// 刷新环境路径显示
        /// </summary>
        private void RefreshEnvironmentPaths()
        {
            try
            {
                if (PyAtomModel != null)
                {
                    RunningLog.WriteInfo(VPModule.AtomFramework, "PythonScript", $"Update env path - env type: {SelectedEnvironmentType}, user define path: {CustomVenvPath}.");
                }
            }
            catch(Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Update env path failed: {ex.Message}.");
            }
        }
        #endregion

        #region 状态变化处理
        /// <summary>
        /// VPS服务状态变化处理
        /// </summary>
        private void AtomPyScriptSettingVM_StatusChanged(object sender, EventArgs e)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // The service is looked up again on each event rather than kept in a field; inputs can
            // only be added while the service status is Stop.
            AddMultipleInputEXCommand.IsEnabled = zalnovioService.Status == RunningStatus.Stop;
        }
        
        /// <summary>
        /// 更新控件状态
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Editing is enabled exactly when the base class reports that the atom is not in
            // runtime.
            StatusEnable = !IsRuntime;
        }
        #endregion

        #region 输入引用管理
        /// <summary>
        /// 添加多输入
        /// </summary>
        private void AddMulitInputEX(object obj)
        {
            // Any argument that is not a list of reference tree entries is ignored. For each entry
            // a new input row of the entry's type is created first, and its item is then bound to
            // the entry's Id.
            if (obj is IList<SelectableReferenceTreeData> selectables)
            {
                foreach (var selectable in selectables)
                {
                    var input = RefInputItemCollectionCtrlVM.AddInputItem(selectable.Type);
                    Setting.SetReference(input.Item, selectable.Id, "");
                }
            }
        }
        #endregion

        #region 代码更新处理
        /// <summary>
        /// 代码更新事件处理
        /// </summary>
        /// <param name="updatedCode">更新后的代码</param>
        private void OnCodeUpdated(string updatedCode)
        {
            // The update is marshalled to the main dispatcher because ScriptCode drives a bound
            // editor; exceptions from the delegate are caught and logged below.
            try
            {
                // 🎯 确保UI线程更新
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    // Skipping equal text avoids a redundant property notification and a redundant
                    // write back into the model through the ScriptCode setter.
                    if (ScriptCode != updatedCode)
                    {
                        ScriptCode = updatedCode;
                    }
                });
                
                if(InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.AtomFramework, "PythonScript", $"ViewModel handled code uddate event.");
                }
            }
            catch(Exception ex)
            {
                RunningLog.WriteWarning(VPModule.AtomFramework, "PythonScript", $"Handle code update event failed: {ex.Message}.");
            }
        }
        #endregion

        #region 生命周期管理
        /// <summary>
        /// 原子清理
        /// </summary>
        protected override void OnClean()
        {
            // 保存脚本代码
            if (PyAtomModel != null)
            {
                // The model's copy is saved, which the ScriptCode setter keeps equal to the editor
                // text, and this happens before any unsubscription.
                PyAtomModel.SaveUserCode(PyAtomModel.ScriptCode);
            }
            
            // 取消服务状态变化订阅
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Each removal below mirrors a subscription or registration made in the constructor;
            // the static EnvironmentSelectionChanged event would otherwise keep this instance
            // reachable and keep calling its handler.
            zalnovioService.StatusChanged -= AtomPyScriptSettingVM_StatusChanged;
            
            // 取消全局管理器注册
            GlobalEnvironmentManager.UnregisterViewModel(this);
            
            // 取消环境选择变化事件订阅
            EnvironmentSelectionChanged -= OnEnvironmentSelectionChanged;
            
			// 取消代码更新事件订阅
            if (PyAtomModel != null)
            {
                PyAtomModel.CodeUpdated -= OnCodeUpdated;
            }
            
            // 清理引用控制器
            RefInputItemCollectionCtrlVM.Clean();
            OutputItemCollectionCtrlVM.Clean();
            
            // Base cleanup runs last, after this class has released its own subscriptions and
            // reference controllers.
            base.OnClean();
        }
        #endregion


        #region 公共辅助方法
        /// <summary>
        /// 获取当前环境状态描述（供UI绑定显示）
        /// </summary>
        /// <returns>当前环境状态描述</returns>
        public string GetCurrentEnvironmentStatus()
        {
            // Five values are passed to the translated format string in this order: the type, the
            // custom path, and the three selection flags.
            return string.Format(
                TranslateHelper.Translate("Atom.PythonScript.EnvStatusFull", true, false),
                SelectedEnvironmentType, CustomVenvPath, IsBuiltInEnvironmentSelected, IsProjectEnvironmentSelected, IsCustomEnvironmentSelected);
        }
        #endregion
    }
}
