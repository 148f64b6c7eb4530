/*
 * Code-behind for a designer page whose settings column is shown by one button and hidden by
 * another, remembering the column width in between so that reopening restores the last size.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer {
    public partial class HMIDesignerPage : UserControl {
        private double _propertyWidthCache = 100D;

        public HMIDesignerPage() {
            this.InitializeComponent();
        }

        private void propertyButton_Click(object sender, RoutedEventArgs e) {
            this.settingsColumn.Width = new GridLength(this._propertyWidthCache);
            this.settingsColumn.MinWidth = 30.0D;
            this.bdSettings.Visibility = Visibility.Visible;
            this.propertyButton.Visibility = Visibility.Collapsed;
        }

        private void navButton_Click(object sender, RoutedEventArgs e) {
            // Read before the width is set to zero below; in the other order the cache would hold
            // 0 and reopening would show an empty column.
            this._propertyWidthCache = this.settingsColumn.Width.Value;
            this.settingsColumn.Width = new GridLength(0.0D);
            this.settingsColumn.MinWidth = 0.0D;
            this.bdSettings.Visibility = Visibility.Collapsed;
            this.propertyButton.Visibility = Visibility.Visible;
        }
    }
}
