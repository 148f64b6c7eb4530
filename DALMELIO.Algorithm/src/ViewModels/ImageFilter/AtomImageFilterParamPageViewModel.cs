/*
 * Edits an ordered list of image filter settings stored in the operator's AtomSettingImageFilter.
 * Each ImageFilterSetting in _setting.FilterSettings gets one AtomImageFilterParamSettingViewModel
 * in ParamSettingViewmodels, and the constructor builds them in the same order. The add, delete,
 * move-up and move-down commands change both lists together, so index i in the view-model
 * collection and index i in FilterSettings keep pointing at the same filter. Moves run through the
 * main dispatcher because the observable collection is bound to the UI. OnClean releases the child
 * view models and the add and delete commands.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Algorithm.Models.ImageFilter;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.ImageFilter
{
    /// <summary>
    /// 滤波算子的【参数设置】页
    /// </summary>
    public class AtomImageFilterParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// The row that delete, move up and move down act on; null when the list is empty.
        /// </summary>
        private AtomImageFilterParamSettingViewModel _selectedParamSetting;
        /// <summary>
        /// Model whose FilterSettings list matches ParamSettingViewmodels position by position; the
        /// move and delete commands edit it in place.
        /// </summary>
        private AtomSettingImageFilter _setting;

        public override string DataTemplateKey => "AtomAlgo.imageFilter.SettingPage.DataTemplate";

        public ButtonCommand AddParamSettingCommand { get; set; }


        public ButtonCommand DeleteParamSettingCommand { get; set; }

        public ButtonCommand MoveUpCommand { get; set; }

        public ButtonCommand MoveDownCommand { get; set; }


        public AtomImageFilterParamSettingViewModel SelectedParamSetting
        {
            get => _selectedParamSetting;
            set
            {
                _selectedParamSetting = value;
                RaisePropertyChanged(nameof(SelectedParamSetting));
            }
        }

        public ObservableCollection<AtomImageFilterParamSettingViewModel> ParamSettingViewmodels
        {
            get;
            private set;
        } = new ObservableCollection<AtomImageFilterParamSettingViewModel>();

        public AtomImageFilterParamPageViewModel(AtomAlgoSettingViewModelBase parent)
            : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            // The parent's Setting must be an AtomSettingImageFilter; otherwise the cast gives
            // null and reading FilterSettings in the loop below throws.
            _setting = parent.Setting as AtomSettingImageFilter;

            AddParamSettingCommand = new ButtonCommand
                                     ("Add", AddParamSetting) { Icon = IconEnum.Add };

            DeleteParamSettingCommand = new ButtonCommand
           ("Delete", DeleteParamSetting) { Icon = IconEnum.Delete };
            MoveUpCommand = new ButtonCommand("MoveUp", MoveUp) { Icon = IconEnum.MoveUp };
            MoveDownCommand = new ButtonCommand("MoveDown", MoveDown) { Icon = IconEnum.MoveDown };
            // Appending in list order keeps each view model at the same index as its filter
            // setting.
            foreach (var filterSetting in _setting.FilterSettings)
            {
                AppendParamSettingViewModel(filterSetting);
            }
            // Preselects the first row, or null when there are no filters.
            SelectedParamSetting = ParamSettingViewmodels.FirstOrDefault();
        }

        /// <summary>
        /// Swaps the selected row with the row below it, in both the view-model collection and
        /// FilterSettings. The selection stays on the moved row. Example: with three rows and index
        /// 1 selected, rows 1 and 2 swap and the selection ends at index 2.
        /// </summary>
        private void MoveDown(object obj)
        {
            if (SelectedParamSetting != null)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    int selectedIndex = ParamSettingViewmodels.IndexOf(SelectedParamSetting);
                    // The last row (index Count - 1) cannot move down; this check also keeps the
                    // index + 1 access in range.
                    if (selectedIndex < ParamSettingViewmodels.Count - 1)
                    {
                        var nextSetting = ParamSettingViewmodels[selectedIndex + 1];
                        ParamSettingViewmodels[selectedIndex + 1] = SelectedParamSetting;
                        ParamSettingViewmodels[selectedIndex] = nextSetting;
                        // Selection is set again to the moved item at its new index, which raises
                        // PropertyChanged for SelectedParamSetting.
                        SelectedParamSetting = ParamSettingViewmodels[selectedIndex + 1];

                        // Applies the same swap to the model, using the index taken from the
                        // view-model collection; this only works while both lists stay aligned.
                        var nextFilter = _setting.FilterSettings[selectedIndex + 1];
                        _setting.FilterSettings[selectedIndex + 1] = _setting.FilterSettings[selectedIndex];
                        _setting.FilterSettings[selectedIndex] = nextFilter;
                    }
                });
            }
        }

        /// <summary>
        /// Mirror of MoveDown that swaps the selected row with the one above it. Index 0 or no
        /// selection leaves both lists unchanged.
        /// </summary>
        private void MoveUp(object obj)
        {
            if (SelectedParamSetting != null)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    int selectedIndex = ParamSettingViewmodels.IndexOf(SelectedParamSetting);
                    if (selectedIndex > 0)
                    {
                        var preSetting = ParamSettingViewmodels[selectedIndex - 1];
                        ParamSettingViewmodels[selectedIndex - 1] = SelectedParamSetting;
                        ParamSettingViewmodels[selectedIndex] = preSetting;
                        SelectedParamSetting = ParamSettingViewmodels[selectedIndex - 1];

                        var preFilter = _setting.FilterSettings[selectedIndex - 1];
                        _setting.FilterSettings[selectedIndex - 1] = _setting.FilterSettings[selectedIndex];
                        _setting.FilterSettings[selectedIndex] = preFilter;
                    }
                });
            }
        }

        /// <summary>
        /// Children are cleaned before the collection is cleared, because after Clear it no longer
        /// holds references to them.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var item in ParamSettingViewmodels)
            {
                item.Clean();
            }
            ParamSettingViewmodels.Clear();
            SelectedParamSetting = default(AtomImageFilterParamSettingViewModel);
            AddParamSettingCommand.Clean();
            DeleteParamSettingCommand.Clean();
        }

        /// <summary>
        /// Refuses to delete when one row or fewer remains and shows a translated message, so at
        /// least one filter setting always stays. Otherwise it removes the selected row from both
        /// lists, cleans it and selects the first remaining row.
        /// </summary>
        private void DeleteParamSetting(object obj)
        {
            if (ParamSettingViewmodels.Count <= 1)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info",
                                                                                        TranslateHelper.Translate(
                                                                                            "Atom.ImageFilter.CanNotDeleteSetting"),
                                                                                        MessageBoxButtonEnum.OK, true);
                return;
            }
            if (SelectedParamSetting != null)
            {
                var toBeDeleted = SelectedParamSetting;
                // Removes the child's own setting object by reference, so the order of the
                // remaining entries stays aligned in both lists.
                _setting.FilterSettings.Remove(toBeDeleted._setting);
                ParamSettingViewmodels.Remove(toBeDeleted);
                toBeDeleted.Clean();
                SelectedParamSetting = ParamSettingViewmodels.FirstOrDefault();
            }
        }

        /// <summary>
        /// Numbers the new filter one above the largest integer found after the last '_' in the
        /// existing FilterName values; a name without a parsable suffix counts as 0. Example: names
        /// ending in _1 and _3 give 4.
        /// </summary>
        private void AddParamSetting(object obj)
        {
            var indexs = _setting.FilterSettings.Select(x =>
            {
                var strs = x.FilterName.Split('_').LastOrDefault();
                if (strs != null && int.TryParse(strs, out int index))
                {
                    return index;
                }
                return 0;
            }).ToList();

            // Default used when FilterSettings is empty; calling Max on an empty list would throw.
            int startIndex = 1;
            if (indexs.Count > 0)
            {
                startIndex = indexs.Max() + 1;
            }

            // The setting goes to the end of the model list, and its view model goes to the end of
            // the view list, so both lists keep the same length and order.
            var paramSetting = new ImageFilterSetting(startIndex);
            _setting.FilterSettings.Add(paramSetting);
            AppendParamSettingViewModel(paramSetting);
        }

        /// <summary>
        /// Creates a child view model bound to Parent and the given setting and appends it to the
        /// view list only. The caller must add the setting to FilterSettings itself to keep the
        /// lists aligned.
        /// </summary>
        public void AppendParamSettingViewModel(ImageFilterSetting paramSetting)
        {
            var ParamSettingVM = new AtomImageFilterParamSettingViewModel(Parent, paramSetting);
            ParamSettingViewmodels.Add(ParamSettingVM);
        }
    }
}
