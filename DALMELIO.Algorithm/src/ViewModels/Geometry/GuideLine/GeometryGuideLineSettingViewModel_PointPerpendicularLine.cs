/*
 * Binds the point-to-perpendicular-line guide-line setting to the settings panel. InitRefItems
 * casts the setting and, only if it is a GeometryPointPerpendicularLineSetting, creates four
 * checkbox toggles. Each toggle's setter writes a display flag on the setting and calls
 * UpdateResultRecord on the owning view model. InitRefItems adds these toggles to the graphics
 * page's ResultGraphicItems and builds two reference inputs, one for the point and one for the
 * line. OnClean cleans every child view model before the base cleanup runs.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class GeometryGuideLineSettingViewModel_PointPerpendicularLine : GeometryGuideLineSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// This is set only by InitRefItems, when the cast succeeds; otherwise it stays null.
        /// </summary>
        public GeometryPointPerpendicularLineSetting Setting_PointPerpendicularLine { get; set; }
        public GeometryRefInputControlViewModel RefPointViewModel { get; set; }

        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }

        public CheckBoxHeaderViewModel ShowInputPointVM { get; set; }

        public CheckBoxHeaderViewModel ShowInputLineVM { get; set; }

        public CheckBoxHeaderViewModel ShowPerpendicularPointVM { get; set; }

        #endregion

        #region Ctor
        /// <summary>
        /// Nothing is set up in this body; the toggles and reference inputs are built in
        /// InitRefItems.
        /// </summary>
        public GeometryGuideLineSettingViewModel_PointPerpendicularLine(AtomGeometryGuideLineSettingViewModel viewModelInput, GeometryGuideLineSettingBase GuideLineSettingInput) :
            base(viewModelInput, GuideLineSettingInput)
        {
        }
        #endregion
        /// <summary>
        /// Each child is cleaned without a null check. If the setting was not a
        /// GeometryPointPerpendicularLineSetting, InitRefItems created none of them and this
        /// throws.
        /// </summary>
        protected override void OnClean()
        {
            RefPointViewModel.Clean();
            RefLineViewModel.Clean();
            ShowInputPointVM.Clean();
            ShowInputLineVM.Clean();
            ShowPerpendicularPointVM.Clean();
            base.OnClean();
        }
        public override void InitRefItems()
        {
            var setting_PointPerpendicularLine = this._GuideLineSettingInput as GeometryPointPerpendicularLineSetting;
            if (setting_PointPerpendicularLine != null)
            {
                Setting_PointPerpendicularLine = setting_PointPerpendicularLine;

                // Each toggle pairs a setter, which stores the flag and calls UpdateResultRecord,
                // with a getter that reads the flag back for display. The lambdas capture the cast
                // local, so they keep working on this setting object.
                ShownGuideLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowResultLine",
                    v =>
                    {
                        setting_PointPerpendicularLine.ShowResultLine = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_PointPerpendicularLine.ShowResultLine;
                    });

                ShowInputPointVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputPoint",
                    v =>
                    {
                        setting_PointPerpendicularLine.ShowInputPoint = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_PointPerpendicularLine.ShowInputPoint;
                    });
                ShowInputLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLine",
                    v =>
                    {
                        setting_PointPerpendicularLine.ShowInputLine = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_PointPerpendicularLine.ShowInputLine;
                    });

                // This caption reuses a translation key from the intersection module, but the flag
                // it drives is ShowPerpendicularPoint.
                ShowPerpendicularPointVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.GeometryIntersection.ShowIntersection",
                    v =>
                    {
                        setting_PointPerpendicularLine.ShowPerpendicularPoint = v;
                        this.ViewModelInput.UpdateResultRecord();
                    },
                    () =>
                    {
                        return setting_PointPerpendicularLine.ShowPerpendicularPoint;
                    });

                // The order of these Add calls sets the order of the toggles in
                // ResultGraphicItems. Nothing is removed here, so a second call to InitRefItems
                // would list all four again.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownGuideLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputPointVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowPerpendicularPointVM);


                // Both reference inputs receive the algorithm and setting stored on this setting
                // object plus the referenced geometry. Each gets a translated caption naming the
                // geometry type it takes, point here and line below.
                this.RefPointViewModel =
                    new GeometryRefInputControlViewModel(setting_PointPerpendicularLine._atomAlgo,
                        setting_PointPerpendicularLine._atomAlgoSetting,
                        setting_PointPerpendicularLine.RefPoint)
                    { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point") };

                this.RefLineViewModel =
                    new GeometryRefInputControlViewModel(setting_PointPerpendicularLine._atomAlgo,
                        setting_PointPerpendicularLine._atomAlgoSetting,
                        setting_PointPerpendicularLine.RefLine)
                    { Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line") };
            }
        }
    }
}
