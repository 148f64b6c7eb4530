/*
 * User control that exposes a LegendItems dependency property holding a Telerik
 * LegendItemCollection, so legend content can be set or bound from outside.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Legend;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// Legend.xaml 的交互逻辑
    /// </summary>
    public partial class Legend : UserControl
    {
        public Legend()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null. The wrapper below only forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty LegendItemsProperty = DependencyProperty.Register(
            "LegendItems", typeof(LegendItemCollection), typeof(Legend), new PropertyMetadata(null));

        public LegendItemCollection LegendItems
        {
            get { return (LegendItemCollection)GetValue(LegendItemsProperty); }
            set { SetValue(LegendItemsProperty, value); }
        }
    }
}
