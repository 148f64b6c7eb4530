using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners
{
    /// <summary>Raised by a movable adorner when a drag of its region has ended.</summary>
    public delegate void TranslateDelegate(object sender, RoutedEventArgs e);

    /// <summary>Raised by a resizable adorner when a resize drag has ended.</summary>
    public delegate void ResizeDelegate(object sender, RoutedEventArgs e);

    /// <summary>Raised by a rotatable adorner when a rotate drag has ended.</summary>
    public delegate void RotateDelegate(object sender, RoutedEventArgs e);
}
