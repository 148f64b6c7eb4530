/*
 * A draggable thumb for a designer tool that loads its XAML content and leaves left-button presses
 * and releases unhandled once Thumb has processed them.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer {
    public partial class HMIToolThumbnail : Thumb {


        public HMIToolThumbnail() {
            this.InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            // Resetting Handled after the base call lets the event keep bubbling to ancestors.
            e.Handled = false;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            e.Handled = false;
        }
    }
}
