/*
 * Connects a point-to-point distance setting to its editor. InitRefItems matches the shared
 * setting as GeometryDistancePointToPoint and builds three display checkboxes bound to its
 * distance, angle and input-point flags. Every toggle writes the flag and calls the parent's
 * UpdateResultRecord. InitRefItems also adds the checkboxes to the graphic page's result items and
 * creates two reference-input controls, one for each point. OnClean cleans those children and then
 * calls the base, so InitRefItems must have run with a matching setting.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_PointToPoint : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Assigned from the matched setting in InitRefItems. It is null for any other setting
        /// type.
        /// </summary>
        public GeometryDistancePointToPoint Setting_PointToPoint
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefPointViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Edits the second reference, RefPointB, while RefPointViewModel edits RefPoint.
        /// </summary>
        public GeometryRefInputControlViewModel RefPointBViewModel
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowAngleVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputPointVM
        {
            get;
            set;
        }

        public GeometryDistanceSettingViewModel_PointToPoint(AtomGeometryDistanceSettingViewModel viewModelInput,
            GeometryDistanceSettingBase distanceSettingInput) : base(viewModelInput, distanceSettingInput)
        {
        }

        /// <summary>
        /// Dereferences the four properties built by InitRefItems, so they must exist by the time
        /// this runs.
        /// </summary>
        protected override void OnClean()
        {
            RefPointViewModel.Clean();
            RefPointBViewModel.Clean();
            ShowAngleVM.Clean();
            ShowInputPointVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // A mismatched type skips every assignment below.
            if (DistanceSettingInput is GeometryDistancePointToPoint setting_PointToPoint)
            {
                Setting_PointToPoint = setting_PointToPoint;

                ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v =>
                    {
                        setting_PointToPoint.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToPoint.ShowDistance);

                // The callback writes ShowAngle on the captured setting and then refreshes the
                // result record so the change shows up.
                ShowAngleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowAngle", v =>
                {
                    setting_PointToPoint.ShowAngle = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => setting_PointToPoint.ShowAngle);

                ShowInputPointVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputPoint", v =>
                {
                    setting_PointToPoint.ShowInputPoint = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => setting_PointToPoint.ShowInputPoint);

                // These three are appended in this order. Each further call to InitRefItems
                // appends three more.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowAngleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputPointVM);

                // Both point controls use translation keys for "Point1" and "Point2" from the
                // distance group, not the generic geometry-type key, so the two inputs get
                // distinct labels.
                RefPointViewModel = new GeometryRefInputControlViewModel(setting_PointToPoint._atomAlgo,
                    setting_PointToPoint._atomAlgoSetting, setting_PointToPoint.RefPoint)
                {
                    Description =
                        TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Point1", true, false)
                };

                RefPointBViewModel = new GeometryRefInputControlViewModel(setting_PointToPoint._atomAlgo,
                    setting_PointToPoint._atomAlgoSetting, setting_PointToPoint.RefPointB)
                {
                    Description =
                        TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Point2", true, false)
                };
            }
        }
    }
}
