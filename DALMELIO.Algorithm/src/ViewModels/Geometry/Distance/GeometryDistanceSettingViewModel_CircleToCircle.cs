/*
 * Edits the circle-to-circle case of geometry distance: two geometry reference inputs, one for
 * each circle, and three checkboxes for the distance, the input circle and the point in the
 * circle. InitRefItems, run from the base constructor, fills them only when the setting is a
 * GeometryDistanceCircleToCircle. ShownDistanceVM is assigned here but declared in the base class.
 * Each checkbox writes a flag on the setting and makes the parent refresh its result record.
 */
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Models.Geometry;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_CircleToCircle : GeometryDistanceSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// The input data model
        /// </summary>
        public GeometryDistanceCircleToCircle Setting_CircleToEllipse { get; set; }


        public GeometryRefInputControlViewModel RefCircleViewModel { get; set; }
        /// <summary>
        /// Bound in InitRefItems to the setting's RefCircle2 and labelled as the second circle.
        /// </summary>
        public GeometryRefInputControlViewModel RefEllipseViewModel { get; set; }

        /// <summary>
        /// return the geometry to be displayed 
        /// </summary>
        public CheckBoxHeaderViewModel ShowInputCircleVM { get; set; }

        /// <summary>
        /// Display ShowPointInCircle
        /// </summary>
        public CheckBoxHeaderViewModel ShowPointInCircleVM { get; set; }
        #endregion

        #region Constructor

        public GeometryDistanceSettingViewModel_CircleToCircle(
            AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
            : base(viewModelInput, distanceSettingInput)
        {

        }
        #endregion

        #region Clean
        /// <summary>
        /// Cleans the four children declared in this class, which exist only if InitRefItems found
        /// a GeometryDistanceCircleToCircle.
        /// </summary>
        protected override void OnClean()
        {
            RefCircleViewModel.Clean();
            RefEllipseViewModel.Clean();
            ShowInputCircleVM.Clean();
            ShowPointInCircleVM.Clean();

            base.OnClean();
        }
        #endregion



        #region Methods
        public override void InitRefItems()
        {
            GeometryDistanceSettingBase setting = DistanceSettingInput;

            if (setting is GeometryDistanceCircleToCircle setting_CircleToEllipse)
            {
                // This is set to the setting only when it is a GeometryDistanceCircleToCircle.
                this.Setting_CircleToEllipse = setting_CircleToEllipse;

                // The setter writes the flag and then calls UpdateResultRecord, so the parent's
                // result record follows the toggle; the getter reads the flag back. The next two
                // checkboxes work the same way.
                ShownDistanceVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v => { setting_CircleToEllipse.ShowDistance = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_CircleToEllipse.ShowDistance; });

                ShowInputCircleVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowInputCircle",
                    v => { setting_CircleToEllipse.ShowInputCircle = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_CircleToEllipse.ShowInputCircle; });

                ShowPointInCircleVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowPointInCircle",
                    v => { setting_CircleToEllipse.ShowPointInCircle = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_CircleToEllipse.ShowPointInCircle; });


                // The three checkboxes are added to the parent's graphic display list in this
                // order: distance, input circle, point in circle.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputCircleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointInCircleVM);

                // Descriptions are translated here when the inputs are built, while the creation
                // views pass raw keys. The inputs take the setting's _atomAlgo, _atomAlgoSetting
                // and RefCircle or RefCircle2.
                RefCircleViewModel = new GeometryRefInputControlViewModel(setting_CircleToEllipse._atomAlgo, setting_CircleToEllipse._atomAlgoSetting, setting_CircleToEllipse.RefCircle) { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistanceType.Circle1", true) };
                RefEllipseViewModel = new GeometryRefInputControlViewModel(setting_CircleToEllipse._atomAlgo, setting_CircleToEllipse._atomAlgoSetting, setting_CircleToEllipse.RefCircle2) { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistanceType.Circle2", true) };
            }
        }

        #endregion
    }
}
