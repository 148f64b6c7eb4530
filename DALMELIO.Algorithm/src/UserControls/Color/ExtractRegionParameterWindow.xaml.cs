/*
 * Code-behind for the window that hosts the extract-region parameters; it derives from
 * UiServiceAwareWindow and otherwise only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Algorithm.UserControls.Color
{
    /// <summary>
    /// ExtractRegionParameterWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ExtractRegionParameterWindow : UiServiceAwareWindow
    {
        public ExtractRegionParameterWindow()
        {
            InitializeComponent();
        }
    }
}
