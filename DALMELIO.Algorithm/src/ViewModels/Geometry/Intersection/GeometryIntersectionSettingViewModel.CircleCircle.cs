/*
 * Connects a circle-circle intersection setting to the controls that edit it. InitRefItems checks
 * that the base class's setting is the circle-circle kind and keeps a typed reference to it. It
 * then builds display checkboxes that write flags back to that model and refresh ViewModelInput's
 * result record, lists them in ViewModelInput.ShowGraphicPageVM.ResultGraphicItems, and creates
 * one reference input per circle. OnClean releases those children, so InitRefItems must have run
 * first with a matching setting.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class GeometryIntersectionSettingViewModel_CircleCircle : GeometryIntersectionSettingsBaseViewModel
    {
        #region Properties

        public DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSetting_CircleCircle Setting_CircleCircle { get; set; }

        public GeometryRefInputControlViewModel RefCircle1ViewModel { get; set; }
        public GeometryRefInputControlViewModel RefCircle2ViewModel { get; set; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputCircle { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Only forwards both arguments to the base; every child view model stays null until
        /// InitRefItems runs.
        /// </summary>
        public GeometryIntersectionSettingViewModel_CircleCircle(AtomGeometryIntersectionSettingViewModel viewModelInput, DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSettingBase intersectionSettingInput) : base(viewModelInput, intersectionSettingInput)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Each child is cleaned before base.OnClean, which runs last.
        /// </summary>
        protected override void OnClean()
        {
            RefCircle1ViewModel.Clean();
            RefCircle2ViewModel.Clean();
            ShowInputCircle.Clean();
            base.OnClean();
        }

        #endregion

        #region Methods

        public override void InitRefItems()
        {
            // For any other setting kind the method does nothing, and every property keeps its
            // previous value, which is null on first use.
            if (this.IntersectionSettingInput is GeometryIntersectionSetting_CircleCircle setting_CircleCircle)
            {
                this.Setting_CircleCircle = setting_CircleCircle;
                // The lambdas capture the local setting_CircleCircle, not the Setting_CircleCircle
                // property, so reassigning that property later does not redirect them.
                this.ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection", v => { setting_CircleCircle.ShowIntersection = v; ViewModelInput.UpdateResultRecord(); }, () => setting_CircleCircle.ShowIntersection);
                // This one ShowInputCircle flag covers both input circles.
                this.ShowInputCircle = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowCicle", v => { setting_CircleCircle.ShowInputCircle = v; ViewModelInput.UpdateResultRecord(); }, () => setting_CircleCircle.ShowInputCircle);

                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownIntersectionVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputCircle);

                // The first circle binds to RefCircle and the second to RefCircleB; both inputs
                // share the model's _atomAlgo and _atomAlgoSetting.
                this.RefCircle1ViewModel = new GeometryRefInputControlViewModel(setting_CircleCircle._atomAlgo, setting_CircleCircle._atomAlgoSetting, setting_CircleCircle.RefCircle)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.CircleCircle.Circle1")
                };
                this.RefCircle2ViewModel = new GeometryRefInputControlViewModel(setting_CircleCircle._atomAlgo, setting_CircleCircle._atomAlgoSetting, setting_CircleCircle.RefCircleB)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.CircleCircle.Circle2")
                };
            }
        }

        #endregion
    }
}
