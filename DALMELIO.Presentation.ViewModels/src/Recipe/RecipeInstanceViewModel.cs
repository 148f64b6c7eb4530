/*
 * Presents one recipe instance for binding by wrapping the model passed in and giving each of its
 * items a RecipeItemViewModel in Items. Item edits arrive by id and are forwarded to the matching
 * item view model. Additions, removals and moves made on the model come back through its
 * DataItemChanged event and are mirrored in Items and SelectedItem. Two service events refresh
 * IsRuntime and IsProductionUI, which gate the rename command. Parent must be set before Activated
 * is switched on or the rename dialog is used, and Clean must be called to detach the event
 * handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Recipe;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class RecipeInstanceViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        #region 构造函数

        /// <param name="recipeInstance">配方实例数据模型</param>
        public RecipeInstanceViewModel(IRecipeInstance recipeInstance)
        {
            // The model is stored first because Initialize and the model-backed properties read
            // through it.
            _recipeInstance = recipeInstance;
            // The command's description is the text for the key Recipe.Rename, because Translate
            // adds the Recipe. prefix.
            this.RenameCommand = new ButtonCommand("Rename", this.OnRenameCommandExecuted) { Description = this.Translate("Rename") };
            // Subscribes to the model's item events and builds Items from the model's current
            // items.
            Initialize();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing before adding keeps a single subscription of this handler for this
            // instance. OnClean removes it again.
            zalnovioService.StatusChanged -= this.ZalnovioService_StatusChanged;
            zalnovioService.StatusChanged += this.ZalnovioService_StatusChanged;
            IHMIService hmiService = ServiceManager.Instance.GetService<IHMIService>();
            hmiService.RuntimeStatusChanged -= this.HmiService_RuntimeStatusChanged;
            hmiService.RuntimeStatusChanged += this.HmiService_RuntimeStatusChanged;
        }

        #endregion

        #region 命令service

        public ICommand RenameCommand { get; }

        #endregion

        #region 字段

        /// <summary>
        /// The wrapped model. Id, Name, Index and Activated read and write through it rather than
        /// keeping copies.
        /// </summary>
        private IRecipeInstance _recipeInstance;
        /// <summary>
        /// Holds one view model per model item, in the model's order when built.
        /// OnRecipeItemChanged keeps it in step afterwards.
        /// </summary>
        private ObservableCollection<RecipeItemViewModel> _items;
        private RecipeItemViewModel _selectedItem;
        private bool _isSelected;
        /// <summary>
        /// Both edit flags start true and are view state only; nothing here stores them in the
        /// model.
        /// </summary>
        private bool _allowEditIndex = true;
        private bool _allowEditValue = true;
        #endregion

        #region 属性

        /// <summary>
        /// 获取唯一ID
        /// </summary>
        public string Id => _recipeInstance.Id;

        /// <summary>
        ///配方名
        /// </summary>
        public string Name
        {
            get => _recipeInstance.Name;
            // Private so that renaming goes through Rename, which also writes the operation log.
            // The model is only touched when the name really changes.
            private set
            {
                if (_recipeInstance.Name == value)
                {
                    return;
                }

                _recipeInstance.Rename(value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 索引
        /// </summary>
        public int Index
        {
            get => _recipeInstance.Index;
            // Writes the model only on a real change but raises PropertyChanged every time.
            // SetIndex relies on this to make a bound editor show the model's index again after a
            // rejected value.
            private set
            {
                if (_recipeInstance.Index != value)
                {
                    _recipeInstance.SetIndex(value);
                }

                RaisePropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// 是否激活
        /// </summary>
        public bool Activated
        {
            get => _recipeInstance.Activated;
            // Only a switch to true is acted on, by asking Parent to make this model the active
            // instance; a false value is not written anywhere. PropertyChanged is raised either
            // way so the view reads back the model's actual state. Without a Parent, nothing
            // changes.
            set
            {
                bool oldValue = _recipeInstance.Activated;

                if (oldValue != value && value)
                {
                    this.Parent?.SetActivatedInstance(_recipeInstance);
                }

                RaisePropertyChanged(nameof(Activated));
            }
        }

        public ObservableCollection<RecipeItemViewModel> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public RecipeItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Not set in this class. Activated and the rename validator both depend on it.
        /// </summary>
        public RecipeTemplateViewModel Parent { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        #endregion

        /// <summary>
        /// Changes nothing; it only makes bindings re-read Activated from the model.
        /// </summary>
        public void NotifyActivated()
        {
            this.RaisePropertyChanged(nameof(Activated));
        }

        public void Rename(string newName)
        {
            // The old name is read before the change so the log gets both names, e.g. target Beta,
            // old Alpha, new Beta. This overload is also the rename dialog's callback.
            string oldName = this.Name;
            this.Name = newName;
            this.WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.RenameRecipeInstance"), this.Name, oldName, newName);
        }

        public bool Rename(string id, string newName)
        {
            // The name is rejected when blank or when any model item already has it, including the
            // item being renamed, so renaming an item to its own name returns false. Uniqueness is
            // checked against the model's items, not against Items.
            var item = Items.FirstOrDefault(x => x.Id == id);
            if (_recipeInstance.Items.Any(x => x.Name == newName) || string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            item.Rename(newName);
            return true;
        }
        /// <summary>
        /// 设置配方实例的索引
        /// </summary>
        /// <param name="index">索引</param>
        public bool SetIndex(int index)
        {
            // Indexes must be unique across instances as judged by IRecipeService. On a clash the
            // current index is assigned back, which leaves the model alone but raises
            // PropertyChanged, so a cell holding the rejected number shows the stored one again.
            // On success the change is logged with the old and new index, e.g. 3 to 7.
            if (ServiceManager.Instance.GetService<IRecipeService>().CheckIsInstanceIndexExist(index))
            {
                Index = _recipeInstance.Index;
                return false;
            }
            else
            {
                int oldIndex = this.Index;
                this.Index = index;
                this.WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.SetIndex"), this.Name, oldIndex, index);
                return true;
            }
        }

        public void ChangeType(string id, Type newType)
        {
            // An unknown id is ignored.
            Items.FirstOrDefault(x => x.Id == id)?.ChangeType(newType);
        }

        public IRecipeItem AddItem(string id, string name, Type type)
        {
            // Only changes the model. The new item reaches Items, and becomes SelectedItem,
            // through the Added case of OnRecipeItemChanged. The false, null and false arguments
            // are passed as they stand.
            return _recipeInstance.Add(id, name, false, type, null, false);
        }

        public void Remove(string id)
        {
            // As with AddItem, Items is updated only by the model's Removed event, which also
            // moves the selection to a neighbour.
            _recipeInstance.Remove(id);
        }

        public bool SetValue(string id, object value)
        {
            RecipeItemViewModel itemViewModel = Items.FirstOrDefault(x => x.Id == id);
            // Returns false for an unknown id; otherwise the item view model's conversion rules
            // decide the result.
            return itemViewModel == null ? false : itemViewModel.SetValue(value);
        }

        public void ChangeItemEditMode(string id, DataItemEditMode editMode)
        {
            RecipeItemViewModel itemViewModel = Items.FirstOrDefault(x => x.Id == id);
            if (itemViewModel != null)
            {
                itemViewModel.ChangeEditMode(editMode);
            }
        }

        public void ChangeConnectorPinDataCount(string id, int count)
        {
            var item = Items.FirstOrDefault(x => x.Id == id);
            item?.ChangeConnectorPinDataCount(count);
        }
        /// <summary>
        /// 通知DataGrid绑定的筛选属性可能发生变化
        /// </summary>
        public void NotifyIndex()
        {
            this.RaisePropertyChanged(nameof(Index));
        }

        #region 命令处理函数

        private void OnRenameCommandExecuted(object obj)
        {
            // Renaming is blocked while the production UI is shown or the ZALNOVIO status is anything
            // other than ProductionPrepare.
            if (this.IsProductionUI || this.IsRuntime)
            {
                return;
            }

            // The validator accepts a name that is not blank and is not used by any other instance
            // of Parent's template. This instance is excluded by Id, so keeping its current name
            // is allowed. Accepted names go to Rename(string), which renames and logs.
            RenameWindowViewModel data = new RenameWindowViewModel(this.Name, newName => (!(from x in Parent.RecipeTemplate.Instances
                                                                                            where x.Id != this.RecipeInstance.Id
                                                                                            select x).Any(x => x.Name == newName) && !string.IsNullOrWhiteSpace(newName)), this.Rename);
            IRealTimeInteropService interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // The dialog takes its view model from the interop service, so it is set before the
            // window is shown and cleared once ShowDialogWindow returns.
            interopService.RenameWindowViewModel = data;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.Rename);
            interopService.RenameWindowViewModel = null;
        }

        #endregion

        #region Protected

        protected override void OnClean()
        {
            // Detaches from both services and the model, then cleans every item view model so each
            // drops its own subscriptions. Without Clean, the service events keep a reference to
            // this object.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= this.ZalnovioService_StatusChanged;
            ServiceManager.Instance.GetService<IHMIService>().RuntimeStatusChanged -= this.HmiService_RuntimeStatusChanged;
            base.OnClean();
            _recipeInstance.DataItemChanged -= OnRecipeItemChanged;
            foreach (var item in Items)
            {
                item.Clean();
            }
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            // Called once from the constructor. The -= before += keeps the model subscription
            // single, and Items is replaced as a whole so one Items change is raised.
            _recipeInstance.DataItemChanged -= OnRecipeItemChanged;
            _recipeInstance.DataItemChanged += OnRecipeItemChanged;
            Items = new ObservableCollection<RecipeItemViewModel>(_recipeInstance.Items.Select(x => new RecipeItemViewModel(x)));
        }

        private void OnRecipeItemChanged(object sender, Models.Base.Specific.DataItemEventArgs e)
        {
            // Mirrors model changes in Items; change modes other than Added, Removed and Moved are
            // ignored here.
            var mode = e.ChangeMode;
            switch (mode)
            {
                case DataItemChangeMode.Added:
                    var item = e.NewValue as IRecipeItem;
                    // A null item, or an id already in Items, is skipped so an item is not shown
                    // twice.
                    if (item == null || Items.Any(x => x.Id == item.Id))
                    {
                        break;
                    }

                    var viewModel = new RecipeItemViewModel(item);
                    Items.Add(viewModel);
                    SelectedItem = viewModel;
                    break;
                case DataItemChangeMode.Removed:
                    var itemOld = e.OldValue as IRecipeItem;
                    var viewModel2 = Items.FirstOrDefault(x => x.Id == itemOld.Id);
                    if (viewModel2 == null)
                    {
                        break;
                    }

                    // The removed item's position is kept so the selection lands on a neighbour.
                    // With five items, removing position 1 selects the item that moved into
                    // position 1, while removing position 4 clamps to 3, the new last item. If
                    // Items becomes empty, SelectedItem is left as it was.
                    int index = Items.IndexOf(viewModel2);
                    viewModel2.Clean();
                    Items.Remove(viewModel2);
                    if (Items.Count > 0)
                    {
                        if (index >= Items.Count)
                        {
                            index = Items.Count - 1;
                        }

                        SelectedItem = Items[index];
                    }
                    break;
                case DataItemChangeMode.Moved:
                    string itemId = e.Source.Id;
                    // In this mode OldValue and NewValue carry positions as ints; only NewValue is
                    // used.
                    int oldValue = (int)e.OldValue;
                    int newValue = (int)e.NewValue;
                    var instance = Items.FirstOrDefault(x => x.Id == itemId);
                    // The item is taken out and inserted at the new position. With A, B, C, moving
                    // A to 2 gives B, C, A. Nothing happens when the id is unknown or the item is
                    // already at that position.
                    if (instance != null && Items.IndexOf(instance) != newValue)
                    {
                        Items.Remove(instance);
                        Items.Insert(newValue, instance);
                        this.SelectedItem = instance;
                    }
                    break;
            }
        }

        private string Translate(string key)
        {
            // Prefixes the key, e.g. Rename looks up Recipe.Rename.
            return TranslateHelper.Translate("Recipe." + key);
        }

        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue, object newValue)
        {
            ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }
        #endregion

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            // Raises only the notification; IsRuntime reads the service again on each get.
            this.RaisePropertyChanged(nameof(this.IsRuntime));
        }

        private void HmiService_RuntimeStatusChanged(object sender, bool e)
        {
            this.RaisePropertyChanged(nameof(this.IsProductionUI));
        }

        public bool IsRuntime
        {
            get
            {
                // True whenever the status is anything but ProductionPrepare. A missing service
                // counts as not running.
                IZalnovioService service = ServiceManager.Instance.GetService<IZalnovioService>();
                if (service == null)
                {
                    return false;
                }

                return service.Status != RunningStatus.ProductionPrepare;
            }
        }

        public bool IsProductionUI
        {
            get
            {
                // Read from the HMI service on every get, so HmiService_RuntimeStatusChanged only
                // has to raise the notification.
                return ServiceManager.Instance.GetService<IHMIService>().IsRuntime;
            }
        }


        public IRecipeInstance RecipeInstance
        {
            get
            {
                return _recipeInstance;
            }
        }

        /// <summary>
        /// 允许编辑索引
        /// </summary>
        public bool AllowEditIndex
        {
            get => _allowEditIndex;
            set
            {
                if (_allowEditIndex == value)
                {
                    return;
                }

                _allowEditIndex = value;
                this.RaisePropertyChanged(nameof(AllowEditIndex));
            }
        }

        /// <summary>
        /// 允许编辑值
        /// </summary>
        public bool AllowEditValue
        {
            get => _allowEditValue;
            set
            {
                if (_allowEditValue == value)
                {
                    return;
                }

                _allowEditValue = value;
                this.RaisePropertyChanged(nameof(AllowEditValue));
            }
        }
    }
}
