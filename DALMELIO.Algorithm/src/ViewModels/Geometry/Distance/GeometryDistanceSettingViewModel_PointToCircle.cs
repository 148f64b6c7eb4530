/*
 * Connects a point-to-circle distance setting to its editor. InitRefItems accepts the shared
 * setting only when it is a GeometryDistancePointToCircle. It then builds three display checkboxes
 * that write straight into that setting and refresh the parent's result record, lists them on the
 * graphic page, and creates input controls for the reference point and circle. OnClean releases
 * those child view models before the base class cleans up, so it expects InitRefItems to have run
 * with a matching setting first.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_PointToCircle : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Holds the same object the checkbox callbacks write to. It is assigned only when
        /// InitRefItems sees a matching setting type and stays null otherwise.
        /// </summary>
        public GeometryDistancePointToCircle Setting_PointToCircle
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefPointViewModel
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefCircleViewModel
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputCircleVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowPointInCircleVM
        {
            get;
            set;
        }

        public GeometryDistanceSettingViewModel_PointToCircle(AtomGeometryDistanceSettingViewModel viewModelInput,
            GeometryDistanceSettingBase distanceSettingInput) : base(viewModelInput, distanceSettingInput)
        {
        }

        /// <summary>
        /// Expects InitRefItems to have filled all four properties, because each is dereferenced
        /// here. The subclass's own items are released first, and base.OnClean runs last.
        /// </summary>
        protected override void OnClean()
        {
            RefPointViewModel.Clean();
            RefCircleViewModel.Clean();
            ShowInputCircleVM.Clean();
            ShowPointInCircleVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // A setting of any other type skips the whole block, so no property is assigned and
            // nothing is added to the graphic page.
            if (DistanceSettingInput is GeometryDistancePointToCircle setting_PointToCircle)
            {
                Setting_PointToCircle = setting_PointToCircle;
                // The lambdas capture the local setting_PointToCircle, not the
                // Setting_PointToCircle property, so they keep targeting this object even if the
                // property is reassigned later. The setter stores the flag and asks the parent to
                // rebuild its result record, and the getter reads the flag back so the checkbox
                // shows the stored state.
                ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v =>
                    {
                        setting_PointToCircle.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToCircle.ShowDistance);

                ShowInputCircleVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputCircle", v =>
                    {
                        setting_PointToCircle.ShowInputCircle = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToCircle.ShowInputCircle);

                ShowPointInCircleVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPointInCircle", v =>
                    {
                        setting_PointToCircle.ShowPointInCircle = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToCircle.ShowPointInCircle);

                // The checkboxes are appended in this order. A second call to InitRefItems appends
                // another three rather than replacing these.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputCircleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowPointInCircleVM);

                // The point and circle controls share the algorithm and its settings object. They
                // differ only in which reference they edit and in their translated label.
                RefPointViewModel = new GeometryRefInputControlViewModel(setting_PointToCircle._atomAlgo,
                    setting_PointToCircle._atomAlgoSetting,
                    setting_PointToCircle.RefPoint)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point", true, false)
                };

                RefCircleViewModel = new GeometryRefInputControlViewModel(setting_PointToCircle._atomAlgo,
                    setting_PointToCircle._atomAlgoSetting,
                    setting_PointToCircle.RefCircle)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Circle", true, false)
                };
            }
        }
    }
}
