using System;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.DataTypes;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;

namespace DALMELIO.Presentation.Shell.Windows
{
    /// <summary>
    /// Shows the shell's message boxes modally, on the UI thread whichever thread asks, and returns
    /// the button the user chose (closing the box counts as its cancel button). The owner is the
    /// given window, or the UI service's window of the given name; with none the box is centred
    /// on the screen.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public event EventHandler<CreatingMessageBoxArg> MessageBoxCreating;

        public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType)
        {
            return ShowMessageBox(title, info, buttonType, true, null, (MessageBoxOption)null);
        }

        public MessageBoxResultExtend ShowMessageBox(string title, string info, string ownerWindowName,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel, bool localization = true)
        {
            return ShowMessageBox(title, info, buttonType, localization, GetRootWindow(ownerWindowName), (MessageBoxOption)null);
        }

        public MessageBoxResultExtend ShowMessageBox(string title, string info,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel, bool localization = true, IRootWindow ownerWindow = null)
        {
            return ShowMessageBox(title, info, buttonType, localization, ownerWindow, (MessageBoxOption)null);
        }

        public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType,
            bool localization, IRootWindow ownerWindow, MessageBoxButtonEnum? highlightButton)
        {
            return ShowMessageBox(title, info, buttonType, localization, ownerWindow, new MessageBoxOption(highlightButton));
        }

        public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType,
            bool localization, IRootWindow ownerWindow, MessageBoxOption option)
        {
            if (localization)
            {
                title = TranslateHelper.Translate(title);
                info = TranslateHelper.Translate(info);
            }
            return Show(() => new MessageBoxWindow(title, info, buttonType, ToWindow(ownerWindow), option), info);
        }

        public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel, IRootWindow ownerWindow = null)
        {
            return ShowMessageBoxEx(title, content, contentTemplate, buttonType, ownerWindow, (MessageBoxOption)null);
        }

        public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, string ownerWindowName,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel)
        {
            return ShowMessageBoxEx(title, content, contentTemplate, buttonType, GetRootWindow(ownerWindowName), (MessageBoxOption)null);
        }

        public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType, IRootWindow ownerWindow, MessageBoxButtonEnum? highlightButton)
        {
            return ShowMessageBoxEx(title, content, contentTemplate, buttonType, ownerWindow, new MessageBoxOption(highlightButton));
        }

        public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType, string ownerWindowName, MessageBoxOption option)
        {
            return ShowMessageBoxEx(title, content, contentTemplate, buttonType, GetRootWindow(ownerWindowName), option);
        }

        /// <summary>
        /// Shows the content through the named data template in place of a message text.
        /// </summary>
        public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType, IRootWindow ownerWindow, MessageBoxOption option)
        {
            return Show(() => new MessageBoxWindowEx(title, content, contentTemplate, buttonType, ToWindow(ownerWindow), option), string.Empty);
        }

        // No part asks for the multiple-choice or action message boxes, nor closes a box from
        // code, and the shell has no view for the first two.
        public SelectionItem ShowMultiChoiceMessageBox(string title, string info, ChoicesViewModel<SelectionItem> multiChoice, bool cancelVisible = false)
            => throw new NotSupportedException();

        public void ShowActionMessageBox(IActionMessageBoxController controller) => throw new NotSupportedException();

        public bool CloseMessageBox(MessageBoxResultExtend messageBoxResult, bool safeClose = false) => throw new NotSupportedException();

        public bool CloseMultiChoiceMessageBox(int index) => throw new NotSupportedException();

        private MessageBoxResultExtend Show(Func<MessageWindowBase> createWindow, string info)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() => Show(createWindow, info));
            }
            var window = createWindow();
            // The window lets go of its view model when it closes, so the result is read from the
            // view model kept here.
            var viewModel = (MessageBoxViewModel)window.DataContext;
            MessageBoxCreating?.Invoke(this, new CreatingMessageBoxArg(window, info));
            window.ShowDialog();
            return viewModel.MessageBoxResult;
        }

        private static IRootWindow GetRootWindow(string windowName)
        {
            return ServiceManager.Instance.GetService<IUiService>()?.GetRootWindow(windowName);
        }

        private static Window ToWindow(IRootWindow rootWindow)
        {
            return rootWindow as Window ?? (rootWindow as IContainer<Window>)?.Control;
        }
    }
}
