/*
 * Basic settings page of the volume step. It holds one reference picker, bound to the setting's
 * BasePlane, and OnClean cleans that picker and drops it before the base cleanup.
 */
#region

using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator;

#endregion

namespace DALMELIO.Algorithm.ViewModels.Tools3D.VolumeCalculator
{
    public class AtomVolumeCalculatorBasicPageViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomVolumeCalculatorBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            BasicPlaneVM = new AtomRefItemControlViewModel(parent.Atom, Setting, Setting.BasePlane)
            {
                Description = "Atom.VolumeCalculator.BasicPage.BasePlane"
            };
        }

        public override string DataTemplateKey => "AtomAlgo.VolumeCalculator.BasicPage.DataTemplate";

        /// <summary>
        /// Read from the parent on each access; the constructor relies on the parent setting being
        /// an AtomVolumeCalculatorSetting.
        /// </summary>
        public AtomVolumeCalculatorSetting Setting => Parent.Setting as AtomVolumeCalculatorSetting;

        public AtomRefItemControlViewModel BasicPlaneVM { get; set; }

        protected override void OnClean()
        {
            BasicPlaneVM.Clean();
            BasicPlaneVM = null;
            base.OnClean();
        }
    }
}
