/*
 * View for a collection of pin rows: it holds a Zoom dependency property (default 1.0) and clears
 * the view model's selection when the control gets a left-button press.
 */
using System.Windows;
using System.Windows.Input;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    public partial class PinRowCollectionView
    {
        public PinRowCollectionView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(PinRowCollectionView), new PropertyMetadata(1.0));
        public double Zoom
        {
            set => SetValue(ZoomProperty, value);
            get => (double)GetValue(ZoomProperty);
        }

        /// <summary>
        /// Runs only for presses that reach the control unhandled. A Thumb marks its own
        /// left-button presses handled, so pressing a row or pin thumb does not clear the selection
        /// it just set.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is PinRowCollectionViewModel catch_rowCollection && catch_rowCollection != null)
            {
                catch_rowCollection.ClearSelection();
            }
        }
    }
}
