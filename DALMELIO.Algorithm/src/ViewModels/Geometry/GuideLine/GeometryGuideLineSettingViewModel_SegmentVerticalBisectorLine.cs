/*
 * Binds the segment perpendicular-bisector guide-line setting to the settings panel. InitRefItems
 * casts the setting and, only if it is a GeometrySegmentVerticalBisectorLineSetting, creates three
 * checkbox toggles: one for the result line, one for the input segment and one for the center
 * point. Each setter stores its flag and calls UpdateResultRecord on the owning view model.
 * InitRefItems adds the toggles to the graphics page and builds one reference input for the
 * segment. OnClean cleans these children before the base cleanup.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class GeometryGuideLineSettingViewModel_SegmentVerticalBisectorLine : GeometryGuideLineSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// This is set only when the cast in InitRefItems succeeds; otherwise it stays null.
        /// </summary>
        public GeometrySegmentVerticalBisectorLineSetting Setting_SegmentVerticalBisectorLine { get; set; }
        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputSegmentVM { get; set; }

        public CheckBoxHeaderViewModel ShowCnterPointVM { get; set; }

        #endregion

        #region Ctor
        /// <summary>
        /// Nothing is set up in this body; all child view models come from InitRefItems.
        /// </summary>
        public GeometryGuideLineSettingViewModel_SegmentVerticalBisectorLine(AtomGeometryGuideLineSettingViewModel viewModelInput, GeometryGuideLineSettingBase GuideLineSettingInput) :
            base(viewModelInput, GuideLineSettingInput)
        {
        }
        #endregion
        /// <summary>
        /// Each child is cleaned without a null check, so this throws if InitRefItems found a
        /// different setting type and created nothing.
        /// </summary>
        protected override void OnClean()
        {
            RefSegmentViewModel.Clean();
            ShowInputSegmentVM.Clean();
            ShowCnterPointVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            var setting_SegmentVerticalBisectorLine = this._GuideLineSettingInput as GeometrySegmentVerticalBisectorLineSetting;
            if (setting_SegmentVerticalBisectorLine != null)
            {
                Setting_SegmentVerticalBisectorLine = setting_SegmentVerticalBisectorLine;

                // Each toggle's setter writes the flag and then calls UpdateResultRecord, and its
                // getter reads the flag back. Both lambdas capture the cast local.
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

                // The caption key names an input line A, while the flag it drives is
                // ShowInputSegment.
                ShowInputSegmentVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLineA",
                    v =>
                    {
                        setting_SegmentVerticalBisectorLine.ShowInputSegment = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_SegmentVerticalBisectorLine.ShowInputSegment;
                    });

                ShowCnterPointVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowCenterPoint",
                    v =>
                    {
                        setting_SegmentVerticalBisectorLine.ShowCenterPoint = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_SegmentVerticalBisectorLine.ShowCenterPoint;
                    });

                // The three toggles are appended in this order, and nothing is removed here, so
                // repeated calls would add duplicates.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownGuideLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputSegmentVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowCnterPointVM);

                // The one reference input gets the algorithm and setting stored on this setting
                // object, the referenced segment, and a translated caption for the segment type.
                this.RefSegmentViewModel =
                    new GeometryRefInputControlViewModel(setting_SegmentVerticalBisectorLine._atomAlgo,
                        setting_SegmentVerticalBisectorLine._atomAlgoSetting,
                        setting_SegmentVerticalBisectorLine.RefSegment)
                    { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment") };
            }
        }
    }
}
