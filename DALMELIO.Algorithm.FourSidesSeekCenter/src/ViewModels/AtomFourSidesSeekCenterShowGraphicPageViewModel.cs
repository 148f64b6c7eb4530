/*
 * Graphic display page for the atom. It reuses the shared show-graphic data template and the base
 * class behaviour, setting only its own description key.
 */
using DALMELIO.Algorithm.ViewModels;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels
{
    public class AtomFourSidesSeekCenterShowGraphicPageViewModel : AtomAlgoSettingShowGraphicPageViewModel
    {
        public override string DataTemplateKey => "AtomAlgo.Setting.ShowGraphicPage.DataTemplate";
        public AtomFourSidesSeekCenterShowGraphicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
        }
    }
}
