/*
 * Extends INotifyPropertyChanged with a description, enabled and visible flags, and read-only
 * Display text.
 */
using System.ComponentModel;

namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IViewModel : INotifyPropertyChanged
    {
        string Description { get; set; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
        string Display { get; }
    }
}
