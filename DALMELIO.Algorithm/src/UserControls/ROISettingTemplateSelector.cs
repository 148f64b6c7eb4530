/*
 * Picks a data template for a reference-geometry view model by its runtime type, returning one of
 * five template properties set from XAML, or null when the item matches none of the five types.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;

namespace DALMELIO.Algorithm.UserControls
{
    public class ROISettingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RectAffine { get; set; }
        public DataTemplate Circle { get; set; }
        public DataTemplate Coordinate { get; set; }
        public DataTemplate CaliperLineSegment { get; set; }
        public DataTemplate CaliperCircularArc { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The first matching check wins, so this order matters if any of these view model
            // types derive from one another.
            if (item is RefCaliperCircularArcViewModel)
                return CaliperCircularArc;
            if (item is RefRectAffineViewModel)
                return RectAffine;
            if (item is RefCircleViewModel)
                return Circle;
            if (item is RefCoordinateViewModel)
                return Coordinate;
            if (item is RefCaliperLineSegmentViewModel)
                return CaliperLineSegment;
            return null;
        }
    }
}
