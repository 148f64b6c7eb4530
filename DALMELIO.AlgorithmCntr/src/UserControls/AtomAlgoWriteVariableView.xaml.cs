/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace DALMELIO.AlgorithmCntr.UserControls
{
    /// <summary>
    /// AtomAlgoWriteVariableView.xaml 的交互逻辑
    /// </summary>
    public partial class AtomAlgoWriteVariableView : UserControl
    {
        public AtomAlgoWriteVariableView()
        {
            InitializeComponent();
        }
    }

}
