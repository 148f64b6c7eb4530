/*
 * Code-behind for the demo window that the base page opens modally; it only loads its XAML.
 */
using System.Windows;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.UserControls
{
    public partial class OpenWindowDemo : Window
    {
        public OpenWindowDemo()
        {
            InitializeComponent();
        }
    }
}
