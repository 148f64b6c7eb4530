/*
 * Code-behind for a view that only initializes its XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    /// <summary>
    /// NumericExpression.xaml 的交互逻辑
    /// </summary>
    public partial class NumericExpression : UserControl
    {       
        public NumericExpression()
        {
            InitializeComponent();           
        }
    }
}
