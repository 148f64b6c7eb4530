/*
 * A dialog window for checking reference items in a tree. Confirm and Cancel set DialogResult to
 * true or false, which closes a window shown as a dialog and becomes the result of ShowDialog.
 * Item borders add two mouse shortcuts: a quick double press toggles one item's check, and
 * dragging with the left button held while Ctrl or Alt is down checks or unchecks each item the
 * pointer passes over. Both act only on SelectableReferenceTreeData items whose CheckboxVisible is
 * true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    /// <summary>
    /// MultipleRefItemSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultipleRefItemSelectWindow : UiServiceAwareWindow
    {
        /// <summary>
        /// Time of the previous press on any item border. All borders share it, so it measures the
        /// gap between consecutive presses wherever they land.
        /// </summary>
        DateTime lastClickTime = DateTime.Now;
        public MultipleRefItemSelectWindow()
        {
            InitializeComponent();
        }

        private void treeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void treeView_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var currentTime = DateTime.Now;
            // Two presses less than 200 ms apart toggle the item. Because the time is updated on
            // every press, presses at 0, 150 and 300 ms toggle twice, at 150 and at 300.
            if ((currentTime - lastClickTime).TotalMilliseconds < 200)
            {
                var border = sender as Border;
                if (border != null) 
                {
                    var viewModel = border.DataContext as SelectableReferenceTreeData;
                    if (viewModel != null && viewModel.CheckboxVisible)
                        viewModel.IsChecked = !viewModel.IsChecked;
                }
            }
            lastClickTime = currentTime;
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                var border = sender as Border;
                if (border != null)
                {
                    var viewModel = border.DataContext as SelectableReferenceTreeData;
                    if (viewModel != null && viewModel.CheckboxVisible)
                    {
                        // Alt is tested before Ctrl, so holding both unchecks the item; with
                        // neither held, the move does nothing.
                        if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                        {
                            viewModel.IsChecked = false;
                            return;
                        }
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            viewModel.IsChecked = true;
                            return;
                        }
                    }
                }
            }
        }
    }
}
