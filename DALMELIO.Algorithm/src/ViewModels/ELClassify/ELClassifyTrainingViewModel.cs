/*
 * Backs the window where images are gathered into categories and a classification model is
 * trained. The training setting owns the category and training-image lists, and this class mirrors
 * them as view models through its change events instead of editing those lists directly. Commands
 * ask the setting to add, move or remove items, and the view model collections follow when the
 * events come back. Category removals that would touch the trained model are queued until training
 * runs. A cloned ID/name snapshot of the categories, taken at construction and after each
 * successful training, lets closing detect pending changes and roll names back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Algorithm.UserControls.ELClassify;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Windows.Infrastructure.Behaviors;
using PelnoLio;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    /// <summary>
    /// Handlers are attached to the atom and the training setting, so those objects keep this
    /// instance alive until OnClean detaches them.
    /// </summary>
    public class ELClassifyTrainingViewModel : ViewModel
    {
        /// <summary>
        /// Filled lazily by the ImageService property on first use.
        /// </summary>
        private IImageService _imageService = null;
        private ELClassifyTrainingSetting _trainSetting;
        private ModelCategoryItemViewModel _selectedCategoryItemVM;
        private AtomELClassify _atom;
        private string _modelExtension;
        private bool _isItemSelected = false;
        /// <summary>
        /// Holds clones, not the live items, so renaming a live category does not also change the
        /// snapshot. IsOrderOrNameChanged compares against it by position, and closing restores
        /// names from it.
        /// </summary>
        private List<ModelCategoryItem> _oldCategoryItems = new List<ModelCategoryItem>();
        /// <summary>
        /// Passed to TrainModel. It starts true and is reset from the atom's HasModel when the atom
        /// reports a Replace of its categories.
        /// </summary>
        private bool _createNewModel = true;
        /// <summary>
        /// IDs of categories removed while they still had trained images. Removing them from the
        /// atom is deferred to OnTrainModelCommand. OnRemoveCategoryCommand prevents duplicate
        /// entries.
        /// </summary>
        private List<int> _needRemoveCategorys = new List<int>();

        /// <summary>
        /// Category view models are built once here from the setting's current list. Every later
        /// add, move or removal reaches ModelCategoryItemsVM only through
        /// TrainSetting_ModelCategoriesChanged.
        /// </summary>
        public ELClassifyTrainingViewModel(AtomELClassify atom, ELClassifyTrainingSetting trainSetting)
        {
            _atom = atom;
            _atom.ModelCategoriesUpdate += _atom_ModelCategoriesUpdate;

            _trainSetting = trainSetting;
            trainSetting.ModelCategoriesChanged += TrainSetting_ModelCategoriesChanged;
            trainSetting.TrainingItemsChanged += TrainSetting_TrainingItemsChanged;

            OpenPathCommand = new ButtonCommand("OpenPath", OnOpenPathCommand) { Icon = IconEnum.Open, Description = "Atom.ELClassify.Tooltip.OpenPath" };
            SelectAllTrainingImageCommand = new ButtonCommand("SelectAll", OnSelectAllTrainingImageCommand) { Description = "Atom.ELClassify.Tooltip.SelectAllTrainingImage" };
            SnapTrainingImageCommand = new ButtonCommand("SnapTrainingImage", OnSnapTrainingImageCommand) { Icon = IconEnum.Camera, Description = "Atom.ELClassify.Tooltip.SnapTrainingImage" };
            AddTrainImageCommand = new ButtonCommand("AddTrainImage", OnAddTrainingImageCommand) { Icon = IconEnum.Add, Description = "Atom.ELClassify.Tooltip.AddTrainingImage" };
            RemoveTrainImageCommand = new ButtonCommand("RemoveTrainImage", OnRemoveTrainingImageCommand) { Icon = IconEnum.Delete, Description = "Atom.ELClassify.Tooltip.RemoveTrainingImage" };
            AddCategoryCommand = new ButtonCommand("AddCategory", OnAddCategoryCommand) { Icon = IconEnum.AddFolder, Description = "Atom.ELClassify.Tooltip.AddCategory" };
            RemoveCategoryCommand = new ButtonCommand("RemoveCategory", OnRemoveCategoryCommand) { Icon = IconEnum.Delete, Description = "Atom.ELClassify.Tooltip.RemoveCategory" };
            ChangeCategoryCommand = new ButtonCommand("ChangeCategory", OnChangeCategoryCommand) { Icon = IconEnum.Edit, Description = "Atom.ELClassify.Tooltip.ChangeCategory" };
            ChangeTrainedImageCategoryCommand = new ButtonCommand("ChangeTrainedImageCategory", OnChangeTrainedImageCategoryCommand) { Icon = IconEnum.Edit, Description = "Atom.ELClassify.Tooltip.ChangeTrainedImageCategory" };
            RenameCategoryCommand = new ButtonCommand("RenameCategory", OnRenameCategoryCommand) { Icon = IconEnum.Write, Description = "Atom.ELClassify.Tooltip.RenameCategory" };
            ItemCheckCommand = new ButtonCommand("ItemCheck", OnItemCheckCommand);
            CategoryUpCommand = new ButtonCommand("CategoryUp", OnCategoryUpCommand) { Description = "Atom.ELClassify.Tooltip.CategoryUp" };
            CategoryDownCommand = new ButtonCommand("CategoryDown", OnCategoryDownCommand) { Description = "Atom.ELClassify.Tooltip.CategoryDown" };

            TrainModelCommand = new ButtonCommand("TrainModel", OnTrainModelCommand) { Description = "Atom.ELClassify.Tooltip.TrainModel" };
            CloseWindowCommand = new ButtonCommand("Close", OnCloseWindowCommand) {Description = "Atom.ELClassify.Tooltip.CloseWindow"};

            // Holds the same four command instances as the individual properties, so both reach
            // the same objects.
            TrainingAdditionCommands = new ObservableCollection<ButtonCommand>() { SnapTrainingImageCommand, AddTrainImageCommand, ChangeCategoryCommand, RemoveTrainImageCommand };

            // The setter lambda ignores the value, so this field only displays the atom's model
            // directory.
            ModelFolderPathVM = new TextBlockHeaderViewModel("Atom.ELClassify.ModelTraining.ModelFolderPath", (v) => { }, () => { return _atom.ModelDirectory; });
            // The box shows the name without its extension, and an edit appends the extension of
            // the current model type. For example, typing "panel" with FAST_1 selected stores
            // "panel.Qmod".
            ModelFileNameVM = new StringTextBoxHeaderViewModel("Atom.ELClassify.ModelTraining.ModelFileName", (v) => { _trainSetting.ModelFileName = v + ModelTypeToExtension(); }, () => { return Path.GetFileNameWithoutExtension(_trainSetting.ModelFileName); });

           // Switching type keeps the base name and swaps the extension. For example, "panel.Smod"
           // becomes "panel.Qmod" when FAST_1 is picked, and the ModelFileExtension display
           // changes with it.
           ModelTypeVM = new EnumSettableRadiosHeaderViewModel("Atom.ELClassify.BasicPage.ModelType", typeof(DalreNo_Enum_ELToolModelType_Advanced), (v) =>
           {
               _trainSetting.ModelType = (DalreNo_Enum_ELToolModelType_Advanced)v;
               ModelFileExtension = ModelTypeToExtension();
               _trainSetting.ModelFileName = Path.GetFileNameWithoutExtension(_trainSetting.ModelFileName) + ModelFileExtension;
           }, () => { return _trainSetting.ModelType; });
            // Set once here because the radio setter above only runs when the user changes the
            // type.
            ModelFileExtension = ModelTypeToExtension();

            // The snapshot is filled in the same loop as the view models, so both start in the
            // same order, which IsOrderOrNameChanged relies on.
            _oldCategoryItems.Clear();
            var modelCategoryItemsVM = new ObservableCollection<ModelCategoryItemViewModel>();
            foreach (var item in _trainSetting.CategoryItems)
            {
                var viewModel = new ModelCategoryItemViewModel(item, _atom.GetCategoryThumbnail(item.ID));
                modelCategoryItemsVM.Add(viewModel);
                _oldCategoryItems.Add(item.Clone());
            }
            ModelCategoryItemsVM = modelCategoryItemsVM;
        }
        public AtomELClassify Atom
        {
            get
            {
                return _atom;
            }
        }

        public StringTextBoxHeaderViewModel ModelFileNameVM { get; set; }

        public TextBlockHeaderViewModel ModelFolderPathVM { get; set; }

        public EnumSettableRadiosHeaderViewModel ModelTypeVM { get; set; }

        public ButtonCommand OpenPathCommand { get; private set; }
        /// <summary>
        /// 选择所有训练图像
        /// </summary>
        public ButtonCommand SelectAllTrainingImageCommand { get; private set; }

        /// <summary>
        /// 拍摄训练图像命令.
        /// </summary>
        public ButtonCommand SnapTrainingImageCommand { get; private set; }

        /// <summary>
        /// 添加训练图像命令
        /// </summary>
        public ButtonCommand AddTrainImageCommand { get; private set; }

        /// <summary>
        /// 移除训练图像命令
        /// </summary>
        public ButtonCommand RemoveTrainImageCommand { get; private set; }

        /// <summary>
        /// 训练模型命令
        /// </summary>
        public ButtonCommand TrainModelCommand { get; private set; }

        public ButtonCommand ChangeCategoryCommand { get; private set; }

        public ButtonCommand ChangeTrainedImageCategoryCommand { get; private set; }

        /// <summary>
        /// 添加分类命令
        /// </summary>
        public ButtonCommand AddCategoryCommand { get; private set; }

        public ButtonCommand RemoveCategoryCommand { get; private set; }

        public ButtonCommand RenameCategoryCommand { get; private set; }

        public ButtonCommand ItemCheckCommand { get; private set; }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public ButtonCommand CloseWindowCommand { get; private set; }

        /// <summary>
        /// 上移分类
        /// </summary>
        public ButtonCommand CategoryUpCommand { get; private set; }

        /// <summary>
        /// 下移分类
        /// </summary>
        public ButtonCommand CategoryDownCommand { get; private set; }



        public ObservableCollection<ButtonCommand> TrainingAdditionCommands { get; private set; }

        public ObservableCollection<ModelCategoryItemViewModel> ModelCategoryItemsVM { get; }

        /// <summary>
        /// The setter compares by ID rather than by reference, so assigning a different instance
        /// with the same ID is ignored and raises nothing. Otherwise it recomputes IsItemSelected
        /// for the new category, which gives false when the new value is null.
        /// </summary>
        public ModelCategoryItemViewModel SelectedCategoryItemVM
        {
            get { return _selectedCategoryItemVM; }
            set
            {
                if (_selectedCategoryItemVM != null && value != null 
                    && _selectedCategoryItemVM.ID == value.ID)
                {
                    return;
                }

                _selectedCategoryItemVM = value;
                RaisePropertyChanged("SelectedCategoryItemVM");

                IsItemSelected =  SelectedCategoryItemVM != null && SelectedCategoryItemVM.TrainingItemsVM.Any((p) => p.Selected == true);
            }
        }

        public bool CreateNewModel
        {
            get
            {
                return _createNewModel;
            }
            set
            {
                if (_createNewModel == value)
                {
                    return;
                }
                _createNewModel = value;
                RaisePropertyChanged("CreateNewModel");
            }
        }

        /// <summary>
        /// Raised only on a real change so bindings are not refreshed needlessly.
        /// </summary>
        public  string ModelFileExtension
        {
            get
            {
                return _modelExtension;
            }
            set
            {
                if(_modelExtension == value)
                {
                    return;
                }
                _modelExtension = value;
                RaisePropertyChanged("ModelFileExtension");
            }
        }

        /// <summary>
        /// Whenever the flag changes, the remove and change-category commands are told to re-query
        /// their enabled state. The ?. tolerates either command being null.
        /// </summary>
        public bool IsItemSelected
        {
            get
            {
                return _isItemSelected;
            }
            private set
            {
                if(_isItemSelected == value)
                {
                    return;
                }
                _isItemSelected = value;
                RaisePropertyChanged("IsItemSelected");
                RemoveTrainImageCommand?.RaiseCanExecuteChanged();
                ChangeCategoryCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Resets the snapshot. With needEmpty true the snapshot stays empty, so
        /// IsOrderOrNameChanged reports a change as soon as any category exists: with 3 categories
        /// and an empty snapshot, 3 != 0 returns true.
        /// </summary>
        public void InitializeCategoryItemsCache(bool needEmpty)
        {
            _oldCategoryItems.Clear();

            if (needEmpty)
            {
                return;
            }
            foreach (var item in _trainSetting.CategoryItems)
            {
                _oldCategoryItems.Add(item.Clone());
            }

        }
        public void UnloadModelImageDataSet()
        {
            _atom.UnloadModelImageDataSet();
        }

        /// <summary>
        /// Detaches every handler first so the atom and setting stop calling back. It then cleans
        /// each category view model before clearing the list, and cleans every command. The service
        /// fields are nulled last.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _atom.ModelCategoriesUpdate -= _atom_ModelCategoriesUpdate;
            _trainSetting.ModelCategoriesChanged -= TrainSetting_ModelCategoriesChanged;
            _trainSetting.TrainingItemsChanged -= TrainSetting_TrainingItemsChanged;

            ModelFolderPathVM.Clean();
            ModelFileNameVM.Clean();
            ModelTypeVM.Clean();

            _oldCategoryItems.Clear();
            foreach (ModelCategoryItemViewModel category in ModelCategoryItemsVM)
            {
                category.Clean();
            }
            ModelCategoryItemsVM.Clear();

            OpenPathCommand.Clean();
            SelectAllTrainingImageCommand.Clean();
            SnapTrainingImageCommand.Clean();
            AddTrainImageCommand.Clean();
            RemoveTrainImageCommand.Clean();
            AddCategoryCommand.Clean();
            RemoveCategoryCommand.Clean();
            ChangeCategoryCommand.Clean();
            ChangeTrainedImageCategoryCommand.Clean();
            RenameCategoryCommand.Clean();
            TrainModelCommand.Clean();
            foreach (var item in TrainingAdditionCommands)
            {
                item.Clean();
            }
            TrainingAdditionCommands.Clear();

            ItemCheckCommand.Clean();
            CloseWindowCommand.Clean();
            CategoryUpCommand.Clean();
            CategoryDownCommand.Clean();

            _atom = null;
            _trainSetting = null;
            _selectedCategoryItemVM = null;
            _imageService = null;
        }


        #region Command

        /// <summary>
        /// The folder is created when missing so the process start has an existing path. The
        /// directory path itself is used as the process file name.
        /// </summary>
        private void OnOpenPathCommand(object obj)
        {
            if (!Directory.Exists(_atom.ModelFullDirectory))
            {
                Directory.CreateDirectory(_atom.ModelFullDirectory);
            }
            // 定义一个ProcessStartInfo
            ProcessStartInfo processStartInfo = new ProcessStartInfo(_atom.ModelFullDirectory);

            // 定义一个Process对象
            Process process = new Process();

            // 设置Process对象文件执行属性
            process.StartInfo = processStartInfo;

            process.Start();
        }

        /// <summary>
        /// Sets the flag directly instead of recounting, since every item of the selected category
        /// has just been marked.
        /// </summary>
        private void OnSelectAllTrainingImageCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            foreach (var trainingImage in SelectedCategoryItemVM.TrainingItemsVM)
            {
                trainingImage.Selected = true;
            }
            IsItemSelected = true;
        }

        /// <summary>
        /// Needs a selected category to receive the image. Nothing happens when the atom returns no
        /// current ROI image.
        /// </summary>
        private void OnSnapTrainingImageCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            IVPImage image = _atom.GetCurrentROIImage();
            if (image == null)
            {
                return;
            }
            // The item is only added to the setting. Its view model appears in the category
            // through TrainSetting_TrainingItemsChanged. The image ID comes from the atom's
            // CreateImageID.
            _trainSetting.AddTrainintItem(new TrainItem(image, SelectedCategoryItemVM.ID, _atom.CreateImageID(), null, "NA"));
        }

        private void OnAddTrainingImageCommand(object obj)
        {
            if(SelectedCategoryItemVM == null)
            {
                return;
            }

            // Several files can be picked at once. Each file is loaded as a bitmap, converted, and
            // added as its own training item under the selected category.
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "bmp|*.bmp|jpg|*.jpg|png|*.png|All|*.*";
            ofd.Multiselect = true;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach(var fileName in ofd.FileNames)
                {
                    var bitmap = ImageService.LoadBitmapFromFile(fileName, true);
                    var vpImage = ImageService.BitmapToVPImage(bitmap);
                    _trainSetting.AddTrainintItem(new TrainItem(vpImage, SelectedCategoryItemVM.ID, _atom.CreateImageID(), null, "NA"));
                }
            }
        }

        private void OnRemoveTrainingImageCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            // ToList copies the selection first, so the loop is not walking the live
            // TrainingItemsVM while removals flow back through TrainSetting_TrainingItemsChanged
            // into this category.
            foreach (TrainingItemViewModel trainItem in SelectedCategoryItemVM.TrainingItemsVM.Where((p) => p.Selected == true).ToList())
            {
                _trainSetting.RemoveTrainingItem(trainItem.ItemData);
            }

            // Cleared directly because every selected item has just been removed.
            IsItemSelected = false;
        }

        /// <summary>
        /// Moves the checked training images to a category picked in a dialog. Each image is cloned
        /// under the new ID and added, then the original is removed. Choosing the same category
        /// moves nothing and only recomputes the selection flag.
        /// </summary>
        private void OnChangeCategoryCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            var selectedItemVMs = SelectedCategoryItemVM.TrainingItemsVM.Where((p) => p.Selected == true).ToList();
            if (selectedItemVMs.Count <= 0)
            {
                return;
            }

            var uiService = ServiceManager.Instance.GetService<IUiService>();
            // The owner is used only if the active window implements IContainer<Window>. Otherwise
            // the dialog has no owner and opens centered on the screen.
            var window = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault((x) => x.IsActive) as IContainer<System.Windows.Window>;
            // The dialog gets this instance as DataContext so it can bind to the category list.
            // Its SelectedCategory is read after it closes.
            var changeCategoryWindow = new ChangeCategoryWindow()
            {
                DataContext = this,
                Width = 400,
                Height = 450,
                Owner = (window != null) ? (window).Control : null,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            if (changeCategoryWindow.ShowDialog() == true)
            {
                if (changeCategoryWindow.SelectedCategory != null)
                {
                    int newCategory = changeCategoryWindow.SelectedCategory.ID;
                    if (newCategory != SelectedCategoryItemVM.ID)
                    {
                        foreach (var item in selectedItemVMs)
                        {
                            _trainSetting.AddTrainintItem(item.ItemData.Clone(newCategory, "NA"));
                            _trainSetting.RemoveTrainingItem(item.ItemData);
                        }
                    }
                    IsItemSelected =  SelectedCategoryItemVM.TrainingItemsVM.Any((p) => p.Selected == true);
                }
            }
            // Clearing Owner and DataContext drops the dialog's references to the owning window
            // and to this view model.
            changeCategoryWindow.Owner = null;
            changeCategoryWindow.DataContext = (null);
        }

        /// <summary>
        /// Like OnChangeCategoryCommand, but for one already-trained image passed as the command
        /// parameter. The clone goes into the setting as a new training item, and the original is
        /// removed through the category view model's own trained-image removal rather than through
        /// the setting.
        /// </summary>
        private void OnChangeTrainedImageCategoryCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            if (!(obj is TrainingItemViewModel item))
            {
                return;
            }
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            var window = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault((x) => x.IsActive) as IContainer<System.Windows.Window>;
            var changeCategoryWindow = new ChangeCategoryWindow()
            {
                DataContext = this,
                Width = 400,
                Height = 450,
                Owner = (window != null) ? (window).Control : null,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            if (changeCategoryWindow.ShowDialog() == true)
            {
                if (changeCategoryWindow.SelectedCategory != null)
                {
                    int newCategory = changeCategoryWindow.SelectedCategory.ID;
                    if (newCategory != SelectedCategoryItemVM.ID)
                    {
                        TrainItem newItem = item.ItemData.Clone(newCategory, "NA");
                        _trainSetting.AddTrainintItem(newItem);
                        SelectedCategoryItemVM.OnRemoveTrainedImageCommand(item);
                    }
                    IsItemSelected = SelectedCategoryItemVM.TrainingItemsVM.Any((p) => p.Selected == true);
                }
            }
            changeCategoryWindow.Owner = null;
            changeCategoryWindow.DataContext = (null);
        }

        /// <summary>
        /// The new category's view model is created, appended and selected by
        /// TrainSetting_ModelCategoriesChanged.
        /// </summary>
        private void OnAddCategoryCommand(object obj)
        {
            _trainSetting.AddCategory();
        }

        /// <summary>
        /// The confirmation is asked before the parameter is checked, so a Yes with a parameter
        /// that is not a category view model removes nothing.
        /// </summary>
        private void OnRemoveCategoryCommand(object obj)
        {
            IMessageBoxService messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = messageBoxService.ShowMessageBox(TranslateHelper.Translate("Atom.ELClassify.ModelTraining.Notice"),
                    TranslateHelper.Translate("Atom.ELClassify.RemoveCategoryConfirm"), DALMELIO.Core.Enums.MessageBoxButtonEnum.YesNo);

            if (result != DALMELIO.Core.Enums.MessageBoxResultExtend.Yes)
            {
                return;
            }

            var modelCategoryItemViewModel = obj as ModelCategoryItemViewModel;
            if (modelCategoryItemViewModel != null)
            {
                // Both values are read before RemoveCategory. That call raises
                // ModelCategoriesChanged, whose handler can remove and clean this view model.
                var isNeedCacheRemoveData = modelCategoryItemViewModel.TrainedItemsVM.Count > 0;
                var removeCategoryID = modelCategoryItemViewModel.ID;
                _trainSetting.RemoveCategory(modelCategoryItemViewModel.DataItem);
                // Only categories that already had trained images are queued for removal from the
                // atom's model. Categories holding only new training images need nothing more.
                if (isNeedCacheRemoveData && !_needRemoveCategorys.Contains(removeCategoryID))
                {
                    _needRemoveCategorys.Add(removeCategoryID);
                }
            }
        }

        private void OnRenameCategoryCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            // The validator rejects empty or whitespace names. It also rejects a name held by a
            // different ID in the setting or in the atom's loaded categories, using a
            // case-sensitive comparison. For example, renaming category 2 to "Crack" fails if
            // category 5 is already "Crack", but keeping its own name passes because its own ID is
            // excluded.
            var renameWindowViewModel = new RenameWindowViewModel(
                SelectedCategoryItemVM.Name,
                (newName) => {
                    return !string.IsNullOrEmpty(newName) && !string.IsNullOrEmpty(newName.Trim())
                    && _trainSetting.CategoryItems.Any((p)=>p.Name == newName && p.ID != SelectedCategoryItemVM.ID) == false
                    && _atom.LoadedModelCategoryItems.Any((p) => p.Name == newName && p.ID != SelectedCategoryItemVM.ID) == false;
                },
                (newName) => { SelectedCategoryItemVM.Name = newName; }
                );

            var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // The rename view model is published on the interop service only for the duration of
            // the popup call, then cleared.
            realTimeInteropService.RenameWindowViewModel = renameWindowViewModel;
            var windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            windowPopupService.ShowDialogWindow(DALMELIO.Models.Base.Specific.Enums.WindowType.RealTime_RenameWindow);
            realTimeInteropService.RenameWindowViewModel = null;
        }

        private void OnTrainModelCommand(object obj)
        {
            // A name made only of an extension, such as ".Smod", has an empty base name and is
            // rejected with a logged error code before any state changes.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(_trainSetting.ModelFileName)))
            {
                RunningLog.ShowError("0x00450016");
                return;
            }

            //更新分组映射
            (_atom.Setting as AtomELClassifySetting).UpdateCategoryMap();

            //普通模型 包含训练集

            var trainingItems = _trainSetting.GetAllTrainingItems();

            // Applies the deferred category removals to the atom. They run, and the queue is
            // cleared, even if TrainModel below later fails.
            foreach (int removeCategoryID in _needRemoveCategorys)
            {
                // Pauses 50 ms on the calling thread per queued ID, so three queued categories add
                // about 150 ms.
                System.Threading.Thread.Sleep(50);

                //移除模型分类
                _atom.RemoveCategory(removeCategoryID);
            }
            _needRemoveCategorys.Clear();

            //移除模型分类中的图像
            var removeImages = new List<TrainItem>();
            // Collects the trained images that each category view model has marked for removal,
            // across all categories.
            foreach (var categoryVM in ModelCategoryItemsVM)
            {
                removeImages.AddRange(categoryVM.NeedRemoveTrainedItemsVM.Select((p)=>p.ItemData));
            }

            if (removeImages.Count > 0)
            {
                _atom.RemoveTrainedItem(removeImages);
            }

            // On failure the error is logged and the method returns before the snapshot refresh,
            // so closing still sees the changes as pending.
            if (!_atom.TrainModel(trainingItems, CreateNewModel, true, out var error))
            {
                RunningLog.ShowError(error, Atom.DisplayName);
                return;
            }

            // After a successful training the current order and names become the new baseline for
            // IsOrderOrNameChanged.
            InitializeCategoryItemsCache(false);
        }

        /// <summary>
        /// Expects the window's closing arguments wrapped in a CommandParameterArgs, and quits
        /// silently on anything else. Pending work means any untrained training image, any trained
        /// image queued for removal, any queued category removal, or a changed category order or
        /// name.
        /// </summary>
        private void OnCloseWindowCommand(object obj)
        {
            // 参数校验
            if (!(obj is CommandParameterArgs wdArgs))
            {
                return;
            }
            if (!(wdArgs.EventArgs is CancelEventArgs cancelArgs))
            {
                return;
            }

            var needRemoveImages = ModelCategoryItemsVM.Any((category) => (category.TrainingItemsVM.Count > 0 || category.NeedRemoveTrainedItemsVM.Count > 0));
            if (needRemoveImages || _needRemoveCategorys.Count > 0 || IsOrderOrNameChanged())
            {
                IMessageBoxService messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var r = messageBoxService.ShowMessageBox(TranslateHelper.Translate("Atom.ELClassify.ModelTraining.Notice"),
                   TranslateHelper.Translate("Atom.ELClassify.ModelTraining.IsNeedTrainBeforeClose"), DALMELIO.Core.Enums.MessageBoxButtonEnum.YesNo);
                // Answering No cancels the close and keeps the window open. Yes closes and
                // discards the pending removals and renames.
                if (r == DALMELIO.Core.Enums.MessageBoxResultExtend.No)
                {
                    cancelArgs.Cancel = true;
                    return;
                }
                _needRemoveCategorys.Clear();

                // Names are restored by matching IDs, so categories absent from the snapshot keep
                // their names. Category order and untrained training images are not reverted here.
                for (int i = 0; i < _oldCategoryItems.Count; i++)
                {
                    var updateItem = ModelCategoryItemsVM.FirstOrDefault((p) => p.ID == _oldCategoryItems[i].ID);
                    if (updateItem != null)
                    {
                        updateItem.Name = _oldCategoryItems[i].Name;
                    }
                }
                _oldCategoryItems.Clear();

                foreach (ModelCategoryItemViewModel category in ModelCategoryItemsVM)
                {
                    // Each category gives back the trained images it had queued for removal.
                    category.CancelRemoveTrainedItem();
                }
            }

        }

        /// <summary>
        /// Run when a training item's check box toggles, so the dependent commands re-evaluate.
        /// </summary>
        public void OnItemCheckCommand(object obj)
        {
            if (SelectedCategoryItemVM == null)
            {
                return;
            }

            IsItemSelected =  SelectedCategoryItemVM.TrainingItemsVM.Any((p) => p.Selected == true);
        }

        /// <summary>
        /// Does nothing at the last position. Arguments evaluate left to right, so index 2 calls
        /// MoveCategory(2, 3). The list itself moves when the setting raises its Update event.
        /// </summary>
        private void OnCategoryDownCommand(object obj)
        {
            if (SelectedCategoryItemVM == null || ModelCategoryItemsVM.IndexOf(SelectedCategoryItemVM) == ModelCategoryItemsVM.Count - 1)
            {
                return;
            }

            int index = ModelCategoryItemsVM.IndexOf(SelectedCategoryItemVM);
            _trainSetting.MoveCategory(index, ++index);
        }

        /// <summary>
        /// Does nothing at position 0. For index 2 this calls MoveCategory(2, 1).
        /// </summary>
        private void OnCategoryUpCommand(object obj)
        {
            if (SelectedCategoryItemVM == null || ModelCategoryItemsVM.IndexOf(SelectedCategoryItemVM) == 0)
            {
                return;
            }
            int index = ModelCategoryItemsVM.IndexOf(SelectedCategoryItemVM);
            _trainSetting.MoveCategory(index, --index);
        }

        /// <summary>
        /// ELClassifyTrainingSetting中的训练集合改变回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrainSetting_TrainingItemsChanged(object sender, CollectionChangedArgs<TrainItem> e)
        {
            if (e.AddedItems.Count > 0)
            {
                foreach (var item in e.AddedItems)
                {
                    ModelCategoryItemViewModel itemVM = ModelCategoryItemsVM.FirstOrDefault((p) => p.ID == item.CategoryID);

                    if (itemVM != null)
                    {
                        itemVM.AddTrainingItem(item);
                    }
                }
            }

            if (e.RemovedItems.Count > 0)
            {
                foreach (var item in e.RemovedItems)
                {
                    ModelCategoryItemViewModel itemVM = ModelCategoryItemsVM.FirstOrDefault((p) => p.ID == item.CategoryID);
                    if (itemVM != null)
                    {
                        itemVM.RemoveTrainingItem(item.ID);
                    }
                }
            }
        }

        /// <summary>
        /// ELClassifyTrainingSetting中的元件分组改变回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrainSetting_ModelCategoriesChanged(object sender, CollectionChangedArgs<ModelCategoryItem> e)
        {
            // Update mode is a move: only the first added item is used, and its view model is
            // reinserted at e.Index.
            if (e.Mode == CollectionChangedMode.Update)
            {
                ModelCategoryItem updatedItem = e.AddedItems[0];
                ModelCategoryItemViewModel updatedItemVM = ModelCategoryItemsVM.FirstOrDefault((p) => p.ID == updatedItem.ID);
                if (updatedItemVM != null)
                {
                    // The insert happens after the removal, so e.Index counts positions in the
                    // shortened list. Moving index 2 to 3 in five items removes it, leaving four,
                    // then inserts it at position 3.
                    ModelCategoryItemsVM.Remove(updatedItemVM);
                    ModelCategoryItemsVM.Insert(e.Index, updatedItemVM);
                    // When the moved category was already selected, the setter sees the same ID
                    // and raises nothing.
                    SelectedCategoryItemVM = updatedItemVM;
                }
            }
            else
            {
                // Each added category gets a view model with the atom's thumbnail for its ID and
                // becomes the selection. With several added at once, the last one stays selected.
                if (e.AddedItems.Count > 0)
                {
                    foreach (var item in e.AddedItems)
                    {
                        ModelCategoryItemViewModel itemVM = new ModelCategoryItemViewModel(item, _atom.GetCategoryThumbnail(item.ID));
                        ModelCategoryItemsVM.Add(itemVM);
                        SelectedCategoryItemVM = itemVM;
                    }
                }

                if (e.RemovedItems.Count > 0)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        ModelCategoryItemViewModel itemVM = ModelCategoryItemsVM.FirstOrDefault((p) => p.ID == item.ID);
                        if (itemVM != null)
                        {
                            ModelCategoryItemsVM.Remove(itemVM);
                            // The selection is cleared before the view model is cleaned, so
                            // nothing stays bound to a cleaned instance.
                            if (SelectedCategoryItemVM != null && SelectedCategoryItemVM.ID == itemVM.ID)
                            {
                                SelectedCategoryItemVM = null;
                            }
                            itemVM.Clean();
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// Only a Replace of the atom's categories is acted on. It sets CreateNewModel to true when
        /// the atom has no model and false when it has one.
        /// </summary>
        private void _atom_ModelCategoriesUpdate(object sender, CollectionChangedArgs<ModelCategoryItem> e)
        {
            if(e.Mode == CollectionChangedMode.Replace)
            {
               CreateNewModel = !_atom.HasModel;
            }
        }

        /// <summary>
        /// COMMON_0 and any value not listed map to ".Smod". Only FAST_1 gives ".Qmod".
        /// </summary>
        private string ModelTypeToExtension()
        {
            switch (_trainSetting.ModelType)
            {
                case DalreNo_Enum_ELToolModelType_Advanced.COMMON_0:
                    return ".Smod";
                case DalreNo_Enum_ELToolModelType_Advanced.FAST_1:
                    return ".Qmod";
                default:
                    return ".Smod";
            }
        }

        /// <summary>
        /// 判断顺序或名称是否改变了
        /// </summary>
        /// <returns></returns>
        private bool IsOrderOrNameChanged()
        {
            if(ModelCategoryItemsVM.Count != _oldCategoryItems.Count)
            {
                return true;
            }

            for (int i = 0; i < ModelCategoryItemsVM.Count; i++)
            {
                if (ModelCategoryItemsVM[i].ID != _oldCategoryItems[i].ID 
                    || ModelCategoryItemsVM[i].Name != _oldCategoryItems[i].Name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolved from the service manager on first access and reused afterwards.
        /// </summary>
        private IImageService ImageService
        {
            get
            {
                if (_imageService == null)
                {
                    _imageService = ServiceManager.Instance.GetService<IImageService>();
                }
                return _imageService;
            }
        }
        #endregion
    }

   
}
