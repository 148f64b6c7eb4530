/*
 * Code-behind for the recipe instance editor. Text boxes commit typed values, or a new instance
 * index, on Enter or on losing focus; the grid enters edit mode on a single click; editors take
 * focus or open their drop-down when loaded. Item values go through the RecipeInstanceViewModel in
 * the DataContext, which may reject them, and a rejected value makes the box show the stored value
 * again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.Recipe;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    /// <summary>
    /// RecipeInstanceControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecipeInstanceControl : UserControl
    {
        public RecipeInstanceControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Array and numeric editors share one commit path, reached from both Enter and losing
        /// focus, so leaving a box without pressing Enter still saves.
        /// </summary>
        private void arrayValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox);
        }

        private void arrayValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox);
            }
        }

        private void numericValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox);
            }
        }

        private void numericValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox);
        }

        /// <summary>
        /// Starting the edit on mouse-up lets one click open the cell editor. Clicks that land
        /// inside an IconButton are skipped so the button handles them itself.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsInsideIconButton(e.OriginalSource))
                return;

            (sender as DataGrid)?.BeginEdit();
        }

        private static bool IsInsideIconButton(object source)
        {
            var current = source as DependencyObject;
            while (current != null)
            {
                if (current is DALMELIO.Presentation.Controls.CustomControls.IconButton)
                    return true;
                // Visual elements climb the visual tree, and other objects, such as text content
                // elements, use their logical parent, because VisualTreeHelper.GetParent accepts
                // only visuals.
                current = current is System.Windows.Media.Visual
                    ? System.Windows.Media.VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return false;
        }

        private void UpdateDataFromTextBox(TextBox textBox)
        {
            if (textBox.DataContext is RecipeItemViewModel item)
            {
                var recipeViewModel = (this.DataContext as RecipeInstanceViewModel);
                var recipeItem = item.RecipeItem;

                // When SetValue returns false, the typed text is replaced with the item's current
                // value, so the box does not keep text the view model refused.
                if (!recipeViewModel.SetValue(recipeItem.Id, textBox.Text))
                {
                    var value = recipeItem.Value;

                    if (value != null && value.GetType().IsArray)
                    {
                        var arr = value as System.Array;
                        string strVal = string.Empty;
                        foreach (var data in arr)
                            strVal += data?.ToString() + ",";

                        // A comma follows each element and the last one is trimmed, so {1, 2, 3}
                        // gives "1,2,3". An empty array leaves an empty string, and Substring is
                        // not called.
                        textBox.Text = string.IsNullOrEmpty(strVal) ? strVal : strVal.Substring(0, strVal.Length - 1);
                    }
                    else
                    {
                        textBox.Text = value?.ToString();
                    }
                }

            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)?.Focus();
        }

        private void editConnectorDataTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var item = ((FrameworkElement)sender).DataContext as RecipeItemViewModel;
            item?.EditConnectorData();
        }

        /// <summary>
        /// The drop-down opens on load, and only when the box is visible, which saves a second
        /// click after the editing template appears.
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var cb = sender as ComboBox;

            if (cb.Visibility == Visibility.Visible)
            {
                cb.IsDropDownOpen = true;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (this.DataContext is RecipeInstanceViewModel)
                {
                    var textBox = sender as TextBox;
                    UpdateIndex(textBox);
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            UpdateIndex(textBox);
        }

        private void UpdateIndex(TextBox textBox)
        {
            var recipeViewModel = (this.DataContext as RecipeInstanceViewModel);
            if (recipeViewModel != null)
            {
                try
                {
                    // Text that is not an integer throws and is handled by the catch below. An
                    // index of zero or less also ends in NotifyIndex.
                    var newIndex = Convert.ToInt32(textBox.Text);
                    if (newIndex <= 0)
                    {
                        recipeViewModel.NotifyIndex();
                        return;
                    }

                    // An index equal to the current one returns without calling SetIndex or
                    // NotifyIndex.
                    if (newIndex == recipeViewModel.Index)
                        return;

                    recipeViewModel.SetIndex(newIndex);
                }
                catch (Exception)
                {
                    recipeViewModel.NotifyIndex();
                    return;
                }
            }
        }
    }
}
