/*
 * Code-behind for the recipe service tree. It copies the tree's selection into the
 * RecipeServiceViewModel, saves on Ctrl+S, and selects instances and tree rows on clicks. It
 * switches the activated instance only after a confirmation message box, and the change itself
 * runs through the task manager service.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Presentation.ViewModels.StartPage;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    /// <summary>
    /// RecipeServiceControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecipeServiceControl : UserControl
    {
        public RecipeServiceControl()
        {
            InitializeComponent();
        }        

        /// <summary>
        /// Selection is copied by hand because TreeView.SelectedItem is read-only and cannot be
        /// bound two-way.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var recipeService = this.DataContext as RecipeServiceViewModel;
            if (recipeService != null)
                recipeService.SelectedItem = e.NewValue;
        }

        private void Recipe_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+S does not save.
            if(e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                Presentation.ViewModels.StartPage.ZalnovioSaveHelper.Save();
            }
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            var item = rb.DataContext as RecipeInstanceViewModel;
            if (item != null)
                item.IsSelected = true;
        }

        /// <summary>
        /// Selecting the enclosing TreeViewItem on preview mouse-down makes the row under a clicked
        /// icon button the selected item before the button acts.
        /// </summary>
        private void IconButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = DALMELIO.Windows.Infrastructure.Utilities.Utility.FindVisualParent<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }

        private void rbActivate_Click(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton rb)
            {
                var activated = rb.IsChecked.Value;
                var vm = rb.DataContext as RecipeInstanceViewModel;
                if (vm != null)
                {
                    // Only a switch to activated asks for confirmation; unchecking, or clicking an
                    // instance that is already active, skips the dialog. On OK, Activated is set
                    // inside a task named SetActivatedInstance.
                    if(vm.Activated != activated && activated == true)
                    {
                        var service = Core.ServiceManager.Instance.GetService<IMessageBoxService>();

                        if (Core.Enums.MessageBoxResultExtend.OK == service.ShowMessageBox(
                            TranslateHelper.Translate("Recipe.Confirm"),
                            TranslateHelper.Translate("Recipe.AreYouSureToSwitchToThisInstance?") + "\r\n\r\n" + vm.Name,
                            Core.Enums.MessageBoxButtonEnum.OKCancel,
                            true))
                        {
                            Core.ServiceManager.Instance.GetService<Core.UtilityService.ITaskManager>().StartNewTaskProxy("SetActivatedInstance", () => { vm.Activated = activated; });
                        }
                    }

                    // NotifyActivated runs whether the user confirmed, cancelled, or no dialog was
                    // shown.
                    vm.NotifyActivated();
                }
            }
        }
    }
}
