using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.HalconTools.UserControls
{
    /// <summary>
    /// Picks one procedure of the program file; the dialog result is true when OK is pressed.
    /// </summary>
    public partial class HalconEngineProcdureSelectWindow : UiServiceAwareWindow
    {
        public HalconEngineProcdureSelectWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
