/*
 * Declares a read-only Result of type PopUiResult, one of four outcome values.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IPopUiViewModel
    {
        PopUiResult Result { get; }
    }

    public enum PopUiResult
    {
        None,
        Suspend,
        Complete,
        Confirmed
    }
}
