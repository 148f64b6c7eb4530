/*
 * Creates the control by loading its XAML layout through InitializeComponent and adds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.MPA;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// MPADeviceSetting.xaml 的互動邏輯
    /// </summary>
    public partial class MPADeviceSetting : UserControl
    {
        public MPADeviceSetting()
        {
            InitializeComponent();
        }
    }
}
