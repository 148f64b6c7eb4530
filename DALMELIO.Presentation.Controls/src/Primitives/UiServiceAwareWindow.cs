using System.Windows;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>
    /// Base of the shell's dialogs and pop-up windows, which open centred on their owner.
    /// </summary>
    public class UiServiceAwareWindow : Window
    {
        public UiServiceAwareWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public UiServiceAwareWindow(string title) : this()
        {
            Title = title;
        }

        /// <summary>Whether the UI service filters the window's input (on unless the window turns it off).</summary>
        public bool NeedFilterInput { get; set; } = true;
    }
}
