using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Calculator;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Calculator
{
    /// <summary>
    /// The calculator's expression, keypad and parameters.
    /// </summary>
    public partial class CalculatorSettingView : UserControl
    {
        public CalculatorSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caret the user places in the expression is where the view model inserts keys and
        /// parameter names; a caret moved by the view model's own change of the text is not taken.
        /// </summary>
        private void Expression_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox && textBox.IsKeyboardFocusWithin && DataContext is CalculatorSettingViewModel viewModel)
            {
                viewModel.CaretIndex = textBox.CaretIndex;
            }
        }
    }
}
