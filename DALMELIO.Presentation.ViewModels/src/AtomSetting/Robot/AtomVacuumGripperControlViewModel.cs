/*
 * Settings view model for the vacuum-gripper atom; it adds no members and only passes the atom to
 * its base.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Robot
{
    public class AtomVacuumGripperControlViewModel : AtomSettingViewModelBase
    {
        public AtomVacuumGripperControlViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
