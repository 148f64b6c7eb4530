/*
 * Code-behind for the EL classification parameter control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.ELClassify
{
    /// <summary>
    /// ELClassifyParameter.xaml 的互動邏輯
    /// </summary>
    public partial class ELClassifyParameter : UserControl
    {
        public ELClassifyParameter()
        {
            InitializeComponent();
        }
    }
}
