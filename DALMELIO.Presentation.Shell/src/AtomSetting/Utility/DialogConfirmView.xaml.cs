using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// The confirm dialog's title, message, icon and button texts.
    /// </summary>
    public partial class DialogConfirmView : UserControl
    {
        public DialogConfirmView()
        {
            InitializeComponent();
        }
    }
}
