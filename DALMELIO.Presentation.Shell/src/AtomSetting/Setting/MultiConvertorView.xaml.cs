using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    /// <summary>
    /// The settings of the multi-convertor atom: its converters, and the selected one's source, types and format.
    /// </summary>
    public partial class MultiConvertorView : UserControl
    {
        public MultiConvertorView()
        {
            InitializeComponent();
        }
    }
}
