/*
 * Edits the line-to-circle case of geometry distance: one geometry reference input for the line
 * and one for the circle, plus checkboxes for the distance, the input circle and the point in the
 * circle. InitRefItems, run from the base constructor, builds them only when the setting is a
 * GeometryDistanceLineToCircle and adds the checkboxes to the parent's graphic display list. Each
 * toggle writes a flag on the setting and makes the parent refresh its result record.
 */
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Models.Geometry;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_LineToCircle : GeometryDistanceSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// The input data model
        /// </summary>
        public GeometryDistanceLineToCircle Setting_LineToCircle { get; set; }

        /// <summary>
        /// Geometry reference inputs for the line and the circle, bound to RefLine and RefCircle in
        /// InitRefItems.
        /// </summary>
        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }
        public GeometryRefInputControlViewModel RefCircleViewModel { get; set; }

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

        public GeometryDistanceSettingViewModel_LineToCircle(
            AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
            : base(viewModelInput, distanceSettingInput)
        {

        }
        #endregion

        #region Clean
        /// <summary>
        /// Cleans the four children declared in this class, which InitRefItems builds only for a
        /// GeometryDistanceLineToCircle setting.
        /// </summary>
        protected override void OnClean()
        {
            RefLineViewModel.Clean();
            RefCircleViewModel.Clean();
            ShowInputCircleVM.Clean();
            ShowPointInCircleVM.Clean();

            base.OnClean();
        }
        #endregion



        #region Methods
        public override void InitRefItems()
        {
            GeometryDistanceSettingBase setting = DistanceSettingInput;

            // For any other setting type this view model stays empty and adds nothing to the
            // display list.
            if (setting is GeometryDistanceLineToCircle setting_LineToCircle)
            {
                this.Setting_LineToCircle = setting_LineToCircle;

                // ShownDistanceVM is declared in the base class. Like the two checkboxes after it,
                // its setter stores the flag and calls UpdateResultRecord, and its getter reads
                // the flag back.
                ShownDistanceVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v => { setting_LineToCircle.ShowDistance = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineToCircle.ShowDistance; });

                ShowInputCircleVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowInputCircle",
                    v => { setting_LineToCircle.ShowInputCircle = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineToCircle.ShowInputCircle; });

                ShowPointInCircleVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryDistance.ShowPointInCircle",
                    v => { setting_LineToCircle.ShowPointInCircle = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineToCircle.ShowPointInCircle; });


                // The checkboxes are added in the order distance, input circle, point in circle.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputCircleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointInCircleVM);

                // Both inputs share the setting's _atomAlgo and _atomAlgoSetting, and their
                // descriptions use the translated geometry type names Line and Circle.
                RefLineViewModel = new GeometryRefInputControlViewModel(setting_LineToCircle._atomAlgo, setting_LineToCircle._atomAlgoSetting, setting_LineToCircle.RefLine) { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line", true) };
                RefCircleViewModel = new GeometryRefInputControlViewModel(setting_LineToCircle._atomAlgo, setting_LineToCircle._atomAlgoSetting, setting_LineToCircle.RefCircle) { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Circle", true) };
            }
        }

        #endregion
    }
}
