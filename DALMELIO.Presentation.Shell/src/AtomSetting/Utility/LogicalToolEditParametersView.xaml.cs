using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// The parameters of a logical and/or, edited in a message box.
    /// </summary>
    public partial class LogicalToolEditParametersView : UserControl
    {
        public LogicalToolEditParametersView()
        {
            InitializeComponent();
        }
    }
}
