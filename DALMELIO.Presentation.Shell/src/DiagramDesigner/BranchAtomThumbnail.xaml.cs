/*
 * Raises a bubbling SubAtomConnect routed event when an output anchor on a branch tile is pressed,
 * with that anchor as the event's source. An ancestor such as AtomThumbnail can then read the
 * anchor's sub-atom view model and start a connection from it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// BranchAtomThumbnail.xaml 的交互逻辑
    /// </summary>
    public partial class BranchAtomThumbnail
    {
        /// <summary>
        /// Bubble routing lets any ancestor element subscribe to the event without holding a
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent SubAtomConnectEvent = EventManager.RegisterRoutedEvent("SubAtomConnect", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BranchAtomThumbnail));

        public event RoutedEventHandler SubAtomConnect
        {
            add => AddHandler(SubAtomConnectEvent, value);
            remove => RemoveHandler(SubAtomConnectEvent, value);
        }

        public BranchAtomThumbnail()
        {
            InitializeComponent();
        }

        private void AnchorOutput_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passing sender as the source makes it the event's OriginalSource, which
            // AtomThumbnail expects to be an Anchor.
            var newEventArgs = new RoutedEventArgs(SubAtomConnectEvent, sender);
            RaiseEvent(newEventArgs);
            e.Handled = true;
        }

        private void AtomNameTextBox_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
