/*
 * Code-behind for a view that only initializes its XAML-defined content. No handlers or state are
 * added here.
 */
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting;
using DALMELIO.Infrastructure;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    /// <summary>
    /// DataAcquisition.xaml 的交互逻辑
    /// </summary>
    public partial class DataAcquisition : UserControl
    {
        public DataAcquisition()
        {
            InitializeComponent();            
        }
    }
}
