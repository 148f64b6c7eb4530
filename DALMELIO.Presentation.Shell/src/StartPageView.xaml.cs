/*
 * Code-behind for the start page. Its wheel handler scrolls the viewer by one line per wheel
 * event, in the wheel's direction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls
{
    /// <summary>
    /// StartPageView.xaml 的交互逻辑
    /// </summary>
    public partial class StartPageView : UserControl
    {
        public StartPageView()
        {
            InitializeComponent();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scroll = sender as ScrollViewer;

            if (scroll != null)
            {
                if (e.Delta > 0)
                    scroll.LineUp();
                else
                    scroll.LineDown();
                // Marking the preview event handled stops the ScrollViewer's own wheel scrolling,
                // so each event moves exactly one line.
                e.Handled = true;
            }
        }

    }
}
