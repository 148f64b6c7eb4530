/*
 * Builds the settings dialog for a histogram atom. Before building pages it inserts two extra
 * record view models into RecordsVM, one for the accumulated histogram and one for the plain
 * histogram. AtomRan rebuilds both from the atom after each run. The pages are ROI, parameter
 * (bound to Setting.Parameter), result and graphic display, followed by the operator-run result
 * page. The display page's four checkboxes write into the shared setting and refresh the result
 * record. The ROI editor is shown only while an input image is referenced.
 */
using DALMELIO.Algorithm.Models.Histogram;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Histogram
{
    // 基础设置界面
    internal class AtomHistogramSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingPageViewModel _roiPageVM;
        public new AtomHistogramSetting Setting => (AtomHistogramSetting)base.Setting;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;
        private AtomAlgoSettingPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;

        public AtomHistogramSettingViewModel(AtomHistogram atom) : base(atom)
        {
            // 创建历史记录记录项
            _ratioHistogramRecordVM = new VPRecordViewModel(base.Atom, ((AtomHistogram)atom).CreateAccumulateHistogramRecord(), true);
            this.RecordsVM.InsertRecordVM(1, _ratioHistogramRecordVM);
            _HistogramRecordVM = new VPRecordViewModel(base.Atom, atom.CreateHistogramRecord(), true);
            this.RecordsVM.InsertRecordVM(2, _HistogramRecordVM);

            // 创建基础设置界面
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            this.PageVMs.Add(_roiPageVM);
            // The parameter page gets only the Parameter part of the setting, not the whole
            // setting.
            _paremeterPageVM = new AtomHistogramParameterViewModel(this, Setting.Parameter);
            PageVMs.Add(_paremeterPageVM);
            _resultPageVM = new AtomHistogramResultViewModel(this, this.ResultRecordVM);
            this.PageVMs.Add(_resultPageVM);
            // 创建显示界面
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // Each checkbox's setter stores its flag and calls UpdateResultRecord; its getter
            // reads the flag from the same Setting.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Histogram.ShowMean", v =>
            {
                Setting.ShowMean = v;
                UpdateResultRecord();
            }, () => Setting.ShowMean));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Histogram.ShowMedian", v =>
            {
                Setting.ShowMedian = v;
                UpdateResultRecord();
            }, () => Setting.ShowMedian));
            // The two Create flags are switched on the display page like the Show flags, and each
            // also refreshes the result record.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Histogram.CreateAccumulateHistogram", v =>
            {
                Setting.CreateAccumulateHistogram = v;
                UpdateResultRecord();
            }, () => Setting.CreateAccumulateHistogram));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Histogram.CreateHistogram", v =>
            {
                Setting.CreateHistogram = v;
                UpdateResultRecord();
            }, () => Setting.CreateHistogram));
            this.PageVMs.Add(_showGraphicPageVM);

            // 添加算子结果项页面
            AddOperatorRunResultPageToPages();
            this.SelectedPageVM = _roiPageVM;
        }
        protected override void InitializeSettingItems()
        {
        }

        protected override void CreateROIVM()
        {
            // Visibility is set here once and recomputed in OnInputImageChanged.
            base.ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
            };
        }
        protected override void OnInputImageChanged()
        {
            // Only visibility is updated on an image change; the ROI space name is not taken from
            // the image here.
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }
        /// <summary>
        /// Assigned in the constructor before the pages are built, and rebuilt after each run in
        /// AtomRan.
        /// </summary>
        private VPRecordViewModel _ratioHistogramRecordVM; // 计算的结果记录的ViewModel
        private VPRecordViewModel _HistogramRecordVM; // 计算的结果记录的ViewModel
        protected override void AtomRan()
        {
            // The base runs first, then both extra records are rebuilt from the atom's current
            // histogram data through UpdateRecord.
            base.AtomRan();
            _ratioHistogramRecordVM.UpdateRecord(((AtomHistogram)Atom).CreateAccumulateHistogramRecord());
            _HistogramRecordVM.UpdateRecord(((AtomHistogram)Atom).CreateHistogramRecord());
        }

        protected override void OnClean()
        {
            // Each page gets Clean before base.OnClean; null entries are skipped.
            foreach (AtomAlgoSettingPageViewModel vm in this.PageVMs)
            {
                vm?.Clean();
            }
            base.OnClean();
        }
    }
} 
