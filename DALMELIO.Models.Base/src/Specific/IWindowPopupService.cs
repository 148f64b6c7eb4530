using System.Windows;

using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Opens, owns and closes the application's pop-up windows by their type.
    /// </summary>
    public interface IWindowPopupService
    {
        /// <summary>
        /// Shows the window without blocking; dataContext, when given, becomes its data context.
        /// </summary>
        void ShowWindow(WindowType windowType, object dataContext = null);

        /// <summary>
        /// Shows the window modally and returns its dialog result.
        /// </summary>
        bool? ShowDialogWindow(WindowType windowType, object dataContext = null);

        void CloseWindow(WindowType windowType);

        void CloseAll();

        /// <summary>
        /// Sets the owner of a window the caller shows itself, from the window of that type.
        /// </summary>
        void SetOwner(WindowType windowType, Window window);

        /// <summary>
        /// Releases the windows kept by the service.
        /// </summary>
        void Clean();
    }
}
