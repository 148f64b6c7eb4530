/*
 * Code-behind for the log table control, whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Log
{
    public partial class LogTable : UserControl
    {
        public LogTable()
        {
            InitializeComponent();
        }
    }
}
