/*
 * Chooses which settings template to show for a geometry intersection calculation by the item's
 * view model type. The pairs are line–line, line–segment, segment–segment, circle–circle,
 * circle–line, ellipse–line and ellipse–segment. Each template property is meant to be set in
 * markup where the selector is declared, and SelectTemplate returns the property that matches the
 * item's type.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Geometry.Intersection;

namespace DALMELIO.Algorithm.UserControls.Geometry
{
    /// <summary>
    /// 交点计算参数页面模板选择器
    /// </summary>
    public class GeometryIntersetionParamTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 两线求交
        /// </summary>
        public DataTemplate SettingLineLineDatatemplate { get; set; }

        /// <summary>
        /// 直线与线段求交
        /// </summary>
        public DataTemplate SettingLineSegmentDatatemplate { get; set; }

       /// <summary>
        /// 线段与线段求交
        /// </summary>
        public DataTemplate SettingSegmentSegmentDatatemplate { get; set; }
        
       /// <summary>
        /// 圆与圆求交
        /// </summary>
        public DataTemplate SettingCircleCircleDatatemplate { get; set; }

       /// <summary>
        /// 圆与直线求交
        /// </summary>
        public DataTemplate SettingCircleLineDatatemplate { get; set; }

        
       /// <summary>
        /// 圆与线段求交
        /// </summary>
        public DataTemplate SettingCircleSegmentDatatemplate { get; set; }
        
       /// <summary>
        /// 椭圆与直线求交
        /// </summary>
        public DataTemplate SettingEllipseLineDatatemplate { get; set; }

       /// <summary>
        /// 椭圆与线段求交
        /// </summary>
        public DataTemplate SettingEllipseSegmentDatatemplate { get; set; }
        /// <summary>
        /// The item is tested against one view model type after another, and the first matching
        /// type returns its template. The named pattern variables only serve the type test.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Pairs involving straight lines and segments come first: line–line, line–segment and
            // segment–segment.
            if (item is GeometryIntersectionSettingViewModel_LineLine itemViewModel)
                return SettingLineLineDatatemplate;
            
            if (item is GeometryIntersectionSettingViewModel_LineSegment itemViewModel2)
                return SettingLineSegmentDatatemplate;
            
            if (item is GeometryIntersectionSettingViewModel_SegmentSegment itemViewModel3)
                return SettingSegmentSegmentDatatemplate;

            // Circle pairs: circle–circle, then circle–line.
            if (item is GeometryIntersectionSettingViewModel_CircleCircle itemViewModel4)
                return SettingCircleCircleDatatemplate;

            if (item is GeometryIntersectionSettingViewModel_CircleLine itemViewModel5)
                return SettingCircleLineDatatemplate;

            // Ellipse pairs: ellipse–line and ellipse–segment.
            if (item is GeometryIntersectionSettingViewModel_EllipseLine itemViewModel6)
                return SettingEllipseLineDatatemplate;

            if (item is GeometryIntersectionSettingViewModel_EllipseSegment itemViewModel7)
                return SettingEllipseSegmentDatatemplate;
            // Null and any unlisted item type get no template from this selector.
            return null;
        }
    }
}
