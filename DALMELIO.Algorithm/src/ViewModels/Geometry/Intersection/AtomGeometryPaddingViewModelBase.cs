/*
 * The intersection atom's settings dialog and its base-setting page. The dialog creates the
 * graphic display page first, because the setting page's constructor already clears that page's
 * ResultGraphicItems and fills them again. The setting page offers a choice of intersection type.
 * Each choice stores the type in the shared AtomSettingGeometryIntersection, cleans the old sub
 * view model, builds the one for that type from GetCurrentGeometrySetting, and asks the dialog to
 * update its operator-run result page items. The result page reads the same current geometry
 * setting to show its text.
 */
using System;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Algorithm.Models;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class AtomGeometryIntersectionSettingPageViewModel : AtomAlgoSettingPageCommonViewModel
    {
        /// <summary>
        /// The same setting object the dialog holds in _setting, so a type chosen here is seen by
        /// the dialog and the result page.
        /// </summary>
        public AtomSettingGeometryIntersection setting;
        public readonly AtomGeometryIntersectionSettingViewModel parentVM;
        public override string DataTemplateKey => "AtomAlgo.Geometry.IntersectionSetting.DataTemplate";

        public GeometryIntersectionSettingsBaseViewModel GemotryIntersectionSettingVM { get; set; }
        public EnumSettableChoiceHeaderViewModel GeometryTypeSelectorVM { get; set; }

        public AtomGeometryIntersectionSettingPageViewModel(AtomAlgoSettingViewModelBase parent, AtomSettingGeometryIntersection _setting, AlgoPageViewModelType vmType)
            : base(parent, vmType)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            this.setting = _setting;

            // The parent must be an AtomGeometryIntersectionSettingViewModel: the as cast gives
            // null otherwise, and InitCreationVM, called below, dereferences parentVM.
            this.parentVM = parent as AtomGeometryIntersectionSettingViewModel;

            // The selector's setter sends each new enum value to InitCreationVM, and its getter
            // reads the stored type back, so the selection and the setting stay the same.
            GeometryTypeSelectorVM = new EnumSettableChoiceHeaderViewModel(TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType"), typeof(GeometryIntersectionType),
                x =>
                {
                    InitCreationVM((GeometryIntersectionType)x);
                }, () => this.setting.SelectedGemoetryTyp);

            // Runs once at construction with the stored type, so a sub view model exists before
            // the page is first shown.
            InitCreationVM(this.setting.SelectedGemoetryTyp);
        }

        void InitCreationVM(GeometryIntersectionType type)
        {
            setting.SelectedGemoetryTyp = type;
            // The null-conditional call handles the first run, when there is no earlier sub view
            // model yet.
            GemotryIntersectionSettingVM?.Clean();
            GemotryIntersectionSettingVM = CreateCreationVM(type);
            this.parentVM.UpdateOperatorRunResultPageItems();
            // Raising the change tells the view to switch to the new sub view model's template.
            this.RaisePropertyChanged(nameof(GemotryIntersectionSettingVM));
        }

        GeometryIntersectionSettingsBaseViewModel CreateCreationVM(GeometryIntersectionType type)
        {
            // Sub view models add their checkboxes to this list while they are built (see the
            // line-line InitRefItems), so clearing it first keeps the checkboxes of an earlier
            // choice from piling up.
            parentVM.ShowGraphicPageVM.ResultGraphicItems.Clear();
            GeometryIntersectionSettingsBaseViewModel result = null;
            switch (type)
            {
                case GeometryIntersectionType.LineLine:
                    result = new GeometryIntersectionSettingViewModel_LineLine(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryIntersectionType.LineCircle:
                    result = new GeometryIntersectionSettingViewModel_CircleLine(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryIntersectionType.LineEllipse:
                    result = new GeometryIntersectionSettingViewModel_EllipseLine(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryIntersectionType.SegmentLine:
                    result = new GeometryIntersectionSettingViewModel_LineSegment(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryIntersectionType.SegmentSegment:
                    result = new GeometryIntersectionSettingViewModel_SegmentSegment(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryIntersectionType.SegmentEllipse:
                    result = new GeometryIntersectionSettingViewModel_EllipseSegment(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryIntersectionType.CircleCircle:
                    result = new GeometryIntersectionSettingViewModel_CircleCircle(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                // Any type not listed leaves result null, so the page then has no sub view model
                // and the display list stays empty.
                default:
                    break;
            }

            return result;
        }

    }

    public class AtomGeometryIntersectionSettingViewModel : AtomAlgoSettingViewModelBase
    {
        public AtomGeometryIntersection _atom;
        public AtomSettingGeometryIntersection _setting;

        public AtomGeometryIntersectionSettingPageViewModel SettingPageVM { get; set; }
        public AtomAlgoSettingShowGraphicPageViewModel ShowGraphicPageVM { get; set; }
        public AtomGeometryIntersectionResultPageViewModel ResultPageVM { get; set; }

        /// <summary>
        /// Cleans the setting and graphic pages, then the base, and last removes the StatusChanged
        /// handler added in the constructor.
        /// </summary>
        protected override void OnClean()
        {
            SettingPageVM.Clean();
            ShowGraphicPageVM.Clean();
            base.OnClean();
            _atom.StatusChanged -= _atom_StatusChanged;
        }

        public AtomGeometryIntersectionSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            // The atom must be an AtomGeometryIntersection: _atom is dereferenced for the
            // StatusChanged subscription at the end of the constructor.
            _atom = atom as AtomGeometryIntersection;
            _setting = atom.Setting as AtomSettingGeometryIntersection;

            // Must be built before SettingPageVM, whose constructor clears and fills
            // ShowGraphicPageVM.ResultGraphicItems.
            ShowGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // A common page with no items added here; it is kept only as a local and placed second
            // in the page order.
            var parameterSettingPageVM = new AtomAlgoSettingPageCommonViewModel(this, AlgoPageViewModelType.AlgoSetting) { Description = "Atom.Algorithm2D.AlgorithmParameter" };
            SettingPageVM = new AtomGeometryIntersectionSettingPageViewModel(this, _setting, AlgoPageViewModelType.BaseSetting);
            ResultPageVM = new AtomGeometryIntersectionResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(SettingPageVM);
            PageVMs.Add(parameterSettingPageVM);
            PageVMs.Add(ResultPageVM);
            PageVMs.Add(ShowGraphicPageVM);
            // Page order is base setting, parameter, result, graphics, then the operator-run
            // result page. The result record is refreshed once after the pages exist.
            AddOperatorRunResultPageToPages();
            UpdateResultRecord();
            SelectedPageVM = SettingPageVM;
            _atom.StatusChanged += _atom_StatusChanged;
        }

        /// <summary>
        /// Does nothing on a status change; the subscription is removed in OnClean.
        /// </summary>
        private void _atom_StatusChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This atom builds no ROI view model and ignores input image changes, so both hooks are
        /// empty.
        /// </summary>
        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {
        }
    }
}
