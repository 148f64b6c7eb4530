/*
 * Connects a point-to-ellipse distance setting to its editor. When the shared setting is a
 * GeometryDistancePointToEllipse, InitRefItems creates four checkboxes. Each checkbox reads and
 * writes one display flag on that setting and triggers a result-record refresh on the parent view
 * model. InitRefItems adds the checkboxes to the graphic page's result items, then builds
 * reference-input controls for the point and the ellipse. OnClean tears down those children and
 * then defers to the base class, so it relies on InitRefItems having populated them.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_PointToEllipse : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// This property and every checkbox callback point to one model object, so a flag changed
        /// through a checkbox is visible here at once. It stays null if the setting type did not
        /// match.
        /// </summary>
        public GeometryDistancePointToEllipse Setting_PointToEllipse
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefPointViewModel
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefEllipseViewModel
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowPointInEllipseVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputPointVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputEllipseVM
        {
            get;
            set;
        }

        public GeometryDistanceSettingViewModel_PointToEllipse(AtomGeometryDistanceSettingViewModel viewModelInput,
            GeometryDistanceSettingBase distanceSettingInput) : base(viewModelInput, distanceSettingInput)
        {
        }

        /// <summary>
        /// Calls Clean on each child that InitRefItems created. These are null before that method
        /// runs or when the setting was of another type.
        /// </summary>
        protected override void OnClean()
        {
            RefPointViewModel.Clean();
            RefEllipseViewModel.Clean();
            ShowPointInEllipseVM.Clean();
            ShowInputPointVM.Clean();
            ShowInputEllipseVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // The pattern match both tests the type and gives a typed local. Later steps depend on
            // that local instead of on DistanceSettingInput.
            if (DistanceSettingInput is GeometryDistancePointToEllipse setting_PointToEllipse)
            {
                Setting_PointToEllipse = setting_PointToEllipse;
                // ShownDistanceVM is assigned here although it is not declared in this class. Its
                // callbacks follow the same pattern as the three checkboxes below.
                ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v =>
                    {
                        setting_PointToEllipse.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToEllipse.ShowDistance);

                // Each toggle writes the new value into the setting before UpdateResultRecord
                // runs, so the refreshed record already sees the change.
                ShowPointInEllipseVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowPointInEllipse",
                    v =>
                    {
                        setting_PointToEllipse.ShowPointInEllipse = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToEllipse.ShowPointInEllipse);

                ShowInputPointVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputPoint", v =>
                    {
                        setting_PointToEllipse.ShowInputPoint = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToEllipse.ShowInputPoint);

                ShowInputEllipseVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputEllipse", v =>
                    {
                        setting_PointToEllipse.ShowInputEllipse = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToEllipse.ShowInputEllipse);

                // Appends four entries in this order to the shared collection. Repeated calls to
                // InitRefItems append further copies.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowPointInEllipseVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputPointVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputEllipseVM);

                // The first two arguments are the same for both controls; only the reference
                // object and the translated description change.
                RefPointViewModel = new GeometryRefInputControlViewModel(setting_PointToEllipse._atomAlgo,
                    setting_PointToEllipse._atomAlgoSetting,
                    setting_PointToEllipse.RefPoint)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point", true, false)
                };

                RefEllipseViewModel = new GeometryRefInputControlViewModel(setting_PointToEllipse._atomAlgo,
                    setting_PointToEllipse._atomAlgoSetting,
                    setting_PointToEllipse.RefEllipse)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Ellipse", true, false)
                };
            }
        }
    }
}
