/*
 * Wraps one recipe item for editing in a view. Name, Type, Value, EditMode and ItemDescription
 * read from and write to the model, and the model's DataItemChanged event re-raises the first four
 * so changes from other writers are seen too. SetValue turns loosely typed input, such as text
 * from a cell, into the item's Type before storing it. The commands and EditConnectorData open
 * popups for a module file, image parameters or connector data; each hands its window a view model
 * through IRealTimeInteropService and clears it when the show call returns. Clean must be called
 * to detach from the model and the service.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class RecipeItemViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        #region 构造函数

        /// <summary>
        /// RecipeItemViewModel构造函数
        /// </summary>
        public RecipeItemViewModel(IRecipeItem recipeItem)
        {
            _recipeItem = recipeItem;
            // OnClean removes this model subscription.
            _recipeItem.DataItemChanged += OnRecipeItemChanged;
            IZalnovioService service = ServiceManager.Instance.GetService<IZalnovioService>();
            // The handler is removed before being added so this instance holds one service
            // subscription.
            service.StatusChanged -= this.ZalnovioService_StatusChanged;
            service.StatusChanged += this.ZalnovioService_StatusChanged;

            SelectModuleFileCommand = new ButtonCommand("SelectModule", SelectModuleFile);
            EditModuleCommand = new ButtonCommand("EditModule", EditModule);

            EditImageParameterCommand = new ButtonCommand("EditImageParameter", EditImageParameter);
        }

        #endregion

        #region 字段

        private IRecipeItem _recipeItem;
        /// <summary>
        /// View-only flag; it is not stored in the model.
        /// </summary>
        private bool _isTemplate;
        #endregion

        public ICommand SelectModuleFileCommand { get; }
        public ICommand EditModuleCommand { get; }

        public ICommand EditImageParameterCommand { get; }
        #region 属性

        /// <summary>
        /// 获取唯一ID
        /// </summary>
        public string Id => _recipeItem.Id;

        /// <summary>
        ///名称
        /// </summary>
        public string Name
        {
            get => _recipeItem.Name;
            // Private so renames go through Rename, which logs them.
            private set
            {
                if (_recipeItem.Name == value)
                {
                    return;
                }

                _recipeItem.Rename(value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        ///类型
        /// </summary>
        public Type Type
        {
            get => _recipeItem.Type;
            private set
            {
                if (_recipeItem.Type == value)
                {
                    return;
                }
                // After the model's ChangeType, Value and EditMode are raised as well so bindings
                // re-read them along with Type.
                _recipeItem.ChangeType(value);
                RaisePropertyChanged(nameof(Type));
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(EditMode));
            }
        }

        /// <summary>
        ///参数值
        /// </summary>
        public object Value
        {
            get => _recipeItem.Value;
            set
            {
                // There is no equality check, so every assignment reaches the model's SetValue,
                // with true as the second argument, and raises Value.
                _recipeItem.SetValue(value, true);
                RaisePropertyChanged(nameof(Value));
            }
        }

        public DataItemEditMode EditMode
        {
            get => _recipeItem.EditMode;
            set
            {
                if (_recipeItem.EditMode == value)
                {
                    return;
                }

                _recipeItem.EditMode = value;
                RaisePropertyChanged(nameof(EditMode));
            }
        }

        /// <summary>
        /// 是否模板
        /// </summary>
        public bool IsTemplate
        {
            get => _isTemplate;
            set
            {
                if (_isTemplate == value)
                {
                    return;
                }

                _isTemplate = value;
                RaisePropertyChanged(nameof(IsTemplate));
            }
        }

        public string ItemDescription
        {
            get => _recipeItem.Description;
            set
            {
                if (_recipeItem.Description == value)
                {
                    return;
                }

                _recipeItem.Description = value;
                RaisePropertyChanged(nameof(ItemDescription));
            }
        }

        #endregion

        #region interface

        public IRecipeItem RecipeItem
        {
            get
            {
                return _recipeItem;
            }
        }

        public bool IsRuntime
        {
            get
            {
                // Same rule as the instance view model: any status but ProductionPrepare counts as
                // running, and a missing service counts as not running.
                IZalnovioService service = ServiceManager.Instance.GetService<IZalnovioService>();
                if (service == null)
                {
                    return false;
                }

                return service.Status != RunningStatus.ProductionPrepare;
            }
        }
        #endregion

        private void SelectModuleFile(object obj)
        {
            string FileExt = ".VPGrp";
            string initDialogFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
            // The filter is built from the extension without its dot: .VPGrp gives VPGrp
            // file(*.VPGrp)|*.VPGrp. The dialog opens in ZalnovioFolder.
            if (DialogUtilities.OpenFile($"{FileExt.Substring(1, FileExt.Length - 1)} file(*{FileExt})|*{FileExt}", initDialogFolder, out string path))
            {
                // A file chosen under ZalnovioFolder is stored relative to it. For example,
                // ZalnovioFolder\a\b.VPGrp is stored as a\b.VPGrp. Files elsewhere keep their full
                // path.
                path = path.Replace(initDialogFolder + "\\", "");
                ModulePath modulePath = new ModulePath();
                modulePath.Path = path;
                // Value is set from a thread-pool task, so the model's SetValue and the Value
                // notification run off the calling thread.
                Task.Run(() => { this.Value = modulePath; });
            }
        }
        private void EditModule(object obj)
        {
            object module = this.Value;
            // Only ModulePath values with a non-blank path are edited; anything else returns
            // without a message.
            if (module is ModulePath vpgFile)
            {
                if (string.IsNullOrWhiteSpace(vpgFile.Path))
                    return;
                IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                string newPath = vpgFile.Path;
                // A path with no drive colon is taken as relative and resolved against ZalnovioFolder,
                // the reverse of SelectModuleFile.
                if (!newPath.Contains(":"))
                {
                    newPath = zalnovioService.ZalnovioFolder + "\\" + newPath;
                }
                // A missing file is reported in a message box, and no window opens.
                if (!File.Exists(newPath))
                {
                    ServiceManager.Instance.GetService<DALMELIO.Infrastructure.MessageService.IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Error"), TranslateHelper.Translate("Recipe.FileNotExist"), MessageBoxButtonEnum.OK);
                    return;
                }
                IWizardManager wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                // If the wizard is already open, the method returns without loading.
                if (wizardManager.IsOpen)
                {
                    return;
                }
                IRealTimeInteropService realTimeService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                EditModuleWindowViewModel vm = new EditModuleWindowViewModel();
                Random rd = new Random();
                // Next(10, 70) gives a value from 10 to 69, which is passed to Startup as the
                // estimated cost.
                int estimatedCost = rd.Next(10, 70);
                string error = string.Empty;
                // The callback loads the module on a thread-pool task and closes the wizard in
                // finally, whether or not the load threw. An exception's text is kept in error for
                // the check below.
                wizardManager.Startup("Starting", TranslateHelper.Translate("Recipe.EditModule") ?? "", () =>
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            vm.LoadModule(vpgFile.Path);
                            vm.WarnningText = TranslateHelper.Translate("VirtualModule.EditModuleWindowViewModel.WarnningText");
                            realTimeService.EditModuleWindowViewModel = vm;
                        }
                        catch (Exception ex)
                        {
                            error = ex.ToString();
                        }
                        finally
                        {
                            wizardManager.Close();
                        }
                    });
                }, estimatedCost);
                // error is still empty unless LoadModule or the two assignments after it threw. On
                // failure the error is logged with this item's name, and the window view model is
                // cleaned without being shown.
                if (error != string.Empty)
                {
                    RunningLog.ShowError("0x00600008", this.Name, error);
                    vm.Clean();
                    return;
                }

                // The edit window takes its view model from the interop service, which is cleared
                // once ShowWindow returns.
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.EditDataItemModule);
                realTimeService.EditModuleWindowViewModel = null;
                // Saved is read before Clean so the result is kept past cleanup.
                var result = vm.Saved;
                vm.Clean();
                if (result)
                {
                    // The module file was changed in place and Value is the same object, so a
                    // ValueChanged event with equal old and new values is raised by hand to tell
                    // listeners.
                    Task.Run(() => this.RecipeItem.NotifyDataItemChanged(this.RecipeItem, DataItemChangeMode.ValueChanged, this.Value, this.Value));
                }
            }
        }
        private void EditImageParameter(object obj)
        {
            if (this.Value == null)
            {
                // A null value is replaced with a new MPAAdjustImageData through the Value setter,
                // so the model holds it before editing starts.
                this.Value = new MPAAdjustImageData();
            }
            if (this.Value is MPAAdjustImageData adjustData)
            {
                IRealTimeInteropService realTimeService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                // The popup view model receives adjustData itself; the true argument is passed as
                // it stands.
                DALMELIO.Presentation.ViewModels.MPA.MPAAdjustImageDataViewModel viewModel = new DALMELIO.Presentation.ViewModels.MPA.MPAAdjustImageDataViewModel(adjustData, true);
                realTimeService.EditImageParameterWindowViewModel = viewModel;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.EditDataItemImageParamters);
                realTimeService.EditImageParameterWindowViewModel = null;
                viewModel.Clean();
                // Value is raised by hand because the stored object is the same one, so bindings
                // must be told to read it again.
                this.RaisePropertyChanged(nameof(Value));
            }
        }

        public void Rename(string name)
        {
            // The name after the change is logged as both the target and the new value.
            string oldName = this.Name;
            this.Name = name;
            this.WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.RenameRecipeItem"), this.Name, oldName, this.Name);
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="value"></param>
        public bool SetValue(object value)
        {
            try
            {
                object valueTemp = null;
                // Arrays of primitives or strings are parsed from comma-separated text, e.g. 1,2,3
                // for int[]. Other values are stored as they are when the runtime type matches,
                // converted with Convert.ChangeType when it differs, or stored as null only for
                // reference types.
                if (this._recipeItem.Type.IsArray && (this._recipeItem.Type.GetElementType().IsPrimitive || this._recipeItem.Type.GetElementType() == typeof(string)))
                {
                    valueTemp = this.StringToArray(value.ToString());
                }
                else if (value != null && value.GetType() == this._recipeItem.Type)
                {
                    valueTemp = value;
                }
                else if (value != null && value.GetType() != this._recipeItem.Type)
                {
                    // For example, the string 5 for an Int32 item becomes 5. Input that cannot be
                    // converted throws and ends in the catch below.
                    valueTemp = System.Convert.ChangeType(value, this._recipeItem.Type);
                }
                else if (value == null && !this._recipeItem.Type.IsValueType)
                {
                    valueTemp = value;
                }
                else
                {
                    // Reached only for null with a value type, e.g. null for an Int32 item. Value
                    // is left unchanged and false is returned.
                    RunningLog.WriteError(VPModule.CoreRecipe, this.Name, "0x00600002", null);
                    return false;
                }
                this.Value = valueTemp;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and returns false without touching Value. This includes
                // one from value.ToString() on null input for an array type, or from a failed
                // conversion.
                RunningLog.WriteError(VPModule.ControlsRecipe, this.Name, "0x00600001", ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 改变类型
        /// </summary>
        /// <param name="newType"></param>
        public void ChangeType(Type newType)
        {
            // Goes through the Type setter, which does nothing when newType is already the item's
            // type.
            this.Type = newType;
        }
        /// <summary>
        /// 改变编辑模式
        /// </summary>
        /// <param name="editMode"></param>
        public void ChangeEditMode(DataItemEditMode editMode)
        {
            EditMode = editMode;
        }
        /// <summary>
        /// 改变结果项个数
        /// </summary>
        /// <param name="count"></param>
        public void ChangeConnectorPinDataCount(int count)
        {
            this.RecipeItem.ChangeConnectorPinDataCount(count);
            // Value is raised after the model call so bindings re-read it.
            this.RaisePropertyChanged(nameof(Value));
        }

        public void EditConnectorData()
        {
            // Only IConnectorData values open the window. The view model is shared through the
            // interop service only for the ShowWindow call.
            if (this.Value is IConnectorData connectorData)
            {
                var viewModel = new ConnectorDataViewModel(connectorData);
                IRealTimeInteropService realTimeService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                realTimeService.ConnectorDataViewModel = viewModel;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ConnectorData);
                realTimeService.ConnectorDataViewModel = null;
            }
        }


        #region Protected

        protected override void OnClean()
        {
            // Detaches from the service and the model. An item view model that is not cleaned
            // stays subscribed to both.
            IZalnovioService service = ServiceManager.Instance.GetService<IZalnovioService>();
            service.StatusChanged -= this.ZalnovioService_StatusChanged;
            base.OnClean();
            this._recipeItem.DataItemChanged -= OnRecipeItemChanged;
        }

        #endregion

        #region 私有方法

        private object StringToArray(string value)
        {
            // Builds an array of the item's array type with one slot per comma piece; empty pieces
            // keep the element default. For int[], 4,,6 gives 4, 0, 6, and for string[], a,,b
            // gives a, null, b. Each non-empty piece is converted to the element type with
            // Convert.ChangeType and stored through the Array SetValue(object, int) overload found
            // by reflection.
            string[] values = value.Split(',');
            Type type = this._recipeItem.Type;
            Type t = type.GetElementType();
            Array array = Activator.CreateInstance(type, new object[] { values.Length }) as Array;
            MethodInfo method = type.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
            for (int i = 0; i < array.Length; i++)
            {

                if (!string.IsNullOrEmpty(values[i]))
                {
                    method.Invoke(array, new object[] { System.Convert.ChangeType(values[i], t), i });
                }
            }
            return array;
        }

        private void OnRecipeItemChanged(object sender, DataItemEventArgs e)
        {
            // Every model change, whatever its mode, refreshes Name, Type, Value and EditMode,
            // because the event args are not inspected.
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Type));
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(EditMode));
        }

        #endregion
        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue, object newValue)
        {
            // Writes one operation log entry through the logger service with the module, action,
            // target and old and new values.
            ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }
        /// <summary>
        /// ZALNOVIO status changes only raise IsRuntime, which is read again from the service each time.
        /// </summary>
        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.IsRuntime));
        }
    }
}
