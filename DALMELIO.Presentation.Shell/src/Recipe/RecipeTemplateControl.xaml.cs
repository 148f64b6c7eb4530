/*
 * Handles edits in a recipe template grid and passes each change to a RecipeTemplateViewModel.
 * Name edits are committed on Enter or loss of focus, and a failed rename restores the stored
 * name. Edit-mode combo changes and pin-count changes are forwarded by item Id. Left clicks start
 * cell editing unless they land on an IconButton. On load, text boxes take focus and type pickers
 * and combo boxes open their drop-downs. The view model comes from the enclosing DataGrid's
 * DataContext, found by FindVisualParent, or from this control's own DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.Shell.Common.SelectType;
using DALMELIO.Models.Base;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    /// <summary>
    /// Interaction logic for RecipeTemplateControl.xaml
    /// </summary>
    public partial class RecipeTemplateControl : UserControl
    {
        public RecipeTemplateControl()
        {
            InitializeComponent();
        }

        #region Event

        private void nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return commits from the keyboard; other keys keep editing, and leaving the box
            // commits through the LostFocus handler.
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                RenameRecipeItem(textBox);
            }
        }

        private void nameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            RenameRecipeItem(textBox);
        }

        private void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks on an IconButton, or on an element for which GetParentObject finds an
            // IconButton, are skipped so the button's own action is not turned into the start of a
            // cell edit.
            if (e.OriginalSource is IconButton
                || e.OriginalSource is FrameworkElement hit && DALMELIO.Windows.Infrastructure.Utilities.Utility.GetParentObject<IconButton>(hit) != null)
            {
                return;
            }

            (sender as DataGrid)?.BeginEdit();
        }

        /// <summary>
        /// Works only on rows whose DataContext is a RecipeItemViewModel. The recipe view model is
        /// taken from the DataGrid above the text box, because the row's own context is the item.
        /// When RenameItem returns false, the box is reset to the item's current name so the
        /// rejected text does not stay on screen.
        /// </summary>
        private void RenameRecipeItem(TextBox textBox)
        {
            if (textBox.DataContext is RecipeItemViewModel item)
            {
                DataGrid dataGrid = FindVisualParent<DataGrid>(textBox);
                RecipeTemplateViewModel recipeVM = dataGrid.DataContext as RecipeTemplateViewModel;
                bool isRenamed = recipeVM.RenameItem(item.Id, textBox.Text);

                if (!isRenamed)
                {
                    textBox.Text = item.RecipeItem.Name;
                }
            }
        }

        /// <summary>
        /// Starts at the child's parent, not the child itself, and recurses upward until a T is
        /// found. It returns null once the root is passed without a match.
        /// </summary>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null)
            {
                return null;
            }

            T dependencyObject = parent as T;
            if (dependencyObject == null && !(parent is T))
            {
                dependencyObject = this.FindVisualParent<T>(parent);
            }

            return dependencyObject;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Requiring both a removed and an added item skips the first selection, when the combo
            // gets its initial value and RemovedItems is empty. It also skips a cleared selection,
            // so only a real switch between modes reaches the view model.
            if (e.RemovedItems.Count > 0 &&
                e.AddedItems.Count > 0)
            {
                ComboBox comboBox = sender as ComboBox;

                if (comboBox.DataContext is RecipeItemViewModel item)
                {
                    // SelectedValue is cast directly, so the combo's values must be
                    // DataItemEditMode members.
                    DataItemEditMode editMode = (DataItemEditMode)comboBox.SelectedValue;
                    DataGrid dataGrid = FindVisualParent<DataGrid>(comboBox);
                    RecipeTemplateViewModel recipeVM = dataGrid.DataContext as RecipeTemplateViewModel;
                    recipeVM.ChangeItemEditMode(item.Id, editMode);
                }
            }
        }

        private void NumberBox_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            // NaN on either side marks an unset value, and that change is not passed on as a pin
            // count.
            if (double.IsNaN(e.OldValue) ||
                double.IsNaN(e.NewValue))
            {
                return;
            }

            // Unlike renaming, the view model here is read from this control's own DataContext.
            RecipeTemplateViewModel recipeVM = this.DataContext as RecipeTemplateViewModel;
            if (recipeVM == null)
            {
                return;
            }

            RecipeItemViewModel item = (sender as NumberBox).DataContext as RecipeItemViewModel;
            if (item != null)
            {
                // The cast truncates toward zero, so a value of 3.7 reaches the view model as 3.
                recipeVM.ChangeConnectorPinDataCount(item.Id, (int)e.NewValue);
            }
        }

        /// <summary>
        /// Focusing on load lets a freshly shown name box take typing at once.
        /// </summary>
        private void nameTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            SelectTypeControl selectTypeControl = sender as SelectTypeControl;
            RecipeTemplateViewModel recipeVM = this.DataContext as RecipeTemplateViewModel;
            // At runtime, or without a RecipeTemplateViewModel, the picker keeps whatever
            // ItemsSource it had and its drop-down is not opened.
            if (recipeVM != null && recipeVM.IsRuntime == false)
            {
                // The five built-in entries are labelled with CLR type names such as Boolean and
                // Int32, and the three recipe-specific entries use translated labels. The last
                // entry carries the label "..." and a null type.
                selectTypeControl.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<TypeInfo>
                {
                    new TypeInfo(typeof(bool).Name, typeof(bool)),
                    new TypeInfo(typeof(double).Name, typeof(double)),
                    new TypeInfo(typeof(int).Name, typeof(int)),
                    new TypeInfo(typeof(string).Name, typeof(string)),
                    new TypeInfo(typeof(object).Name, typeof(object)),
                    new TypeInfo(TranslateHelper.Translate("Recipe.ConnectorData"), typeof(ConnectorData)),
                    new TypeInfo(TranslateHelper.Translate("Recipe.ModulePath"), typeof(ModulePath)),
                    new TypeInfo(TranslateHelper.Translate("Recipe.ImageParameter"), typeof(MPAAdjustImageData)),
                    new TypeInfo("...", null),
                };

                // Opening the list right after it is filled lets the user choose a type without
                // another click.
                selectTypeControl.OpenDropDown();
            }
        }


        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;

            // Only a visible combo box is opened, so collapsed combo boxes in other rows do not
            // pop open their lists.
            if (comboBox.Visibility == Visibility.Visible)
            {
                comboBox.IsDropDownOpen = true;
            }
        }
        #endregion
    }
}
