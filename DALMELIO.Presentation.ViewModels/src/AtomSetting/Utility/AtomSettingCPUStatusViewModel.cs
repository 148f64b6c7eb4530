/*
 * Settings page that adds nothing to AtomSettingViewModelBase; the constructor only passes the
 * atom on.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    using DALMELIO.Models.Base.Specific.Procedure;

    public class AtomSettingCPUStatusViewModel : AtomSettingViewModelBase
    {
        public AtomSettingCPUStatusViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
