/*
 * Defines text-box header view models for string values, all reading and writing through
 * caller-supplied delegates. The IP and password variants add no members and differ only by type.
 * The button variant also carries a command.
 */
using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class StringTextBoxHeaderViewModel : InputTextBoxHeaderViewModel<string>
    {
        public StringTextBoxHeaderViewModel(string description, Action<string> setAction, Func<string> getAction) :
            base(description, setAction, getAction)
        {
        }
    }

    public class IpTextBoxHeaderViewModel : StringTextBoxHeaderViewModel
    {
        public IpTextBoxHeaderViewModel(string description, Action<string> setAction, Func<string> getAction) :
            base(description, setAction, getAction)
        {
        }
    }

    public class ButtonTextBoxHeaderViewModel : StringTextBoxHeaderViewModel
    {
        public Infrastructure.Commands.CommandBase Command { get; }

        public ButtonTextBoxHeaderViewModel(string description, Infrastructure.Commands.CommandBase command, Action<string> setAction, Func<string> getAction) :
            base(description, setAction, getAction)
        {
            // A null command throws ArgumentNullException, so Command is never null once
            // construction succeeds.
            Command = command ?? throw new ArgumentNullException(nameof(command));
        }
    }

    /// <summary>
    /// This class derives directly from InputTextBoxHeaderViewModel&lt;string&gt;, so a type check
    /// for StringTextBoxHeaderViewModel does not match it.
    /// </summary>
    public class PasswordHeaderViewModel : InputTextBoxHeaderViewModel<string>
    {
        public PasswordHeaderViewModel(string description, Action<string> setAction, Func<string> getAction) :
            base(description, setAction, getAction)
        {
        }
    }
}
