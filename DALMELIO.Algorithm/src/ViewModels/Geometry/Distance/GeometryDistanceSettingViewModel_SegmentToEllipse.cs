/*
 * Connects a segment-to-ellipse distance setting to its editor controls. InitRefItems casts the
 * base's setting to the matching type and stores it. It then builds three checkboxes whose getters
 * and setters go straight to the setting's show flags. Every toggle writes the flag and then calls
 * UpdateResultRecord on the owning view model. The checkboxes are published on the shared graphic
 * page, and the segment and ellipse references are wrapped in input controls. OnClean cleans what
 * InitRefItems created and then defers to the base.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_SegmentToEllipse : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Set to the cast setting only on a successful match in InitRefItems.
        /// </summary>
        public GeometryDistanceSegmentToEllipse Setting_SegmentToEllipse { get; set; }

        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }

        public GeometryRefInputControlViewModel RefEllipseViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputEllipseVM { get; set; }
        public CheckBoxHeaderViewModel ShowPointInEllipseVM { get; set; }

        public GeometryDistanceSettingViewModel_SegmentToEllipse(AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
             : base(viewModelInput, distanceSettingInput)
        {

        }

        /// <summary>
        /// The four cleaned objects exist only after InitRefItems has handled a matching setting,
        /// so this call order is required.
        /// </summary>
        protected override void OnClean()
        {
            RefSegmentViewModel.Clean();
            RefEllipseViewModel.Clean();
            ShowInputEllipseVM.Clean();
            ShowPointInEllipseVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // Any setting other than GeometryDistanceSegmentToEllipse, including null, leaves
            // every property here unassigned.
            var setting = DistanceSettingInput as GeometryDistanceSegmentToEllipse;
            if (setting != null)
            {
                Setting_SegmentToEllipse = setting;
                // ShownDistanceVM is inherited from the base. Its lambdas and the two that follow
                // hold the local setting, so later changes to Setting_SegmentToEllipse do not
                // redirect them.
                this.ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance"
                    , (v) =>
                    {
                        setting.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }
                    , () => { return setting.ShowDistance; });
                this.ShowInputEllipseVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputEllipse", (v) =>
                {
                    setting.ShowInputEllipse = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowInputEllipse; });

                this.ShowPointInEllipseVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPointInEllipse", (v) =>
                {
                    setting.ShowPointInEllipse = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowPointInEllipse; });

                // The three checkboxes are appended in order: distance, input ellipse, point in
                // ellipse.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputEllipseVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointInEllipseVM);


                // The controls receive the setting's algorithm and algorithm-setting objects along
                // with their own reference, labelled by translated geometry type.
                RefSegmentViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefSegment) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment") };
                RefEllipseViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefEllipse) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Ellipse") };
            }
        }
    }
}
