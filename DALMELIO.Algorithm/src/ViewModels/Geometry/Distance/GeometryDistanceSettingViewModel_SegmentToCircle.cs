/*
 * Connects a segment-to-circle distance setting to its editor controls. InitRefItems casts the
 * base's setting to the matching type and creates checkboxes that show the distance, the input
 * circle and the point in the circle. Each checkbox reads its flag from the setting through a
 * getter lambda. Its setter lambda writes the flag and then triggers UpdateResultRecord on the
 * owning view model. The checkboxes go onto the shared graphic page, and the segment and circle
 * references get input controls. OnClean relies on all of these objects existing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_SegmentToCircle : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Holds the cast setting. It is left null when the base's setting is of another type.
        /// </summary>
        public GeometryDistanceSegmentToCircle Setting_SegmentToCircle { get; set; }

        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }

        public GeometryRefInputControlViewModel RefCircleViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputCircleVM { get; set; }
        public CheckBoxHeaderViewModel ShowPointInCircleVM { get; set; }

        public GeometryDistanceSettingViewModel_SegmentToCircle(AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
             : base(viewModelInput, distanceSettingInput)
        {

        }

        /// <summary>
        /// Each Clean call dereferences a property that only InitRefItems assigns, so InitRefItems
        /// must succeed before this cleanup runs.
        /// </summary>
        protected override void OnClean()
        {
            RefSegmentViewModel.Clean();
            RefCircleViewModel.Clean();
            ShowInputCircleVM.Clean();
            ShowPointInCircleVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // The as-cast gives null for a mismatched or missing setting, and the whole
            // initialisation is then skipped.
            var setting = DistanceSettingInput as GeometryDistanceSegmentToCircle;
            if (setting != null)
            {
                Setting_SegmentToCircle = setting;
                this.ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance"
                    , (v) =>
                    {
                        setting.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }
                    , () => { return setting.ShowDistance; });
                // The flag is written first so that UpdateResultRecord, called right after, works
                // from the updated setting.
                this.ShowInputCircleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputCircle", (v) =>
                {
                    setting.ShowInputCircle = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowInputCircle; });

                this.ShowPointInCircleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPointInCircle", (v) =>
                {
                    setting.ShowPointInCircle = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowPointInCircle; });

                // Each call appends three entries in this order; the page then lists distance,
                // input circle, point in circle after any existing items.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputCircleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointInCircleVM);


                // The caption key selects the translated geometry type name shown for each
                // reference input.
                RefSegmentViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefSegment) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment") };
                RefCircleViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefCircle) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Circle") };
            }
        }
    }
}
