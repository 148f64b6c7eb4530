/*
 * Presents one classification category for editing. It wraps a ModelCategoryItem and mirrors its
 * trained and training items as two lists of TrainingItemViewModel. Selection in the two lists is
 * exclusive and drives DisplayImage, so the preview shows whichever item was picked last. Removing
 * a trained image takes it out of both the list and the model at once, but keeps it in
 * NeedRemoveTrainedItemsVM so CancelRemoveTrainedItem can put it back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    public class ModelCategoryItemViewModel : ViewModel
    {
        private ModelCategoryItem _item;

        public string Name
        {
            get => _item != null ? _item.Name : string.Empty;
            set
            {
                if (_item == null || _item.Name == value) { return; }
                _item.Name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// TrainedCount comes from the model while TrainingCount comes from the view list, so each
        /// is refreshed by raising its own name after list changes.
        /// </summary>
        public int TrainedCount => _item != null ? _item.TrainedCount : 0;

        public int TrainingCount => TrainingItemsVM.Count;

        public IVPImage FirstTrainedImage { get; private set; }

        public string FirstTrainedImageSize
        {
            get 
            {
                if (null != FirstTrainedImage)
                {
                    // Example: a 640 by 480 thumbnail gives 640*480; without a thumbnail the text
                    // is empty.
                    return $"{FirstTrainedImage.Width}*{FirstTrainedImage.Height}";
                }
                return string.Empty;
            }
        }

        public int ID => _item != null ? _item.ID : 0;

        public ButtonCommand RemoveTrainedImageCommand { get; private set; }

        public ModelCategoryItemViewModel(ModelCategoryItem modelCategoryItem, IVPImage thumbnail)
        {
            FirstTrainedImage = thumbnail;
            _item = modelCategoryItem;
            var trainedVMs = new ObservableCollection<TrainingItemViewModel>();
            foreach (var itemData in _item.TrainedItems)
            {
                var vm = new TrainingItemViewModel(itemData);
                trainedVMs.Add(vm);
            }
            TrainedItemsVM = trainedVMs;

            var trainingVMs = new ObservableCollection<TrainingItemViewModel>();
            foreach (var itemData in _item.TrainingItems)
            {
                var vm = new TrainingItemViewModel(itemData);
                trainingVMs.Add(vm);
            }
            TrainingItemsVM = trainingVMs;
            NeedRemoveTrainedItemsVM = new List<TrainingItemViewModel>();

            RemoveTrainedImageCommand = new ButtonCommand("RemoveTrainedImage", OnRemoveTrainedImageCommand)
            {
                Icon = IconEnum.ICON_DEL,
                Description = "Atom.ELClassify.Tooltip.RemoveTrainedImage"
            };
        }

        public ObservableCollection<TrainingItemViewModel> TrainedItemsVM { get; set; }
        private TrainingItemViewModel _selectedTrainedItemVM;
        public TrainingItemViewModel SelectedTrainedItemVM
        {
            get => _selectedTrainedItemVM;
            set
            {
                // Picking an item with the same ID as the current one does nothing. Otherwise the
                // training selection is cleared, this one is set, and DisplayImage follows it,
                // becoming null when the value is null.
                if (_selectedTrainedItemVM != null && value != null && _selectedTrainedItemVM.ID == value.ID) { return; }
                _selectedTrainingItemVM = null;
                RaisePropertyChanged(nameof(SelectedTrainingItemVM));
                _selectedTrainedItemVM = value;
                RaisePropertyChanged();
                DisplayImage = _selectedTrainedItemVM?.Image;
                RaisePropertyChanged(nameof(DisplayImage));
            }
        }

        public ObservableCollection<TrainingItemViewModel> TrainingItemsVM { get; set; }
        private TrainingItemViewModel _selectedTrainingItemVM;
        public TrainingItemViewModel SelectedTrainingItemVM
        {
            get => _selectedTrainingItemVM;
            set
            {
                if (_selectedTrainingItemVM != null && value != null && _selectedTrainingItemVM.ID == value.ID) { return; }
                // Example: with a trained item shown, selecting a training item clears the trained
                // selection and switches DisplayImage to the training item's image.
                _selectedTrainedItemVM = null;
                RaisePropertyChanged(nameof(SelectedTrainedItemVM));
                _selectedTrainingItemVM = value;
                RaisePropertyChanged();
                DisplayImage = _selectedTrainingItemVM?.Image;
                RaisePropertyChanged(nameof(DisplayImage));
            }
        }

        public List<TrainingItemViewModel> NeedRemoveTrainedItemsVM { get; set; }

        /// <summary>
        /// Editing is allowed only while the category has no trained items.
        /// </summary>
        public bool CanEdit => TrainedItemsVM.Count == 0;

        public IVPImage DisplayImage { get; set; }


        /// <summary>
        /// The first training item added while nothing is selected becomes the selection, which
        /// also clears any trained selection and updates DisplayImage.
        /// </summary>
        public void AddTrainingItem(TrainItem item)
        {
            var vm = new TrainingItemViewModel(item);
            TrainingItemsVM.Add(vm);
            if (null == SelectedTrainingItemVM)
            {
                SelectedTrainingItemVM = vm;
            }
            RaisePropertyChanged(nameof(TrainingCount));
        }

        /// <summary>
        /// An unknown ID leaves the list unchanged but still raises TrainingCount. A removed item
        /// that was selected is deselected before it is cleaned, which also sets DisplayImage to
        /// null.
        /// </summary>
        public void RemoveTrainingItem(Guid itemID)
        {
            var vm = TrainingItemsVM.FirstOrDefault(p => p.ID == itemID);
            if (null != vm)
            {
                TrainingItemsVM.Remove(vm);
                if (null != SelectedTrainingItemVM && SelectedTrainingItemVM.ID == vm.ID)
                {
                    SelectedTrainingItemVM = null;
                }
                vm.Clean();
            }
            RaisePropertyChanged(nameof(TrainingCount));
        }

        /// <summary>
        /// Restores every staged trained item to both the view list and the model's TrainedItems.
        /// Items are appended at the end rather than at their former places, and the staging list
        /// is then emptied.
        /// </summary>
        public void CancelRemoveTrainedItem()
        {
            foreach (var item in NeedRemoveTrainedItemsVM)
            {
                TrainedItemsVM.Add(item);
                DataItem.TrainedItems.Add(item.ItemData);
            }
            NeedRemoveTrainedItemsVM.Clear();
        }

        /// <summary>
        /// Only items currently in TrainedItemsVM are handled. The item is not cleaned here because
        /// CancelRemoveTrainedItem may restore it.
        /// </summary>
        public void OnRemoveTrainedImageCommand(object obj)
        {
            if (obj is TrainingItemViewModel vm && TrainedItemsVM.Contains(vm))
            {
                TrainedItemsVM.Remove(vm);
                if (null != SelectedTrainedItemVM && SelectedTrainedItemVM.ID == vm.ID)
                {
                    SelectedTrainedItemVM = null;
                }
                DataItem.TrainedItems.Remove(vm.ItemData);
                RaisePropertyChanged(nameof(TrainedCount));
                NeedRemoveTrainedItemsVM.Add(vm);
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Staged removed items are cleaned too, since they are no longer in either visible
            // list.
            foreach (var vm in TrainedItemsVM)
            {
                vm.Clean();
            }
            foreach (var vm in TrainingItemsVM)
            {
                vm.Clean();
            }
            foreach (var vm in NeedRemoveTrainedItemsVM)
            {
                vm.Clean();
            }
            TrainedItemsVM.Clear();
            TrainingItemsVM.Clear();
            NeedRemoveTrainedItemsVM.Clear();
            _selectedTrainingItemVM = null;
            _selectedTrainedItemVM = null;

            RemoveTrainedImageCommand?.Clean();
            FirstTrainedImage = null;
            DisplayImage = null;
            _item = null;

        }

        public ModelCategoryItem DataItem => _item;
    }
}
