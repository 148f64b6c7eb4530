/*
 * Provides the base sub view model for one intersection type and the line-line version of it. The
 * base constructor stores the dialog and the type's setting and then calls the abstract
 * InitRefItems. A subclass's InitRefItems therefore runs before the subclass constructor body,
 * with the two base properties already set. The line-line version checks that the setting is a
 * line-line setting and creates four display checkboxes. Each checkbox writes a flag and refreshes
 * the dialog's result record. It registers them on the dialog's display page and builds two
 * reference inputs, one per line.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public abstract class GeometryIntersectionSettingsBaseViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        public AtomGeometryIntersectionSettingViewModel ViewModelInput { get; set; }
        public GeometryIntersectionSettingBase IntersectionSettingInput { get; set; }
        public CheckBoxHeaderViewModel ShownIntersectionVM { get; set; }
        /// <summary>
        /// Called from the base constructor, so anything a subclass constructor body assigns is not
        /// yet set when this runs.
        /// </summary>
        public abstract void InitRefItems();

        public GeometryIntersectionSettingsBaseViewModel(AtomGeometryIntersectionSettingViewModel viewModelInput, GeometryIntersectionSettingBase intersectionSettingInput)
        {
            ViewModelInput = viewModelInput;
            IntersectionSettingInput = intersectionSettingInput;
            // ViewModelInput and IntersectionSettingInput are assigned just above because
            // InitRefItems reads both.
            InitRefItems();
        }

        protected override void OnClean()
        {
            base.OnClean();
            // ShownIntersectionVM is created by the subclass in InitRefItems and is cleaned here
            // after the base cleanup.
            ShownIntersectionVM.Clean();
        }
    }

    /// <summary>
    /// 直线与直线相交VM
    /// </summary>
    public class GeometryIntersectionSettingViewModel_LineLine : GeometryIntersectionSettingsBaseViewModel
    {
        public GeometryIntersectionSetting_LineLine Setting_LineLine { get; set; }
        public GeometryRefInputControlViewModel RefLine1ViewModel { get; set; }
        public GeometryRefInputControlViewModel RefLine2ViewModel { get; set; }
        public CheckBoxHeaderViewModel ShowAngularBisectorVM { get; set; }
        public CheckBoxHeaderViewModel ShowIncludedAngleVM { get; set; }
        public CheckBoxHeaderViewModel ShowInputLineVM { get; set; }
        public GeometryIntersectionSettingViewModel_LineLine(AtomGeometryIntersectionSettingViewModel viewModelInput, GeometryIntersectionSettingBase intersectionSettingInput)
         : base(viewModelInput, intersectionSettingInput)
        {
        }

        protected override void OnClean()
        {
            // Cleans the line inputs and this type's checkboxes first, then the base, which cleans
            // the shared intersection checkbox.
            RefLine1ViewModel.Clean();
            RefLine2ViewModel.Clean();
            ShowAngularBisectorVM.Clean();
            ShowIncludedAngleVM.Clean();
            ShowInputLineVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            var temp = IntersectionSettingInput;
            // If the setting is not a line-line setting, nothing is created and every property
            // stays null.
            if (temp is GeometryIntersectionSetting_LineLine _setting)
            {
                Setting_LineLine = _setting;

                // Each checkbox's setter stores the flag on the line-line setting and calls
                // UpdateResultRecord so the drawing follows the toggle; the getter reads the flag
                // back.
                ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection", v =>
                {
                    _setting.ShowIntersection = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => _setting.ShowIntersection);
                ShowAngularBisectorVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowAngularBisector", v =>
                {
                    _setting.ShowAngularBisector = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => _setting.ShowAngularBisector);
                ShowIncludedAngleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIncludedAngle", v =>
                {
                    _setting.ShowIncludedAngle = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => _setting.ShowIncludedAngle);
                ShowInputLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowLine", v =>
                {
                    _setting.ShowInputLine = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => _setting.ShowInputLine);

                // These go into the list that the setting page has just cleared. The order added
                // is the order shown: intersection, bisector, angle, input lines.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownIntersectionVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowAngularBisectorVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowIncludedAngleVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputLineVM);

                // Both inputs bind to the atom and setting held by the line-line setting, each to
                // its own reference item, RefLineA or RefLineB. Each input works out its space
                // name as it is built.
                RefLine1ViewModel = new GeometryRefInputControlViewModel(_setting._atomAlgo, _setting._atomAlgoSetting, _setting.RefLineA)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.LineLine.Line1")
                };
                RefLine2ViewModel = new GeometryRefInputControlViewModel(_setting._atomAlgo, _setting._atomAlgoSetting, _setting.RefLineB)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.LineLine.Line2")
                };

            }
        }
    }
}
