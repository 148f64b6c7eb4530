/*
 * Wraps one MPA data group for display and keeps a collection of item view models in step with the
 * group's DataTemplates. The constructor subscribes to the model collection's change callback and
 * wraps the items already present. Later adds, removes and moves on the model arrive through
 * DataTemplatesChanged and are mirrored by Add, Remove and ChangeIndex. Changing the selected item
 * first closes the videos of the item selected before it. OnClean detaches the callback and cleans
 * every child, after which the collection is null and the instance must not be used again.
 */
namespace DALMELIO.Presentation.ViewModels.MPA
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Interfaces;
    using DALMELIO.Core.Collections;

    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Infrastructure.Interfaces;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Models.Base.Specific.MPA;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Log;
    using DALMELIO.Services.Zalnovio.MPA;

    public class MPAItemGroupViewModel : ViewModel
    {
        public MPAItemGroupViewModel(IMPADataGroup mpaDataGroup, bool isRunningMode)
        {
            _mpaDataGroup = mpaDataGroup;
            this._isRunningMode = isRunningMode;
            _dataTemplates = new ObservableCollection<MPADataViewModel>();
            // With a null group the view model stays empty and unsubscribed. Data is then null,
            // and DisplayName would dereference null, so callers need a real group for anything
            // beyond an empty view.
            if (mpaDataGroup == null)
            {
                return;
            }

            mpaDataGroup.Setting.DataTemplates.CollectionChangedCallback += DataTemplatesChanged;
            // Existing items are wrapped in their model order, so view model positions match model
            // positions. ChangeIndex relies on this when it moves items by index.
            foreach (var item in mpaDataGroup.Setting.DataTemplates)
            {
                this.Add(item);
            }
        }

        public IMPADataGroup Data
        {
            get
            {
                return _mpaDataGroup;
            }
        }

        public string DisplayName
        {
            get
            {
                return _mpaDataGroup.DisplayName;
            }

            set
            {
                if (_mpaDataGroup.DisplayName != value)
                {
                    _mpaDataGroup.DisplayName = value;
                    this.RaisePropertyChanged(nameof(this.DisplayName));
                }
            }
        }

        public ObservableCollection<MPADataViewModel> DataTemplates
        {
            get
            {
                return _dataTemplates;
            }

            set
            {
                if (_dataTemplates != value)
                {
                    _dataTemplates = value;
                    this.RaisePropertyChanged(nameof(this.DataTemplates));
                }
            }
        }

        public MPADataViewModel SelectedImageData
        {
            get
            {
                return _selectedImageData;
            }

            set
            {
                if (_selectedImageData != value)
                {
                    // Before the field changes, the outgoing item's template and current videos
                    // are closed. A null previous selection is skipped inside CloseVidieo.
                    CloseVidieo(_selectedImageData);
                    _selectedImageData = value;
                    this.RaisePropertyChanged(nameof(this.SelectedImageData));
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    this.RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public void Add(IMPAData data)
        {
            // Each new view model is appended at the end and gets this group and the running-mode
            // flag given to the constructor.
            var dataViewModel = new MPADataViewModel(_mpaDataGroup, data, _isRunningMode);
            this.DataTemplates.Add(dataViewModel);
        }

        public void Remove(IMPAData data)
        {
            // Matching is by DisplayName, so if several items share a name, the first one in the
            // collection is removed and cleaned.
            var dataViewModel = this.DataTemplates.FirstOrDefault(p => p.DisplayName == data.DisplayName);
            if (dataViewModel != null)
            {
                var index = DataTemplates.IndexOf(dataViewModel);
                this.DataTemplates.Remove(dataViewModel);
                dataViewModel.Clean();

                // Selection moves to the item that slid into the removed slot, else to the new
                // last item, else to nothing. Example: with 3 items, removing index 1 selects the
                // old third item, now at 1. Removing index 2 leaves a count of 2, so the last item
                // at index 1 is selected.
                if (DataTemplates.Count > 0)
                {
                    if (DataTemplates.Count > index)
                    {
                        this.SelectedImageData = DataTemplates[index];
                    }
                    else
                    {
                        this.SelectedImageData = DataTemplates.Last();
                    }
                }
                else
                {
                    this.SelectedImageData = null;
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();

            if (_mpaDataGroup != null)
            {
                // Detaching the callback stops the model from calling into this instance after it
                // has been cleaned.
                _mpaDataGroup.Setting.DataTemplates.CollectionChangedCallback -= DataTemplatesChanged;
            }

            foreach (var item in this.DataTemplates)
            {
                item.Clean();
            }

            _dataTemplates = null;
            _selectedImageData = null;
        }

        private IMPADataGroup _mpaDataGroup;

        private ObservableCollection<MPADataViewModel> _dataTemplates;

        private MPADataViewModel _selectedImageData;

        private bool _isSelected;

        private bool _isRunningMode = true;

        private void ChangeIndex(int oldIndex, int newIndex)
        {
            // ElementAt throws for an index outside the collection. newIndex applies after the
            // removal, so moving from 0 to 2 in [A, B, C] gives [B, C, A].
            var model = this.DataTemplates.ElementAt(oldIndex);
            if (model != null)
            {
                this.DataTemplates.Remove(model);
                this.DataTemplates.Insert(newIndex, model);
            }
        }

        private void CloseVidieo(MPADataViewModel dataViewModel)
        {
            if (_mpaDataGroup == null || dataViewModel == null)
            {
                return;
            }

            dataViewModel.TemplateVM.CloseVideo();
            dataViewModel.CurrentVM.CloseVideo();
        }

        private void DataTemplatesChanged(object sender, CollectionChangedArgs<IMPAData> e)
        {
            // A move is handled on its own and returns early. Other notifications process
            // additions before removals, and added items are appended at the end rather than
            // placed at e.Index.
            if (e.Mode == CollectionChangedMode.Move)
            {
                this.ChangeIndex(e.OldIndex, e.Index);
                return;
            }

            if (e.AddedItems.Any())
            {
                foreach (var item in e.AddedItems)
                {
                    this.Add(item);
                }
            }

            if (e.RemovedItems.Any())
            {
                foreach (var item in e.RemovedItems)
                {
                    this.Remove(item);
                }
            }
        }

    }
}
