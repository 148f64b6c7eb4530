/*
 * Code-behind for a tree of InnerAtomRefItem entries: a double-click passes the selected item's
 * innerRefAtomData to the InnerAtomRefControlViewModel held in DataContext, then raises that view
 * model's selection notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms.Base
{
    /// <summary>
    /// InnerAtomRefControl.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtomRefControl : UserControl
    {
        public InnerAtomRefControl()
        {
            InitializeComponent();
        }
        // 双击TreeViewItem
        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            InnerAtomRefItem treeViewItem_selected = this.treeview.SelectedItem as InnerAtomRefItem;
            if (treeViewItem_selected != null)
            {
                if (treeViewItem_selected.innerRefAtomData != null)
                {
                    //数据
                    InnerAtomRefControlViewModel viewmodel = this.DataContext as InnerAtomRefControlViewModel;
                    if (viewmodel != null)
                    {
                        viewmodel.SelectedData = treeViewItem_selected.innerRefAtomData;
                        // Raised only after SelectedData is assigned, so listeners read the new
                        // value; items without data, or a DataContext of another type, leave the
                        // selection unchanged.
                        viewmodel.RaiseSelectedDataChanged();
                    }
                }
            }
        }
    }
}
