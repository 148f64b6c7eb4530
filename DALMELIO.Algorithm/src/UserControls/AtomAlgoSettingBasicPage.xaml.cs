/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;


namespace DALMELIO.Algorithm.UserControls
{
    /// <summary>
    /// Interaction logic for AtomAlgoSettingBasicPage.xaml
    /// </summary>
    public partial class AtomAlgoSettingBasicPage : UserControl
    {
        public AtomAlgoSettingBasicPage()
        {
            InitializeComponent();
        }
    }
}
