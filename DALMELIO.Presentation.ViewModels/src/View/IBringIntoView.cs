using System.Windows.Input;

namespace DALMELIO.Presentation.ViewModels.View
{
    /// <summary>
    /// A list whose items can be brought into view on the diagram.
    /// </summary>
    public interface IBringIntoView
    {
        ICommand BringIntoViewCommand { get; }

        void BringIntoView(object item);
    }
}
