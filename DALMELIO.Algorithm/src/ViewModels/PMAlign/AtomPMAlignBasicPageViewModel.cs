/*
 * Builds the PMAlign basic settings page, which shows the atom's training record and offers a
 * command to edit the model. The constructor builds the record view from Atom.CreateSubTrainRecord
 * and zooms to fit while no model exists. The edit command gives a new editor view model to a
 * PMAlignEditModelWindow, registers that window with the real-time interop service and shows it
 * through the popup service. Once ShowWindow returns, it detaches both, and if the setting has a
 * model and the editor reports a change, it rebuilds or refreshes the training record. Cleaning
 * releases the record view and clears it.
 */
using System.Windows;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Algorithm.UserControls.PMAlign;
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.PMAlign
{
    public class AtomPMAlignBasicPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        /// <summary>
        /// Replaced after a model edit only when it is null, and set to null by OnClean.
        /// </summary>
        private VPRecordViewModel _trainRecordVM;

        public AtomPMAlignBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            EditModelCommand = new ButtonCommand("EditModel", OnEditModelCommandExecuted);

            TrainRecordVM = new VPRecordViewModel(Atom, Atom.CreateSubTrainRecord(), true);
            // With no trained model yet, zoom to fit so the whole image is visible; otherwise
            // ZoomMode is left as VPRecordViewModel sets it.
            if (Setting.Model == null)
            {
                TrainRecordVM.ZoomMode = ZoomMode.Fit;
            }
        }

        public ButtonCommand EditModelCommand { get; }

        public override string DataTemplateKey => "AtomAlgo.PMAlign.BasicPage.DataTemplate";

        /// <summary>
        /// Uses an as-cast, so it is null if the parent holds another setting type; members below
        /// dereference it without a check.
        /// </summary>
        public AtomPMAlignSetting Setting => Parent.Setting as AtomPMAlignSetting;

        public AtomPMAlign Atom => Parent.Atom as AtomPMAlign;

        public VPRecordViewModel TrainRecordVM
        {
            get => _trainRecordVM;
            // Raises the change on every assignment, even the same instance or null, so bound
            // views always rebind.
            set
            {
                _trainRecordVM = value;
                RaisePropertyChanged(nameof(TrainRecordVM));
            }
        }

        private void OnEditModelCommandExecuted(object obj)
        {
            var vm = new AtomPMAlignEditModelViewModel(Parent.Atom as AtomPMAlign);

            var realtimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            var window = new PMAlignEditModelWindow();
            window.DataContext = vm;
            // The interop service is given the window before it is shown; both references are
            // cleared below after ShowWindow returns, so neither keeps the editor view model.
            realtimeInteropService.PMAlignEditModelWindow = window;

            var windowPopupservice = ServiceManager.Instance.GetService<IWindowPopupService>();
            windowPopupservice.ShowWindow(WindowType.PMAlignEditModel);

            window.DataContext = null;
            realtimeInteropService.PMAlignEditModelWindow = null;

            // A missing model or an edit that reports no change leaves the current record
            // untouched.
            if (Setting.Model != null && vm.IsModelChanged)
            {
                // TrainRecordVM is null after OnClean, so a new view is built instead of updating
                // a released one.
                if (TrainRecordVM == null)
                {
                    TrainRecordVM = new VPRecordViewModel(Atom, Atom.CreateSubTrainRecord(), true);
                }
                else
                {
                    TrainRecordVM.UpdateRecord(Atom.CreateSubTrainRecord());
                }

                // Unlike the Fit used in the constructor, an edited model switches the record to
                // Manual zoom.
                TrainRecordVM.ZoomMode = ZoomMode.Manual;
            }
        }

        private string Translate(string key)
        {
            // Prefixes the key before lookup, so "X" is looked up as "Atom.PMAlign.X".
            return Infrastructure.Utilities.TranslateHelper.Translate("Atom.PMAlign." + key, true, false);
        }

        /// <summary>
        /// Base cleanup runs first; assigning null afterwards raises TrainRecordVM so bindings drop
        /// the released view.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            TrainRecordVM?.Clean();
            TrainRecordVM = null;
        }
    }
}
