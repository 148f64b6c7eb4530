/*
 * Declares a settable IsSelected flag for items that can be selected.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
