/*
 * WPF user control that exposes one bindable string property, ColorStrEX, defaulting to null; its
 * layout lives in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.HalconTools.UserControls.Base
{
    /// <summary>
    /// HalconColorSelector.xaml 的交互逻辑
    /// </summary>
    public partial class HalconColorSelector : UserControl
    {
        /// <summary>
        /// Registered under the name "ColorStrEX" so bindings resolve it; the wrapper below only
        /// forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty ColorStrEXProperty =
            DependencyProperty.Register("ColorStrEX", typeof(string),
                typeof(HalconColorSelector), new PropertyMetadata(null));

        public string ColorStrEX
        {
            get { return (string)GetValue(ColorStrEXProperty); }
            set { SetValue(ColorStrEXProperty, value); }
        }

        public HalconColorSelector ( )
        {
            InitializeComponent();
        }
    }
}
