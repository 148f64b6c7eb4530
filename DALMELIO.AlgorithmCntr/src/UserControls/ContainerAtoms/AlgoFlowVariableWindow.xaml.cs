/*
 * Code-behind for a WPF window that edits flow variables listed in data grids. Each text box
 * handler for a name, a value or a default value sends the text to RenameVariable or
 * UpdateDataFromTextBox. Those pass it to an AlgoFlowVariableGroupViewModel, and when the view
 * model rejects it they write the stored value back, so the box never keeps rejected text. Loaded
 * handlers focus editors, fill the type picker and open drop-downs, but open drop-downs only when
 * the view model is neither production UI nor runtime. Ctrl+S saves through ZalnovioSaveHelper.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using DALMELIO.Models.Base;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.Image;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Presentation.ViewModels.Variable;
using DALMELIO.Presentation.Shell.Common.SelectType;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// AlgoFlowVariableWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AlgoFlowVariableWindow : UiServiceAwareWindow
    {
        public AlgoFlowVariableWindow()
        {
            InitializeComponent();
        }

        #region Event
        private void Variable_KeyDown(object sender, KeyEventArgs e)
        {
            // ctrl + S 저장..
            if (e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ZalnovioSaveHelper.Save();
            }
        }

        /// <summary>
        /// Array value boxes commit on both LostFocus and Enter, and the false flag targets the
        /// live Value rather than DefaultValue.
        /// </summary>
        private void arrayValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox, false);
        }

        private void arrayValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox, false);
            }
        }

        /// <summary>
        /// Same as the array value handlers, but the true flag writes DefaultValue.
        /// </summary>
        private void arrayDefaultValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox, true);
        }

        private void arrayDefaultValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox, true);
            }
        }

        /// <summary>
        /// Enter followed by losing focus runs RenameVariable twice with the same text.
        /// </summary>
        private void nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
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
        /// Enter commits only when the text converts to the variable's Type. For example "abc" on
        /// an int variable throws in Convert.ChangeType, the empty catch swallows it, and the box
        /// keeps the text for further editing.
        /// </summary>
        private void numericValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;

            TextBox textBox = sender as TextBox;
            var variableItem = textBox.DataContext as VariableItemViewModel;
            if (variableItem == null) return;

            Type numericType = variableItem.Type;
            try
            {
                Convert.ChangeType(textBox.Text, numericType);
                UpdateDataFromTextBox(textBox, false);
            }
            catch { }
        }

        /// <summary>
        /// Losing focus skips the conversion check, so invalid text goes to the view model and, if
        /// rejected, is replaced by the stored value.
        /// </summary>
        private void numericValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox, false);
        }

        private void numericDefaultValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;

            TextBox textBox = sender as TextBox;
            var variableItem = textBox.DataContext as VariableItemViewModel;
            if (variableItem == null) return;

            Type numericType = variableItem.Type;
            try
            {
                Convert.ChangeType(textBox.Text, numericType);
                UpdateDataFromTextBox(textBox, true);
            }
            catch { }
        }

        private void numericDefaultValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox, true);
        }

        /// <summary>
        /// A release on an IconButton, or on any element inside one, returns early and leaves the
        /// grid out of edit mode; any other left-button release puts the current cell into edit
        /// mode on a single click.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is DALMELIO.Presentation.Controls.CustomControls.IconButton
                || e.OriginalSource is FrameworkElement hit && DALMELIO.Windows.Infrastructure.Utilities.Utility.GetParentObject<DALMELIO.Presentation.Controls.CustomControls.IconButton>(hit) != null)
                return;
            var dataGrid = sender as DataGrid;
            dataGrid.BeginEdit();
        }

        /// <summary>
        /// Focuses each editing text box as soon as its template loads, so typing goes straight
        /// into it.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)?.Focus();
        }
        #endregion

        #region Others
        /// <summary>
        /// Unlike UpdateDataFromTextBox, this takes the view model from the nearest DataGrid
        /// ancestor rather than the window; when RenameVariable returns false the box shows the
        /// variable's current name again.
        /// </summary>
        private void RenameVariable(TextBox textBox)
        {
            var variableItem = textBox.DataContext as VariableItemViewModel;
            if (variableItem == null) return;

            var parentDataGrid = FindVisualParent<DataGrid>(textBox);
            AlgoFlowVariableGroupViewModel viewModel = parentDataGrid.DataContext as AlgoFlowVariableGroupViewModel;
            if (viewModel.RenameVariable(variableItem.Variable, textBox.Text) == false)
                textBox.Text = variableItem.Variable.Name;
        }

        /// <summary>
        /// The flag chooses between SetDefaultValue and SetValue; on failure the matching stored
        /// value is written back into the box.
        /// </summary>
        private void UpdateDataFromTextBox(TextBox textBox, bool isDefaultValue)
        {
            VariableItemViewModel variableItem = textBox.DataContext as VariableItemViewModel;
            if (variableItem == null) return;

            IVariableItem atomData = variableItem.Variable;
            AlgoFlowVariableGroupViewModel flowVariableViewModel = DataContext as AlgoFlowVariableGroupViewModel;

            bool isSuccess = true;
            if (isDefaultValue)
                isSuccess = flowVariableViewModel.SetDefaultValue(atomData, textBox.Text);
            else
                isSuccess = flowVariableViewModel.SetValue(atomData, textBox.Text);

            if (isSuccess == false)
            {
                var thisValue = isDefaultValue ? atomData.DefaultValue : atomData.Value;
                // Arrays are shown as comma-joined elements: an int array {1, 2, 3} gives "1,2,3",
                // a null element leaves an empty slot such as "1,,3", and an empty array gives an
                // empty string.
                if (thisValue != null && thisValue.GetType().IsArray)
                {
                    Array arry = thisValue as Array;
                    string newValue = string.Empty;
                    foreach (var item in arry)
                    {
                        newValue += item?.ToString() + ",";
                    }
                    // Drops the trailing comma added after the last element; the empty check keeps
                    // Substring from running on an empty string.
                    textBox.Text = string.IsNullOrEmpty(newValue) ? newValue : newValue.Substring(0, newValue.Length - 1);
                    return;
                }

                // A null stored value clears the box.
                textBox.Text = thisValue != null ? thisValue.ToString() : null;
            }

        }

        /// <summary>
        /// Walks up the visual tree one parent at a time by recursion and returns the first
        /// ancestor of type T, or null when the root is reached without one.
        /// </summary>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;

            T parent = parentObject as T;
            if (parent == null)
            {
                return FindVisualParent<T>(parentObject);
            }
            else
            {
                return parent;
            }
        }

        /// <summary>
        /// The drop-down opens automatically only for a visible combo box while editing outside
        /// production UI and runtime; otherwise it stays closed.
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var nViewModel = DataContext as AlgoFlowVariableGroupViewModel;
            if (nViewModel != null)
            {
                if (nViewModel.IsProductionUI == false && nViewModel.IsRuntime == false)
                {
                    var comboBox = sender as ComboBox;
                    if (comboBox.Visibility == Visibility.Visible)
                        comboBox.IsDropDownOpen = true;
                }
            }
        }

        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            var picker = sender as SelectTypeControl;
            if (picker != null)
            {
                // The existing list is cleared and then replaced with a fixed set of types; the
                // final "..." entry carries a null type.
                picker.ItemsSource.Clear();
                picker.ItemsSource = new ObservableCollection<TypeInfo>() {
                    new TypeInfo(typeof(bool).Name, typeof(bool)),
                    new TypeInfo(typeof(DateTime).Name,typeof(DateTime)),
                    new TypeInfo(typeof(double).Name, typeof(double)),
                    new TypeInfo(typeof(int).Name,typeof(int)),
                    new TypeInfo(typeof(string).Name, typeof(string)),
                    new TypeInfo(typeof(object).Name, typeof(object)),
                    new TypeInfo(typeof(IVPImage).Name,typeof(IVPImage)),
                    new TypeInfo(typeof(VPImage).Name,typeof(VPImage)),
                    new TypeInfo(typeof(VPImage8Gray).Name,typeof(VPImage8Gray)),
                    new TypeInfo(typeof(VPImage16Range).Name,typeof(VPImage16Range)),
                    new TypeInfo("...", null)};
            }

            // As with the combo box, the picker's drop-down opens on load only when neither
            // production UI nor runtime is set.
            var nViewModel = DataContext as AlgoFlowVariableGroupViewModel;
            if (nViewModel != null)
            {
                if (nViewModel.IsProductionUI == false && nViewModel.IsRuntime == false)
                {
                    (sender as SelectTypeControl)?.OpenDropDown();
                }
            }
        }
        #endregion

        private void templateDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
