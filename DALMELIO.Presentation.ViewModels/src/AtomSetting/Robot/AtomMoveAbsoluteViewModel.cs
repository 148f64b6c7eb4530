/*
 * Settings view model for the absolute-move atom; it adds no members and only passes the atom to
 * its base.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Robot
{
    public class AtomMoveAbsoluteViewModel : AtomSettingViewModelBase
    {
        public AtomMoveAbsoluteViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
