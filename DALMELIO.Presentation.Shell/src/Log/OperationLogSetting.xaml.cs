/*
 * Code-behind for the operation log settings control; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Log
{
    public partial class OperationLogSetting : UserControl
    {
        public OperationLogSetting()
        {
            InitializeComponent();
        }
    }
}
