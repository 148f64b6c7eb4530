using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// The settings of the save-image and save-zmap atoms: what is saved, where, under which name and format.
    /// </summary>
    public partial class SaveImageView : UserControl
    {
        public SaveImageView()
        {
            InitializeComponent();
        }
    }
}
