/*
 * A user control with an ExpanderBackground brush property whose default is taken from the
 * ExpanderContentBackgroundBrush resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    /// <summary>
    /// 专用映射控件
    /// </summary>
    public partial class RefInputItemCollectionExtView : UserControl
    {
        public static readonly DependencyProperty ExpanderBackgroundProperty = DependencyProperty.Register(
    nameof(ExpanderBackground),
    typeof(Brush),
    typeof(RefInputItemCollectionExtView),
    new PropertyMetadata(null));

        public Brush ExpanderBackground
        {
            get { return (Brush)GetValue(ExpanderBackgroundProperty); }
            set { SetValue(ExpanderBackgroundProperty, value); }
        }
        public RefInputItemCollectionExtView()
        {
            InitializeComponent();
            // FindResource throws if the key cannot be found from this control, and the as cast
            // gives null if the resource is not a Brush. A value set on the control where it is
            // used is applied after the constructor and replaces this one.
            ExpanderBackground = this.FindResource("ExpanderContentBackgroundBrush") as Brush;
        }


    }
}
