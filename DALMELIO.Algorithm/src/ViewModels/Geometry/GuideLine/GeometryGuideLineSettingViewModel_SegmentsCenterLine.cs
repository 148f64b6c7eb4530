/*
 * Binds the center-line-of-two-segments guide-line setting to the settings panel. InitRefItems
 * casts the setting and, only if it is a GeometrySegmentsCenterLineSetting, creates three checkbox
 * toggles, for the result line and for each of the two input segments. Each setter stores its flag
 * and calls UpdateResultRecord on the owning view model. InitRefItems adds the toggles to the
 * graphics page and builds reference inputs for segment A and segment B. OnClean cleans these four
 * children before the base cleanup.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class GeometryGuideLineSettingViewModel_SegmentsCenterLine : GeometryGuideLineSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// This is set only when the cast in InitRefItems succeeds; otherwise it stays null.
        /// </summary>
        public GeometrySegmentsCenterLineSetting Setting_SegmentsCenterLineSetting { get; set; }
        public GeometryRefInputControlViewModel RefSegmentAViewModel { get; set; }

        public GeometryRefInputControlViewModel RefSegmentBViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputSegmentAVM { get; set; }

        public CheckBoxHeaderViewModel ShowInputSegmentBVM { get; set; }

        #endregion

        #region Ctor
        /// <summary>
        /// Nothing is set up in this body; the toggles and reference inputs are built in
        /// InitRefItems.
        /// </summary>
        public GeometryGuideLineSettingViewModel_SegmentsCenterLine(AtomGeometryGuideLineSettingViewModel viewModelInput, GeometryGuideLineSettingBase GuideLineSettingInput) :
            base(viewModelInput, GuideLineSettingInput)
        {
        }
        #endregion
        protected override void OnClean()
        {
            // All four children are cleaned without null checks, so this throws if InitRefItems
            // created none of them because the setting was of another type.
            RefSegmentAViewModel.Clean();
            RefSegmentBViewModel.Clean();
            ShowInputSegmentAVM.Clean();
            ShowInputSegmentBVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // Although its name says otherwise, this local holds the
            // GeometrySegmentsCenterLineSetting that every lambda below captures and updates.
            var setting_SegmentVerticalBisectorLine = this._GuideLineSettingInput as GeometrySegmentsCenterLineSetting;
            if (setting_SegmentVerticalBisectorLine != null)
            {
                Setting_SegmentsCenterLineSetting = setting_SegmentVerticalBisectorLine;

                // Each setter stores its flag and calls UpdateResultRecord, and each getter
                // returns the stored flag so the checkbox shows it.
                ShownGuideLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowResultLine",
                    v =>
                    {
                        setting_SegmentVerticalBisectorLine.ShowResultLine = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_SegmentVerticalBisectorLine.ShowResultLine;
                    });

                // Segment A is tied to the LineA caption and the ShowInputSegmentA flag, and
                // segment B below is tied to LineB and ShowInputSegmentB.
                ShowInputSegmentAVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLineA",
                    v =>
                    {
                        setting_SegmentVerticalBisectorLine.ShowInputSegmentA = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_SegmentVerticalBisectorLine.ShowInputSegmentA;
                    });
                ShowInputSegmentBVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLineB",
                    v =>
                    {
                        setting_SegmentVerticalBisectorLine.ShowInputSegmentB = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_SegmentVerticalBisectorLine.ShowInputSegmentB;
                    });

                // The toggles are appended in this order without removing earlier entries, so a
                // second call to InitRefItems would duplicate them.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownGuideLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputSegmentAVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputSegmentBVM);

                // Both reference inputs share the algorithm and setting stored on this setting
                // object. Their captions reuse the intersection module's segment-pair keys,
                // Segment1 for A and Segment2 for B.
                this.RefSegmentAViewModel =
                    new GeometryRefInputControlViewModel(setting_SegmentVerticalBisectorLine._atomAlgo,
                        setting_SegmentVerticalBisectorLine._atomAlgoSetting,
                        setting_SegmentVerticalBisectorLine.RefSegmentA)
                    { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment1") };
                this.RefSegmentBViewModel =
                    new GeometryRefInputControlViewModel(setting_SegmentVerticalBisectorLine._atomAlgo,
                        setting_SegmentVerticalBisectorLine._atomAlgoSetting,
                        setting_SegmentVerticalBisectorLine.RefSegmentB)
                    { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment2") };
            }
        }
    }
}
