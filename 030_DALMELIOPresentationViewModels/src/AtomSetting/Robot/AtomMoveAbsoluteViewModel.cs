using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Pvi;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Robot
{
    /// <summary>
    /// Move-to-absolute-position step; all its settings come from AtomSettingViewModelBase.
    /// </summary>
    public class AtomMoveAbsoluteViewModel : AtomSettingViewModelBase
    {
        public AtomMoveAbsoluteViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
