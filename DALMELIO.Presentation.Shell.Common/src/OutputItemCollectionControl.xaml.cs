/*
 * A user control that adds only an IsCanExpand flag to the layout loaded by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// OutputItemCollectionControl.xaml 的交互逻辑
    /// </summary>
    public partial class OutputItemCollectionControl : UserControl
    {
        public OutputItemCollectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain bool dependency property, false by default, with no change callback.
        /// </summary>
        public static readonly DependencyProperty IsCanExpandProperty = DependencyProperty.Register(
            "IsCanExpand", typeof(bool), typeof(OutputItemCollectionControl), new PropertyMetadata(false));

        public bool IsCanExpand
        {
            get { return (bool)this.GetValue(IsCanExpandProperty); }
            set { this.SetValue(IsCanExpandProperty, value); }
        }
    }
}
