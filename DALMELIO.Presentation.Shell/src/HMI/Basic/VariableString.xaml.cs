/*
 * Code-behind for a text box that edits a string variable. The first click on an unfocused box
 * only focuses it and selects all its text. Pressing Return or leaving the box runs the view
 * model's WriteCommand whenever the text is not empty. The PreviewMouseDown handler is removed on
 * focus and added back on focus loss, so clicks inside an already focused box move the caret
 * normally.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.HMI.Basic;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    /// <summary>
    /// Interaction logic for VariableString.xaml
    /// </summary>
    public partial class VariableString : UserControl
    {
        public VariableString()
        {
            InitializeComponent();
            txtVariable.PreviewMouseDown += TxtVariable_PreviewMouseDown;
            txtVariable.GotFocus += TxtVariable_OnGotFocus;
            txtVariable.LostFocus += TxtVariable_OnLostFocus;
        }

        private void TxtVariable_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!txtVariable.IsFocused)
            {
                txtVariable.Focus();
                // Marking the click handled keeps the text box from placing the caret, so the
                // select-all done in GotFocus is not undone by this same click.
                e.Handled = true;
            }
        }

        private void TxtVariable_OnGotFocus(object sender, RoutedEventArgs e)
        {
            txtVariable.SelectAll();
            txtVariable.PreviewMouseDown -= TxtVariable_PreviewMouseDown;
        }

        private void TxtVariable_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (DataContext is HMIVariableStringViewModel viewModelString)
                {
                    if (!string.IsNullOrEmpty(txtVariable.Text))
                    {
                        viewModelString.WriteCommand.Execute(null);
                        // With IsScanner set, the text is selected again after writing, so the
                        // next input replaces the old value instead of being appended to it.
                        if (viewModelString.IsScanner)
                        {
                            txtVariable.SelectAll();
                        }
                        // Only a Return that actually wrote is marked handled; Return on empty
                        // text keeps routing as usual.
                        e.Handled = true;
                    }
                }
            }
        }

        private void TxtVariable_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is HMIVariableStringViewModel viewModelString)
            {
                // Empty text writes nothing; Return followed by leaving the box runs WriteCommand
                // twice with the same text.
                if (!string.IsNullOrEmpty(txtVariable.Text))
                {
                    viewModelString.WriteCommand.Execute(null);
                }
            }
            // Restores the focus-first click behaviour that GotFocus removed, so the next click
            // into the box selects all the text again.
            txtVariable.PreviewMouseDown += TxtVariable_PreviewMouseDown;
        }

        private void BtnSave_GotFocus(object sender, RoutedEventArgs e)
        {
            // Sends focus straight back to the text box, so the save button does not keep keyboard
            // focus.
            txtVariable.Focus();
        }
    }
}
