/*
 * Settings view model for the get-position atom; it adds no members and only passes the atom to
 * its base.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Robot
{
    public class AtomGetPositionViewModel : AtomSettingViewModelBase
    {
        public AtomGetPositionViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
