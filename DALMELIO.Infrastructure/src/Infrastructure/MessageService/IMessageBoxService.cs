/*
 * Declares the message box service, which extends ISimpleMessage with calls that return the chosen
 * result as a MessageBoxResultExtend. The owner is given either as an IRootWindow or by window
 * name, and overloads can add a highlighted button or a MessageBoxOption. The Ex variants show
 * arbitrary content through a named content template instead of plain text. The close methods let
 * code dismiss an open box with a chosen result or choice index.
 */
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.DataTypes;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;

namespace DALMELIO.Infrastructure.MessageService
{
    public interface IMessageBoxService : ISimpleMessage
    {
        event EventHandler<CreatingMessageBoxArg> MessageBoxCreating;

        MessageBoxResultExtend ShowMessageBox(string title, string info,
            string ownerWindowName, MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel, bool localization = true);

        /// <summary>
        /// The owner is optional here, with null as the default.
        /// </summary>
        MessageBoxResultExtend ShowMessageBox(string title, string info,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel, bool localization = true, IRootWindow ownerWindow = null);

        /// <summary>
        /// highlightButton is nullable, so a caller can ask that no button be highlighted.
        /// </summary>
        MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType,
            bool localization, IRootWindow ownerWindow, MessageBoxButtonEnum? highlightButton);

        MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType,
            bool localization, IRootWindow ownerWindow, MessageBoxOption option);

        /// <summary>
        /// Returns the chosen SelectionItem. cancelVisible defaults to false, so no cancel button
        /// is requested unless the caller passes true.
        /// </summary>
        SelectionItem ShowMultiChoiceMessageBox(string title, string info,
            ChoicesViewModel<SelectionItem> multiChoice, bool cancelVisible = false);

        void ShowActionMessageBox(IActionMessageBoxController controller);

        /// <summary>
        /// Ends an open box from code with the given result. safeClose defaults to false, and the
        /// bool return reports the outcome.
        /// </summary>
        bool CloseMessageBox(
            MessageBoxResultExtend messageBoxResult,
            bool safeClose = false);

        /// <summary>
        /// Closes a multi-choice box by the index of a choice, and reports the outcome as a bool.
        /// </summary>
        bool CloseMultiChoiceMessageBox(int index);

        /// <summary>
        /// content is an object rendered through the template named by contentTemplate, not a plain
        /// info string.
        /// </summary>
        MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel, IRootWindow ownerWindow = null);

        MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, string ownerWindowName,
            MessageBoxButtonEnum buttonType = MessageBoxButtonEnum.OkCancel);

        MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType, IRootWindow ownerWindow, MessageBoxButtonEnum? highlightButton);

        MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType, IRootWindow ownerWindow, MessageBoxOption option);

        MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate,
            MessageBoxButtonEnum buttonType, string ownerWindowName, MessageBoxOption option);
    }
}
