// Stand-in for the Telerik UI controls for WPF: desktop alerts, small windows that pop up on the
// screen with a header and a text. The manager opens each alert it is given in a topmost window of
// its own at its screen position and closes them all on request. The animations are held, not
// played: each alert shows and closes at once.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Animation;

namespace Telerik.Windows.Controls
{
    /// <summary>One alert: a header and a content.</summary>
    public class RadDesktopAlert : HeaderedContentControl
    {
    }

    /// <summary>Where on the screen the alerts show: the top left corner of the work area, plus the manager's offset.</summary>
    public enum AlertScreenPosition
    {
        TopLeft,
    }

    public class RadDesktopAlertManager
    {
        private readonly Point _offset;
        private readonly List<Window> _windows = new List<Window>();

        public RadDesktopAlertManager(AlertScreenPosition position, Point offset)
        {
            _offset = offset;
        }

        public RadAnimation ShowAnimation { get; set; }

        /// <summary>Opens the alert in a window of its own, below the ones already open.</summary>
        public void ShowAlert(RadDesktopAlert alert, bool useAnimation)
        {
            var window = new Window
            {
                Content = alert,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                WindowStartupLocation = WindowStartupLocation.Manual,
            };
            var area = SystemParameters.WorkArea;
            window.Left = area.Left + _offset.X;
            window.Top = area.Top + _offset.Y;
            foreach (var open in _windows)
            {
                window.Top += open.ActualHeight;
            }
            _windows.Add(window);
            window.Show();
        }

        /// <summary>Closes every alert this manager has opened.</summary>
        public void CloseAllAlerts(bool useAnimation)
        {
            foreach (var window in _windows)
            {
                window.Content = null;
                window.Close();
            }
            _windows.Clear();
        }
    }
}

namespace Telerik.Windows.Controls.Animation
{
    public enum AnimationDirection
    {
        In,
        Out,
    }

    public enum SlideMode
    {
        Bottom,
    }

    /// <summary>An animation a control plays as it shows or hides.</summary>
    public abstract class RadAnimation
    {
        public double SpeedRatio { get; set; } = 1;
    }

    public class SlideAnimation : RadAnimation
    {
        public AnimationDirection Direction { get; set; }

        public SlideMode SlideMode { get; set; }

        public Orientation Orientation { get; set; }

        public double PixelsToAnimate { get; set; }
    }

    public class FadeAnimation : RadAnimation
    {
        public AnimationDirection Direction { get; set; }

        public double MinOpacity { get; set; }

        public double MaxOpacity { get; set; }
    }
}
