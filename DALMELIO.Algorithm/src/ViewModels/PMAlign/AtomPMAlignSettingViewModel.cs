/*
 * Assembles the PMAlign settings dialog from its pages and wires the display toggles to the atom's
 * setting. The constructor adds the basic, parameter, result and graphics pages, gives the
 * parameter page the setting's own Parameter object and the result page the shared result record
 * view, then appends the operator run result page and opens on the basic page. Each graphics
 * checkbox writes its flag to the setting and rebuilds the result record at once. The search ROI's
 * visibility follows Setting.ContainsReference(Setting.InputImage), except in inner mode, which
 * hides the input image selector, forces the ROI visible and loads a given image.
 */
using DALMELIO.Algorithm.Models.Blob;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Core.Geometry;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels;
using System.Runtime;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Geometry;
using OpenCvSharp;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Core.Enums;
using BelreTra;

namespace DALMELIO.Algorithm.ViewModels.PMAlign
{
    internal class AtomPMAlignSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomPMAlignBasicPageViewModel _roiPageVM;
        private AtomPMAlignParameterPageViewModel _paremeterPageVM;
        private AtomPMAlignResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        /// <summary>
        /// Relies on base(atom) having made Setting and ResultRecordVM available before the pages
        /// are built.
        /// </summary>
        public AtomPMAlignSettingViewModel(AtomPMAlign atom) : base(atom)
        {
            _roiPageVM = new AtomPMAlignBasicPageViewModel(this);
            PageVMs.Add(_roiPageVM);
            _paremeterPageVM = new AtomPMAlignParameterPageViewModel(this, Setting.Parameter);
            PageVMs.Add(_paremeterPageVM);
            _resultPageVM = new AtomPMAlignResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            // Each toggle takes a label key, a setter that stores the flag and calls
            // UpdateResultRecord so the drawing reflects it immediately, and a getter that reads
            // the flag back from the setting.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.PMAlign.ShowOrigin", v => { Setting.ShowOrigin = v; UpdateResultRecord(); }, () => Setting.ShowOrigin));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.PMAlign.ShowAxis", v => { Setting.ShowAxis = v; UpdateResultRecord(); }, () => Setting.ShowAxis));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.PMAlign.ShowPattern", v => { Setting.ShowPattern = v; UpdateResultRecord(); }, () => Setting.ShowPattern));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.PMAlign.ShowOuterContour", v => { Setting.ShowOuterContour = v; UpdateResultRecord(); }, () => Setting.ShowOuterContour));
            // The ROI toggle goes into ROIItems instead of the result graphic list.
            _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.PMAlign.ShowROI", v => { Setting.ShowROI = v; UpdateResultRecord(); }, () => Setting.ShowROI));

            // Added only after its toggle lists are filled.
            PageVMs.Add(_showGraphicPageVM);

            AddOperatorRunResultPageToPages();
            SelectedPageVM = _roiPageVM;
        }

        /// <summary>
        /// A hard cast, so a setting of another type throws InvalidCastException here instead of
        /// yielding null.
        /// </summary>
        public AtomPMAlignSetting Setting => (AtomPMAlignSetting)base.Setting;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Medium;

        /// <summary>
        /// Intentionally empty; this dialog defines no extra setting items.
        /// </summary>
        protected override void InitializeSettingItems()
        {
        }

        protected override void CreateROIVM()
        {
            // The ROI edits Setting.SearchROISetting on the current record, and starts visible
            // only when the setting contains a reference to its input image.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.SearchROISetting, CurrentRecordVM, null, false) { IsVisible = Setting.ContainsReference(Setting.InputImage) };
        }

        protected override void OnInputImageChanged()
        {
            // Recomputed on each input image change, which also overrides any visibility set by
            // ChangeToInnerMode.
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        /// <summary>
        /// Pages are cleaned before the base cleanup; null entries are skipped.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var vm in PageVMs)
            {
                vm?.Clean();
            }
            base.OnClean();
        }

        /// <summary>
        /// Does not restore the previous state; a later OnInputImageChanged resets ROI visibility
        /// from the reference check.
        /// </summary>
        public void ChangeToInnerMode(IVPImage image)
        {
            InputImageVM.IsVisible = false;
            ROIVM.IsVisible = true;
            CurrentRecordVM.Record.SetImage(image);
        }
    }
}
