/*
 * Wraps a WPF FrameworkElement behind IFrameworkElement so callers can query size, load state and
 * coordinates using the core DPoint and DRect types. Extension methods convert these to and from
 * WPF points and rects, and screen capture is delegated to ScreenCapture.
 */
using System;
using System.Windows;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Render;
using DALMELIO.Models.Base;
using DALMELIO.Windows.Infrastructure.Capture;
using DALMELIO.Windows.Infrastructure.Utilities;
using DPoint = DALMELIO.Core.DataTypes.DPoint;
using DRect = DALMELIO.Core.DataTypes.DRect;

namespace DALMELIO.Windows.Infrastructure.WPFContainers;

public class FrameworkElementContainer : IFrameworkElement, IContainer<FrameworkElement>
{
    public FrameworkElement Control { get; private set; }
    
    public double ActualWidth => Control.ActualWidth;
    public double ActualHeight => Control.ActualHeight;

    public bool IsLoaded => Control.IsLoaded;
    /// <summary>
    /// True only when the element is loaded and attached to a presentation source such as a window;
    /// an exception while checking counts as false.
    /// </summary>
    public bool IsValid
    {
        get
        {
            try
            {
                return Control.IsLoaded && PresentationSource.FromVisual(Control) != null;
            }
            catch
            {
                return false;
            }
        }
    }

    object IFrameworkElement.Control => Control;
    public object DataContext => Control.DataContext;

    public DPoint PointToScreen(DPoint center)
    {
        // PointToScreen has to run on the element's dispatcher thread, so a call from another
        // thread is re-run there synchronously at Send priority and blocks until it is done.
        if (Control.Dispatcher.CheckAccess())
        {
            return Control.PointToScreen(center.ToWindowPoint()).ToDPoint();
        }
        else
        {
            return (DPoint)Control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
                new Func<DPoint>(() => PointToScreen(center)));
        }
    }
    
    DPoint IFrameworkElement.TranslatePoint(DPoint point, IFrameworkElement relativeTo)
    {
        if (relativeTo != null)
        {
            return Control.TranslatePoint(point.ToWindowPoint(), relativeTo.Control as System.Windows.UIElement).ToDPoint();
        }
        return DPoint.Zero;
    }

    DRect IFrameworkElement.TransformBoundsToAncestor(DRect rect, IFrameworkElement ancestor)
    {
        // A null ancestor, or one whose control is not a Visual, yields DRect.Empty;
        // TranslatePoint likewise returns DPoint.Zero when relativeTo is null.
        if (ancestor != null)
        {
            var visual = ancestor.Control as System.Windows.Media.Visual;
            if (visual != null)
            {
                return Control.TransformToAncestor(visual).TransformBounds(rect.ToWindowRect()).ToDRect();
            }
        }
        return DRect.Empty;
    }

    public NativeBitmap Capture()
    {
        return ScreenCapture.Capture(Control);
    }
    
    public void Focus()
    {
        Control.Focus();
    }

    public FrameworkElementContainer(FrameworkElement control)
    {
        Control = control;
    }
}
