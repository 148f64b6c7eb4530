/*
 * Ties a segment-segment intersection setting to its editing controls. InitRefItems casts the
 * base's setting to the segment-segment kind and stores it. It then makes three checkboxes, for
 * the intersection, the included angle and the input segments, and adds them to
 * ViewModelInput.ShowGraphicPageVM.ResultGraphicItems. Each checkbox writes its model flag and
 * then triggers ViewModelInput.UpdateResultRecord. Two reference inputs follow, one per segment.
 * OnClean cleans these five children and then the base, so it must come after a successful
 * InitRefItems.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class GeometryIntersectionSettingViewModel_SegmentSegment : GeometryIntersectionSettingsBaseViewModel
    {
        #region Properties

        public DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSetting_SegmentSegment Setting_SegmentSegment { get; set; }

        /// <summary>
        /// This input is bound to the model's RefSegmentA.
        /// </summary>
        public GeometryRefInputControlViewModel RefSegment1ViewModel { get; set; }

        /// <summary>
        /// This input is bound to the model's RefSegmentB.
        /// </summary>
        public GeometryRefInputControlViewModel RefSegment2ViewModel { get; set; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowIncludedAngleVM { get; set; }

        /// <summary>
        /// One toggle covers both input segments, because the model has a single ShowInputSegment
        /// flag.
        /// </summary>
        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel ShowInputSegmentVM { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Only passes both arguments to the base; no child view model exists until InitRefItems
        /// runs.
        /// </summary>
        public GeometryIntersectionSettingViewModel_SegmentSegment(AtomGeometryIntersectionSettingViewModel viewModelInput, DALMELIO.Algorithm.Models.Geometry.GeometryIntersectionSettingBase intersectionSettingInput) : base(viewModelInput, intersectionSettingInput)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Children are cleaned first, and base.OnClean always runs last.
        /// </summary>
        protected override void OnClean()
        {
            RefSegment1ViewModel.Clean();
            RefSegment2ViewModel.Clean();
            ShowIncludedAngleVM.Clean();
            ShowInputSegmentVM.Clean();
            base.OnClean();
        }

        #endregion

        #region Methods

        public override void InitRefItems()
        {
            // For a setting of another kind the block is skipped and every child keeps its earlier
            // value.
            if (this.IntersectionSettingInput is GeometryIntersectionSetting_SegmentSegment setting_SegmentSegment)
            {
                this.Setting_SegmentSegment = setting_SegmentSegment;
                // The lambdas use the local setting_SegmentSegment, so they keep pointing at this
                // model even if Setting_SegmentSegment changes later.
                this.ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection", v => { setting_SegmentSegment.ShowIntersection = v; ViewModelInput.UpdateResultRecord(); }, () => setting_SegmentSegment.ShowIntersection);
                this.ShowIncludedAngleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIncludedAngle", v => { setting_SegmentSegment.ShowIncludedAngle = v; ViewModelInput.UpdateResultRecord(); }, () => setting_SegmentSegment.ShowIncludedAngle);
                this.ShowInputSegmentVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowSegment", v => { setting_SegmentSegment.ShowInputSegment = v; ViewModelInput.UpdateResultRecord(); }, () => setting_SegmentSegment.ShowInputSegment);

                // Three entries are appended per call, intersection first, and nothing here
                // removes entries from earlier calls.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownIntersectionVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowIncludedAngleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputSegmentVM);
                // Both segment inputs get the same _atomAlgo and _atomAlgoSetting; their labels
                // come from numbered keys for the first and second segment.
                this.RefSegment1ViewModel = new GeometryRefInputControlViewModel(setting_SegmentSegment._atomAlgo, setting_SegmentSegment._atomAlgoSetting, setting_SegmentSegment.RefSegmentA)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment1")
                };
                this.RefSegment2ViewModel = new GeometryRefInputControlViewModel(setting_SegmentSegment._atomAlgo, setting_SegmentSegment._atomAlgoSetting, setting_SegmentSegment.RefSegmentB)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment2")
                };
            }
        }

        #endregion
    }
}
