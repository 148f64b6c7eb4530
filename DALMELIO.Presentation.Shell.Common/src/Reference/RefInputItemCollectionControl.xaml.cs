/*
 * Hosts an expandable collection of reference input items and exposes three dependency properties:
 * whether it can expand, the expander background brush, and the item header width. Each CLR
 * property reads and writes its registered dependency property, so bindings and styles can drive
 * them.
 */
namespace DALMELIO.Presentation.Shell.Common.Reference
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DALMELIO.Presentation.ViewModels.Common.Reference;

    /// <summary>
    /// Interaction logic for RefInputItemCollectionControl.xaml.
    /// </summary>
    public partial class RefInputItemCollectionControl : System.Windows.Controls.UserControl
    {
        public RefInputItemCollectionControl()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent, which loads any resources the control's XAML
            // declares. FindResource throws if the key is not found, and the "as Brush" cast gives
            // null for a non-brush resource. The brush is a local value set during construction,
            // so a value assigned on the instance in markup replaces it afterwards.
            ExpanderBackground = FindResource("ExpanderContentBackgroundBrush") as Brush;
        }

        public bool IsCanExpand
        {
            get { return (bool)this.GetValue(RefInputItemCollectionControl.IsCanExpandProperty); }
            set { this.SetValue(RefInputItemCollectionControl.IsCanExpandProperty, value); }
        }

        public Brush ExpanderBackground
        {
            get { return (Brush)this.GetValue(RefInputItemCollectionControl.ExpanderBackgroundProperty); }
            set { this.SetValue(RefInputItemCollectionControl.ExpanderBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item header width.
        /// </summary>
        public double ItemHeaderWidth
        {
            get { return (double)this.GetValue(RefInputItemCollectionControl.HeaderWidthProperty); }
            set { this.SetValue(RefInputItemCollectionControl.HeaderWidthProperty, value); }
        }


        public static readonly DependencyProperty IsCanExpandProperty = DependencyProperty.Register(
            "IsCanExpand", typeof(bool), typeof(RefInputItemCollectionControl), new PropertyMetadata(false));

        /// <summary>
        /// There is no metadata, so the default is null until the constructor assigns a brush.
        /// </summary>
        public static readonly DependencyProperty ExpanderBackgroundProperty = DependencyProperty.Register(
            "ExpanderBackground", typeof(Brush), typeof(RefInputItemCollectionControl));

        /// <summary>
        /// The default must be the double literal 90.0, because an int default for a double
        /// property would fail registration.
        /// </summary>
        public static readonly DependencyProperty HeaderWidthProperty =
            DependencyProperty.Register("ItemHeaderWidth", typeof(double), typeof(RefInputItemCollectionControl), new PropertyMetadata(90.0));
    }
}
