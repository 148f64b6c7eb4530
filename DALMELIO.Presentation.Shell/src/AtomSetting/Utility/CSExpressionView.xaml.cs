using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// The expression atom's parameters, its code, the compile command and the compiler's messages.
    /// </summary>
    public partial class CSExpressionView : UserControl
    {
        public CSExpressionView()
        {
            InitializeComponent();
        }
    }
}
