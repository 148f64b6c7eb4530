/*
 * Links a line-segment intersection setting to the controls that edit it. InitRefItems narrows the
 * base's setting to the line-segment kind and creates four checkboxes, for the intersection, the
 * included angle, the input line and the input segment. Each one reads a flag on that model,
 * writes it back, and calls ViewModelInput.UpdateResultRecord so the result is rebuilt. The four
 * are appended to ViewModelInput.ShowGraphicPageVM.ResultGraphicItems, and reference inputs for
 * the model's RefLine and RefSegment follow. OnClean disposes of the five children before the base
 * cleanup and depends on InitRefItems having created them.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    /// <summary>
    /// Among the types shown, only this one and the segment-segment view model expose an
    /// included-angle toggle.
    /// </summary>
    public class GeometryIntersectionSettingViewModel_LineSegment : GeometryIntersectionSettingsBaseViewModel
    {

        #region Properties

        /// <summary>
        /// This holds the same object as the base's IntersectionSettingInput, typed for direct
        /// access to the line-segment fields.
        /// </summary>
        public DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSetting_LineSegment Setting_LineSegment { get; set; }

        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }
        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowIncludedAngleVM { get; set; }
        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputLineVM { get; set; }
        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputSegmentVM { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// Nothing is built here, so every child below stays null until InitRefItems succeeds.
        /// </summary>
        public GeometryIntersectionSettingViewModel_LineSegment(AtomGeometryIntersectionSettingViewModel viewModelInput, DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSettingBase intersectionSettingInput) : base(viewModelInput, intersectionSettingInput)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Five children are cleaned in order, and the base cleanup runs last.
        /// </summary>
        protected override void OnClean()
        {
            RefLineViewModel.Clean();
            RefSegmentViewModel.Clean();
            ShowIncludedAngleVM.Clean();
            ShowInputLineVM.Clean();
            ShowInputSegmentVM.Clean();
            base.OnClean();
        }

        #endregion

        #region Methods

        public override void InitRefItems()
        {
            // If the setting is not a line-segment setting, nothing is created and a later OnClean
            // would reach null children.
            if (this.IntersectionSettingInput is GeometryIntersectionSetting_LineSegment setting_LineSegment)
            {
                this.Setting_LineSegment = setting_LineSegment;
                // In each checkbox the setter's first statement updates the model, so
                // UpdateResultRecord runs against the new flag value.
                this.ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection", v => { setting_LineSegment.ShowIntersection = v; ViewModelInput.UpdateResultRecord(); }, () => setting_LineSegment.ShowIntersection);
                // ShowIncludedAngle is a flag on the model, toggled the same way as the visibility
                // flags.
                this.ShowIncludedAngleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIncludedAngle", v => { setting_LineSegment.ShowIncludedAngle = v; ViewModelInput.UpdateResultRecord(); }, () => setting_LineSegment.ShowIncludedAngle);
                this.ShowInputLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowLine", v => { setting_LineSegment.ShowInputLine = v; ViewModelInput.UpdateResultRecord(); }, () => setting_LineSegment.ShowInputLine);
                this.ShowInputSegmentVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowSegment", v => { setting_LineSegment.ShowInputSegment = v; ViewModelInput.UpdateResultRecord(); }, () => setting_LineSegment.ShowInputSegment);

                // The shared list receives four entries per call in this order; repeated calls add
                // further copies without removing old ones.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownIntersectionVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowIncludedAngleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputSegmentVM);

                // The line and segment inputs share _atomAlgo and _atomAlgoSetting and differ only
                // in their reference field and translated label.
                this.RefLineViewModel = new GeometryRefInputControlViewModel(setting_LineSegment._atomAlgo, setting_LineSegment._atomAlgoSetting, setting_LineSegment.RefLine)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line")
                };
                this.RefSegmentViewModel = new GeometryRefInputControlViewModel(setting_LineSegment._atomAlgo, setting_LineSegment._atomAlgoSetting, setting_LineSegment.RefSegment)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment")
                };
            }
        }

        #endregion
    }
}
