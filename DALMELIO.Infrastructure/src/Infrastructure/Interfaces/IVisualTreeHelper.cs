/*
 * Declares lookup of a ViewModel-typed data context above a given child object, and of the main
 * window size.
 */
namespace DALMELIO.Infrastructure.Interfaces
{
    using DALMELIO.Core.DataTypes;
    using DALMELIO.Infrastructure.ViewModels;

    public interface IVisualTreeHelper
    {
        T GetParentDataContext<T>(object child) where T : ViewModel;
        IntSize GetMainWindowSize();
    }
}
