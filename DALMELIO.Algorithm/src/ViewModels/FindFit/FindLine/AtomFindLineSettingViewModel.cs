/*
 * Assembles the line-finding setting dialog from pages added in order: the ROI page, the line
 * parameter page over Setting.Parameter, the result page fed by ResultRecordVM, a display-options
 * page, and finally the operator run-result page. The dialog opens on the ROI page. Every display
 * checkbox stores its flag in the shared AtomFindLineSetting and then calls UpdateResultRecord, so
 * toggling it refreshes the result record at once. Whether the ROI editor shows depends on the
 * setting holding a reference to its input image, checked at creation and on every input change.
 * OnClean cleans all pages and then the base.
 */
using System.Windows;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FindLine
{
    internal class AtomFindLineSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingPageViewModel _roiPageVM;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;
        private AtomFindLineResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public AtomFindLineSettingViewModel(AtomFindLine atom) : base(atom)
        {
            // Kept in a field so the constructor can select it as the starting page at the end.
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);

            _paremeterPageVM = new AtomFindLineParameterPageViewModel(this, Setting.Parameter);
            PageVMs.Add(_paremeterPageVM);

            // ResultRecordVM comes from the base class and is handed to the result page for its
            // graphics.
            _resultPageVM = new AtomFindLineResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);

            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // Six result-graphic checkboxes follow. Each one stores its flag and then refreshes
            // the record, and its getter reads the same flag back.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowLine", v =>
            {
                Setting.ShowLine = v;
                UpdateResultRecord();

            }, () => Setting.ShowLine));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegment", v =>
            {
                Setting.ShowLineSegment = v;
                UpdateResultRecord();

            }, () => Setting.ShowLineSegment));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegmentMidPoint", v =>
            {
                Setting.ShowMidPoint = v;
                UpdateResultRecord();

            }, () => Setting.ShowMidPoint));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegmentDirection", v =>
            {
                Setting.ShowLineDirection = v;
                UpdateResultRecord();

            }, () => Setting.ShowLineDirection));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFitFindPoint", v =>
            {
                Setting.ShowInLinePoint = v;
                UpdateResultRecord();

            }, () => Setting.ShowInLinePoint));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowIgnoreFindPoint", v =>
            {
                Setting.ShowOutLinePoint = v;
                UpdateResultRecord();

            }, () => Setting.ShowOutLinePoint));


            // The find-area checkbox goes into the ROI group rather than the result group, but it
            // refreshes the record the same way.
            _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFindArea", v =>
            {
                Setting.ShowROI = v;
                UpdateResultRecord();

            }, () => Setting.ShowROI));

            PageVMs.Add(_showGraphicPageVM);

            // Must follow the show-graphic page so the run-result page is appended after it.
            AddOperatorRunResultPageToPages();

            SelectedPageVM = _roiPageVM;

        }

        /// <summary>
        /// Casts the base setting to the line type. Any other setting type makes this throw.
        /// </summary>
        public new AtomFindLineSetting Setting => (AtomFindLineSetting)base.Setting;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Big;

        protected override void InitializeSettingItems()
        {


        }
        protected override void CreateROIVM()
        {
            // Built over the current record view so the ROI can be edited on it. It is hidden
            // while the input image isn't referenced by the setting.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage)
            };
        }
        protected override void OnInputImageChanged()
        {
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }
        protected override void OnClean()
        {
            // Each page, including the result page, is cleaned before the base cleanup, and null
            // entries are skipped.
            foreach (var page in PageVMs)
            {
                page?.Clean();
            }

            base.OnClean();
        }
    }
}
