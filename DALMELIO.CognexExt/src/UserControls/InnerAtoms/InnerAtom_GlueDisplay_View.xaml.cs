/*
 * Code-behind for the glue display view; it only loads the XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// InnerAtom_GlueDisplay_View.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtom_GlueDisplay_View : UserControl
    {
        public InnerAtom_GlueDisplay_View()
        {
            InitializeComponent();
        }


    }
}
