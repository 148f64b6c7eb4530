/*
 * Builds the settings window for the N-point calibration atom from four pages, basic, parameter,
 * result and graphic display, and opens on the basic page. Each check box on the display page
 * writes one Show flag to the atom's AtomNPointSetting and then calls UpdateResultRecord, so the
 * drawing follows the flag without a rerun. OnClean passes cleanup to every page before the base
 * cleanup.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Calibration.NPoint
{
    /// <summary>
    /// N点标定算法设置VM
    /// </summary>
    internal class AtomNPointSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region field

        /// <summary>
        /// Page references are kept so the constructor can choose the opening page and wire the
        /// display items.
        /// </summary>
        private AtomAlgoSettingPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;
        private AtomAlgoSettingPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        #endregion

        #region ctor
        /// <summary>
        /// N点标定算法设置VM构造函数
        /// </summary>
        /// <param name="atom">N点标定算子</param>
        public AtomNPointSettingViewModel(AtomNPoint atom) : base(atom)
        {
            _basicPageVM = new AtomNPointBasicPageViewModel(this);
            PageVMs.Add(_basicPageVM);

            _paremeterPageVM = new AtomNPointParameterPageViewModel(this);
            PageVMs.Add(_paremeterPageVM);

            _resultPageVM = new AtomNPointResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);

            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // The two point toggles go in the result graphic group, the two axis toggles in the
            // ROI group.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.NPoint.ShowUncalibratedPoints",
                (v) => {Setting.ShowUncalibratedPoints = v; UpdateResultRecord();},
                () => Setting.ShowUncalibratedPoints));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.NPoint.ShowCalibratedPoints",
                (v) => {Setting.ShowCalibratedPoints = v; UpdateResultRecord();},
                () => Setting.ShowCalibratedPoints));

            _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.NPoint.ShowUncalibratedAxis",
                (v) => { Setting.ShowUncalibratedAxis = v; UpdateResultRecord(); },
                () => Setting.ShowUncalibratedAxis));

            _showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.NPoint.ShowCalibratedAxis",
                (v) => { Setting.ShowCalibratedAxis = v; UpdateResultRecord(); },
                () => Setting.ShowCalibratedAxis));

            PageVMs.Add(_showGraphicPageVM);

            SelectedPageVM = _basicPageVM;
        }
        #endregion

        #region property

        /// <summary>
        /// Typed view of the base setting; the cast throws if the setting is another type.
        /// </summary>
        public AtomNPointSetting Setting => (AtomNPointSetting)base.Setting;

        /// <summary>
        /// Requests the middle window size for this atom's settings window.
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Middle;

        #endregion

        #region method

        protected override void InitializeSettingItems()
        {

        }

        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {
        }

        protected override void OnClean()
        {
            // The ?. call skips null pages; every page is cleaned before the base cleanup runs.
            foreach (var item in PageVMs)
            {
                item?.Clean();
            }

            base.OnClean();
        }

        #endregion
    }
}
