/*
 * Code-behind for the variable editing grid, which turns text typed into cells into calls on the
 * view models. Value and default-value boxes commit on Return or on lost focus through
 * UpdateDataFromTextBox. That method writes through the VariableServiceViewModel in DataContext
 * and refills the box when the write is refused. Name boxes commit through RenameVariable, which
 * asks the enclosing DataGrid's VariableGroupViewModel. Load handlers focus editors and open
 * drop-downs only when the view model is neither production UI nor runtime, and Ctrl+S saves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Presentation.ViewModels.Variable;
using TextBox = System.Windows.Controls.TextBox;

namespace DALMELIO.Presentation.Shell.UserControls.Variable
{
    public partial class VariableServiceControl : UserControl
    {
        public VariableServiceControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires only for Ctrl alone with S; combinations such as Ctrl+Shift+S carry extra modifier
        /// flags and are ignored.
        /// </summary>
        private void Variable_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ZalnovioSaveHelper.Save();
            }
        }
        
        /// <summary>
        /// Array value cells commit on lost focus and on Return alike. The handlers below that pass
        /// true write through SetDefaultValue instead of SetValue.
        /// </summary>
        private void arrayValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox,false);
        }
        
        private void arrayValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox,false);
            }
        }

        private void arrayDefaultValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox,true);
        }

        private void arrayDefaultValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox,true);
            }
        }

        /// <summary>
        /// Both Return and lost focus commit the name through RenameVariable.
        /// </summary>
        private void nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                RenameVariable(textBox);
            }

        }

        private void nameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            RenameVariable(textBox);
        }

        /// <summary>
        /// On Return, the text is first parsed as the variable's Type with Convert.ChangeType. If
        /// that throws, the exception is swallowed, nothing is written, and the typed text stays in
        /// the box. Lost focus skips this check and leaves rejection to the view model.
        /// </summary>
        private void numericValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            TextBox textBox = sender as TextBox;

            VariableItemViewModel variableItemViewModel = textBox.DataContext as VariableItemViewModel;
            if (variableItemViewModel == null)
                return;

            try
            {
                //检查参数合法性
                Convert.ChangeType(textBox.Text, variableItemViewModel.Type);
                UpdateDataFromTextBox(textBox,false);
            }
            catch
            {
            }
        }

        private void numericValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox,false);
        }

        /// <summary>
        /// Same pre-check as numericValueTextBox_KeyDown, but a value that parses is written as the
        /// default value.
        /// </summary>
        private void numericDefaultValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            TextBox textBox = sender as TextBox;

            VariableItemViewModel variableItemViewModel = textBox.DataContext as VariableItemViewModel;
            if (variableItemViewModel == null)
                return;

            try
            {
                //检查参数合法性
                Convert.ChangeType(textBox.Text, variableItemViewModel.Type);
                UpdateDataFromTextBox(textBox,true);
            }
            catch
            {
            }
        }

        private void numericDefaultValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox,true);
        }

       


        /// <summary>
        /// A click on an IconButton, or on anything inside one, is left to the button. Any other
        /// left click puts the grid into edit mode.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is IconButton
                || e.OriginalSource is FrameworkElement hit && DALMELIO.Windows.Infrastructure.Utilities.Utility.GetParentObject<IconButton>(hit) != null)
                return;

            (sender as System.Windows.Controls.DataGrid).BeginEdit();
        }

        /// <summary>
        /// Focuses the editing text box as soon as it appears, so typing goes straight into it.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)?.Focus();
        }

        /// <summary>
        /// Asks the view model of the nearest enclosing DataGrid to rename the variable. When that
        /// returns false, the box is reset to the variable's current Name and the typed text is
        /// discarded.
        /// </summary>
        private void RenameVariable(TextBox textBox)
        {
            VariableItemViewModel variableItemviewModel = textBox.DataContext as VariableItemViewModel;
            if (variableItemviewModel == null)
                return;

            VariableGroupViewModel variableGroupviewModel =
                FindVisualParent<System.Windows.Controls.DataGrid>(textBox).DataContext as VariableGroupViewModel;
            if (!variableGroupviewModel.RenameVariable(variableItemviewModel.Variable, textBox.Text))
            {
                textBox.Text = variableItemviewModel.Variable.Name;
            }
        }

        /// <summary>
        /// The write goes through the control's own VariableServiceViewModel, not the row's item
        /// view model. A false result means the text was not accepted, and the box is refilled from
        /// the stored value.
        /// </summary>
        private void UpdateDataFromTextBox(TextBox textBox,bool isDefaultValue)
        {
            VariableItemViewModel itemViewModel = textBox.DataContext as VariableItemViewModel;
            if (itemViewModel == null)
                return;

            IVariableItem variableItem = itemViewModel.Variable;

            var variableServiceViewModel = (DataContext as VariableServiceViewModel);

            bool isSuccess = true;
            if (isDefaultValue)
            {
                isSuccess = variableServiceViewModel.SetDefaultValue(variableItem, textBox.Text);
            }
            else
            {
                isSuccess = variableServiceViewModel.SetValue(variableItem, textBox.Text);
            }

            if (!isSuccess)
            {
                // Arrays are shown comma-joined: {1, 2, 3} builds "1,2,3," and the trailing comma
                // is cut to give "1,2,3". A null element leaves an empty slot, and an empty array
                // gives an empty string.
                var value = isDefaultValue ? variableItem.DefaultValue : variableItem.Value;
                if (value != null && value.GetType().IsArray)
                {
                    Array array = value as Array;
                    string s = string.Empty;
                    foreach (var v in array)
                    {
                        s += v?.ToString() + ",";
                    }

                    textBox.Text =string.IsNullOrEmpty(s)?s:s.Substring(0, s.Length - 1);
                }
                else
                {
                    textBox.Text = value?.ToString();
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T. It
        /// returns null once the root is passed with no match.
        /// </summary>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = System.Windows.Media.VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;

            var wantedParent = parent as T;
            if (wantedParent == null)
                wantedParent = FindVisualParent<T>(parent);

            return wantedParent;
        }

        /// <summary>
        /// Opens the drop-down automatically only in editing mode, meaning neither production UI
        /// nor runtime, and only if the combo box is visible.
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as VariableServiceViewModel;
            if (viewModel != null && !viewModel.IsProductionUI && !viewModel.IsRuntime)
            {
                ComboBox comboBox = sender as ComboBox;
                if (comboBox.Visibility == Visibility.Visible)
                {
                    comboBox.IsDropDownOpen = true;
                }
            }
        }

        /// <summary>
        /// Uses the same mode check as ComboBox_Loaded and opens the type picker's drop-down as
        /// soon as it loads.
        /// </summary>
        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as VariableServiceViewModel;
            if (viewModel != null && !viewModel.IsProductionUI && !viewModel.IsRuntime)
            {
                ((Common.SelectType.SelectTypeControl) sender)?.OpenDropDown();
            }
        }
    }
}
