/*
 * Assembles the OCR tool's settings dialog on top of AtomDLSettingViewModelBase. It creates the
 * parameter and result pages for the atom's AtomDLOCRSetting, adds a text-region display toggle to
 * the inherited graphics page, and registers all pages in a fixed order.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;


using DALMELIO.Algorithm.Models.DeepLearning;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.OCR
{
    class AtomDLOCRSettingViewModel : AtomDLSettingViewModelBase
    {
        public CheckBoxHeaderViewModel IsShowTextRegion { get; set; }
       
        #region Constructor
        public AtomDLOCRSettingViewModel(AtomAlgoBase atom)
            : base(atom)
        {
            var setting = atom.Setting as AtomDLOCRSetting;

            // Both pages receive this view model as parent; the result page also gets the
            // ResultRecordVM inherited from the base class.
            this._paremeterPageVM = new AtomDLOCRParamPageViewModel(this, setting);
            this._resultPageVM = new AtomDLOCRResultPageViewModel(this, this.ResultRecordVM);

            // Toggling writes ShowTextRegion and then calls UpdateResultRecord, so the result
            // record reflects the new flag right after the click.
            IsShowTextRegion = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowOCRTextRegion",
                                (x) =>
                                {
                                    setting.ShowTextRegion = x;
                                    this.UpdateResultRecord();
                                },
                                () =>
                                {
                                    return setting.ShowTextRegion;
                                });

            this._showGraphicPageVM.ResultGraphicItems.Add(this.IsShowTextRegion);
            // Page order is ROI, parameters, results and graphics, then the operator run result
            // page added by the base helper; the ROI page starts selected.
            this.PageVMs.Add(this._roiPageVM);
            this.PageVMs.Add(this._paremeterPageVM);
            this.PageVMs.Add(this._resultPageVM);
            this.PageVMs.Add(this._showGraphicPageVM);
            this.AddOperatorRunResultPageToPages();
            this.SelectedPageVM = this._roiPageVM;
        }
        #endregion
    }
}
