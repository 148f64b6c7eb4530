/*
 * Commits comma-separated text from an array-valued textbox into the view model's CustomValue when
 * the box loses focus or Return is pressed. UpdateDataFromTextBox skips items whose RefItem.Type
 * is not an array and converts the text through StringToArray. If conversion fails, it rewrites
 * the textbox from the current CustomValue, so the text and the stored value do not drift apart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base;
using DALMELIO.Core;



namespace DALMELIO.Presentation.Shell.Common.Reference
{
    /// <summary>
    /// Interaction logic for RefItemControl.xaml
    /// </summary>
    public partial class RefItemControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public RefItemControl()
        {
            InitializeComponent();
        }

        #endregion Constructors



        private void arrayValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // 将该文本框的值传递到ViewMode中，并更新到Record中
            TextBox textBox = sender as TextBox;
            UpdateDataFromTextBox(textBox);
        }

        private void arrayValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return commits; other keys wait for focus loss.
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                UpdateDataFromTextBox(textBox);
            }
        }

        private void UpdateDataFromTextBox(TextBox textBox)
        {
            RefItemControlViewModel viewModel = textBox.DataContext as RefItemControlViewModel;
            if (viewModel != null)
            {
                // Non-array types return here and leave the text untouched.
                if (!viewModel.RefItem.Type.IsArray)
                {
                    return;
                }

                try
                {
                    // CustomValue is assigned only after the whole array is built, so a bad token
                    // such as "a" for an int[] type throws before anything is stored.
                    viewModel.CustomValue = StringToArray(textBox.Text, viewModel.RefItem.Type);
                }
                catch
                {
                    try
                    {
                        if (viewModel.CustomValue != null && viewModel.CustomValue.GetType().IsArray)
                        {
                            Array arrayObj = viewModel.CustomValue as Array;
                            string strResult = string.Empty;
                            foreach (var obj in arrayObj)
                            {
                                strResult += obj.ToString() + ",";
                            }
                            // Joins elements with commas and trims the trailing one, e.g. {1,2}
                            // gives "1,2," and then "1,2".
                            textBox.Text = string.IsNullOrEmpty(strResult) ? strResult : strResult.Substring(0, strResult.Length - 1);
                        }
                        else
                        {
                            // A null CustomValue clears the textbox.
                            textBox.Text = viewModel.CustomValue?.ToString();
                        }
                    }
                    catch
                    {
                    }
                }

            }
        }

        /// <summary>
        /// Expects an array type such as int[]; GetElementType supplies the per-token conversion
        /// target.
        /// </summary>
        private object StringToArray(string value, Type type)
        {
            // 获得类型兼容的数组以便赋值
            Type t = type;
            Type arrayType = t.GetElementType();

            if (string.IsNullOrWhiteSpace(value))
            {
                // Blank or whitespace text yields an empty array of the requested type rather than
                // null.
                return Activator.CreateInstance(type, new object[] { 0 });
            }
            else
            {
                //以逗号为分割符将string字符串分开转存到string数组中
                string[] values = value.Split(',');
                //生成数组arr
                Array arr = Activator.CreateInstance(t, new object[] { values.Length }) as Array;
                //取得该数组类型的SetValue方法
                System.Reflection.MethodInfo methodInfo = t.GetMethod("SetValue", new Type[] { typeof(object), typeof(System.Int32) });
                //给数组通过调用SetValue赋值
                for (int i = 0; i < arr.Length; i++)
                {
                    // Empty tokens keep the element's default value, so "1,,3" for int[] gives
                    // {1,0,3}.
                    if (!string.IsNullOrWhiteSpace(values[i]))
                    {
                        // Convert.ChangeType uses the current culture and throws on text it cannot
                        // convert, which reaches the caller's catch.
                        methodInfo.Invoke(arr, new Object[] { Convert.ChangeType(values[i], arrayType), i });
                    }
                }

                return arr;
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
