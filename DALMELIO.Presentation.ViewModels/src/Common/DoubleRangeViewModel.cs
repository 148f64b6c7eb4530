/*
 * A range view model whose bounds and value are doubles, clamped by RangeViewModel.
 */
namespace DALMELIO.Presentation.ViewModels.Common
{
    public class DoubleRangeViewModel : RangeViewModel<double>
    {

    }
}
