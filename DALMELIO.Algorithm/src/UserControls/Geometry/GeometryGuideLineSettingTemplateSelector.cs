/*
 * Chooses which settings template to show for a guide-line construction by the item's view model
 * type. The kinds are the angle-average line of two lines, a parallel or perpendicular line
 * through a point, a segment's perpendicular bisector, and the center line of segments.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Geometry.GuideLine;

namespace DALMELIO.Algorithm.UserControls.Geometry
{
    /// <summary>
    /// 引导线算法设置模板
    /// </summary>
    public class GeometryGuideLineSettingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// These template properties are set where the selector is declared; an unset one makes its
        /// matching type return null.
        /// </summary>
        public DataTemplate LineLineAngleAvgLineTemplate { get; set; }
        public DataTemplate PointParalleLineTemplate { get; set; }
        public DataTemplate PointPerpendicularLineTemplate { get; set; }
        public DataTemplate SegmentVerticalBisectorLineTemplate { get; set; }
        public DataTemplate SegmentsCenterLineTemplate { get; set; }

        /// <summary>
        /// Checks run in order and the first matching type returns its template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is GeometryGuideLineSettingViewModel_LineLineAngleAvgLine)
                return LineLineAngleAvgLineTemplate;
            if (item is GeometryGuideLineSettingViewModel_PointParalleLine)
                return PointParalleLineTemplate;
            if (item is GeometryGuideLineSettingViewModel_PointPerpendicularLine)
                return PointPerpendicularLineTemplate;
            if (item is GeometryGuideLineSettingViewModel_SegmentVerticalBisectorLine)
                return SegmentVerticalBisectorLineTemplate;
            if (item is GeometryGuideLineSettingViewModel_SegmentsCenterLine)
                return SegmentsCenterLineTemplate;
            // Unmatched items fall back to the DataTemplateSelector base, which returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
