/*
 * Shows the last run record of the selected algorithm atom as a color-mapped preview.
 * UpdatePreviewSource wraps that record in a VPRecordViewModel that carries the current color map
 * mode and range, then sets the zoom to fit the screen. OnReset and OnClean release it.
 * UpdatePreviewSource and OnReset both work under the shared _lockObj. OnFitScreen builds a second
 * instance of this view model that shares the same RecordVM, publishes it through the real-time
 * interop service for a popup window, and detaches and cleans it after the ShowDialogWindow call.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.ViewModels.AlgoToolsPreview;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Preview;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.ViewModels.Record;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Core.Geometry;


namespace DALMELIO.Algorithm.ViewModels.AlgoToolsPreview
{
    public class AlgoToolsPreviewViewModel : ColorMapCustomPreviewViewModelBase
    {


        #region Property
        private VPRecordViewModel _recordVM;
        public VPRecordViewModel RecordVM
        {
            get => _recordVM;
            set
            {
                // Assigning the same instance again raises no change notification.
                if (_recordVM != value)
                {
                    _recordVM = value;
                    RaisePropertyChanged(nameof(RecordVM));
                }
            }
        }
        #endregion

        #region Constructor
        public AlgoToolsPreviewViewModel()
        : base(DALMELIO.Infrastructure.PreviewType.ColorMap)
        {
            Description = "AlgoTools";
        }
        #endregion

        #region Override Function
        /// <summary>
        /// The type argument is ignored; the match depends only on whether the selected item holds
        /// an AtomAlgoBase atom.
        /// </summary>
        public override bool IsOutputItemMatch(Type type)
        {
            return this.SelectedItem != null && this.SelectedItem.Atom is AtomAlgoBase;
        }
        public override void UpdatePreviewSource()
        {
            try
            {
                if (SelectedItem != null)
                {
                    // OnReset takes the same lock, so a reset cannot clear RecordVM while a new
                    // one is being built here.
                    lock (_lockObj)
                    {

                        if (this.SelectedItem.Atom is AtomAlgoBase atomAlgo)
                        {
                            var record = atomAlgo.GetLastRunRecordFroPreview(); ;
                            if (record != null)
                            {
                                if (record != null)
                                {
                                        var newRecord = record;
                                        // The preview's current ColorMapMode, MinRange and
                                        // MaxRange are copied into the new record view model when
                                        // it is created.
                                        RecordVM = new VPRecordViewModel(this.SelectedItem.Atom, newRecord, false) 
                                        { 
                                            ColorMapMode =ColorMapMode,
                                            MinRange = this.MinRange,
                                            MaxRange =this.MaxRange

                                        };
                                    
                                }

                                ZoomMode = ZoomMode.FitScreen;
                            }
                            else
                            {
                                // With no recorded run, the preview is cleared rather than left on
                                // the previous record.
                                RecordVM = null;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        protected override void OnFitScreen(object obj)
        {
            var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // The popup instance shares this preview's RecordVM rather than a copy, which is why
            // its RecordVM is detached before its Clean call below.
            var viewModel = new AlgoToolsPreviewViewModel() { RecordVM = this.RecordVM };
            if (viewModel != null)
            {
                viewModel.ZoomMode = ZoomMode.FitScreen;
                // The fit-screen entry is looked up by its translation key and removed from the
                // popup instance's menu.
                var fitItem = viewModel.MeunItems.FirstOrDefault(i => i.Description.Equals("Preview.Bitmap.MenuItem.FitScreen"));
                int index = viewModel.MeunItems.IndexOf(fitItem);
                viewModel.MeunItems.RemoveAt(index);
                // The popup instance is published through the interop service for the duration of
                // the ShowDialogWindow call and cleared afterwards.
                realTimeInteropService.CustomPreviewViewModel = viewModel;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AlgoToolsPreview, this);
                // Detaching first keeps the popup's Clean, which cleans its RecordVM in OnClean,
                // from cleaning the record view model that this preview still holds.
                viewModel.RecordVM = null;
                viewModel?.Clean();
                realTimeInteropService.CustomPreviewViewModel = null;
            }
        }

        protected override ObservableCollection<PreviewData> AddAtomSnaps(IAtom atom)
        {
            ObservableCollection<PreviewData> previewSources = new ObservableCollection<PreviewData>();
            // Only IAtomAlgorithm atoms yield an entry, named after the atom with a .LastRunRecord
            // suffix; other atoms get an empty collection.
            if (atom is IAtomAlgorithm atomProcess)
            {
                previewSources.Add(new PreviewData(atom, atom.Id, atom.Name + ".LastRunRecord"));
            }

            return previewSources;
        }
        protected override void OnReset()
        {
            lock (_lockObj)
            {
                this.RecordVM?.Clean();
                this.RecordVM = null;
            }
        }
        protected override void OnClean()
        {
            this.RecordVM?.Clean();
            // The backing field is cleared directly, so no RecordVM change notification is raised
            // during cleanup.
            _recordVM = null;
            base.OnClean();
        }
        #endregion
    }
}
