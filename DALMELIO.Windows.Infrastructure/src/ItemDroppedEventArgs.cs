/*
 * Carries the old and new positions of a dropped item as a routed event argument, and exposes the
 * data context of Source and OriginalSource through IItemDroppedEventArgs.
 */
using System.Windows;
using DALMELIO.Infrastructure.Input;

namespace DALMELIO.Windows.Infrastructure;

public class ItemDroppedEventArgs : RoutedEventArgs, IItemDroppedEventArgs
{
    public int PreviousIndex { get; private set; }
    public int CurrentIndex { get; private set; }

    public ItemDroppedEventArgs(RoutedEvent routedEvent, int previousIndex, int currentIndex)
        : base(routedEvent)
    {
        PreviousIndex = previousIndex;
        CurrentIndex = currentIndex;
    }
    
    /// <summary>
    /// Null when Source is not a FrameworkElement; the same holds for OriginalSource below.
    /// </summary>
    public object GetSourceDataContext()
    {
        var source = Source as FrameworkElement;
        if (source != null)
        {
            return source.DataContext;
        }
        return null;
    }

    public object GetOriginalSourceDataContext()
    {
        var originalSource = OriginalSource as FrameworkElement;
        if (originalSource != null)
        {
            return originalSource.DataContext;
        }
        return null;
    }

    object IRoutedEventArgs.Source => Source;
    object IRoutedEventArgs.OriginalSource => OriginalSource;
}
