/*
 * Assembles the line tool's settings dialog and opens it on the ROI page. It creates the basic ROI
 * page, the parameter page, the result page, the graphic display page with three checkboxes, and
 * the operator run result page. Each checkbox writes a display flag on AtomPowerLineSetting and
 * calls UpdateResultRecord, so the drawn result follows every change. The ROI editor is visible
 * only while the setting references its input image.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.PowerLine.Models;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.PowerLine.ViewModels
{
    /// <summary>
    /// 卡尺提取器设置视图模型
    /// </summary>
    public class AtomPowerLineSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomPowerLineBasicPageViewModel _roiPageVM;
        private AtomPowerLineParameterPageViewModel _parameterPageVM;
        private AtomPowerLineResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public AtomPowerLineSettingViewModel(AtomPowerLine atom) : base(atom)
        {
            _roiPageVM = new AtomPowerLineBasicPageViewModel(this);
            PageVMs.Add(_roiPageVM);

            // The parameter page receives the atom's own PowerLineParameter, so its edits change
            // that object.
            _parameterPageVM = new AtomPowerLineParameterPageViewModel(this, atom.Parameter);

            // The result page shares the base's ResultRecordVM.
            _resultPageVM = new AtomPowerLineResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);

            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            // Each setter stores the flag and then calls UpdateResultRecord. The getter reads the
            // flag back, so the checkbox shows the saved state.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("PowerLine.Result.Line",
             v =>
             {
                 Setting.ShowLine = v;
                 UpdateResultRecord();
             }, () => Setting.ShowLine));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("PowerLine.Result.Segment",
            v =>
            {
                Setting.ShowSegment = v;
                UpdateResultRecord();
            }, () => Setting.ShowSegment));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("PowerLine.Result.Roi",
            v =>
            {
                Setting.ShowSearchROI = v;
                UpdateResultRecord();
            }, () => Setting.ShowSearchROI));

            PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();

            SelectedPageVM = _roiPageVM;
        }

        #region 参数

        public AtomPowerLineSetting Setting
        {
            get { return (AtomPowerLineSetting)base.Setting; }
        }


        #endregion


        #region 重写

        /// <summary>
        /// Runs when the input image changes and hides the ROI editor unless the setting references
        /// the input image.
        /// </summary>
        protected override void OnInputImageChanged()
        {
            //根据是否选中搜索识别图像源就设置搜索识别区域是否显示
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        /// <summary>
        /// The initial visibility uses the same test as OnInputImageChanged, so both agree from the
        /// start.
        /// </summary>
        protected override void CreateROIVM()
        {
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.SearchROISetting, CurrentRecordVM)
            { IsVisible = Setting.ContainsReference(Setting.InputImage) };
        }
        #endregion
    }
}
