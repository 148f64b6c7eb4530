/*
 * Settings view model for the return-to-home atom; it adds no members and only passes the atom to
 * its base.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Robot
{
    public class AtomReturnToHomeViewModel : AtomSettingViewModelBase
    {
        public AtomReturnToHomeViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
