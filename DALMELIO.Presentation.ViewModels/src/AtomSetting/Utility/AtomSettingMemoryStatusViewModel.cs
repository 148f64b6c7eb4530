/*
 * Settings page with no members of its own; the constructor just hands the atom to
 * AtomSettingViewModelBase.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    using DALMELIO.Models.Base.Specific.Procedure;

    public class AtomSettingMemoryStatusViewModel : AtomSettingViewModelBase
    {
        public AtomSettingMemoryStatusViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
