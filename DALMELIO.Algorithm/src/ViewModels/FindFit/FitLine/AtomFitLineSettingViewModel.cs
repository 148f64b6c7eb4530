/*
 * Builds the settings dialog view model for a line-fitting atom, using the same page layout as the
 * circle-fitting dialog. It holds a basic page, a parameter page with only the outlier count, a
 * result page fed from ResultRecordVM and a graphic display page, followed by the operator run
 * result page. The display page carries six check boxes: ShowLine, ShowSegment,
 * ShowSegmentMidpoint, ShowSegmentDirection, ShowInLinePoints and ShowOutLinePoints. Each one
 * writes its flag on the atom setting and calls UpdateResultRecord, so the shown graphics follow
 * the toggle.
 */
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FitLine
{
    public class AtomFitLineSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomFitBasicPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _parameterPageVM;
        private AtomFitLineResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public AtomFitLineSettingViewModel(AtomFitLine atom)
            : base(atom)
        {
            _basicPageVM = new AtomFitBasicPageViewModel(this);
            _parameterPageVM = new AtomAlgoSettingPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter"
            };
            // ResultRecordVM is used here inside the constructor body, after the base constructor
            // has run, and it is passed to the result page.
            _resultPageVM = new AtomFitLineResultPageViewModel(this,ResultRecordVM);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            // Setting is read inside the lambdas on every call, so each toggle acts on the current
            // cast setting, not on one captured at construction.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowLine", v => { Setting.ShowLine = v; UpdateResultRecord(); }, () => Setting.ShowLine));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegment", v => { Setting.ShowSegment = v; UpdateResultRecord(); }, () => Setting.ShowSegment));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegmentMidPoint", v => { Setting.ShowSegmentMidpoint = v; UpdateResultRecord(); }, () => Setting.ShowSegmentMidpoint));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegmentDirection", v => { Setting.ShowSegmentDirection = v; UpdateResultRecord(); }, () => Setting.ShowSegmentDirection));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFitFindPoint", v => { Setting.ShowInLinePoints = v; UpdateResultRecord(); }, () => Setting.ShowInLinePoints));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowIgnoreFindPoint", v => { Setting.ShowOutLinePoints = v; UpdateResultRecord(); }, () => Setting.ShowOutLinePoints));
            // The outlier count accepts any non-negative int and steps by one.
            _parameterPageVM.Items.Add(
                new NumbericInputTextBoxHeaderViewModel<int>("Atom.Algorithm2D.IgnoreCount",
                v => Setting.Parameter.OutlierNumber = v,
                () => Setting.Parameter.OutlierNumber)
                {
                    MaxValue = int.MaxValue,
                    MinValue = 0,
                    Increasement = 1,
                });

            // Pages are added in this order, and the operator run result page is appended after
            // them; the dialog then opens on the basic page.
            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();
            SelectedPageVM = _basicPageVM;
        }
        /// <summary>
        /// A direct cast of the base setting, so a setting of another type throws
        /// InvalidCastException when this is read.
        /// </summary>
        public AtomFitLineSetting Setting => (AtomFitLineSetting)base.Setting;
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Size_720x540;
        /// <summary>
        /// Left empty: this atom creates no ROI view model.
        /// </summary>
        protected override void CreateROIVM()
        {
        }

        /// <summary>
        /// Left empty: a new input image triggers nothing in this dialog.
        /// </summary>
        protected override void OnInputImageChanged()
        {
        }

        protected override void OnClean()
        {
            // Cleans every page, skipping null entries, before the base cleanup runs.
            foreach (var page in PageVMs)
            {
                page?.Clean();
            }
            base.OnClean();
        }
    }
    
}
