/*
 * Code-behind for the logical operation view. Its only behaviour closes the surrounding context
 * menu when a border inside it gets a left mouse press, and it finds that menu by walking up the
 * visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// Interaction logic for LogicalOperationView.xaml
    /// </summary>
    public partial class LogicalOperationView : UserControl
    {
        public LogicalOperationView()
        {
            InitializeComponent();
        }

        #region Handler click

        private void bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border bd = sender as Border;
            if (bd != null)
            {
                // A border not hosted in a context menu finds none, and the press does nothing
                // further.
                ContextMenu ctx = FindVisualParent<ContextMenu>(bd);
                if (ctx != null)
                {
                    ctx.IsOpen = false;
                }
            }    
        }

        #endregion

        #region Find parent

        /// <summary>
        /// Climbs one visual parent per recursive call, starting above the child so the child
        /// itself is never returned. It yields the nearest ancestor of type T, or null at the tree
        /// root.
        /// </summary>
        T FindVisualParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;

            var parent = parentObject as T;
            if (parent == null)
            {
                return FindVisualParent<T>(parentObject);
            }
            return parent;
        }

        #endregion
    }
}
