using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class ManualDataView : UserControl
    {
        /// <summary>
        /// A switch (the IO scan's bool) is a check box, any other data a text.
        /// </summary>
        public ManualDataView(bool isSwitch)
        {
            InitializeComponent();
            (isSwitch ? (UIElement)ManualText : ManualSwitch).Visibility = Visibility.Collapsed;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = true;
        }
    }
}
