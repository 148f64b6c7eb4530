/*
 * A snap setting view model for VP atoms that keeps the base snap behaviour; its
 * InitializeSettingItems override only calls the base.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;

namespace DALMELIO.Algorithm.ViewModels.Snap
{
    public class AtomSettingSnapVPViewModel : AtomSettingSnapViewModel
    {
        public AtomSettingSnapVPViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
        }
    }
}
