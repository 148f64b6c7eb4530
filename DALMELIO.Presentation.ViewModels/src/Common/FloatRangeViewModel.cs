/*
 * A range view model whose bounds and value are floats, clamped by RangeViewModel.
 */
namespace DALMELIO.Presentation.ViewModels.Common
{
    public class FloatRangeViewModel : RangeViewModel<float>
    {

    }
}
