/*
 * Code-behind for a user control whose only logic is loading its XAML through InitializeComponent.
 * Its layout, bindings and any record switching are defined in the markup.
 */
using BrasaVik.DisplayControl;
using System.Windows.Controls;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// Interaction logic for VPRecordsDisplay.xaml
    /// 显示当前检测的方案的 VPRecord 图像
    /// 可以根据每个拍摄环境进行切换显示
    /// </summary>
    public partial class VPRecordsDisplay : UserControl
    {
        public VPRecordsDisplay()
        {
            InitializeComponent();
        }
    }
}
