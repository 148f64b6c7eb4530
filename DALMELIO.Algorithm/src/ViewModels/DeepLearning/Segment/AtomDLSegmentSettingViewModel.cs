/*
 * Assembles the segmentation tool's settings dialog on top of AtomDLSettingViewModelBase. It
 * creates the parameter and result pages for the atom's AtomDLSegmentSetting. It then adds three
 * display toggles (centroid points, perimeter points and labels) to the inherited graphics page.
 * Each toggle edits one flag of the setting and refreshes the result record at once. Pages are
 * registered in a fixed order with the ROI page selected first.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;


using DALMELIO.Algorithm.Models.DeepLearning;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Segment
{
    class AtomDLSegmentSettingViewModel : AtomDLSettingViewModelBase
    {
        public CheckBoxHeaderViewModel IsShowCentroidsPoints { get; set; }
        public CheckBoxHeaderViewModel IsShowPerimeterPoints { get; set; }
        public CheckBoxHeaderViewModel IsShowLabel { get; set; }

        #region Constructor
        public AtomDLSegmentSettingViewModel(AtomAlgoBase atom)
            : base(atom)
        {
            var setting = atom.Setting as AtomDLSegmentSetting;

            // The parameter page gets this view model and the same setting object, so both pages
            // edit one AtomDLSegmentSetting instance.
            this._paremeterPageVM = new AtomDLSegmentParamPageViewModel(this, setting);
            this._resultPageVM = new AtomDLSegmentResultPageViewModel(this, this.ResultRecordVM);

            // Each of the three toggles writes its flag into the setting and then calls
            // UpdateResultRecord. The result record is therefore refreshed after every single
            // change, not once for all three.
            IsShowCentroidsPoints = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegmentCentroidsPoints",
                                (x) =>
                                {
                                    setting.ShowCentroidsPoints = x;
                                    this.UpdateResultRecord();
                                },
                                () =>
                                {
                                    return setting.ShowCentroidsPoints;
                                });
            IsShowPerimeterPoints = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowPerimeterPoints",
                                (x) =>
                                {
                                    setting.ShowPerimeterPoints = x;
                                    this.UpdateResultRecord();
                                },
                                () =>
                                {
                                    return setting.ShowPerimeterPoints;
                                });
            IsShowLabel = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowSegmentLabel",
                                (x) =>
                                {
                                    setting.ShowLabel = x;
                                    this.UpdateResultRecord();
                                },
                                () =>
                                {
                                    return setting.ShowLabel;
                                });


            // The toggles are added to the graphics page in the order centroids, perimeter points,
            // label.
            this._showGraphicPageVM.ResultGraphicItems.Add(this.IsShowCentroidsPoints);
            this._showGraphicPageVM.ResultGraphicItems.Add(this.IsShowPerimeterPoints);
            this._showGraphicPageVM.ResultGraphicItems.Add(this.IsShowLabel);
            // Page order is ROI, parameters, results and graphics, then the operator run result
            // page from the base helper; the ROI page starts selected.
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
