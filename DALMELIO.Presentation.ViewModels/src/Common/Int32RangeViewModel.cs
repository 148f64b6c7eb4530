/*
 * A range view model whose bounds and value are ints, clamped by RangeViewModel.
 */
namespace DALMELIO.Presentation.ViewModels.Common
{
    public class Int32RangeViewModel : RangeViewModel<int>
    {

    }
}
