/*
 * Connects a point-to-segment distance setting to its editor. InitRefItems casts the shared
 * setting to GeometryDistancePointToSegment. It creates three checkboxes whose setters store a
 * display flag on that setting and then ask the parent view model to rebuild its result record.
 * InitRefItems adds those checkboxes to the graphic page's result items and builds input controls
 * for the reference point and segment. OnClean cleans the children before the base cleanup, so it
 * relies on InitRefItems having populated them.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_PointToSegment : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Points to the same object the checkbox lambdas capture. It remains null if the setting
        /// was not a point-to-segment one.
        /// </summary>
        public GeometryDistancePointToSegment Setting_PointToSegment
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefPointViewModel
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefSegmentViewModel
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputSegmentVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowPointInSegmentVM
        {
            get;
            set;
        }

        public GeometryDistanceSettingViewModel_PointToSegment(AtomGeometryDistanceSettingViewModel viewModelInput,
            GeometryDistanceSettingBase distanceSettingInput) : base(viewModelInput, distanceSettingInput)
        {
        }

        /// <summary>
        /// Expects the four properties to be non-null, which holds only after InitRefItems matched
        /// the setting type.
        /// </summary>
        protected override void OnClean()
        {
            RefPointViewModel.Clean();
            RefSegmentViewModel.Clean();
            ShowInputSegmentVM.Clean();
            ShowPointInSegmentVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // Without a match, nothing below runs and every property keeps its previous value.
            if (DistanceSettingInput is GeometryDistancePointToSegment setting_PointToSegment)
            {
                Setting_PointToSegment = setting_PointToSegment;
                // The getter lambda lets the checkbox read its current state from the setting. The
                // setter writes the new state and then calls UpdateResultRecord so the result
                // reflects it.
                ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v =>
                    {
                        setting_PointToSegment.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToSegment.ShowDistance);

                // Bound to ShowInputSegment, using the same write-then-refresh order as the
                // distance checkbox.
                ShowInputSegmentVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputSegment",
                    v =>
                    {
                        setting_PointToSegment.ShowInputSegment = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToSegment.ShowInputSegment);

                // Bound to ShowPointInSegment on the captured local object, not on the
                // Setting_PointToSegment property.
                ShowPointInSegmentVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPointInSegment", v =>
                    {
                        setting_PointToSegment.ShowPointInSegment = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToSegment.ShowPointInSegment);
                // Appended in this order to the shared collection. Another call to InitRefItems
                // appends three more entries.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputSegmentVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowPointInSegmentVM);

                // The point and segment controls take the same algorithm and settings pair and
                // differ in the reference edited and in the translated label.
                RefPointViewModel = new GeometryRefInputControlViewModel(setting_PointToSegment._atomAlgo,
                    setting_PointToSegment._atomAlgoSetting,
                    setting_PointToSegment.RefPoint)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point", true, false)
                };

                // Edits setting_PointToSegment.RefSegment and is labelled with the translated
                // segment type.
                RefSegmentViewModel = new GeometryRefInputControlViewModel(setting_PointToSegment._atomAlgo,
                    setting_PointToSegment._atomAlgoSetting,
                    setting_PointToSegment.RefSegment)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment", true, false)
                };
            }
        }
    }
}
