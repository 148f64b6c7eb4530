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
    }
}
