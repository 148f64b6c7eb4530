/*
 * Assembles the circle-finding setting dialog as pages added in a fixed order: ROI, parameters,
 * result, display options, then the operator run-result page. The dialog opens on the ROI page.
 * The parameter page edits Setting.Parameter in place. Each display checkbox writes its flag to
 * the shared AtomFindCircleSetting and then calls UpdateResultRecord, so the result record
 * reflects the change. The ROI view is visible only while the setting holds a reference to the
 * chosen input image. OnClean cleans every page before the base cleanup.
 */
using System.Windows;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FindCircle
{
    internal class AtomFindCircleSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingPageViewModel _roiPageVM;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;
        private AtomFindCircleResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public AtomFindCircleSettingViewModel(AtomFindCircle atom) : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);

            // Passes the setting's own parameter object, so edits on the page change the setting
            // directly.
            _paremeterPageVM = new AtomFindCircleParameterPageViewModel(this, Setting.Parameter);
            PageVMs.Add(_paremeterPageVM);

            _resultPageVM = new AtomFindCircleResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);

            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // Each checkbox's getter reads the same flag its setter writes, which keeps the box in
            // step with the setting.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCircle", v =>
            {
                Setting.ShowCircle = v;
                UpdateResultRecord();

            }, () => Setting.ShowCircle));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowArc", v =>
            {
                Setting.ShowArc = v;
                UpdateResultRecord();

            }, () => Setting.ShowArc));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCenter", v =>
            {
                Setting.ShowCenter = v;
                UpdateResultRecord();

            }, () => Setting.ShowCenter));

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

            _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFindArea", v =>
            {
                Setting.ShowROI = v;
                UpdateResultRecord();

            }, () => Setting.ShowROI));
            PageVMs.Add(_showGraphicPageVM);

            // Called after the show-graphic page is added, so the run-result page comes last.
            AddOperatorRunResultPageToPages();

            SelectedPageVM = _roiPageVM;

        }

        /// <summary>
        /// Hides the base Setting with the concrete type. The cast throws if the base holds any
        /// other setting type.
        /// </summary>
        public new AtomFindCircleSetting Setting => (AtomFindCircleSetting)base.Setting;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Big;

        /// <summary>
        /// Left empty because every item is built into the pages in the constructor.
        /// </summary>
        protected override void InitializeSettingItems()
        {


        }
        protected override void CreateROIVM()
        {
            // Visibility is computed once here and computed again in OnInputImageChanged whenever
            // the input image changes.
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
            // The null-conditional call skips null entries in PageVMs.
            foreach (var page in PageVMs)
            {
                page?.Clean();
            }
            base.OnClean();
        }
    }
}
