/*
 * Declares a window that builds its view model from a data context and runs a step after it is
 * shown.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.Interfaces
{
    public interface IWindow
    {
        object DataContext { get; }
        IViewModel ViewModel { get; }

        void GenerateViewModel(object dataContext);

        void AfterWindowShow();
    }
}
