using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>
    /// A text box for a number: its <see cref="Value"/> is taken from the text when Enter is pressed
    /// or the box loses focus (text that is no number puts the value's text back), and
    /// <see cref="ValueChanged"/> tells the old and the new value. It starts with no value (NaN), so
    /// the first value a binding gives comes from NaN, which the handlers take as no real change.
    /// </summary>
    public class NumberBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(NumberBox),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event EventHandler<NumberBoxValueChangedEventArgs> ValueChanged;

        public NumberBox()
        {
            Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
            {
                CommitText();
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            CommitText();
            base.OnLostFocus(e);
        }

        private void CommitText()
        {
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value))
            {
                SetCurrentValue(ValueProperty, value); // keeps a one-way binding
            }
            Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumberBox)d;
            box.Text = ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            box.ValueChanged?.Invoke(box, new NumberBoxValueChangedEventArgs((double)e.OldValue, (double)e.NewValue));
        }
    }

    public class NumberBoxValueChangedEventArgs : EventArgs
    {
        public NumberBoxValueChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }

        public double NewValue { get; }
    }
}
