/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.PMAlign
{
    /// <summary>
    /// PMAlignEditModel.xaml 的交互逻辑
    /// </summary>
    public partial class PMAlignEditModel : UserControl
    {
        public PMAlignEditModel()
        {
            InitializeComponent();
        }
    }
}
