/*
 * User control exposing a bindable Font dependency property of type FontFamily, which defaults to
 * Arial.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    /// <summary>
    /// FontPicker.xaml 的交互逻辑
    /// </summary>
    public partial class FontPicker : UserControl
    {
        /// <summary>
        /// The default comes from the property metadata, so every FontPicker that has no value set
        /// shares the same FontFamily instance.
        /// </summary>
        public static readonly DependencyProperty FontProperty = DependencyProperty.Register(
            "Font", typeof(FontFamily), typeof(FontPicker), new PropertyMetadata(new FontFamily("Arial")));
        public FontPicker()
        {
            InitializeComponent();
        }

        public FontFamily Font
        {
            get { return (FontFamily)GetValue(FontProperty); }
            set { SetValue(FontProperty, value); }
        }
    }
}
