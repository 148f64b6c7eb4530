using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace PowerBoot
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                //指定类型
                dlg.Filter = "vpsx file(*.vpsx)|*.vpsx|zalnovio file(*.zalnovio)|*.zalnovio";
                //还原目录
                dlg.RestoreDirectory = true;
                if (dlg.ShowDialog() == true)
                {
                    tbPath.Text = dlg.FileName;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ButtonSet_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or mistyped path lands in the else branch instead of registering a
                // missing file.
                if (!string.IsNullOrEmpty(tbPath.Text) && File.Exists(tbPath.Text))
                {
                    RegistryKey rk = Registry.LocalMachine;
                    // Opened writable because SetValue needs write access. Writing under
                    // HKEY_LOCAL_MACHINE requires the process to run with administrator rights;
                    // otherwise this throws and the catch below shows the message.
                    RegistryKey run = rk.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run", true);
                    if (run == null)
                    {
                        run = rk.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run");
                    }
                    // The value name is the file name without extension, so two files sharing a
                    // name in different folders overwrite each other's entry. Example:
                    // C:\a\demo.vpsx becomes name "demo", data "C:\a\demo.vpsx".
                    run.SetValue(System.IO.Path.GetFileNameWithoutExtension(tbPath.Text), tbPath.Text);
                    run.Close();
                    MessageBox.Show("设置成功");
                }
                else
                {
                    MessageBox.Show("文件不存在");
                    tbPath.Focus();
                    tbPath.SelectAll();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
