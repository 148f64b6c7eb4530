/*
 * A confirmation window for feature training whose Cancel button stays disabled through a
 * five-second countdown. A worker delegate handed to ThreadManager.Create rewrites the Cancel
 * label once a second through the Dispatcher, then re-enables the button and restores its text. OK
 * stores MessageBoxResultExtend.OK on the MessageBoxViewModel and closes the window. Cancel goes
 * through CloseWindow, which runs the view model's CancelCommand. Unloading sets a flag that stops
 * the countdown early.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Guide.FeatureGrabbing
{
    /// <summary>
    /// FeatureTrainMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class FeatureTrainMessageBox : MessageWindowBase
    {
        private string _buttonCancelText;
        /// <summary>
        /// Set by the Unloaded handler and read by the countdown loop before each tick. The loop
        /// sleeps a full second per tick, so it can take up to a second to notice.
        /// </summary>
        private bool exit = false;
        private Thread _updateThread;
        public FeatureTrainMessageBox(String title, String msg, string buttonOkText, string buttonCancelText)
            : base(null, false)
        {
            InitializeComponent();
            DataContext = new MessageBoxViewModel(title, msg, MessageBoxButtonEnum.OK_CANCEL_RETRY, this, null);
            Title = title;

            Topmost = true;
            /*Set start location */
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            MessageTextBlock.Text = msg;
            CancelButton.Content = buttonCancelText;
            OKButton.Content = buttonOkText;
            _buttonCancelText = buttonCancelText;
            // Cancel starts disabled and is only re-enabled by the countdown worker once it
            // finishes or is told to stop.
            CancelButton.IsEnabled = false;
            _updateThread = ThreadManager.Create("LoopUpdateTime", (o) =>
            {
                // Counts down from 5: the label reads "Text( 5 )", then "( 4 )" one second later,
                // down to "( 1 )". After the fifth sleep the loop ends and the plain text returns.
                int time = 5;
                while (time > 0&&!exit)
                {
                    // UI elements belong to the dispatcher thread, so the worker marshals each
                    // change there. Because Invoke is synchronous, the captured time is still the
                    // current tick's value when the label is written.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CancelButton.Content = _buttonCancelText + $"( {time} )";
                    }));
                    Thread.Sleep(1000);
                    time--;
                }
                // Runs whether the countdown ran out or exit stopped it, so Cancel is always
                // re-enabled before the worker returns.
                Dispatcher.Invoke(new Action(() =>
                {
                    CancelButton.IsEnabled = true;
                    CancelButton.Content = _buttonCancelText;
                }));
                return 0u;
            }, null);
        }

        /// <summary>
        /// No Close call is made here; dismissing the window is left to the view model's
        /// CancelCommand, and nothing happens if the DataContext or command is missing.
        /// </summary>
        public override void CloseWindow()
        {
            MessageBoxViewModel viewModel = DataContext as MessageBoxViewModel;
            if (viewModel != null)
            {
                CommandBase cmd = viewModel.CancelCommand;
                if (cmd != null)
                {
                    cmd.Execute(null);
                }
            }
        }

        private void PART_WindowTitleGrid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove throws when the left button is not actually down, and the empty
                    // catch discards that exception.
                    DragMove();
                }
            }
            catch
            {

            }
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MessageBoxViewModel viewModel = DataContext as MessageBoxViewModel;
            if (viewModel != null)
            {
                // The result is stored before Close so that code reading the view model after the
                // window closes sees OK.
                viewModel.MessageBoxResult = MessageBoxResultExtend.OK;
            }
            this.Close();
        }

        private void UiServiceAwareWindow_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            exit = true;
        }

        private void UiServiceAwareWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}
