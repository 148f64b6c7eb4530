using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Windows.Infrastructure.Dispatcher;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>
    /// Base of the shell's message boxes and wizards: a window without system chrome that draws its
    /// own title bar, whose "CloseButton" closes it through <see cref="CloseWindow"/>, and that the
    /// message box view models drive as an <see cref="IDialogWindow"/>.
    /// </summary>
    public class MessageWindowBase : Window, IDialogWindow
    {
        public MessageWindowBase(Window ownerWindow, bool resizable)
        {
            if (ownerWindow != null)
            {
                Owner = ownerWindow;
            }
            WindowStyle = WindowStyle.None;
            ResizeMode = resizable ? ResizeMode.CanResize : ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Loaded += OnMessageWindowLoaded;
        }

        public string UniqueName { get; set; }

        public event EventHandler WindowLoaded;

        System.Windows.Threading.IDispatcher IRootWindow.Dispatcher => new DispatcherWrapper(Dispatcher);

        IRootWindow IRootWindow.Owner
        {
            get { return Owner as IRootWindow; }
            set
            {
                if (value is Window window)
                {
                    Owner = window;
                }
            }
        }

        /// <summary>Called by the title bar's close button; closes the window unless overridden.</summary>
        public virtual void CloseWindow()
        {
            Close();
        }

        public void ShowDialogExtension()
        {
            ShowDialog();
        }

        public void ShowDialogExtension(Action<IDialogWindow> preMessageShow)
        {
            preMessageShow?.Invoke(this);
            ShowDialog();
        }

        private void OnMessageWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (FindName("CloseButton") is Button closeButton)
            {
                closeButton.Click -= OnCloseButtonClick;
                closeButton.Click += OnCloseButtonClick;
            }
            WindowLoaded?.Invoke(this, EventArgs.Empty);
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
