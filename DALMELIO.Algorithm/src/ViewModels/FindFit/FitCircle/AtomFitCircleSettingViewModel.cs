/*
 * Defines the settings dialog view model for a circle-fitting atom, together with its result page.
 * The dialog builds a basic page, a parameter page holding an outlier count row, the result page
 * and a graphic display page. It then appends the operator run result page and opens on the basic
 * page. Display check boxes write flags on the atom setting and call UpdateResultRecord, so the
 * shown graphics follow each toggle. The result page reads a FitCircleResult from the atom once at
 * construction and again on each UpdateResult, exposing its points and circle.
 */
using System.Collections.Generic;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FitCircle
{
    class AtomFitCircleResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        public AtomFitCircleResultPageViewModel(AtomAlgoSettingViewModelBase parent,VPRecordViewModel resultRecordVM)
            : base(parent,resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            // Reads the result at once so the page has data before the first UpdateResult. This
            // requires Parent.Atom to already be an AtomFitCircle, because the member access on
            // the cast needs a non-null atom.
            Result = (Parent.Atom as AtomFitCircle).Result as FitCircleResult;
        }
        public override string DataTemplateKey => "AtomAlgo.FitCircle.ResultPage.DataTemplate";
        public FitCircleResult Result { get; private set; }
        public List<ResultPoint> Points => Result?.Points;
        /// <summary>
        /// A plain auto-property: setting it raises no change notification and does not change
        /// graphic selection.
        /// </summary>
        public ResultPoint SelectedPoint { get; set; }
        public VPCircle Circle => Result?.Circle;

        protected override void UpdateResult()
        {
            Result = (Parent.Atom as AtomFitCircle).Result as FitCircleResult;
            // Raises "Result" itself as well as the derived Points and Circle.
            RaisePropertyChanged("Result");
            RaisePropertyChanged("Points");
            RaisePropertyChanged("Circle");
        }
    }
    public class AtomFitCircleSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomFitBasicPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _parameterPageVM;
        private AtomFitCircleResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public AtomFitCircleSettingViewModel(AtomFitCircle atom)
            : base(atom)
        {
            _basicPageVM = new AtomFitBasicPageViewModel(this);
            _parameterPageVM = new AtomAlgoSettingPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter"
            };
            _resultPageVM = new AtomFitCircleResultPageViewModel(this,ResultRecordVM);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            // Each toggle stores its flag and rebuilds the result record at once, so the display
            // reflects the new choice.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.FindCircle.IsShowCenterPoint", v => { Setting.ShowCenterPoint = v; UpdateResultRecord(); }, () => Setting.ShowCenterPoint));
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
            // them; the dialog then starts on the basic page.
            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();
            SelectedPageVM = _basicPageVM;
        }
        /// <summary>
        /// Narrows the base setting with a direct cast, so a setting of another type throws
        /// InvalidCastException here.
        /// </summary>
        public AtomFitCircleSetting Setting => (AtomFitCircleSetting)base.Setting;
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
            // Cleans every page before base cleanup runs; null entries are skipped.
            foreach (var page in PageVMs)
            {
                page?.Clean();
            }
            base.OnClean();
        }
    }
    
}
