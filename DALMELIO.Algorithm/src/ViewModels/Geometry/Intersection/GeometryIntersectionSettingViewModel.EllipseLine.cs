/*
 * Connects an ellipse-line intersection setting to its controls. InitRefItems casts the base's
 * setting to the ellipse-line kind and stores it. It builds three checkboxes, for the
 * intersection, the input ellipse and the input line, whose setters change the model flag and then
 * call ViewModelInput.UpdateResultRecord. These are appended to
 * ViewModelInput.ShowGraphicPageVM.ResultGraphicItems. Finally it creates reference inputs bound
 * to the model's RefEllipse and RefLine. OnClean tears the four children down before handing over
 * to the base.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class GeometryIntersectionSettingViewModel_EllipseLine : GeometryIntersectionSettingsBaseViewModel
    {
        #region Properties

        public DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSetting_EllipseLine Setting_EllipseLine { get; set; }

        public GeometryRefInputControlViewModel RefEllipseViewModel { get; set; }
        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputEllipse { get; set; }
        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputLine { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// The constructor does no setup of its own, so Clean must not run until InitRefItems has
        /// filled the children.
        /// </summary>
        public GeometryIntersectionSettingViewModel_EllipseLine(AtomGeometryIntersectionSettingViewModel viewModelInput, DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSettingBase intersectionSettingInput) : base(viewModelInput, intersectionSettingInput)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Child cleanup comes first; base.OnClean runs only after every child here has been
        /// cleaned.
        /// </summary>
        protected override void OnClean()
        {
            RefEllipseViewModel.Clean();
            RefLineViewModel.Clean();
            ShowInputEllipse.Clean();
            ShowInputLine.Clean();
            base.OnClean();
        }

        #endregion

        #region Methods

        public override void InitRefItems()
        {
            // The pattern test means an unexpected setting type leaves Setting_EllipseLine and all
            // the children untouched.
            if (this.IntersectionSettingInput is GeometryIntersectionSetting_EllipseLine setting_EllipseLine)
            {
                this.Setting_EllipseLine = setting_EllipseLine;
                // ShownIntersectionVM is inherited from the base class, and this replaces whatever
                // it held before.
                this.ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection", v => { setting_EllipseLine.ShowIntersection = v; ViewModelInput.UpdateResultRecord(); }, () => setting_EllipseLine.ShowIntersection);
                // The setter captures the local setting_EllipseLine, so it keeps writing to this
                // model even if Setting_EllipseLine is later reassigned.
                this.ShowInputEllipse = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowEllipse", v => { setting_EllipseLine.ShowInputEllipse = v; ViewModelInput.UpdateResultRecord(); }, () => setting_EllipseLine.ShowInputEllipse);
                this.ShowInputLine = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowLine", v => { setting_EllipseLine.ShowInputLine = v; ViewModelInput.UpdateResultRecord(); }, () => setting_EllipseLine.ShowInputLine);

                // Appending in this sequence puts the intersection toggle ahead of the two input
                // toggles in the shared collection.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownIntersectionVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputEllipse);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputLine);

                // Both reference inputs get the same _atomAlgo and _atomAlgoSetting and differ
                // only in the reference field and description.
                this.RefEllipseViewModel = new GeometryRefInputControlViewModel(setting_EllipseLine._atomAlgo, setting_EllipseLine._atomAlgoSetting, setting_EllipseLine.RefEllipse)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Ellipse")
                };
                this.RefLineViewModel = new GeometryRefInputControlViewModel(setting_EllipseLine._atomAlgo, setting_EllipseLine._atomAlgoSetting, setting_EllipseLine.RefLine)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line")
                };
            }
        }

        #endregion
    }
}
