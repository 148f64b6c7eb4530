/*
 * Describes the buttons of a message box as a dictionary of per-button options keyed by button
 * kind, plus an optional highlighted button; each button option carries its kind, text and its own
 * highlight flag.
 */
using System.Collections.Generic;
using DALMELIO.Core.Enums;

namespace DALMELIO.Core.Interfaces
{
    public class MessageBoxOption
    {
        public IDictionary<MessageBoxButtonEnum, MessageBoxButtonOption> ButtonOptions { get; }
        public MessageBoxButtonEnum? HighlightButton { get; }
        public MessageBoxOption()
        {
            ButtonOptions = new Dictionary<MessageBoxButtonEnum, MessageBoxButtonOption>();
        }

        public MessageBoxOption(MessageBoxButtonEnum? highlightButton) : this()
        {
            HighlightButton = highlightButton;
        }

        /// <summary>
        /// The keys of the passed dictionary are ignored: each value is re-keyed by its own Button,
        /// so two values with the same Button leave only the later one.
        /// </summary>
        public MessageBoxOption(IDictionary<MessageBoxButtonEnum, MessageBoxButtonOption> buttonOptions) : this()
        {
            if (buttonOptions != null)
            {
                foreach (var keyValue in buttonOptions)
                {
                    AddButtonOption(keyValue.Value);
                }
            }
        }

        /// <summary>
        /// A null option is ignored, and an option for a button already present replaces it.
        /// </summary>
        public void AddButtonOption(MessageBoxButtonOption buttonOption)
        {
            if (buttonOption != null)
            {
                ButtonOptions[buttonOption.Button] = buttonOption;
            }
        }
    }

    public class MessageBoxButtonOption
    {
        public string Description { get; private set; }

        public MessageBoxButtonEnum Button { get; set; }

        public bool IsHighlight { get; private set; }

        public MessageBoxButtonOption(MessageBoxButtonEnum button, string description, bool isHighlight)
        {
            Button = button;
            Description = description;
            IsHighlight = isHighlight;
        }
    }
}
