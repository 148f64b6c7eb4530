/*
 * Confirmation dialog whose Cover button sets IsCover to true and closes it, while Cancel closes
 * it and leaves IsCover false. Callers read IsCover once the window has closed. IncludeMask is
 * publicly settable, and neither button changes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// GlueInspectSuggestedParamsConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GlueInspectSuggestedParamsConfirmWindow : Window
    {
        public GlueInspectSuggestedParamsConfirmWindow()
        {
            InitializeComponent();
        }

        public bool IsCover { get; private set; }
        public bool IncludeMask { get; set; }

        private void btnCover_Click(object sender, RoutedEventArgs e)
        {
            IsCover = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
