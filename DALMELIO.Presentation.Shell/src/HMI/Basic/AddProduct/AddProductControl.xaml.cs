/*
 * Code-behind for the add-product form that pushes the typed product name and index into the view
 * model when Return is pressed or a text box loses focus. Each update asks the view model to
 * accept the value. If the view model refuses, the text box is rewritten from the view model's
 * current value. Nothing is pushed when the DataContext is not an AddProductWindowViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.HMI.Basic.AddProduct;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic.AddProduct
{
    /// <summary>
    /// AddProductControl.xaml 的互動邏輯
    /// </summary>
    public partial class AddProductControl : UserControl
    {
        public AddProductControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Return commits at once, and leaving the box commits again, so Return followed by a focus
        /// change calls the setter twice with the same text.
        /// </summary>
        private void txtNewInstanceName_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                UpdateNewInstanceName(sender as TextBox);
            }
        }

        private void txtNewInstanceName_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateNewInstanceName(sender as TextBox);
        }

        private void txtNewInstanceIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                UpdateNewInstanceIndex(sender as TextBox);
            }
        }

        private void txtNewInstanceIndex_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateNewInstanceIndex(sender as TextBox);
        }

        /// <summary>
        /// 更新新產品名稱
        /// </summary>
        /// <param name="textBox"></param>
        private void UpdateNewInstanceName(TextBox textBox)
        {
            if (this.DataContext is AddProductWindowViewModel productViewModel)
            {
                if (!productViewModel.SetNewInstanceName(textBox.Text))
                {
                    // 設定失敗返回原始值
                    textBox.Text = productViewModel.NewInstanceName;
                }
            }
        }

        /// <summary>
        /// 更新新產品序號
        /// </summary>
        /// <param name="textBox"></param>
        public void UpdateNewInstanceIndex(TextBox textBox)
        {
            if (this.DataContext is AddProductWindowViewModel productViewModel)
            {
                int newIndex = 0;

                try
                {
                    // Text such as "abc" or "" throws FormatException and is reset below. A value
                    // beyond the Int32 range, such as "3000000000", throws OverflowException,
                    // which the general catch swallows, leaving the text as typed.
                    newIndex = Convert.ToInt32(textBox.Text);

                    // The view model decides whether the index is valid; a false return restores
                    // its NewInstanceIndex, for example "5" back to "2".
                    if (!productViewModel.SetNewInstanceIndex(newIndex))
                    {
                        // 設定失敗返回原始值
                        textBox.Text = productViewModel.NewInstanceIndex.ToString();
                    }
                }
                catch (FormatException)
                {
                    // 格式錯誤，返回原始值
                    textBox.Text = productViewModel.NewInstanceIndex.ToString();
                }
                catch
                {

                }


            }
        }



    }
}
