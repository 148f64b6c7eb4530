using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.ELClassify
{
    /// <summary>
    /// Dialog that picks the classification model file.
    /// </summary>
    public partial class ELModelSelectWindow : Window
    {
        public ELModelSelectWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK returns true: the caller creates a new model or loads the one selected.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
