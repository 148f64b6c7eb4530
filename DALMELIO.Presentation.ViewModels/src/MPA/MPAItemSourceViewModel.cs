/*
 * Keeps an observable list of MPAItemGroupViewModel built from a setting's DataTemplates, four
 * wizard steps and one shared MPADataControlViewModel table. The constructor subscribes to the
 * setting's collection callback, resets each current data to its template in running mode, then
 * calls LoadBase, which builds the groups in a task under a progress wizard. Choosing an item
 * through CurrentSelected or SelectedImageData stops the old item's video, rebinds the table,
 * calls the UpdateSelected hook and goes back to the first step, which hands the step and the data
 * to edit to the table. Until OnClean, adds, removes and moves in the setting are mirrored by Add,
 * Remove and ChangeIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Services.Zalnovio.MPA;
using static System.Net.Mime.MediaTypeNames;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    /// <summary>
    /// Base list of groups and wizard steps for one setting; it follows changes to the setting's
    /// collection until it is cleaned.
    /// </summary>
    public class MPAItemSourceViewModel : ViewModel
    {
        #region 变量
        /// <summary>
        /// Replaced as a whole by LoadBase and set to null by OnClean, so reading it after cleanup
        /// fails.
        /// </summary>
        private ObservableCollection<MPAItemGroupViewModel> _groupTemplates;
        private MPADataViewModel _selectedImageData;
        private IMPASetting<IMPADataGroup> _setting;
        /// <summary>
        /// Holds whatever the view selected; only an MPADataViewModel value also becomes
        /// SelectedImageData.
        /// </summary>
        private ViewModel _currentSelected;
        private StepItemViewModel _selectedStepItem;
        /// <summary>
        /// Created in the constructor because the SelectedImageData setter calls it without a null
        /// check.
        /// </summary>
        private MPADataControlViewModel _tableItems;
        private Dispatcher _currentDispatcher;
        /// <summary>
        /// Chooses whether the table edits current or template data, and is passed to every group
        /// view model.
        /// </summary>
        private bool _isRunningMode = true;
        /// <summary>
        /// Only stored and notified here; no shown code reads it.
        /// </summary>
        private bool _canEdit = true;

        #endregion

        public MPAItemSourceViewModel(IMPASetting<IMPADataGroup> setting, bool isRunningMode)
        {
            _setting = setting;

            // Removed again only in OnClean.
            setting.DataTemplates.CollectionChangedCallback += DataTemplatesChanged;
            _groupTemplates = new ObservableCollection<MPAItemGroupViewModel>();
            // Captured so that later collection changes raised on other threads are applied on the
            // thread that built the view model.
            _currentDispatcher = Dispatcher.CurrentDispatcher;
            // Must be set before LoadBase, which passes it to every group it builds.
            _isRunningMode = isRunningMode;

            _tableItems = new MPADataControlViewModel();
            // Four steps in fixed order; index 0 is where every selection change returns, and only
            // the last has HasNextStep false.
            this.StepItems = new List<StepItemViewModel>()
            {
                new StepItemViewModel(){ Index=1, Title=TranslateHelper.Translate("Device"),Status=ConfigStatus.None, HasNextStep = true},
                new StepItemViewModel(){ Index=2, Title=TranslateHelper.Translate("MPA.View"),Status=ConfigStatus.None, HasNextStep = true},
                new StepItemViewModel(){ Index=3, Title=TranslateHelper.Translate("MPA.Focus"),Status=ConfigStatus.None, HasNextStep = true},
                new StepItemViewModel(){ Index=4, Title=TranslateHelper.Translate("Light.Intensity"),Status=ConfigStatus.None, HasNextStep = false}
            };

            if (isRunningMode)
            {
                // Copying must happen before LoadBase so the view models are built from the reset
                // current data.
                CloneROIToCurrent(setting);
            }

            // GroupTemplates is filled inside the task that LoadBase starts, not in this
            // constructor body.
            LoadBase();
        }

        #region 属性
        /// <summary>
        /// Protected so derived classes reach the same setting object.
        /// </summary>
        protected IMPASetting<IMPADataGroup> Setting
        {
            get => _setting;
        }

        public bool IsRunningMode => _isRunningMode;

        public ObservableCollection<MPAItemGroupViewModel> GroupTemplates
        {
            get => _groupTemplates;
            set
            {
                // Reference comparison; only replacing the whole collection notifies here, and
                // item changes come through the collection's own events.
                if (_groupTemplates != value)
                {
                    _groupTemplates = value;
                    RaisePropertyChanged("GroupTemplates");
                }
            }
        }

        public bool CanEdit
        {
            get => _canEdit;
            set
            {
                _canEdit = value;
                RaisePropertyChanged("CanEdit");
            }
        }

        /// <summary>
        /// Changing the selection stops the old item's video, resets the table, gives subclasses
        /// their hook and returns to the first step. Order matters: UpdateSelected reads the new
        /// value.
        /// </summary>
        public MPADataViewModel SelectedImageData
        {
            get => _selectedImageData;
            set
            {
                // Assigning the same item does nothing, so the step is not reset and its video
                // keeps running.
                if (_selectedImageData != value)
                {
                    // The old item's video is closed before the field changes, so the video
                    // stopped is the one being left.
                    _selectedImageData?.CloseVidieo();
                    _selectedImageData = value;
                    RaisePropertyChanged("SelectedImageData");
                    // The table is cleared and rebound even when the new value is null.
                    TableItems.ClearCollection();
                    TableItems.DataViewModel = value;
                    UpdateSelected();
                    // The SelectedStepItem setter then gives the table the first step and the new
                    // item's data.
                    SelectedStepItem = StepItems[0];
                }
            }
        }

        public MPADataControlViewModel TableItems
        {
            get => _tableItems; set
            {
                if (value != _tableItems)
                {
                    _tableItems = value;
                    RaisePropertyChanged("TableItems");
                }
            }
        }

        public ViewModel CurrentSelected
        {
            get => _currentSelected;
            set
            {
                _currentSelected = value;
                // Pattern match: any other type, null included, clears SelectedImageData.
                if (value is MPADataViewModel model)
                {
                    SelectedImageData = model;
                }
                else
                {
                    SelectedImageData = null;
                }
            }
        }

        public IList<StepItemViewModel> StepItems { get; }

        public StepItemViewModel SelectedStepItem
        {
            get => _selectedStepItem;
            set
            {
                // The step is stored and notified even with no item selected; the table and
                // template only hear of it when an item is selected.
                _selectedStepItem = value;
                RaisePropertyChanged("SelectedStepItem");
                if (SelectedImageData != null)
                {
                    // Running mode edits current data, and otherwise the template data.
                    TableItems?.SetCurrentStep(value, _isRunningMode ? SelectedImageData.CurrentVM.Data as MPAAdjustImageData : SelectedImageData.TemplateVM.Data as MPAAdjustImageData);
                }
                if (SelectedImageData != null)
                {
                    // The template view model gets the step in both modes.
                    SelectedImageData.TemplateVM.SelectedStepItem = value;
                }

            }
        }
        #endregion

        #region  函数
        public void LoadBase()
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            // Invoke blocks until the delegate has run on the main dispatcher.
            ServiceManager.MainDispatcher.Invoke(new Action(() =>
            {
                var loadTitle = TranslateHelper.Translate("MPA.DataProcessing");

                // Groups are built in a background task under a progress wizard; the wizard closes
                // in finally even on failure.
                wizardManager.Startup("", loadTitle, () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy(Core.UtilityService.TaskType.DataProcessing.ToString(), () =>
                    {
                        try
                        {
                            // Groups are collected in a plain list first, so the bound collection
                            // is set only once.
                            List<MPAItemGroupViewModel> itemsList = new List<MPAItemGroupViewModel>();
                            foreach (var item in _setting.DataTemplates)
                            {
                                itemsList.Add(new MPAItemGroupViewModel(item, _isRunningMode));
                            }

                            this.GroupTemplates = new ObservableCollection<MPAItemGroupViewModel>(itemsList);
                            // The step is reset before the first group is selected; with no groups
                            // nothing is selected.
                            SelectedStepItem = StepItems[0];
                            if (this.GroupTemplates.Count > 0)
                            {
                                this.GroupTemplates[0].IsSelected = true;
                            }
                        }
                        finally
                        {
                            wizardManager.Close();
                        }
                    }, null);
                }, double.NaN, WizardButtonEnum.Cancel, true);
            }));
        }

        /// <summary>
        /// Empty hook, called by the SelectedImageData setter after the new value and the table are
        /// set.
        /// </summary>
        protected virtual void UpdateSelected()
        {

        }

        protected void Add(IMPADataGroup data)
        {
            // New groups use the running mode fixed at construction.
            MPAItemGroupViewModel vm = new MPAItemGroupViewModel(data, _isRunningMode);
            this.GroupTemplates.Add(vm);
        }
        protected void Remove(IMPADataGroup data)
        {
            // Matched by display name, so with duplicate names only the first group is removed.
            var item = GroupTemplates.FirstOrDefault(p => p.DisplayName == data.DisplayName);
            if (item != null)
            {
                var oldIndex = GroupTemplates.IndexOf(item);
                GroupTemplates.Remove(item);
                item.Clean();
                // Selection is cleared after any successful removal, whether or not the removed
                // group held it.
                SelectedImageData = null;
            }
        }
        /// <summary>
        /// Indexes are not range-checked; ElementAt throws when oldIndex is out of range.
        /// </summary>
        protected void ChangeIndex(int oldIndex, int newIndex)
        {
            var item = GroupTemplates.ElementAt(oldIndex);
            if (item != null)
            {
                // newIndex counts positions after the removal; moving index 0 to 2 in [A, B, C]
                // gives [B, C] and then [B, C, A].
                GroupTemplates.Remove(item);
                GroupTemplates.Insert(newIndex, item);
            }
        }


        protected override void OnClean()
        {
            base.OnClean();
            if (_setting != null)
            {
                _setting.DataTemplates.CollectionChangedCallback -= DataTemplatesChanged;
            }
            // Each group is cleaned before the list is cleared; afterwards GroupTemplates and
            // TableItems are null, so any later read of them throws.
            foreach (var item in GroupTemplates)
            {
                item.Clean();
            }
            GroupTemplates.Clear();
            GroupTemplates = null;
            TableItems.Clean();
            TableItems = null;
        }

        /// <summary>
        /// The item passed in must not be null; both of its videos are closed.
        /// </summary>
        protected void CloseVidieo(MPADataViewModel dataViewModel)
        {
            dataViewModel.TemplateVM.CloseVideo();
            dataViewModel.CurrentVM.CloseVideo();
        }
        #endregion

        #region  事件
        private void DataTemplatesChanged(object sender, CollectionChangedArgs<IMPADataGroup> e)
        {
            // Moves are applied on the calling thread; adds and removes are sent to the captured
            // dispatcher.
            if (e.Mode == Core.Collections.CollectionChangedMode.Move)
            {
                // A move is applied at once, on the thread that raised the change.
                ChangeIndex(e.OldIndex, e.Index);
            }
            else
            {
                // Invoke waits for the dispatcher; if no dispatcher was captured, adds and removes
                // are skipped.
                _currentDispatcher?.Invoke(new Action(() =>
                {
                    // Within one change, adds are applied before removes.
                    if (e.AddedItems.Any())
                    {
                        foreach (var item in e.AddedItems)
                        {
                            Add(item);
                        }
                    }

                    if (e.RemovedItems.Any())
                    {
                        foreach (var item in e.RemovedItems)
                        {
                            Remove(item);
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Same reset as in the derived class, without refreshing view models, since none exist yet
        /// during construction.
        /// </summary>
        private void CloneROIToCurrent(IMPASetting<IMPADataGroup> setting)
        {
            foreach (var group in setting.DataTemplates)
            {
                foreach (var item in group.Setting.DataTemplates)
                {
                    MPAAdjustImageData template = item.TemplateData as MPAAdjustImageData;
                    MPAAdjustImageData current = item.CurrentData as MPAAdjustImageData;
                    // The current data gets the result of Clone on the template's view settings,
                    // not the template's reference.
                    current.ImageViewSettings = template.ImageViewSettings.Clone();
                    current.DataControl.CopyFrom(template.DataControl);
                    ResetDataControlValue(current.DataControl);
                    // RecipeItem is assigned directly, with no Clone call.
                    current.RecipeItem = template.RecipeItem;
                }
            }
        }

        /// <summary>
        /// Sets Value to null on five fixed controls and on every light; GrayList and
        /// DefinitionList are left untouched.
        /// </summary>
        private void ResetDataControlValue(MPADataControl dataControl)
        {
            dataControl.ImageSize.Value = null;
            dataControl.ImageDepth.Value = null;
            dataControl.Exposure.Value = null;
            dataControl.Gain.Value = null;
            dataControl.Gamma.Value = null;
            foreach (var item in dataControl.LightList)
            {
                item.Value = null;
            }
        }


        #endregion
    }
}
