/*
 * Chooses which settings template to show for a geometry creation item by its view model type:
 * point, straight line, line segment, circle or ellipse. The five template properties are meant to
 * be set where the selector is declared, and each property is returned for exactly one view model
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Geometry.Creation;

namespace DALMELIO.Algorithm.UserControls.Geometry
{
    /// <summary>
    /// 创建参数页面模板选择器
    /// </summary>
    public class GeometryCreationParamTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 创建点
        /// </summary>
        public DataTemplate SettingPointDatatemplate { get; set; }

       /// <summary>
        /// 创建线段
        /// </summary>
        public DataTemplate SettingLineSegmentDatatemplate { get; set; }

       /// <summary>
        ///  创建直线
        /// </summary>
        public DataTemplate SettingStraightLineDatatemplate { get; set; }
        
       /// <summary>
        ///  创建圆
        /// </summary>
        public DataTemplate SettingCircleDatatemplate { get; set; }

       /// <summary>
        /// 创建椭圆
        /// </summary>
        public DataTemplate SettingEllipseDatatemplate { get; set; }

        /// <summary>
        /// The type checks run in order and the first match returns, so if one view model type ever
        /// derived from another, the earlier check would decide. Each pattern variable only serves
        /// the type test.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is GeometryCreationSettingViewModel_Point itemViewModel)
                return SettingPointDatatemplate;
            
            if (item is GeometryCreationSettingViewModel_StraightLine itemViewModel2)
                return SettingStraightLineDatatemplate;
            
            if (item is GeometryCreationSettingViewModel_LineSegment itemViewModel3)
                return SettingLineSegmentDatatemplate;

            if (item is GeometryCreationSettingViewModel_Circle itemViewModel4)
                return SettingCircleDatatemplate;

            if (item is GeometryCreationSettingViewModel_Ellipse itemViewModel5)
                return SettingEllipseDatatemplate;
            // Items of any other type, and null, get no template from this selector.
            return null;
        }
    }
}
