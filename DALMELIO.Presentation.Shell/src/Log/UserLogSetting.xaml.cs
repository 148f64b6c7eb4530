/*
 * Code-behind for the user log settings control; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Log
{
    public partial class UserLogSetting : UserControl
    {
        public UserLogSetting()
        {
            InitializeComponent();
        }
    }
}
