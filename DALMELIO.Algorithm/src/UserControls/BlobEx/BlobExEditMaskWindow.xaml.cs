using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.BlobEx
{
    /// <summary>
    /// Window in which the BlobEx masks are drawn on the input image.
    /// </summary>
    public partial class BlobExEditMaskWindow : Window
    {
        public BlobExEditMaskWindow()
        {
            InitializeComponent();
        }
    }
}
