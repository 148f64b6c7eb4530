/*
 * Wires a circle-line intersection setting to its editing controls. InitRefItems narrows the
 * base's setting to the circle-line kind and keeps it as Setting_CircleLine. It creates three
 * checkboxes, one each for the intersection, the input circle and the input line. Each checkbox
 * reads its flag from the model and, when changed, writes the flag and then asks ViewModelInput to
 * update the result record. The checkboxes go into the shared ResultGraphicItems collection, and a
 * reference input is created for the circle and for the line. OnClean expects all five children to
 * exist.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class GeometryIntersectionSettingViewModel_CircleLine : GeometryIntersectionSettingsBaseViewModel
    {
        #region Properties

        public DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSetting_CircleLine Setting_CircleLine { get; set; }

        public GeometryRefInputControlViewModel RefCircleViewModel { get; set; }
        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputCircle { get; set; }
        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputLine { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// Adds nothing beyond the base constructor; InitRefItems has to be called separately
        /// before the children exist.
        /// </summary>
        public GeometryIntersectionSettingViewModel_CircleLine(AtomGeometryIntersectionSettingViewModel viewModelInput, DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSettingBase intersectionSettingInput) : base(viewModelInput, intersectionSettingInput)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// The four children are cleaned in order, and base.OnClean runs last.
        /// </summary>
        protected override void OnClean()
        {
            RefCircleViewModel.Clean();
            RefLineViewModel.Clean();
            ShowInputCircle.Clean();
            ShowInputLine.Clean();
            base.OnClean();
        }

        #endregion

        #region Methods

        public override void InitRefItems()
        {
            // A setting of another kind skips the whole block and leaves the children unset.
            if (this.IntersectionSettingInput is GeometryIntersectionSetting_CircleLine setting_CircleLine)
            {
                this.Setting_CircleLine = setting_CircleLine;
                // Each setter writes the flag before calling UpdateResultRecord, so the refresh
                // already sees the new value. The getter reads the model, so the checkbox always
                // shows the model's current flag.
                this.ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection", v => { setting_CircleLine.ShowIntersection = v; ViewModelInput.UpdateResultRecord(); }, () => setting_CircleLine.ShowIntersection);
                this.ShowInputCircle = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowCicle", v => { setting_CircleLine.ShowInputCircle = v; ViewModelInput.UpdateResultRecord(); }, () => setting_CircleLine.ShowInputCircle);
                this.ShowInputLine = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowLine", v => { setting_CircleLine.ShowInputLine = v; ViewModelInput.UpdateResultRecord(); }, () => setting_CircleLine.ShowInputLine);

                // Items are appended in the order intersection, circle, line. Nothing here removes
                // earlier entries, so a second call appends a second set.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownIntersectionVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputCircle);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputLine);

                // The descriptions use generic geometry-type keys, unlike the numbered keys that
                // the two-of-a-kind settings use.
                this.RefCircleViewModel = new GeometryRefInputControlViewModel(setting_CircleLine._atomAlgo, setting_CircleLine._atomAlgoSetting, setting_CircleLine.RefCircle)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Circle")
                };
                this.RefLineViewModel = new GeometryRefInputControlViewModel(setting_CircleLine._atomAlgo, setting_CircleLine._atomAlgoSetting, setting_CircleLine.RefLine)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line")
                };
            }
        }

        #endregion
    }
}
