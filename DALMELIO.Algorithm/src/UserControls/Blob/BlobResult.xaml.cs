/*
 * Code-behind for the blob result view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.Blob
{
    /// <summary>
    /// BlobResult.xaml 的交互逻辑
    /// </summary>
    public partial class BlobResult : UserControl
    {
        public BlobResult()
        {
            this.InitializeComponent();
        }
    }
}
