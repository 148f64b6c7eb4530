using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    /// <summary>
    /// The settings of the data-convertor atom: its source, source and target types and the format of the pair.
    /// </summary>
    public partial class DataConvertorView : UserControl
    {
        public DataConvertorView()
        {
            InitializeComponent();
        }
    }
}
