using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels
{
    /// <summary>
    /// Empty view model for the demo window.
    /// </summary>
    public class AtomFourSidesSeekCenterDemoWindowViewModel : ViewModel
    {

    }
}
