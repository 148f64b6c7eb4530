/*
 * Holds the shape control's code-behind and a template selector that picks a DataTemplate for a
 * shape choice. The selector reads an EnumElementVM, casts its Value to ShapeEnum, and returns
 * whichever of the five template properties matches. The templates are assigned from outside
 * through these properties, so an unassigned property yields null for its shape.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.HMI.Tools;
using ShapeEnum = DALMELIO.Services.Zalnovio.HMI.Tools.Shape.ShapeEnum;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    /// <summary>
    /// Shape.xaml 的交互逻辑
    /// </summary>
    public partial class Shape
    {
        public Shape()
        {
            InitializeComponent();
        }
    }

    public class ShapeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Square { get; set; }
        public DataTemplate Trapezoid { get; set; }
        public DataTemplate Circle { get; set; }
        public DataTemplate Triangle { get; set; }
        public DataTemplate Triangle2 { get; set; }

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            // Stays null for items that are not EnumElementVM and for ShapeEnum values with no
            // case below, leaving WPF to use its default template lookup.
            DataTemplate template = null;
            if (item is EnumElementVM vm)
            {
                switch ((ShapeEnum)vm.Value)
                {
                    case ShapeEnum.Square:
                        template = Square;
                        break;
                    case ShapeEnum.Triangle:
                        template = Triangle;
                        break;
                    case ShapeEnum.Triangle2:
                        template = Triangle2;
                        break;
                    case ShapeEnum.Circle:
                        template = Circle;
                        break;
                    case ShapeEnum.Trapezoid:
                        template = Trapezoid;
                        break;
                }
            }

            return template;
        }
    }
}
