/*
 * Connects a segment-to-segment distance setting to its editor controls. InitRefItems casts the
 * base's setting to the matching type. It builds checkboxes for the distance, the second segment
 * and the point on the second segment, each reading and writing one flag on that setting. Each
 * toggle updates its flag and then calls UpdateResultRecord on the owning view model. The
 * checkboxes are placed on the shared graphic page, and both segment references are wrapped in
 * input controls. OnClean disposes of these objects before the base cleanup.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_SegmentToSegment : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Stays null unless the base's setting is a GeometryDistanceSegmentToSegment.
        /// </summary>
        public GeometryDistanceSegmentToSegment Setting_SegmentToSegment { get; set; }

        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }

        public GeometryRefInputControlViewModel RefSegmentBViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputSegmentBVM { get; set; }
        public CheckBoxHeaderViewModel ShowPointInSegmentBVM { get; set; }

        public GeometryDistanceSettingViewModel_SegmentToSegment(AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
             : base(viewModelInput, distanceSettingInput)
        {

        }

        /// <summary>
        /// Only InitRefItems assigns the four properties cleaned here, so it has to have run with a
        /// matching setting.
        /// </summary>
        protected override void OnClean()
        {
            RefSegmentViewModel.Clean();
            RefSegmentBViewModel.Clean();
            ShowInputSegmentBVM.Clean();
            ShowPointInSegmentBVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // A null setting, or one of a different type, turns into null here and ends the method
            // without effect.
            var setting = DistanceSettingInput as GeometryDistanceSegmentToSegment;
            if (setting != null)
            {
                Setting_SegmentToSegment = setting;
                this.ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance"
                    , (v) =>
                    {
                        setting.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }
                    , () => { return setting.ShowDistance; });
                // Only the second segment gets input and point checkboxes here. Its flag is
                // written before the refresh so the record uses the new value.
                this.ShowInputSegmentBVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputSegmentB", (v) =>
                {
                    setting.ShowInputSegmentB = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowInputSegmentB; });

                this.ShowPointInSegmentBVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPointInSegmentB", (v) =>
                {
                    setting.ShowPointInSegmentB = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowPointInSegmentB; });

                // These are appended in the order distance, input segment B, point in segment B.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputSegmentBVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointInSegmentBVM);


                // The captions come from the segment-segment intersection translation keys, which
                // label the first and second segment.
                RefSegmentViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefSegment) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment1") };
                RefSegmentBViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefSegmentB) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment2") };
            }
        }
    }
}
