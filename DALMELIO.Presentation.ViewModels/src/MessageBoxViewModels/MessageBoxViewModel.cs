/*
 * Builds the button list for a modal message box from a button-type value and records which button
 * the user chose. The constructor turns the button type into ordered pairs of a command and its
 * display option, and marks one command as the cancel action. Each command calls a protected
 * virtual handler that stores a MessageBoxResultExtend value and closes the injected dialog
 * window. Derived view models can override a handler to change what happens on a click. When the
 * window raises Closed, the instance unsubscribes and empties the command list, so it is not
 * reused after it closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;

namespace DALMELIO.Presentation.ViewModels.MessageBoxViewModels
{
    /// <summary>
    /// 消息提示框模型
    /// </summary>
    public class MessageBoxViewModel : MessageBoxViewModelBase
    {
        #region Fields

        /// <summary>
        /// 命令列表
        /// </summary>
        private readonly ObservableCollection<Tuple<ButtonCommand, MessageBoxButtonOption>> _commands;

        /// <summary>
        /// xaml界面
        /// </summary>
        private readonly IDialogWindow _messageBoxWindow;

        /// <summary>
        /// 消息框按钮类型
        /// </summary>
        private MessageBoxButtonEnum _messageBoxButtonType;

        /// <summary>
        /// The button default descriptions
        /// </summary>
        private static readonly Dictionary<MessageBoxButtonEnum, string> ButtonDefaultDescriptions = new Dictionary<MessageBoxButtonEnum, string>
        {
            { MessageBoxButtonEnum.Ok, "OK" },
            { MessageBoxButtonEnum.Cancel, "Cancel" },
            { MessageBoxButtonEnum.Yes, "Yes" },
            { MessageBoxButtonEnum.No, "No" },
            { MessageBoxButtonEnum.Retry, "Retry" },
            { MessageBoxButtonEnum.Close, "Close" }
        };

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxViewModel" /> class.
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="info">信息</param>
        /// <param name="buttonType">按钮</param>
        /// <param name="window">窗口</param>
        /// <param name="option">选项</param>
        public MessageBoxViewModel(string title, string info, MessageBoxButtonEnum buttonType, IDialogWindow window, MessageBoxOption option)
        {
            this.Title = title;
            this.Info = info;
            this._messageBoxWindow = window;
            // A null option is replaced by a default MessageBoxOption, so GenerateButton can read
            // Option.ButtonOptions and Option.HighlightButton without null checks.
            this.Option = option ?? new MessageBoxOption();
            // The window must not be null because its Closed event is subscribed here. The handler
            // later removes this subscription, so the window no longer points back to this view
            // model once it is closed.
            this._messageBoxWindow.Closed += this.OnMessageBoxWindowClosed;
            this._messageBoxButtonType = buttonType;
            this._commands = new ObservableCollection<Tuple<ButtonCommand, MessageBoxButtonOption>>();
            // This call must come last because GenerateButton reads Option and the handlers use
            // _messageBoxWindow, and both are assigned above. The collection is filled here once;
            // changing MessageBoxButtonType later does not rebuild the commands.
            this.CreateCommands(this._messageBoxButtonType);
        }
        #endregion Construction

        #region Properties

        /// <summary>
        /// 构建命令
        /// <see cref="ButtonCommand"/>
        /// </summary>
        public ObservableCollection<Tuple<ButtonCommand, MessageBoxButtonOption>> Commands
        {
            get
            {
                // The view binds to this list; each Item1 is the command to execute and each Item2
                // carries the button's type, text and highlight flag.
                return this._commands;
            }
        }

        /// <summary>
        /// 取消命令
        /// </summary>
        public ButtonCommand CancelCommand { get; private set; }

        /// <summary>
        /// 消息框按钮类型
        /// </summary>
        public MessageBoxButtonEnum MessageBoxButtonType
        {
            get { return this._messageBoxButtonType; }
            // Only the stored value and the change notification are updated; the Commands list
            // keeps the buttons built in the constructor.
            set
            {
                this._messageBoxButtonType = value;
                this.RaisePropertyChanged(() => this.MessageBoxButtonType);
            }
        }

        /// <summary>
        /// 消息框结果
        /// </summary>
        public MessageBoxResultExtend MessageBoxResult { get; set; }

        /// <summary>
        /// 消息框选项
        /// </summary>
        public MessageBoxOption Option { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 窗口关闭响应
        /// </summary>
        /// <param name="sender">as</param>
        /// <param name="e">e</param>
        private void OnMessageBoxWindowClosed(object sender, EventArgs e)
        {
            // The handler removes itself first, so a second Closed event from the same window
            // cannot clean up twice.
            this._messageBoxWindow.Closed -= this.OnMessageBoxWindowClosed;
            this.OnClean();
        }

        /// <summary>
        /// 清理
        /// </summary>
        protected override void OnClean()
        {
            // Clearing the collection also notifies any bound view, so the buttons disappear from
            // the UI.
            this._commands.Clear();
        }

        /// <summary>
        /// 创建命令
        /// </summary>
        /// <param name="buttonType">按钮</param>
        private void CreateCommands(MessageBoxButtonEnum buttonType)
        {
            // Composite types add buttons left to right, for example YesNoCancel gives Yes, No,
            // Cancel. A value with no matching case adds no buttons and leaves CancelCommand null.
            switch (buttonType)
            {
                case MessageBoxButtonEnum.Ok:
                    var option = GenerateButton(MessageBoxButtonEnum.Ok);
                    this._commands.Add(option);
                    // With a single button, the cancel action is that same button, so cancelling
                    // an Ok-only box records Ok.
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.Yes:
                    var option1 = GenerateButton(MessageBoxButtonEnum.Yes);
                    this._commands.Add(option1);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.No:
                    var option2 = GenerateButton(MessageBoxButtonEnum.No);
                    this._commands.Add(option2);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.Retry:
                    var option3 = GenerateButton(MessageBoxButtonEnum.Retry);
                    this._commands.Add(option3);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.YesNo:
                    var option4 = GenerateButton(MessageBoxButtonEnum.Yes);
                    this._commands.Add(option4);
                    var option5 = GenerateButton(MessageBoxButtonEnum.No);
                    this._commands.Add(option5);
                    // For YesNo the last button is No, so the cancel action records No.
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.OkCancel:
                    var option6 = GenerateButton(MessageBoxButtonEnum.Ok);
                    this._commands.Add(option6);
                    var option7 = GenerateButton(MessageBoxButtonEnum.Cancel);
                    this._commands.Add(option7);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.YesNoCancel:
                    var option8 = GenerateButton(MessageBoxButtonEnum.Yes);
                    this._commands.Add(option8);
                    var option9 = GenerateButton(MessageBoxButtonEnum.No);
                    this._commands.Add(option9);
                    var option10 = GenerateButton(MessageBoxButtonEnum.Cancel);
                    this._commands.Add(option10);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.OkCancelRetry:
                    var option11 = GenerateButton(MessageBoxButtonEnum.Ok);
                    this._commands.Add(option11);
                    var option12 = GenerateButton(MessageBoxButtonEnum.Cancel);
                    this._commands.Add(option12);
                    var option13 = GenerateButton(MessageBoxButtonEnum.Retry);
                    this._commands.Add(option13);
                    // This is the only case where the cancel command is not the last button: Retry
                    // comes last, so the middle Cancel button is chosen on purpose.
                    this.CancelCommand = option12.Item1;
                    break;

                case MessageBoxButtonEnum.Cancel:
                    var option14 = GenerateButton(MessageBoxButtonEnum.Cancel);
                    this._commands.Add(option14);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;

                case MessageBoxButtonEnum.Close:
                    var option15 = GenerateButton(MessageBoxButtonEnum.Close);
                    this._commands.Add(option15);
                    this.CancelCommand = this._commands.Last().Item1;
                    break;
            }
        }

        /// <summary>
        /// 生成按钮
        /// </summary>
        /// <param name="buttonType">The button type.</param>
        /// <returns>Button.</returns>
        private Tuple<ButtonCommand, MessageBoxButtonOption> GenerateButton(MessageBoxButtonEnum buttonType)
        {
            // The local function looks up a caller-supplied option for the button type first.
            // Otherwise it builds a default option from the built-in text, highlighted only when
            // that type is Option.HighlightButton. For example, with HighlightButton = Yes and no
            // custom entries, YesNo produces Yes highlighted and No not highlighted.
            MessageBoxButtonOption GetOption(MessageBoxButtonEnum i)
            {
                if (!this.Option.ButtonOptions.TryGetValue(i, out var result))
                {
                    // ButtonDefaultDescriptions has entries only for the six single-button types.
                    // CreateCommands only passes those types, so the indexer finds a key.
                    result = new MessageBoxButtonOption(
                        i,
                        ButtonDefaultDescriptions[i],
                        this.Option.HighlightButton == i);
                }

                return result;
            }

            // The command's Description always comes from the built-in table. Custom text supplied
            // through Option stays on the paired MessageBoxButtonOption in Item2.
            ButtonCommand customizedCommand = null;
            var option = GetOption(buttonType);

            switch (buttonType)
            {
                case MessageBoxButtonEnum.Ok:
                    {
                        customizedCommand = new ButtonCommand("OK", this.OnOkCommandExecute)
                        {
                            IsEnabled = true,
                            Description = ButtonDefaultDescriptions[MessageBoxButtonEnum.Ok]
                        };
                        break;
                    }

                case MessageBoxButtonEnum.Yes:
                    {
                        customizedCommand = new ButtonCommand("Yes", this.OnYesCommandExecute)
                        {
                            IsEnabled = true,
                            Description = ButtonDefaultDescriptions[MessageBoxButtonEnum.Yes]
                        };
                        break;
                    }

                case MessageBoxButtonEnum.No:
                    {
                        customizedCommand = new ButtonCommand("No", this.OnNoCommandExecute)
                        {
                            IsEnabled = true,
                            Description = ButtonDefaultDescriptions[MessageBoxButtonEnum.No]
                        };
                        break;
                    }

                case MessageBoxButtonEnum.Retry:
                    {
                        customizedCommand = new ButtonCommand("Retry", this.OnRetryCommandExecute)
                        {
                            IsEnabled = true,
                            Description = ButtonDefaultDescriptions[MessageBoxButtonEnum.Retry]
                        };
                        break;
                    }

                case MessageBoxButtonEnum.Cancel:
                    {
                        customizedCommand = new ButtonCommand("Cancel", this.OnCancelCommandExecute)
                        {
                            IsEnabled = true,
                            Description = ButtonDefaultDescriptions[MessageBoxButtonEnum.Cancel]
                        };
                        break;
                    }

                case MessageBoxButtonEnum.Close:
                    {
                        // Close is wired to the OK handler, so choosing Close records
                        // MessageBoxResultExtend.Ok.
                        customizedCommand = new ButtonCommand("Close", this.OnOkCommandExecute)
                        {
                            IsEnabled = true,
                            Description = ButtonDefaultDescriptions[MessageBoxButtonEnum.Close]
                        };
                        break;
                    }
            }

            // A type not handled by the switch would pair a null command with its option.
            return new Tuple<ButtonCommand, MessageBoxButtonOption>(customizedCommand, option);
        }

        /// <summary>
        /// 响应确认按钮
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnOkCommandExecute(object e)
        {
            // The result is set before Close so that code that reads MessageBoxResult after the
            // window closes sees the chosen button.
            this.MessageBoxResult = MessageBoxResultExtend.Ok;
            this._messageBoxWindow.Close();
        }

        /// <summary>
        /// 响应取消按钮
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnCancelCommandExecute(object e)
        {
            this.MessageBoxResult = MessageBoxResultExtend.Cancel;
            this._messageBoxWindow.Close();
        }

        /// <summary>
        /// 响应YES按钮
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnYesCommandExecute(object e)
        {
            this.MessageBoxResult = MessageBoxResultExtend.Yes;
            this._messageBoxWindow.Close();
        }

        /// <summary>
        /// 响应NO按钮
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnNoCommandExecute(object e)
        {
            this.MessageBoxResult = MessageBoxResultExtend.No;
            this._messageBoxWindow.Close();
        }

        /// <summary>
        /// 响应重试按钮
        /// </summary>
        /// <param name="e">参数</param>
        protected virtual void OnRetryCommandExecute(object e)
        {
            this.MessageBoxResult = MessageBoxResultExtend.Retry;
            this._messageBoxWindow.Close();
        }
        #endregion Methods
    }
}
