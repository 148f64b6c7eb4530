/*
 * A user control around the editable combo box cbFontSize that lets the user pick a font size from
 * a fixed list or type one, and publishes it through FontSizeValue. Enter, focus loss and list
 * selection each parse the text into FontSizeValue; Enter and focus loss also raise it to at least
 * MinFontSizeValue and write it back. When parsing fails, the text is reset to the current value.
 * OnTextChanged caps typed values at MaxFontSizeValue as they are entered. The mouse wheel steps
 * to a neighbouring list entry through GetNeighbor, or moves by 10 beyond the list. The Min and
 * Max callbacks keep Min no greater than Max.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using DALMELIO.Presentation.Shell.Common.SelectType;
using System.Linq;

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// FontSizePicker.xaml 的交互逻辑
    /// </summary>
    public partial class FontSizePicker : UserControl
    {
        public FontSizePicker()
        {
            InitializeComponent();
            // GetNeighbor reads ItemsSource back as a List<double>, so it depends on this list
            // being assigned here.
            cbFontSize.ItemsSource = _fontSizeList;
        }

        /// <summary>
        /// Kept in ascending order, because GetNeighbor's scans assume the list is sorted.
        /// </summary>
        private IList<double> _fontSizeList = new List<double>
        {
            5, 8, 10, 11, 12, 13, 14, 15, 16, 18, 20,
            24, 28, 32, 36, 40, 48, 56, 64, 72, 80, 96, 128
        };

        /// <summary>
        /// Stops OnTextChanged from running again when it rewrites the text itself.
        /// </summary>
        private bool mIsTextChanging = false;

        #region DependencyProperty

        //FontSizeValue
        public static readonly DependencyProperty FontSizeValueProperty = DependencyProperty.Register("FontSizeValue", typeof(double), typeof(FontSizePicker), new PropertyMetadata(10.0));

        /// <summary>
        /// Has no coercion, so Min and Max are only applied by the event handlers below.
        /// </summary>
        public double FontSizeValue
        {
            get { return (double)GetValue(FontSizeValueProperty); }
            set { SetValue(FontSizeValueProperty, value); }
        }

        //MaxFontSizeValue
        public static readonly DependencyProperty MaxFontSizeValueProperty = DependencyProperty.Register("MaxFontSizeValue", typeof(double), typeof(FontSizePicker), new PropertyMetadata(1000.0, MaxFontSizeValueChanged));

        public double MaxFontSizeValue
        {
            get { return (double)GetValue(MaxFontSizeValueProperty); }
            set { SetValue(MaxFontSizeValueProperty, value); }
        }

        /// <summary>
        /// If Max is set below Min, Min is pulled down to match. For example, with Min 20, setting
        /// Max to 12 makes Min 12. The Min callback then sees equal values and changes nothing, so
        /// the two callbacks do not loop.
        /// </summary>
        static void MaxFontSizeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FontSizePicker control = d as FontSizePicker;
            if (control.MaxFontSizeValue < control.MinFontSizeValue)
            {
                control.MinFontSizeValue = control.MaxFontSizeValue;
            }
        }

        //MinFontSizeValue
        public static readonly DependencyProperty MinFontSizeValueProperty = DependencyProperty.Register("MinFontSizeValue", typeof(double), typeof(FontSizePicker), new PropertyMetadata(0.0, MinFontSizeValueChanged));

        public double MinFontSizeValue
        {
            get { return (double)GetValue(MinFontSizeValueProperty); }
            set { SetValue(MinFontSizeValueProperty, value); }
        }

        /// <summary>
        /// Mirrors MaxFontSizeValueChanged. With Max 12, setting Min to 20 raises Max to 20.
        /// </summary>
        static void MinFontSizeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FontSizePicker control = d as FontSizePicker;
            if (control.MinFontSizeValue > control.MaxFontSizeValue)
            {
                control.MaxFontSizeValue = control.MinFontSizeValue;
            }
        }

        // StyleMode
        public static readonly DependencyProperty StyleModeProperty = DependencyProperty.Register("StyleMode", typeof(ComboBoxStyleMode), typeof(FontSizePicker), new PropertyMetadata(ComboBoxStyleMode.Normal, OnStyleModeChanged));

        public ComboBoxStyleMode StyleMode
        {
            get { return (ComboBoxStyleMode)GetValue(StyleModeProperty); }
            set { SetValue(StyleModeProperty, value); }
        }

        //IsHandleFontScrollChanged
        public static readonly DependencyProperty IsHandleFontScrollChangedProperty = DependencyProperty.Register(
            "IsHandleFontScrollChanged", typeof(bool), typeof(FontSizePicker), new PropertyMetadata(false));

        /// <summary>
        /// When true, ScrollChanged events from the combo box are marked handled so they stop
        /// routing further.
        /// </summary>
        public bool IsHandleFontScrollChanged
        {
            get { return (bool)GetValue(IsHandleFontScrollChangedProperty); }
            set { SetValue(IsHandleFontScrollChangedProperty, value); }
        }
        #endregion

        private void cbFontSize_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Key.Return == e.Key)
                {
                    ComboBox tmpCombox = sender as ComboBox;
                    // Only the lower bound is applied here. With Min 8, a typed "5" becomes 8.
                    // Empty or non-numeric text throws, and the catch restores the current value.
                    FontSizeValue = Math.Max(MinFontSizeValue, double.Parse(tmpCombox.Text));
                    tmpCombox.Text = FontSizeValue.ToString();
                }
            }
            catch
            {
                (sender as ComboBox).Text = FontSizeValue.ToString();
            }
        }

        private void cbFontSize_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ComboBox tmpCombox = sender as ComboBox;
                // Same commit as on Enter, so text is normalized whenever the user leaves the box.
                FontSizeValue = Math.Max(MinFontSizeValue, double.Parse(tmpCombox.Text));
                tmpCombox.Text = FontSizeValue.ToString();
            }
            catch
            {
                (sender as ComboBox).Text = FontSizeValue.ToString();
            }
        }

        private void cbFontSize_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // While the drop-down is open, the wheel is left to scroll the list itself.
                if (cbFontSize.IsDropDownOpen)
                    return;

                // Unparsable text throws here, and the catch puts the current value back.
                var size = double.Parse(cbFontSize.Text);
                // A negative Delta (wheel down) moves to a larger size. With text 13 and Delta
                // -120, the result is index 6, which holds 14.
                int neighborIndex = GetNeighbor(e.Delta, size);
                if (neighborIndex >= 0)
                {
                    cbFontSize.SelectedIndex = neighborIndex;
                }
                else
                {
                    // Past the ends of the list the value moves in steps of 10. At 200, wheel down
                    // gives 210 and wheel up gives 190, because GetNeighbor returns -1 above 128.
                    if (e.Delta < 0)
                    {
                        FontSizeValue += 10;
                    }
                    else
                    {
                        FontSizeValue -= 10;
                    }

                    cbFontSize.Text = FontSizeValue.ToString();
                }
                // Marks the wheel event handled so it does not also reach other handlers further
                // along the route.
                e.Handled = true;
            }
            catch
            {
                (sender as ComboBox).Text = FontSizeValue.ToString();
            }
        }

        private void cbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Unlike the Enter and focus-loss paths, no MinFontSizeValue bound is applied
                // here.
                FontSizeValue = double.Parse(cbFontSize.Text);
            }
            catch
            {
                (sender as ComboBox).Text = FontSizeValue.ToString();
            }
        }

        /// <summary>
        /// Clamps typed numbers to MaxFontSizeValue as the user types. With Max 1000, typing 1500
        /// becomes 1000. MinFontSizeValue is applied to typed text when it is committed, and to
        /// other text at once. Text that does not parse is left untouched.
        /// </summary>
        private void cbFontSize_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Without this check, setting textBox.Text below would re-enter this handler.
            if (mIsTextChanging)
            {
                return;
            }

            try
            {
                mIsTextChanging = true;
                var comboBox = sender as ComboBox;
                if (comboBox != null)
                {
                    // PART_EditableTextBox is the template part an editable ComboBox uses for
                    // typing. A missing template throws, and the empty catch ignores it.
                    var textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                    if (textBox != null)
                    {
                        double tmpFontSizeValue = 0;
                        if (double.TryParse(textBox.Text, out tmpFontSizeValue))
                        {
                            bool changed = false;
                            // Min is skipped while the box has keyboard focus, so a partial entry
                            // such as "1", on the way to "14" with Min 8, is not replaced
                            // mid-typing.
                            if (!textBox.IsKeyboardFocused && tmpFontSizeValue < MinFontSizeValue)
                            {
                                changed = true;
                                tmpFontSizeValue = MinFontSizeValue;
                            }
                            if (tmpFontSizeValue > MaxFontSizeValue)
                            {
                                changed = true;
                                tmpFontSizeValue = MaxFontSizeValue;
                            }
                            if (changed)
                            {
                                // The caret is moved to the end so typing continues after the
                                // clamped number.
                                textBox.Text = tmpFontSizeValue.ToString();
                                textBox.CaretIndex = textBox.Text.Length;
                                cbFontSize.Text = textBox.Text;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally, so an exception cannot leave the guard stuck on.
                mIsTextChanging = false;
            }
        }

        private void cbFontSize_DropDownOpened(object sender, EventArgs e)
        {
            try
            {
                // Contains uses exact double equality, so a value such as 12.5 is not found and
                // the first entry, 5, is selected instead.
                if (_fontSizeList.Contains(FontSizeValue))
                {
                    cbFontSize.SelectedItem = FontSizeValue;
                }
                else
                {
                    cbFontSize.SelectedItem = _fontSizeList.First();
                }
            }
            catch
            {
            }
        }

        private void cbFontSize_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsHandleFontScrollChanged)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Normal uses the application resource "DefaultComboBoxStyle", and every other mode uses
        /// "DataGridComboBoxStyle". Application.FindResource throws if a key is missing.
        /// </summary>
        private static void OnStyleModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FontSizePicker fontSizePicker = d as FontSizePicker;  //需要判断是否为null。null直接return。
            if (fontSizePicker != null)
            {
                if (fontSizePicker.StyleMode == ComboBoxStyleMode.Normal)
                    fontSizePicker.cbFontSize.Style = Application.Current.FindResource("DefaultComboBoxStyle") as Style;
                else
                    fontSizePicker.cbFontSize.Style = Application.Current.FindResource("DataGridComboBoxStyle") as Style;
            }
        }

        /// <summary>
        /// Returns a list index, or -1 when there is none. If dir is negative, it returns the first
        /// entry strictly greater than value: 13 gives index 6 (14), and 128 or more gives -1.
        /// Otherwise, including dir 0, it scans from the end. A value above 128 gives -1, a value
        /// at or below 5 gives 0, and anything else gives the last entry strictly less than value:
        /// 13 gives index 4 (12).
        /// </summary>
        private int GetNeighbor(int dir, double value)
        {
            var list = this.cbFontSize.ItemsSource as List<double>;
            int result = -1;
            if (dir < 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (value < list[i])
                    {
                        result = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (list.LastOrDefault() < value)
                    {
                        result = -1;
                        break;
                    }
                    if (i == 0 && value <= list[i])
                    {
                        result = 0;
                        break;
                    }
                    if (value > list[i])
                    {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
