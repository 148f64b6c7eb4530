using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.FileIO
{
    /// <summary>
    /// The read-text atom's file, length and text encoding.
    /// </summary>
    public partial class ReadTextView : UserControl
    {
        public ReadTextView()
        {
            InitializeComponent();
        }
    }
}
