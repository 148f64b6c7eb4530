/*
 * Builds the settings window for the barcode-reading atom: ROI, parameter, result, graphic-display
 * and run-result pages, opening on the ROI page. Four display checkboxes write straight into the
 * atom's setting and redraw the result record. The ROI editor's visibility tracks whether the
 * input image is a reference, both at creation and whenever the input image changes.
 */
using System;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.BRADADEX;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.BRADADEX
{
    public class AtomBRADADEXBarcodeSettingViewModel : AtomAlgoSettingViewModelBase
    {
        /// <summary>
        /// Null when Setting is not an AtomBRADADEXBarcodeSetting; every checkbox callback below
        /// dereferences it.
        /// </summary>
        AtomBRADADEXBarcodeSetting _setting => this.Setting as AtomBRADADEXBarcodeSetting;

        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.Large;
        public AtomBRADADEXBarcodeSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            //添加ROI页面
            PageVMs.Add(new AtomAlgoSettingROIPageViewModel(this));
            //添加参数页面
            PageVMs.Add(new AtomBRADADEXBarcodeParamPageViewModel(this));
            //添加结果页面
            PageVMs.Add(new AtomBRADADEXBarcodeResultPageViewModel(this, ResultRecordVM));
            //添加图形页面
            var showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            PageVMs.Add(showGraphicPageVM);

            //添加算法运行结果页
            AddOperatorRunResultPageToPages();

            // Opens on the ROI page, the first one added.
            SelectedPageVM = PageVMs.First();

            //添加显示内容
            showGraphicPageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFindArea", (x) =>
            {
                _setting.ShowSearchRegion = x;
                UpdateResultRecord();
            }, () =>
            {
                return _setting.ShowSearchRegion;
            }));

            showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeCenter", (x) =>
            {
                _setting.ShowCodeCenter = x;
                UpdateResultRecord();
            }, () =>
            {
                return _setting.ShowCodeCenter;
            }));

            showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeContent", (x) =>
            {
                _setting.ShowCodeContent = x;
                UpdateResultRecord();
            }, () =>
            {
                return _setting.ShowCodeContent;
            }));

            showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeRect", (x) =>
            {
                _setting.ShowCodeRect = x;
                UpdateResultRecord();
            }, () =>
            {
                return _setting.ShowCodeRect;
            }));
        }

        protected override void CreateROIVM()
        {
            // Offers every MatchRegion shape except Rect and All as search-region choices.
            var found = Enum.GetValues(typeof(MatchRegion)).Cast<MatchRegion>().Where(e => e != MatchRegion.Rect && e != MatchRegion.All);
            var foundSettings = found.Select(e => (Enum)e).ToList();

            // The ROI editor is shown only while Setting.ContainsReference holds for the input
            // image; OnInputImageChanged re-evaluates this later.
            ROIVM = new AlgoROISettingViewModel(_setting, _setting.ROISetting, this.CurrentRecordVM, foundSettings, false) { IsVisible = Setting.ContainsReference(Setting.InputImage) };
        }

        protected override void OnInputImageChanged()
        {
            if (ROIVM != null)
                ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        protected override void OnClean()
        {
            // Each page is cleaned before the base cleanup; null entries are skipped.
            foreach (var item in PageVMs)
            {
                item?.Clean();
            }

            base.OnClean();
        }
    }
}
