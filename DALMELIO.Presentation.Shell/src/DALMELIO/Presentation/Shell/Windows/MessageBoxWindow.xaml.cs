/*
 * Shows a titled text message with buttons chosen by MessageBoxButtonEnum, using a
 * MessageBoxViewModel as its data context. Closing from code runs the view model's cancel command.
 * A copy button puts the message text on the clipboard, and dragging the title grid moves the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.Windows
{
    /// <summary>
    /// MessageBoxWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxWindow : MessageWindowBase
	{

        public MessageBoxWindow(string title, string info, MessageBoxButtonEnum buttonType, Window ownerWindow, MessageBoxOption option)
            : base(ownerWindow, false)
        {
            InitializeComponent();
            Topmost = true;
            ShowInTaskbar = false;
            // Centred on the screen when there is no owner, otherwise on the owner.
            WindowStartupLocation =ownerWindow==null? WindowStartupLocation.CenterScreen:WindowStartupLocation.CenterOwner;
            DataContext = new MessageBoxViewModel(title, info, buttonType, this, option);
        }

        public override void CloseWindow()
        {
            MessageBoxViewModel msgVM = DataContext as MessageBoxViewModel;
            // Closing goes through the cancel command, the same path as pressing cancel; with no
            // view model or no command nothing happens.
            msgVM?.CancelCommand?.Execute(null);
        }

        private void CopyInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxViewModel viewModel = DataContext as MessageBoxViewModel;
                if (viewModel != null)
                {
                    string str = viewModel.Info;
                    // A null or empty message leaves the clipboard untouched; clipboard failures
                    // are swallowed by the catch below.
                    if (str != null && str.Length > 0)
                        System.Windows.Clipboard.SetText(viewModel.Info);
                }
            }
            catch (Exception)
            {

            }
        }

        private void PART_WindowTitleGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, hence the check and the catch.
                if (e.LeftButton == MouseButtonState.Pressed)
                    DragMove();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Clearing the data context after closing drops the bindings to the view model.
            DataContext = null;
        }
    }
}
