/*
 * Code-behind for the base settings page user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.UserControls
{
    public partial class FourSidesSeekCenterBaseSettingPage : UserControl
    {
        public FourSidesSeekCenterBaseSettingPage()
        {
            InitializeComponent();
        }
    }
}
