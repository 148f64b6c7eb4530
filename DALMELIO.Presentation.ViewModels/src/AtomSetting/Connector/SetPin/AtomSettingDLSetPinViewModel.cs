/*
 * Backs the DLSetPin atom's settings window. It asks for the extra-large window size and builds
 * one navigation manager for the atom's wizard steps. On cleanup it cleans that manager before the
 * base cleanup runs.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class AtomSettingDLSetPinViewModel : AtomSettingViewModelBase
    {
        public AtomSettingDLSetPinViewModel(IAtom atom)
            : base(atom)
        {
            // The atom must be an AtomDLSetPin, because the manager reads the atom's Setting in
            // its own constructor.
            NavigateManagerVM = new DLSetPinNavigateManagerViewModel(atom as AtomDLSetPin);
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.ExtraLarge;

        public DLSetPinNavigateManagerViewModel NavigateManagerVM { get; set; }

        protected override void OnClean()
        {
            NavigateManagerVM.Clean();
            base.OnClean();
        }
    }
}
