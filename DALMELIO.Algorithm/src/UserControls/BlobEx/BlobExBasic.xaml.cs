/*
 * Code-behind for the basic BlobEx settings view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.BlobEx
{
    /// <summary>
    /// BlobExBasic.xaml 的交互逻辑
    /// </summary>
    public partial class BlobExBasic : UserControl
    {
        public BlobExBasic()
        {
            this.InitializeComponent();
        }
    }
}
