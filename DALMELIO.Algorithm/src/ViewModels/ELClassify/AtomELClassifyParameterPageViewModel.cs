/*
 * Drives the ELClassify parameter page. It shows the loaded model's file name, type and category
 * list. It offers commands to open or create a model, to edit it in a training window, to add,
 * remove and rename categories, and to add the current ROI image to a category and retrain. Two
 * events keep LoadedModelCategoryItemsVM in step: a Reset from the atom's ModelCategoriesUpdate
 * rebuilds the whole list, while the training setting's ModelCategoriesChanged adds or removes
 * single items. When a model exists but its image data set is not loaded, the category-changing
 * commands first call LoadModel(true). OnClean detaches both events, cleans every child view
 * model, returns the training setting to the loaded state and unloads the model image data set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Algorithm.UserControls.ELClassify;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    public class AtomELClassifyParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        private AtomELClassify _atom = null;
        private AtomELClassifySetting _setting = null;
        private ELClassifyTrainingSetting _trainSetting = null;
        /// <summary>
        /// Set from the select window's choice in OnOpenModelFileCommand and read by
        /// OnEditModelCommand, so a new model is created even when one is already loaded. It is
        /// reset to false in that method's finally, so it holds for a single edit only.
        /// </summary>
        private bool _needCreateNewModel = false;
        /// <summary>
        /// Resolved lazily by the RealTimeInteropService property below, and nulled in OnClean.
        /// </summary>
        private IRealTimeInteropService _realTimeInteropService = null;

        private IWindowPopupService _windowPopupService = null;

        public AtomELClassifyParameterPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.ELClassify.ParameterPage";

            // The parent must host an AtomELClassify whose Setting is an AtomELClassifySetting.
            // Otherwise the as-casts yield null and the subscriptions below throw
            // NullReferenceException.
            _atom = parent.Atom as AtomELClassify;

            //同步最新的样本类别
            _atom.ModelCategoriesUpdate += _atom_ModelCategoriesUpdate;

            _setting = parent.Atom.Setting as AtomELClassifySetting;
            _trainSetting = _setting.TrainingSetting;

            // 重新训练后，更新显示内容
            _trainSetting.ModelCategoriesChanged += _trainSetting_ModelCategoriesChanged;

            // The same instance serves as the DataContext of every training window this page
            // opens.
            TrainingViewModel = new ELClassifyTrainingViewModel(_atom, _setting.TrainingSetting);

            // The radio group keeps no copy of its own: the delegates read and write TrainMode
            // directly on the training setting.
            TrainModeVM = new EnumSettableRadiosHeaderViewModel("Atom.ELClassify.ParameterPage.TrainMode", typeof(TrainMode),
            (v) =>
            {
                _setting.TrainingSetting.TrainMode = (TrainMode)v;
            },
            () =>
            {
                return _setting.TrainingSetting.TrainMode;
            });

            ModelFileNameVM = new TextBlockHeaderViewModel("Atom.ELClassify.BasicPage.ModelFileName",
                (v) =>
                {
                    _setting.ModelFileName = v;
                },
                () =>
                {
                    return _setting.ModelFileName;
                }
            );

            // The setter is empty, so the model type is read-only. The getter re-translates the
            // enum description each time RaiseValue is called.
            ModelTypeVM = new TextBlockHeaderViewModel("Atom.ELClassify.BasicPage.ModelType",
                (v) =>
                {
                },
                () =>
                {
                    return TranslateHelper.Translate(EnumDescriptionHelper.GetTranslaterDescription(_setting.ModelType));
                }
            );

            OpenModelFileCommand = new ButtonCommand("OpenModelFile", OnOpenModelFileCommand);
            OpenModelFileCommand.Description = "Atom.ELClassify.Tooltip.OpenModel";
            EditModelCommand = new ButtonCommand("EditModel", OnEditModelCommand);
            EditModelCommand.Description = "Atom.ELClassify.Tooltip.EditModel";
            AddCategoryCommand = new ButtonCommand("AddCategory", OnAddCategoryCommand);
            AddCategoryCommand.Description = "Atom.ELClassify.Tooltip.AddCategory";
            RemoveCategoryCommand = new ButtonCommand("RemoveCategory", OnRemoveCategoryCommand);
            RemoveCategoryCommand.Description = "Atom.ELClassify.Tooltip.RemoveCategory";
            RenameCategoryCommand = new ButtonCommand("RenameCategory", OnRenameCategoryCommand);
            RenameCategoryCommand.Description = "Atom.ELClassify.Tooltip.RenameCategory";
            TrainCurrentImageCommand = new ButtonCommand("TrainCurrentImage", OnTrainCurrentImageCommand);
            TrainCurrentImageCommand.Description = "Atom.ELClassify.Tooltip.TrainCurrentImage";

            // Builds the initial category list, pairing each loaded category with its thumbnail by
            // ID. Unlike UpdateLoadedModelCategoryItems, it raises no PropertyChanged.
            if (_atom.HasModel)
            {
                var objs = new ObservableCollection<ModelCategoryItemViewModel>();
                foreach (var item in _atom.LoadedModelCategoryItems)
                {
                    var itemVM = new ModelCategoryItemViewModel(item, _atom.GetCategoryThumbnail(item.ID));
                    objs.Add(itemVM);
                }
                LoadedModelCategoryItemsVM = objs;
            }
            else
            {
                LoadedModelCategoryItemsVM = new ObservableCollection<ModelCategoryItemViewModel>();
            }
        }

        public override string DataTemplateKey => "AtomAlgo.ELClassify.ParameterPage.DataTemplate";

        public TextBlockHeaderViewModel ModelFileNameVM { get; set; }
        public TextBlockHeaderViewModel ModelTypeVM { get; set; }
        public EnumSettableRadiosHeaderViewModel TrainModeVM { get; set; }

        public ELClassifyTrainingViewModel TrainingViewModel { get; set; }
        public ObservableCollection<ModelCategoryItemViewModel> LoadedModelCategoryItemsVM { get; set; }

        //打开模型
        public ButtonCommand OpenModelFileCommand { get; private set; }

        //编辑模型
        public ButtonCommand EditModelCommand { get; private set; }

        //增加样本类别
        public ButtonCommand AddCategoryCommand { get; private set; }
        // 删除样本类别
        public ButtonCommand RemoveCategoryCommand { get; private set; }

        // 重命名样本类别
        public ButtonCommand RenameCategoryCommand { get; private set; }

        //添加当前图到指定分类
        public ButtonCommand TrainCurrentImageCommand { get; private set; }

        /// <summary>
        /// Has no setter, so _atom_ModelCategoriesUpdate raises its change by name. After OnClean
        /// has nulled _atom it returns false rather than throwing.
        /// </summary>
        public bool AlreadyLoadModel
        {
            get
            {
                return _atom != null && _atom.HasModel;
            }
        }

        /// <summary>
        /// Writes through to the setting. The equality check stops a notification when the value
        /// does not change.
        /// </summary>
        public bool OutputROIImage
        {
            get { return _setting.OutputROIImage; }
            set
            {
                if (_setting.OutputROIImage == value)
                {
                    return;
                }
                _setting.OutputROIImage = value;
                RaisePropertyChanged("OutputROIImage");
            }
        }

        /// <summary>
        /// The events are detached before UpdateToLoaded and UnloadModelImageDataSet run, so any
        /// category change reported during teardown does not reach this page's handlers. The fields
        /// are nulled last, because the calls above still need them.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _atom.ModelCategoriesUpdate -= _atom_ModelCategoriesUpdate;
            _trainSetting.ModelCategoriesChanged -= _trainSetting_ModelCategoriesChanged;

            OpenModelFileCommand.Clean();
            EditModelCommand.Clean();
            AddCategoryCommand.Clean();
            RemoveCategoryCommand.Clean();
            RenameCategoryCommand.Clean();
            TrainCurrentImageCommand.Clean();

            TrainingViewModel.Clean();
            TrainModeVM.Clean();
            ModelFileNameVM.Clean();
            ModelTypeVM.Clean();

            foreach (var item in LoadedModelCategoryItemsVM)
            {
                item.Clean();
            }
            LoadedModelCategoryItemsVM.Clear();

            //更新ELClassify到最新状态 
            _trainSetting.UpdateToLoaded();

            //卸载ImageDataSet
            _atom.UnloadModelImageDataSet();
            _setting = null;
            _atom = null;
            _trainSetting = null;
            _realTimeInteropService = null;
            _windowPopupService = null;
        }

        void OnOpenModelFileCommand(object obj)
        {
            // The select window's view model scans the model directory in its constructor, so the
            // list is filled before the window opens.
            var VMs = new ELModelSelectWindowViewModel(_atom);
            ELModelSelectWindow modelWindow = null;
            bool? dlg = false;
            try
            {
                modelWindow = new ELModelSelectWindow()
                {
                    DataContext = VMs
                };
                // ShowDialogWindow receives only a WindowType and never the window itself. The
                // instance is therefore handed over through the interop service first, and cleared
                // in the finally.
                RealTimeInteropService.ELClassifyModelSelectWindow = modelWindow;

                dlg = WindowPopupService.ShowDialogWindow(WindowType.PopupELModelSelectWindow);
                // Only an explicit true result acts. A null or false result leaves the loaded
                // model and settings untouched.
                if (dlg == true)
                {
                    // The choice is stored before OnEditModelCommand is called, which lets that
                    // method reset to an empty model even when one is loaded.
                    _needCreateNewModel = VMs.CreateNewModel;
                    if (VMs.CreateNewModel)
                    {
                        //编辑模型
                        OnEditModelCommand(null);
                    }
                    else if (!string.IsNullOrEmpty(VMs.SelectedModelName))
                    {
                        //选择模型
                        _setting.ModelFileName = VMs.SelectedModelName;
                        // Called here with false; the category commands pass true when the image
                        // data set is needed.
                        _atom.LoadModel(false);
                    }
                }
            }
            finally
            {
                // Errors during cleanup are swallowed, so they cannot replace an exception thrown
                // from the try block.
                try
                {
                    VMs.Clean();
                    if (modelWindow != null)
                    {
                        modelWindow.Owner = null;
                        modelWindow.DataContext = null;
                        modelWindow = null;
                    }
                    RealTimeInteropService.ELClassifyModelSelectWindow = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The handler is detached while the training window is open. Category changes made there
        /// therefore don't update the page list one by one. It is re-attached after the finally.
        /// </summary>
        void OnEditModelCommand(object obj)
        {
            //避免重复刷新
            _trainSetting.ModelCategoriesChanged -= _trainSetting_ModelCategoriesChanged;
            ELTrainingModelWindow trainWindow = null;
            try
            {
                // A new model is built when none is loaded or when the select window asked for
                // one. For example, HasModel true with _needCreateNewModel false edits the
                // existing model.
                TrainingViewModel.CreateNewModel = (!_atom.HasModel || _needCreateNewModel);
                if (TrainingViewModel.CreateNewModel)
                {
                    // Clears the training setting and initializes the category cache for a new
                    // model.
                    _trainSetting.ResetToEmpty();
                    TrainingViewModel.InitializeCategoryItemsCache(true);
                }
                else
                {
                    //更新ELClassify到最新状态 ，与LoadedModelModelCategoryItemsVM进行同步
                    _trainSetting.UpdateToLoaded();
                    TrainingViewModel.InitializeCategoryItemsCache(false);
                }
                // The window has a fixed size of 1090 by 660. It is created only after the
                // training view model has been prepared.
                trainWindow = new ELTrainingModelWindow()
                {
                    DataContext = TrainingViewModel,
                    Width = 1090,
                    Height = 660
                };
                //必须在new后设置
                RealTimeInteropService.ELClassifyTrainingWindow = trainWindow;
                WindowPopupService.ShowWindow(WindowType.PopupELTrainingModelWindow);
            }
            finally
            {
                // Cleared even if showing the window throws, so a later edit does not inherit a
                // stale new-model request.
                _needCreateNewModel = false;
                try
                {
                    if (trainWindow != null)
                    {
                        trainWindow.Owner = null;
                        trainWindow.DataContext = null;
                        trainWindow = null;
                    }
                    RealTimeInteropService.ELClassifyTrainingWindow = null;
                }
                catch
                { }
            }
            _trainSetting.ModelCategoriesChanged += _trainSetting_ModelCategoriesChanged;
        }

        void OnTrainCurrentImageCommand(object obj)
        {
            // The command parameter must be a category item view model. Any other value, or null,
            // does nothing.
            var item = obj as ModelCategoryItemViewModel;
            if (item != null)
            {
                // The target category is identified by ID, not by name.
                int ID = item.ID;
                //加载模型相关数据，以进行增量学习
                if (_atom.HasModel && !_atom.HasImageDataSet)
                {
                    _atom.LoadModel(true);
                }

                //设置临时图像数据集 并 自动拷贝ModelMap数据
                var inputImg = _atom.GetCurrentROIImage();
                // Without a current ROI image nothing is added and no training runs.
                if (inputImg != null)
                {
                    var setting = _atom.Setting as AtomELClassifySetting;
                    // The category map is refreshed before the training item is added and the
                    // model is retrained.
                    setting.UpdateCategoryMap();

                    //附加已训练数据
                    _trainSetting.AddTrainintItem(new TrainItem(inputImg, ID, _atom.CreateImageID(), null, "NA"));
                    string reason;
                    // A training failure does not throw. The reason is written to the running log
                    // under the atom's display name.
                    if (!_atom.TrainModel(false, true, out reason))
                    {
                        RunningLog.ShowError(reason, _atom.DisplayName);
                    }
                }
            }
        }

        void OnRemoveCategoryCommand(object obj)
        {
            // A non-category parameter is ignored. The user must confirm with Yes; any other
            // answer returns before anything is removed.
            var item = obj as ModelCategoryItemViewModel;
            if (item != null)
            {
                //移除样本分类测试
                IMessageBoxService messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var sel = messageBoxService.ShowMessageBox(TranslateHelper.Translate("Atom.ELClassify.ModelTraining.Notice"), TranslateHelper.Translate("Atom.ELClassify.RemoveCategoryConfirm"), Core.Enums.MessageBoxButtonEnum.YesNo);
                if (sel != Core.Enums.MessageBoxResultExtend.Yes)
                {
                    return;
                }

                int ID = item.ID;
                // Captured before RemoveCategory, so it reflects whether the category had trained
                // items before removal. A category with no trained items is removed only from the
                // training setting, and the atom is left untouched.
                bool exist = (item.DataItem.TrainedItems.Count > 0);
                _trainSetting.RemoveCategory(item.DataItem);
                if (exist)
                {
                    //加载模型相关数据，以进行增量学习
                    if (_atom.HasModel && !_atom.HasImageDataSet)
                    {
                        _atom.LoadModel(true);
                    }
                    _atom.RemoveCategory(ID);
                }
            }
        }

        /// <summary>
        /// Loads the image data set when a model exists without one, then adds the category to the
        /// training setting. This method does not touch LoadedModelCategoryItemsVM; the page list
        /// changes only through the event handlers.
        /// </summary>
        void OnAddCategoryCommand(object obj)
        {
            //加载模型相关数据，以进行增量学习
            if (_atom.HasModel && !_atom.HasImageDataSet)
            {
                _atom.LoadModel(true);
            }
            _trainSetting.AddCategory();
        }

        void OnRenameCategoryCommand(object obj)
        {
            var categoryVM = obj as ModelCategoryItemViewModel;
            if (categoryVM != null)
            {
                // Rejects null, empty or whitespace-only names, and names already used by another
                // category. Because the category's own ID is excluded, keeping the current name
                // passes. With A (ID 1) and B (ID 2), renaming 1 to "B" fails and to "A" succeeds.
                // The comparison is exact, so "b" would also pass.
                Func<string, bool> checkMethod = (string newName) =>
                {
                    if (string.IsNullOrEmpty(newName) || string.IsNullOrEmpty(newName.Trim()))
                        return false;
                    return !_trainSetting.CategoryItems.Any(p => (p.Name == newName) && (p.ID != categoryVM.ID));
                };
                // Runs after the rename window accepts a name. It sets the name, refreshes the
                // category map and retrains, logging any failure instead of throwing.
                Action<string> actionDone = (string newName) =>
                {
                    categoryVM.Name = newName;
                    //更新分类名字 
                    _setting.UpdateCategoryMap();
                    string reason;
                    if (!_atom.TrainModel(false, true, out reason))
                    {
                        RunningLog.ShowError(reason, _atom.DisplayName);
                    }
                };

                RenameWindowViewModel renameVMB = new RenameWindowViewModel(categoryVM.Name, checkMethod, actionDone);

                // The services are resolved here directly, not through the cached properties of
                // this class.
                var realTimeInterop = ServiceManager.Instance.GetService<IRealTimeInteropService>();

                // The rename window gets its view model through the interop service. It is cleared
                // once the dialog returns.
                realTimeInterop.RenameWindowViewModel = renameVMB;
                var winMngr = ServiceManager.Instance.GetService<IWindowPopupService>();
                winMngr.ShowDialogWindow(WindowType.RenameWindow);

                realTimeInterop.RenameWindowViewModel = null;
            }
        }

        /// <summary>
        /// Only Reset is handled here. The header view models are refreshed with RaiseValue, and
        /// the properties are raised by name, because their values depend on the newly loaded
        /// model.
        /// </summary>
        void _atom_ModelCategoriesUpdate(object sender, Core.Collections.CollectionChangedArgs<ModelCategoryItem> e)
        {
            //假设模型类别变化 则认为重新载入了模型
            if (e.Mode == Core.Collections.CollectionChangedMode.Reset)
            {
                UpdateLoadedModelCategoryItems();

                ModelFileNameVM.RaiseValue();
                ModelTypeVM.RaiseValue();
                RaisePropertyChanged("ModelFileNameVM");
                RaisePropertyChanged("ModelTypeVM");
                RaisePropertyChanged("AlreadyLoadModel");
            }
        }

        /// <summary>
        /// Builds a new collection instead of editing the old one, then raises PropertyChanged so
        /// bindings switch to the new instance. Old items are cleaned before being replaced.
        /// </summary>
        void UpdateLoadedModelCategoryItems()
        {
            //必须加入新的以用于触发界面修改，例如“最新R权重”的显示
            if (_atom.HasModel)
            {
                foreach (var item in LoadedModelCategoryItemsVM)
                {
                    item.Clean();
                }
                var objs = new ObservableCollection<ModelCategoryItemViewModel>();
                foreach (var item in _atom.LoadedModelCategoryItems)
                {
                    var itemVM = new ModelCategoryItemViewModel(item, _atom.GetCategoryThumbnail(item.ID));
                    objs.Add(itemVM);
                }
                LoadedModelCategoryItemsVM = objs;
            }
            else
            {
                LoadedModelCategoryItemsVM = new ObservableCollection<ModelCategoryItemViewModel>();
            }
            RaisePropertyChanged("LoadedModelCategoryItemsVM");
        }

        /// <summary>
        /// Added categories are appended with their thumbnails. Removed categories are matched by
        /// ID, and only the first match is taken out and cleaned. IDs with no matching item are
        /// ignored.
        /// </summary>
        void _trainSetting_ModelCategoriesChanged(object sender, Core.Collections.CollectionChangedArgs<ModelCategoryItem> e)
        {
            //刷新分类项目显示
            if (e.AddedItems.Count > 0)
            {
                foreach (var item in e.AddedItems)
                {
                    var itemVM = new ModelCategoryItemViewModel(item, _atom.GetCategoryThumbnail(item.ID));
                    LoadedModelCategoryItemsVM.Add(itemVM);
                }
            }
            if (e.RemovedItems.Count > 0)
            {
                foreach (var item in e.RemovedItems)
                {
                    var f = LoadedModelCategoryItemsVM.FirstOrDefault(p => (p.ID == item.ID));
                    if (f != null)
                    {
                        LoadedModelCategoryItemsVM.Remove(f);
                        f.Clean();
                    }
                }
            }
        }

        /// <summary>
        /// Resolved on first use and cached until OnClean nulls it.
        /// </summary>
        private IRealTimeInteropService RealTimeInteropService
        {
            get
            {
                if (_realTimeInteropService == null)
                {
                    _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                }
                return _realTimeInteropService;
            }
        }

        /// <summary>
        /// Same lazy lookup as RealTimeInteropService, but public.
        /// </summary>
        public IWindowPopupService WindowPopupService
        {
            get
            {
                if (_windowPopupService == null)
                {
                    _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
                }
                return _windowPopupService;
            }
        }
    }
}
