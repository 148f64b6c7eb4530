/*
 * Builds the settings dialog of a color-match atom out of page view models: an ROI page, a
 * parameter page, a result page and a graphics page with a toggle for drawing the search region,
 * followed by the operator run-result page. It starts on the ROI page and asks the atom to load
 * its input image, keeping any error text in _errMsg. When the input image changes, ROI visibility
 * is recomputed and the image is loaded again. OnClean clears the page list, cleans each page and
 * drops the references.
 */
using OpenCvSharp;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorMatch
{
    public class AtomColorMatchSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region - Private Members -
        
        private AtomAlgoSettingROIPageViewModel _basicPageVM;
        private AtomColorMatchParameterPageViewModel _parameterPageVM;
        private AtomColorMatchResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;
        private string _errMsg;
        #endregion
        #region - Public Properties -


        /// <summary>
        /// Typed view of the base setting. The as-cast yields null if the base holds another
        /// setting type.
        /// </summary>
        public AtomColorMatchSetting Setting { get { return base.Setting as AtomColorMatchSetting; } }

        #endregion

        #region - Ctor -
        public AtomColorMatchSettingViewModel(AtomColorMatch atom) : base(atom)
        {
            this._basicPageVM = new AtomAlgoSettingROIPageViewModel(this);
            this._parameterPageVM = new AtomColorMatchParameterPageViewModel(this);
            this._resultPageVM = new AtomColorMatchResultPageViewModel(this) { Description = "Atom.Algorithm2D.ResultData" };
            this._showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // Ticking the box stores the flag and calls UpdateResultRecord so the shown record
            // follows it. The second lambda reads the flag back for display.
            this._showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.ColorMatch.ShowSearchROI", v =>
            {
                this.Setting.ShowSearchRegion = v;
                UpdateResultRecord();
            }, () => this.Setting.ShowSearchRegion));

            // Added in this order, ahead of the run-result page appended by the next call.
            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();
            this.SelectedPageVM = this._basicPageVM;
            (this.Atom as AtomColorMatch).UpdateInputImage(out _errMsg);
        }
        /// <summary>
        /// 更新ROI数据模型
        /// </summary>
        protected override void CreateROIVM()
        {
            // The ROI editor is visible only when the setting references the input image. Unlike
            // the per-region editors, it lets the user pick the coordinate space.
            this.ROIVM = new AlgoROISettingViewModel(this.Setting, this.Setting.ROISetting, this.CurrentRecordVM,null, false)
            {
                IsVisible = this.Setting.ContainsReference(this.Setting.InputImage),
                AllowSelectSpaceName = true
            };
        }
        protected override void OnInputImageChanged()
        {
            ROIVM.IsVisible = this.Setting.ContainsReference(this.Setting.InputImage);
            (this.Atom as AtomColorMatch).UpdateInputImage(out _errMsg);

        }
        protected override void OnClean()
        {
            base.OnClean();
            // The list is emptied before the pages it held are cleaned.
            this.PageVMs.Clear();
            _basicPageVM.Clean();
            _parameterPageVM.Clean();
            _resultPageVM.Clean();
            _showGraphicPageVM.Clean();
            this._basicPageVM = null;
            this._parameterPageVM = null;
            this._resultPageVM = null;
            this._showGraphicPageVM = null;
        }

    }
    #endregion
}
