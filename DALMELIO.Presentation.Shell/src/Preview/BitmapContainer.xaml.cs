/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Preview
{
    /// <summary>
    /// Interaction logic for BitmapContainer.xaml
    /// </summary>
    public partial class BitmapContainer : UserControl
    {
        public BitmapContainer()
        {
            InitializeComponent();
        }
    }
}
