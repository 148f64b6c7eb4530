/*
 * Holds the pin rows and a Zoom value (default 1.0). A left click on this control clears the view
 * model's selection.
 */
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// PinRowCollectionView.xaml 的交互逻辑
    /// </summary>
    public partial class PinRowCollectionView : UserControl
    {
        public static readonly System.Windows.DependencyProperty ZoomProperty = System.Windows.DependencyProperty.Register(
        nameof(Zoom),
        typeof(double),
        typeof(PinRowCollectionView),
        new System.Windows.PropertyMetadata(1.0));
        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        public PinRowCollectionView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The button-down event bubbles, so a click on a child that leaves it unhandled also
        /// clears the selection.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PinRowCollectionViewModel vm = this.DataContext as PinRowCollectionViewModel;

            if (vm != null)
            {
                vm.ClearSelection();
            }
        }
    }
}
