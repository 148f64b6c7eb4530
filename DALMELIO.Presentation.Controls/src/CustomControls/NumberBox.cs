using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>
    /// A text box for one number: it shows Value, takes a typed number when it loses focus or on
    /// Enter (anything else puts the text back), and raises ValueChanged with the old and new values.
    /// </summary>
    public class NumberBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumberBox),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public event EventHandler<NumberBoxValueChangedEventArgs> ValueChanged;

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            TakeText();
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                TakeText();
            }
        }

        private void TakeText()
        {
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value))
            {
                Value = value;
            }
            Text = double.IsNaN(Value) ? string.Empty : Value.ToString(CultureInfo.CurrentCulture);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumberBox)d;
            box.Text = double.IsNaN((double)e.NewValue) ? string.Empty : ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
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
