using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.AlgorithmCntr.UserControls.Supports
{
    /// <summary>
    /// The dialog in which a flow's outputs are edited (its flow tree view model's output
    /// collection).
    /// </summary>
    public partial class AlgoFlowTreeOutputView : UiServiceAwareWindow
    {
        public AlgoFlowTreeOutputView()
        {
            InitializeComponent();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Rename(sender as TextBox);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Rename(sender as TextBox);
            }
        }

        /// <summary>
        /// The output's Rename keeps names unique and tells the flow's runners; it puts the old
        /// name back when it refuses the new one.
        /// </summary>
        private static void Rename(TextBox textBox)
        {
            (textBox.DataContext as RefAlgoCntrOutputlItemViewModel)?.Rename(textBox.Text);
        }
    }
}
