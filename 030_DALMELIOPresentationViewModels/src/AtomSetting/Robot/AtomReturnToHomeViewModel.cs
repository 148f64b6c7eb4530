using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Pvi;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Robot
{
    /// <summary>
    /// Return-to-home step; all its settings come from AtomSettingViewModelBase.
    /// </summary>
    public class AtomReturnToHomeViewModel : AtomSettingViewModelBase
    {
        public AtomReturnToHomeViewModel(IAtom atom) : base(atom)
        {
        }
    }
}
