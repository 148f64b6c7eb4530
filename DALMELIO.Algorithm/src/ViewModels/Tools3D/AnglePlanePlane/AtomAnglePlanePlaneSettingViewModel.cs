/*
 * Builds the settings view for an atom that measures the angle between two planes. A single base
 * page holds the input image selector and two reference selectors, one for each input plane, bound
 * to MySetting.InputPlaneA and MySetting.InputPlaneB. The operator run result page follows it. ROI
 * creation and input-image changes are left as empty overrides, so this view builds no ROI view
 * model.
 */
using OpenCvSharp;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Tools3D.AnglePlanePlane;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using static DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.AnglePlanePlane
{
    public class AtomAnglePlanePlaneSettingViewModel : AtomAlgoSettingViewModelBase
    {
        public AtomAlgoSettingPageViewModel _roiPageVM;
        public AtomAnglePlanePlane MyAtom { get; private set; }

        public AtomSettingAnglePlanePlane MySetting { get; private set; }

        public AtomRefItemControlViewModel InputPlaneARefItemVM { get; private set; }

        public AtomRefItemControlViewModel InputPlaneBRefItemVM { get; private set; }
        public AtomAnglePlanePlaneSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            // Requires the atom to be an AtomAnglePlanePlane; otherwise MyAtom is null and the
            // next line throws.
            MyAtom = atom as AtomAnglePlanePlane;
            MySetting = MyAtom.Setting as AtomSettingAnglePlanePlane;
            _roiPageVM = new AtomAlgoSettingPageViewModel { Description = "Atom.Algorithm2D.BaseSetting" };
            PageVMs.Add(_roiPageVM);

            InputPlaneARefItemVM = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.InputPlaneA) { Description = TranslateHelper.Translate("Atom.AnglePlanePlane.InputPlaneARefItemVM") };
            InputPlaneBRefItemVM = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.InputPlaneB) { Description = TranslateHelper.Translate("Atom.AnglePlanePlane.InputPlaneBRefItemVM") };
            // Item order here sets the order on the page: image first, then plane A, then plane B.
            _roiPageVM.Items.Add(InputImageVM);
            _roiPageVM.Items.Add(InputPlaneARefItemVM);
            _roiPageVM.Items.Add(InputPlaneBRefItemVM);
            AddOperatorRunResultPageToPages();

            // The base page is the one shown when the view opens.
            SelectedPageVM = _roiPageVM;
        }
        protected override void CreateROIVM()
        {

        }
        protected override void OnInputImageChanged()
        {
        }
    }
}
