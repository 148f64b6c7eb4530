/*
 * Code-behind that only loads the view's markup through InitializeComponent, with no handlers or
 * state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// InnerAtom_DistancePointLine_View.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtom_DistancePointLine_View : UserControl
    {
        public InnerAtom_DistancePointLine_View()
        {
            InitializeComponent();
        }
    }
}
