/*
 * Settings view model for the current-time atom. Its constructor only forwards the atom to the
 * base class and adds nothing.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingCurrentTimeViewModel:AtomSettingViewModelBase
    {
        public AtomSettingCurrentTimeViewModel(IAtom atom) : base(atom)
        {
           
        }
    }
}
