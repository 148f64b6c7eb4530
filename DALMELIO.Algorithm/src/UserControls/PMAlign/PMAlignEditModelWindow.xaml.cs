using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.PMAlign
{
    /// <summary>
    /// Window of the PMAlign model editor.
    /// </summary>
    public partial class PMAlignEditModelWindow : Window
    {
        public PMAlignEditModelWindow()
        {
            InitializeComponent();
        }
    }
}
