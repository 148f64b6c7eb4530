/*
 * Hosts arbitrary caller-supplied content, optionally with a DataTemplate looked up by resource
 * key, inside a message box frame with the usual buttons. The view model gets an empty message,
 * plus the content when it implements IPopUiViewModel. Closing from code runs the cancel command,
 * and pressing on the title grid drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.Shell.Windows
{
    /// <summary>
    /// MessageBoxWindowEx.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxWindowEx : MessageWindowBase
    {
        public MessageBoxWindowEx(string title, object content, string contentTemplate, MessageBoxButtonEnum buttonType, Window ownerWindow, MessageBoxOption option)
            : base(ownerWindow, false)
        {
            InitializeComponent();
            Topmost = true;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The as-cast passes null when the content is not an IPopUiViewModel.
            DataContext = new MessageBoxExViewModel(title, string.Empty, buttonType, this, option, content as IPopUiViewModel);
            this.InnerContent.Content = content;
            if (!string.IsNullOrEmpty(contentTemplate))
            {
                // FindResource throws if the key is not found; a resource that is not a
                // DataTemplate becomes null, leaving no template.
                this.InnerContent.ContentTemplate = this.FindResource(contentTemplate) as DataTemplate;
            }
        }

        public override void CloseWindow()
        {
            MessageBoxViewModel msgVM = DataContext as MessageBoxViewModel;
            // If the data context is not a MessageBoxViewModel, the cast yields null and nothing
            // runs.
            msgVM?.CancelCommand?.Execute(null);
        }

        private void PART_WindowTitleGrid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Dragging starts from a move with the button down rather than from the press.
                if (e.LeftButton == MouseButtonState.Pressed)
                    DragMove();
            }
            catch
            {
            }
        }
    }
}
