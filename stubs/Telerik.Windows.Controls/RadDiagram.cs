// Stand-in for the Telerik UI controls for WPF: the diagram surface and its navigation pane that the
// overview map shows its picture on. Fitting scales the diagram's content to the control within the
// diagram-wide zoom limits; the pane is a plain control that shows the diagram it is given.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Diagrams.Core;

namespace Telerik.Windows.Controls
{
    public class RadDiagram : ContentControl
    {
        /// <summary>Scales the content so that it fits the control, less the padding.</summary>
        public Task AutoFitAsync(Thickness padding, bool useAnimation)
        {
            if (Content is FrameworkElement content && content.ActualWidth > 0 && content.ActualHeight > 0)
            {
                var width = ActualWidth - padding.Left - padding.Right;
                var height = ActualHeight - padding.Top - padding.Bottom;
                if (width > 0 && height > 0)
                {
                    var zoom = Math.Min(width / content.ActualWidth, height / content.ActualHeight);
                    zoom = Math.Max(DiagramConstants.MinimumZoom, Math.Min(DiagramConstants.MaximumZoom, zoom));
                    content.LayoutTransform = new ScaleTransform(zoom, zoom);
                }
            }
            return Task.FromResult(0);
        }
    }

    /// <summary>A small view of a diagram, placed beside it.</summary>
    public class RadDiagramNavigationPane : Control
    {
        public static readonly DependencyProperty DiagramProperty = DependencyProperty.Register(
            nameof(Diagram), typeof(RadDiagram), typeof(RadDiagramNavigationPane), new PropertyMetadata(null));

        public RadDiagram Diagram
        {
            get { return (RadDiagram)GetValue(DiagramProperty); }
            set { SetValue(DiagramProperty, value); }
        }

        /// <summary>Draws the pane again from the diagram as it is now.</summary>
        public void RefreshThumbnail()
        {
            InvalidateVisual();
        }
    }
}

namespace Telerik.Windows.Controls.Diagrams
{
    /// <summary>A zoom that a diagram is about to make; a handler may change its target or cancel it.</summary>
    public class DiagramZoomEventArgs : EventArgs
    {
        public double Zoom { get; set; }

        public double TargetZoom { get; set; }

        public bool Handled { get; set; }
    }
}

namespace Telerik.Windows.Diagrams.Core
{
    /// <summary>Zoom limits shared by every diagram.</summary>
    public static class DiagramConstants
    {
        public static double MinimumZoom { get; set; } = 0.5;

        public static double MaximumZoom { get; set; } = 5;
    }
}
