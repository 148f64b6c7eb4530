/*
 * Connects a segment-to-line distance setting to its editor controls. InitRefItems casts the
 * base's setting to the matching type. It creates checkboxes for the distance, the input line and
 * the point on the line, each bound through lambdas to a flag on that setting. A toggle writes the
 * flag and then refreshes the owning view model's result record. The checkboxes are added to the
 * shared graphic page, and the segment and line references are wrapped in input controls. OnClean
 * expects all four of its objects to have been built.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_SegmentToLine : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Null until InitRefItems matches the setting type; after that it refers to the same
        /// instance the checkbox lambdas modify.
        /// </summary>
        public GeometryDistanceSegmentToLine Setting_SegmentToLine { get; set; }

        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }

        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputLineVM { get; set; }
        public CheckBoxHeaderViewModel ShowPointInLineVM { get; set; }

        public GeometryDistanceSettingViewModel_SegmentToLine(AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
             : base(viewModelInput, distanceSettingInput)
        {

        }

        /// <summary>
        /// The Clean calls need InitRefItems to have assigned every property first, and
        /// base.OnClean runs after them.
        /// </summary>
        protected override void OnClean()
        {
            RefSegmentViewModel.Clean();
            RefLineViewModel.Clean();
            ShowInputLineVM.Clean();
            ShowPointInLineVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // On a type mismatch the cast yields null, and nothing below runs.
            var setting = DistanceSettingInput as GeometryDistanceSegmentToLine;
            if (setting != null)
            {
                Setting_SegmentToLine = setting;
                this.ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance"
                    , (v) =>
                    {
                        setting.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }
                    , () => { return setting.ShowDistance; });
                // Setting ShowInputLine before UpdateResultRecord means the rebuilt record already
                // reflects the toggle.
                this.ShowInputLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputLine", (v) =>
                {
                    setting.ShowInputLine = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowInputLine; });

                this.ShowPointInLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPointInLine", (v) =>
                {
                    setting.ShowPointInLine = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => { return setting.ShowPointInLine; });

                // The checkboxes are appended in this order after the list's current entries.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowInputLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointInLineVM);


                // The segment and line controls are built from the same algorithm pair and
                // labelled with translated type names.
                RefSegmentViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefSegment) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment") };
                RefLineViewModel = new GeometryRefInputControlViewModel(setting._atomAlgo, setting._atomAlgoSetting, setting.RefLine) { Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line") };
            }
        }
    }
}
