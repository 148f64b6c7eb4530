/*
 * Chooses which settings template to show for a geometry distance calculation by the item's view
 * model type. Each template property is meant to be set where the selector is declared.
 * SelectTemplate maps each of twelve view model types to one property, grouped by the first shape
 * of the pair: point, segment, straight line and circle.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Geometry.Distance;

namespace DALMELIO.Algorithm.UserControls.Geometry
{
    /// <summary>
    /// 距离计算参数页面模板选择器
    /// </summary>
    public class GeometryDistanceParamTemplateSelector : DataTemplateSelector
    {
        #region 点

        /// <summary>
        /// 点到点间距离计算
        /// </summary>
        public DataTemplate SettingPointToPointDatatemplate { get; set; }

        /// <summary>
        /// 点到线段距离计算
        /// </summary>
        public DataTemplate SettingPointToSegmentDatatemplate { get; set; }

        /// <summary>
        ///  点到直线距离计算
        /// </summary>
        public DataTemplate SettingPointToLineDatatemplate { get; set; }

        /// <summary>
        /// 点到圆距离计算
        /// </summary>
        public DataTemplate SettingPointToCircleDatatemplate { get; set; }

        /// <summary>
        /// 点到椭圆距离计算
        /// </summary>
        public DataTemplate SettingPointToEllipseDatatemplate { get; set; }
        #endregion

        #region 线段

        /// <summary>
        /// 线段到线段距离计算
        /// </summary>
        public DataTemplate SettingSegmentToSegmentDatatemplate { get; set; }

        /// <summary>
        ///  线段到直线距离计算
        /// </summary>
        public DataTemplate SettingSegmentToLineDatatemplate { get; set; }

        /// <summary>
        /// 线段到圆距离计算
        /// </summary>
        public DataTemplate SettingSegmentToCircleDatatemplate { get; set; }

        /// <summary>
        /// 线段到椭圆距离计算
        /// </summary>
        public DataTemplate SettingSegmentToEllipseDatatemplate { get; set; }
        #endregion

        #region 直线

        /// <summary>
        ///  直线到圆距离计算
        /// </summary>
        public DataTemplate SettingLineToCircleDatatemplate { get; set; }

        /// <summary>
        /// 直线到椭圆距离计算
        /// </summary>
        public DataTemplate SettingLineToEllipseDatatemplate { get; set; }
        #endregion

        #region 圆

        /// <summary>
        /// 圆到圆距离计算
        /// </summary>
        public DataTemplate SettingCircleToCircleDatatemplate { get; set; }
        #endregion

        /// <summary>
        /// A null property simply returns null for its matching type, so any template left unset in
        /// markup shows up as a missing template only for that calculation.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The switch matches cases on runtime type from top to bottom. The first case whose
            // type fits wins, so any derived view model would take the template of the earliest
            // base it matches. The named pattern variables only serve the type test.
            switch (item)
            {
            // The point cases cover distances from a point to a point, segment, straight line,
            // circle or ellipse.
            case GeometryDistanceSettingViewModel_PointToPoint pointToPointItemViewModel:
                return SettingPointToPointDatatemplate;
            
            case GeometryDistanceSettingViewModel_PointToSegment pointToSegmentItemViewModel:
                return SettingPointToSegmentDatatemplate;
            
            case GeometryDistanceSettingViewModel_PointToLine pointToLineItemViewModel:
                return SettingPointToLineDatatemplate;
            
            case GeometryDistanceSettingViewModel_PointToCircle pointToCircleItemViewModel:
                return SettingPointToCircleDatatemplate;
            
            case GeometryDistanceSettingViewModel_PointToEllipse pointToEllipseItemViewModel:
                return SettingPointToEllipseDatatemplate;
            
            // The segment cases cover distances from a segment to a segment, straight line, circle
            // or ellipse. There is no case here for a segment to a point, so a pair is matched
            // only in the order its view model type names it.
            case GeometryDistanceSettingViewModel_SegmentToSegment segmentToSegmentItemViewModel:
                return SettingSegmentToSegmentDatatemplate;
            
            case GeometryDistanceSettingViewModel_SegmentToLine segmentToLineItemViewModel:
                return SettingSegmentToLineDatatemplate;
            
            case GeometryDistanceSettingViewModel_SegmentToCircle segmentToCircleItemViewModel:
                return SettingSegmentToCircleDatatemplate;
            
            case GeometryDistanceSettingViewModel_SegmentToEllipse segmentToEllipseItemViewModel:
                return SettingSegmentToEllipseDatatemplate;
            
            // The straight-line cases cover only distances to a circle or ellipse.
            case GeometryDistanceSettingViewModel_LineToCircle lineToCircleItemViewModel:
                return SettingLineToCircleDatatemplate;
            
            case GeometryDistanceSettingViewModel_LineToEllipse lineToEllipseItemViewModel:
                return SettingLineToEllipseDatatemplate;
            
            // Circle to circle is the only pair here that starts with a circle.
            case GeometryDistanceSettingViewModel_CircleToCircle circleToCircleItemViewModel:
                return SettingCircleToCircleDatatemplate;
            }
            // Null and any view model type not listed above reach this line and get no template.
            return null;
        }
    }
}
