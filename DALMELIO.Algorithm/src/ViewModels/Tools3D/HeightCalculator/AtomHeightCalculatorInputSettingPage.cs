/*
 * Input-settings page for the height-calculator atom that offers one reference editor bound to the
 * setting's InputPlane, so the user picks which plane feeds the atom. DataTemplateKey selects the
 * view that renders it.
 */
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.HeightCalculator
{
    public class AtomHeightCalculatorInputSettingPage:AtomAlgoSettingPageViewModel
    {
        public override string DataTemplateKey => "AtomAlgo.HeightCalculator.InputSettings.DataTemplate";
        public AtomRefItemControlViewModel InputPlaneVM { get; private set; }
        public AtomHeightCalculatorInputSettingPage(AtomHeightCalculatorSettingViewModel settingVM) : base(settingVM)
        {
            // The description reuses the translation key of the plane-to-plane angle atom's first
            // input plane.
            InputPlaneVM = new AtomRefItemControlViewModel(settingVM.MyAtom, settingVM.MySetting,
                  settingVM.MySetting.InputPlane)
            { Description = TranslateHelper.Translate("Atom.AnglePlanePlane.InputPlaneARefItemVM") };


        }

     
    }
}
