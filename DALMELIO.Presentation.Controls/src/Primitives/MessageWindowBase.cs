using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Windows.Infrastructure.Dispatcher;
using IDispatcher = System.Windows.Threading.IDispatcher;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>
    /// Base of the shell's message boxes: a dialog window that the message box view models close
    /// through IDialogWindow. The title bar's close button (named CloseButton) calls CloseWindow,
    /// which the message boxes override to close through their view model.
    /// </summary>
    public class MessageWindowBase : UiServiceAwareWindow, IDialogWindow
    {
        public MessageWindowBase(Window ownerWindow, bool resizable)
        {
            if (ownerWindow != null) Owner = ownerWindow;
            ResizeMode = resizable ? ResizeMode.CanResize : ResizeMode.NoResize;
            UniqueName = GetType().FullName + "_" + Guid.NewGuid().ToString("N");
            Loaded += MessageWindowBase_Loaded;
        }

        public string UniqueName { get; }

        public event EventHandler WindowLoaded;

        IDispatcher IRootWindow.Dispatcher => new DispatcherWrapper(Dispatcher);

        IRootWindow IRootWindow.Owner
        {
            get { return Owner as IRootWindow; }
            set { if (value is Window window) Owner = window; }
        }

        /// <summary>Closes the window; message boxes close through their view model instead.</summary>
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

        private void MessageWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (FindName("CloseButton") is Button closeButton)
                closeButton.Click += (s, args) => CloseWindow();
            WindowLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
