/*
 * Translates on-screen text keys into Chinese or English display strings, choosing the language
 * from a code read at the moment of each call. The static field initializers build two flat
 * key-value arrays. The static constructor, which the runtime runs once before Translate first
 * uses the type, folds each array into its own dictionary and stores them in mLanguageDictionary
 * under their language codes. Translate reads MSystem.Language on every call and first works out a
 * fallback from the key's last dot segment. It replaces that fallback only when both the language
 * code and the exact key are found. The dictionaries are written only during that one-time
 * construction and only read afterwards, so callers need no setup call before Translate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using LanlaZa.Framework;

namespace LanlaZa.Framework
{
    /// <summary>
    /// Maps on-screen text keys to display strings for each supported language code. Lookups never
    /// fail: a key without a translation falls back to its last dot-separated segment, so a missing
    /// entry shows as readable text and raises no error.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Outer key is the language code ("zh-cn" or "en-us"), inner key is the full text key.
        /// Filled once in the static constructor and only read after that.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> mLanguageDictionary;

        /// <summary>
        /// Flat list of alternating key and value, so every key must be followed by exactly one
        /// value. A dropped comma or a missing value shifts every later pair, and the keys after
        /// that point turn into values. Keys are matched exactly, including case and spaces, so
        /// "LanlaZa.Add Module" and "LanlaZa.Preprocess.Preprocess - CorrectPlane" must be
        /// spelled here exactly as callers pass them.
        /// </summary>
        private static string[] zh_cnLan =
        {
            "LanlaZa.Framework.EdgeType.Falling", "下降沿",
            "LanlaZa.Framework.EdgeType.Rising","上升沿",

            "LanlaZa.Framework.DirectionEnum.Rightward","向右",
            "LanlaZa.Framework.DirectionEnum.Leftward","向左",
            "LanlaZa.Framework.DirectionEnum.Downward","向下",
            "LanlaZa.Framework.DirectionEnum.Upward","向上",

            "LanlaZa.Framework.CircleSearchDirectionEnum.Inward", "向内",
            "LanlaZa.Framework.CircleSearchDirectionEnum.Outward", "向外",

            "LanlaZa.Framework.PointType.Average", "平均",
            "LanlaZa.Framework.PointType.MaximumZ", "Z最大",
            "LanlaZa.Framework.PointType.MinimumZ", "Z最小",
            "LanlaZa.Framework.PointType.MedianZ", "Z中值",
            "LanlaZa.Framework.PointType.Fixed", "固定",
            "LanlaZa.Framework.PointType.Center", "中心",

            "LanlaZa.Framework.PlaneType.Construction","拟合构造",
            "LanlaZa.Framework.PlaneType.Z0Plane", "Z=0 平面",
            "LanlaZa.Framework.PlaneType.Y0Plane", "Y=0 平面",
            "LanlaZa.Framework.PlaneType.X0Plane", "X=0 平面",

            "LanlaZa.Framework.CircleMeasureType.Radius", "半径",
            "LanlaZa.Framework.CircleMeasureType.Area", "面积",

	        "LanlaZa.Framework.RepeatabilityMeasureType.Point", "点",
            "LanlaZa.Framework.RepeatabilityMeasureType.Region", "区域",

            "LanlaZa.Framework.ConstructedPointType.CenterOfCircle", "圆心",
            "LanlaZa.Framework.ConstructedPointType.MidOfLine", "直线中间",
            "LanlaZa.Framework.ConstructedPointType.MidOfTwoPoints", "两点中间",
            "LanlaZa.Framework.ConstructedPointType.ProjectedToLine", "直线垂点",
            "LanlaZa.Framework.ConstructedPointType.IntersectOfLines", "直线交点（Z=0）",
            "LanlaZa.Framework.ConstructedPointType.HighestOfPlaneFitPoints", "平面最高点",
            "LanlaZa.Framework.ConstructedPointType.LowestOfPlaneFitPoints", "平面最低点",

            "LanlaZa.Framework.ConstructedLineType.VerticalPointToLine", "点到直线的垂线",
            "LanlaZa.Framework.ConstructedLineType.AngularBisector", "两条直线的角平分线",
            "LanlaZa.Framework.ConstructedLineType.PointToPoint", "两点组成的线段",

            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Maximum", "最大值",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Minimum", "最小值",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Average", "平均值",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Range", "极差",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Add", "相加",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Minus", "相减",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.PassCount", "通过总数",

             "LanlaZa.Framework.CrossSectionMethodType.Round", "四舍五入",
            "LanlaZa.Framework.CrossSectionMethodType.NearEdgeInterpolation", "临边插值",
            "LanlaZa.Framework.CrossSectionMethodType.EnhanceNearEdgeInterpolation", "增强临边插值",

            "LanlaZa.HideVisualElements", "隐藏显示内容",
            "LanlaZa.Copy", "复制",
            "LanlaZa.View", "显示",
            "LanlaZa.LogLevel", "输出日志等级",
            "LanlaZa.Enable", "启用",
            "LanlaZa.Name", "名称",
            "LanlaZa.Model3D", "三维",
            "LanlaZa.Region", "区域",
            "LanlaZa.MultipleRegion", "区域组合",
            "LanlaZa.PartRegion", "区域",
            "LanlaZa.Preprocesses", "预处理",
            "LanlaZa.Features", "特征",
            "LanlaZa.EnableDisplayCrossSection", "显示横截面",
            "LanlaZa.Measurements", "测量",
            "LanlaZa.Misc", "其他",
            "LanlaZa.Add Module", "添加模块",

            "LanlaZa.XTranslationPixel", "X平移(像素)",
            "LanlaZa.YTranslationPixel", "Y平移(像素)",
            "LanlaZa.ReferenceBuilt", "参考已创建",
            "LanlaZa.BuildReference", "创建参考",

            "LanlaZa.EdgeType", "边沿类型",
            "LanlaZa.EdgeSearchDirection", "边沿搜索方向",
            "LanlaZa.FilterWindowSize", "滤波窗尺寸",
            "LanlaZa.FilterWindowSizeTooltip","边沿发生在梯度极值处，该参数设置计算梯度的窗口大小，单位为像素",
            "LanlaZa.OutlierThreshold", "飞点抑制参数",
            "LanlaZa.OutlierThresholdTooltip","离边沿太远的点被认为是飞点，将被剔除，单位为像素",
            "LanlaZa.EdgeOrder", "边沿序数",
            "LanlaZa.EdgeOrderTooltip",   "当所选区域有多条边沿时，该值设定第几条边沿为所需要的。需要先设置【边沿数量】",
            "LanlaZa.EdgeNumber", "边沿数量",
            "LanlaZa.EdgeNumberTooltip", "当所选区域有多条边沿时，该值设定区域内边沿数量",

            "LanlaZa.ProjectToZ0Plane", "投射到Z=0平面",
            "LanlaZa.UseMultipleRegion", "使用多区域",

            "LanlaZa.PlaneType", "平面类型",
            "LanlaZa.PointType", "点类型",
            "LanlaZa.LineType", "线类型",

            "LanlaZa.UpperFilterRatio", "上过滤比例（0~1）",
            "LanlaZa.LowerFilterRatio", "下过滤比例（0~1）",
            "LanlaZa.MinimumPointNumberRatio", "最少点数量（比例）",
            "LanlaZa.MinimumPointNumberRatioTooltip","当区域内点数量（比例）少于该值时，则输出点无效",

            "LanlaZa.MeasureType", "测量类型",
            "LanlaZa.AbsoluteValue", "绝对值",
            "LanlaZa.Point1", "点 1",
            "LanlaZa.Point2", "点 2",
            "LanlaZa.DistanceType", "直线类型",

            "LanlaZa.JudgeAllResults", "判断所有测量",
            "LanlaZa.JudgePass", "通过/失败时输出",
            "LanlaZa.MeasureResults", "测量",
            "LanlaZa.OutputPort", "输出端口",
            "LanlaZa.PulseDurationMs", "脉宽（ms）",
            "LanlaZa.JudgeMinimumPassCount", "判断最低通过数",
            "LanlaZa.MinimumPassCount", "最低通过数（包含）",
            "LanlaZa.FilterRatio", "过滤比例（0~1）",
            "LanlaZa.ExtremeValNum", "极值个数",
            "LanlaZa.DynamicallyCorrect","动态矫正",
            "LanlaZa.Reference","参考",


            "LanlaZa.NextRegion", "下一个区域",
            "LanlaZa.Save", "保存",
            "LanlaZa.Saved", "已保存",
            "LanlaZa.Pass", "通过",
            "LanlaZa.Fail", "失败",
            "LanlaZa.Line2", "线 2",
            "LanlaZa.Position", "位置",
            "LanlaZa.Directory", "路径",
            "LanlaZa.AutoSave", "自动保存",
            "LanlaZa.MaxRecords", "最大记录数",
            "LanlaZa.RecordAllResults", "记录所有测量",
            "LanlaZa.FrameNumber", "图像编号",
            "LanlaZa.LastFrameNumber", "最后图像编号",
            "LanlaZa.Xmm", "X（mm）",
            "LanlaZa.Ymm", "Y（mm）",
            "LanlaZa.Zmm", "Z（mm）",
            "LanlaZa.XPixel", "X（像素）",
            "LanlaZa.YPixel", "Y（像素）",

            "LanlaZa.CombinationMethod", "组合方法",
            "LanlaZa.UseRectangleRegion", "使用矩形区域",
            "LanlaZa.FilterHeight", "过滤高度",
            "LanlaZa.TempType", "温度类型",

            "LanlaZa.Preprocess.Preprocess-FeatureBasedAlignment", "预处理 - 对齐",
            "LanlaZa.Preprocess.FeatureBasedAlignment", "对齐",
            
            "LanlaZa.Preprocess.Preprocess - CorrectPlane", "预处理 - 矫正平面",
            "LanlaZa.Preprocess.CorrectPlane", "矫正平面",

            "LanlaZa.Preprocess.CrossSectionMethodType", "取点方法",
            "LanlaZa.Preprocess.CrossSectionUseLineFeature", "使用线特征",
            "LanlaZa.Preprocess.Preprocess - CrossSection", "预处理 - 横截面",
            "LanlaZa.Preprocess.CrossSection", "横截面",

            "LanlaZa.Preprocess.Preprocess - CrossSectionRectangle", "预处理 - 矩形横截面",
            "LanlaZa.Preprocess.CrossSectionRectangle", "矩形横截面",
            "LanlaZa.Preprocess.CrossSectionIsHorizontal", "竖直",
            
            "LanlaZa.Feature.Feature - Circle", "特征 - 圆",
            "LanlaZa.Feature.Circle", "圆",

            "LanlaZa.Feature.Feature - Line", "特征 - 线",
            "LanlaZa.Feature.Line", "线",

            "LanlaZa.Feature.Feature - Plane", "特征 - 平面",
            "LanlaZa.Feature.Plane", "平面",

            "LanlaZa.Feature.Feature - Point", "特征 - 点",
            "LanlaZa.Feature.Point", "点",
            
            "LanlaZa.Feature.Feature - ConstructedPointFeature", "特征 - 构造点",
            "LanlaZa.Feature.Feature - ConstructedLineFeature", "特征 - 构造线",
            "LanlaZa.Feature.Feature - ConstructedPlaneFeature", "特征 - 构造平面",
            "LanlaZa.MultiPointData", "多个点数据",
            
          
            "LanlaZa.Feature.ConstructedPointFeature", "构造点",
            "LanlaZa.Feature.ConstructedLineFeature", "构造线",
            "LanlaZa.Feature.ConstructedPlaneFeature", "构造平面",
            "LanlaZa.Feature.IncludedAngleObject1","夹角对象1",
            "LanlaZa.Feature.IncludedAngleObject2","夹角对象2",

            //Measure 
            "LanlaZa.Measure.Measure - CircleMeasure", "测量 - 圆",
            "LanlaZa.Measure.CircleMeasure", "测量圆",
            
            "LanlaZa.Measure.Measure - PointToLineMeasure", "测量 - 点到线",
            "LanlaZa.Measure.PointToLineMeasure", "点到线",
            
            "LanlaZa.Measure.Measure - PointToPlaneMeasure", "测量 - 点到平面",
            "LanlaZa.Measure.PointToPlaneMeasure", "点到平面",
           
            "LanlaZa.Measure.Measure - PointToPointMeasure", "测量 - 点到点",
            "LanlaZa.Measure.PointToPointMeasure", "点到点",
            
            "LanlaZa.Measure.Measure - FlatnessMeasure", "测量 - 平面度",
            "LanlaZa.Measure.FlatnessMeasure", "平面度",

            "LanlaZa.Measure.Measure - RoughnessMeasure", "测量 - 粗糙度",
            "LanlaZa.Measure.RoughnessMeasure", "粗糙度",

            "LanlaZa.Measure.Measure - RepeatabilityMeasure", "测量 - 重复性",
            "LanlaZa.Measure.RepeatabilityMeasure", "重复性",
            
            "LanlaZa.Measure.Measure - CombinationMeasure", "测量 - 组合",
            "LanlaZa.Measure.CombinationMeasure", "组合",
            
            "LanlaZa.Measure.Measure - IncludedAngleMeasure", "测量 - 夹角",
            "LanlaZa.Measure.IncludedAngleMeasure", "夹角",

            "LanlaZa.Measure.Measure - VolumeMeasure", "测量 - 体积",
            "LanlaZa.Measure.VolumeMeasure", "体积",

            "LanlaZa.Measure.Measure - SectionalAreaMeasure", "测量 - 截面积",
            "LanlaZa.Measure.SectionalAreaMeasure", "截面积",

            "LanlaZa.Measure.Measure - CrossSectionInterceptMeasure", "测量 - 截面截距",

            "LanlaZa.Measure.Measure - TemperatureMeasure", "测量 - 温度",
            "LanlaZa.Measure.TemperatureMeasure", "测量温度",

            "LanlaZa.Measure.CrossSectionInterceptMeasure", "截面截距",
            "LanlaZa.Measure.CrossSectionIsHorizontal", "竖直",


            "LanlaZa.Misc.IOControl", "输出控制",
            "LanlaZa.Misc.Report", "报表",
            "LanlaZa.InnerOuterRadiusPixel", "内,外半径（像素）",
            "LanlaZa.CenterPixel", "中心（像素）",
            "LanlaZa.XStartYStart", "X起始,Y起始（像素）",
            "LanlaZa.XEndYEnd", "X终点,Y终点（像素）",
            "LanlaZa.ZRangeMm", "Z范围（mm）",
            "LanlaZa.StartAngle", "起始角度°",
            "LanlaZa.SweepAngle", "弧度°",

            "LanlaZa.RotateReferenceLine","旋转参照物",
            "LanlaZa.RotateLineReferenceCord","旋转参照物的参考轴",
            "LanlaZa.RotateReferCord","使用旋转参照物",
            "LanlaZa.UseXCordReference","使用X轴参照物",
            "LanlaZa.UseYCordReference","使用Y轴参照物",

            "LanlaZa.ToleranceMm", "公差（mm）",

            "LanlaZa.Use Rectify","使用矫正",
            "LanlaZa.Rectify Ratio", "矫正比例",
            "LanlaZa.Rectify Offset","矫正补偿",

            "LanlaZa.NominalValueMm", "名义值（mm）",

            "LanlaZa.EnabelStatistics","启用统计",
            "LanlaZa.MaxStatisticRecords","最大统计数",
            
            "LanlaZa.Invalid","无效",
            "LanlaZa.MinimumValue","最小值",
            "LanlaZa.MaximumValue","最大值",
            "LanlaZa.AverageValue","平均值",
            "LanlaZa.Std","标准差",
            "LanlaZa.Range","极差",
            "LanlaZa.Yield","良率",
            "LanlaZa.Unit","单位",
            "LanlaZa.LowerTolerenceMm","下工差（mm）",
            "LanlaZa.UpperTolerenceMm","上工差（mm）",

            "LanlaZa.Value","值",
            "LanlaZa.Timestamp","时间戳",
            "LanlaZa.Statistics","统计",

            "LanlaZa.All","所有",


            "LanlaZa.StatisticsReportTitle","由SizectorS自动生成的报告",
            "LanlaZa.SystemYield","系统良率",
            "LanlaZa.OverallYield","整体良率",

            "LanlaZa.MeasureIntervalMs","测量间隔（ms）",
            "LanlaZa.DefaultLoadSetting","默认载入",
            "LanlaZa.DefaultLoadFileName","默认测量设置文件",
            "LanlaZa.LoadSaveSetting","载入/保存测量设置",
            "LanlaZa.LoadSuccess","载入成功",
            "LanlaZa.LoadFail","载入失败",
            "LanlaZa.SaveSuccess","保存成功",
            "LanlaZa.SaveFail","保存失败",
            "LanlaZa.RecentSettings","最近测量设置文件",
            "LanlaZa.Global","通用",
            "LanlaZa.Yield","良率",

            "LanlaZa.Open","打开",
            "LanlaZa.Load","载入",
            "LanlaZa.SaveAsDefault","最近打开保存为默认",
            "LanlaZa.UnsupportFileVersion","不支持的文件版本",
            "LanlaZa.OldFileVersion","旧的的文件版本，有些配置可能载入不正确",
            "LanlaZa.LoadException","载入异常",
            "LanlaZa.ResetMeasureStatistics","重置测量统计",
            "LanlaZa.RegionWidthHeight","区域宽,高",
            "LanlaZa.RotateAngle","旋转角度°(顺时针)",
       };

        /// <summary>
        /// Same pair layout as the Chinese table. The two tables do not need the same keys or
        /// order. A key that exists only in the other table shows its fallback here:
        /// "LanlaZa.ExtremeValNum" displays as "ExtremeValNum" in English.
        /// </summary>
        private static string[] en_usLan =
        {
            "LanlaZa.Framework.EdgeType.Falling", "Falling",
            "LanlaZa.Framework.EdgeType.Rising","Rising",

            "LanlaZa.Framework.DirectionEnum.Rightward","Rightward",
            "LanlaZa.Framework.DirectionEnum.Leftward","Leftward",
            "LanlaZa.Framework.DirectionEnum.Downward","Downward",
            "LanlaZa.Framework.DirectionEnum.Upward","Upward",

            "LanlaZa.Framework.CircleSearchDirectionEnum.Inward", "Inward",
            "LanlaZa.Framework.CircleSearchDirectionEnum.Outward", "Outward",

            "LanlaZa.Framework.PointType.Average", "Average",
            "LanlaZa.Framework.PointType.MaximumZ", "Maximum Z",
            "LanlaZa.Framework.PointType.MinimumZ", "Minimum Z",
            "LanlaZa.Framework.PointType.MedianZ", "Median Z",
            "LanlaZa.Framework.PointType.Fixed", "Fixed",
            "LanlaZa.Framework.PointType.Center", "Center",

            "LanlaZa.Framework.PlaneType.Construction","Construction",
            "LanlaZa.Framework.PlaneType.Z0Plane", "Z=0 Plane",
            "LanlaZa.Framework.PlaneType.Y0Plane", "Y=0 Plane",
            "LanlaZa.Framework.PlaneType.X0Plane", "X=0 Plane",

            "LanlaZa.Framework.CircleMeasureType.Radius", "Radius",
            "LanlaZa.Framework.CircleMeasureType.Area", "Area",

            "LanlaZa.Framework.RepeatabilityMeasureType.Point", "Point",
            "LanlaZa.Framework.RepeatabilityMeasureType.Region", "Region",

            
            "LanlaZa.Framework.ConstructedPointType.CenterOfCircle", "Circle Center",
            "LanlaZa.Framework.ConstructedPointType.MidOfLine", "Middle of Line",
            "LanlaZa.Framework.ConstructedPointType.MidOfTwoPoints", "Middle of Two Points",
            "LanlaZa.Framework.ConstructedPointType.ProjectedToLine", "Projected to Line",
            "LanlaZa.Framework.ConstructedPointType.IntersectOfLines", "Intersect of Lines(Z=0)",
            "LanlaZa.Framework.ConstructedPointType.HighestOfPlaneFitPoints", "The Highest Point of Plane",
            "LanlaZa.Framework.ConstructedPointType.LowestOfPlaneFitPoints", "The Lowest Point of Plane",

            "LanlaZa.Framework.ConstructedLineType.VerticalPointToLine", "Vertical Line",
            "LanlaZa.Framework.ConstructedLineType.AngularBisector", "Angular Bisector",
            "LanlaZa.Framework.ConstructedLineType.PointToPoint", "The Line of Two Points",

            
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Maximum", "Maximum",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Minimum", "Minimum",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Average", "Average",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Range", "Range",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Add", "Add",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.Minus", "Minus",
            "LanlaZa.Framework.MeasurementCombinationMethodEnum.PassCount", "Pass Count",

             "LanlaZa.Framework.CrossSectionMethodType.Round", "Round",
            "LanlaZa.Framework.CrossSectionMethodType.NearEdgeInterpolation", "NearEdgeInterpolation",
            "LanlaZa.Framework.CrossSectionMethodType.EnhanceNearEdgeInterpolation", "EnhanceNearEdgeInterpolation",

            "LanlaZa.LogLevel", "Level of Log",
            "LanlaZa.Enable", "Enable",
            "LanlaZa.Name", "Name",
            "LanlaZa.Model3D", "3D",
            "LanlaZa.Region", "Region",
            "LanlaZa.PartRegion", "Region",
            "LanlaZa.MultipleRegion", "Regions",
            "LanlaZa.Preprocesses", "Preprocesses",
            "LanlaZa.Features", "Features",
            "LanlaZa.EnableDisplayCrossSection", "Display Cross Section",
            "LanlaZa.Measurements", "Measurements",
            "LanlaZa.Misc", "Miscellaneous",
            "LanlaZa.Add Module", "Add Module",

            "LanlaZa.XTranslationPixel", "X Translation(Pixel)",
            "LanlaZa.YTranslationPixel", "Y Translation(Pixel)",
            "LanlaZa.ReferenceBuilt", "Reference Built",
            "LanlaZa.BuildReference", "Build Reference",

            "LanlaZa.EdgeType", "Edge Type",
            "LanlaZa.EdgeSearchDirection", "Edge Search Direction",
            "LanlaZa.FilterWindowSize", "Filter Window Size",
			"LanlaZa.FilterWindowSizeTooltip","Edge is located at maxima gradient, this set the window size for calculating gradient, unit is pixel",
            "LanlaZa.OutlierThreshold", "Outlier Threshold",
			"LanlaZa.OutlierThresholdTooltip","Point is far from edge is considered as outlier, unit is pixel",
            "LanlaZa.EdgeOrder", "Edge Order",
			"LanlaZa.EdgeOrderTooltip","When selected region has more than one edge, this number specify which order is wanted. Need set [Edge Number] first",
            "LanlaZa.EdgeNumber","Edge Number",
			"LanlaZa.EdgeNumberTooltip","When selected region has more than one edge, this number set the number of edges",

            "LanlaZa.ProjectToZ0Plane", "Project To Z=0 Plane",
            "LanlaZa.UseMultipleRegion", "Use Multiple Regions",

            "LanlaZa.PlaneType", "Plane Type",
            "LanlaZa.PointType", "Point Type",
            "LanlaZa.LineType", "Line Type",

            "LanlaZa.UpperFilterRatio", "Upper Filter Ratio(0~1)",
            "LanlaZa.LowerFilterRatio", "Lower Filter Ratio(0~1)",
            "LanlaZa.MinimumPointNumberRatio", "Minimum Points (Ratio)",
            "LanlaZa.MinimumPointNumberRatioTooltip","If the point number (ratio) is less than the set value, then output point is invalid",

            "LanlaZa.MeasureType", "Measure Type",
            "LanlaZa.AbsoluteValue", "Absolute Value",
            "LanlaZa.Point1", "Point 1",
            "LanlaZa.Point2", "Point 2",
            "LanlaZa.DistanceType", "Distance Type",

            "LanlaZa.JudgeAllResults", "Judge All Measurements",
            "LanlaZa.JudgePass", "Output When Pass/Fail",
            "LanlaZa.MeasureResults", "Measurements",
            "LanlaZa.OutputPort", "Output Port",
            "LanlaZa.PulseDurationMs", "Pulse Duration(ms)",
            "LanlaZa.JudgeMinimumPassCount", "Judge Minimum Pass Count",
            "LanlaZa.MinimumPassCount", "Minimum Pass Count (Including)",
            "LanlaZa.FilterRatio", "Filter Ratio(0~1)",
            "LanlaZa.DynamicallyCorrect","Dynamically Correct",


            "LanlaZa.NextRegion", "Next Region",
            "LanlaZa.Save", "Save",
            "LanlaZa.Saved", "Saved",
            "LanlaZa.Pass", "Pass",
            "LanlaZa.Fail", "Fail",
            "LanlaZa.Line2", "Line 2",
            "LanlaZa.Position", "Position",
            "LanlaZa.Directory", "Directory",
            "LanlaZa.AutoSave", "Auto Save",
            "LanlaZa.MaxRecords", "Max Records",
            "LanlaZa.RecordAllResults", "Record All Measurements",
            "LanlaZa.FrameNumber", "Frame Number",
            "LanlaZa.LastFrameNumber", "Last Frame Number",
            "LanlaZa.Xmm", "X (mm)",
            "LanlaZa.Ymm", "Y (mm)",
            "LanlaZa.Zmm", "Z (mm)",
            "LanlaZa.XPixel", "X (Pixel)",
            "LanlaZa.YPixel", "Y (Pixel)",
            
            "LanlaZa.CombinationMethod", "Combination Method",
            "LanlaZa.HideVisualElements", "Hide Visual Elements",
            "LanlaZa.Copy", "Copy",
            "LanlaZa.View", "View",
            "LanlaZa.UseRectangleRegion", "Use Rectangle Region",
            "LanlaZa.FilterHeight", "Filter Height",
            "LanlaZa.TempType", "Temp Type", 
           
            "LanlaZa.Preprocess.Preprocess-FeatureBasedAlignment", "Preprocess - Alignment",
            "LanlaZa.Preprocess.FeatureBasedAlignment", "Alignment",
            
            "LanlaZa.Preprocess.Preprocess - CorrectPlane", "Preprocess - Correct Plane",
            "LanlaZa.Preprocess.CorrectPlane", "Correct Plane",

            "LanlaZa.Preprocess.CrossSectionMethodType", "Method",
            "LanlaZa.Preprocess.CrossSectionUseLineFeature", "Use Line Feature",
            "LanlaZa.Preprocess.Preprocess - CrossSection", "Preprocess - CrossSection",
            "LanlaZa.Preprocess.CrossSection", "Cross Section",

            "LanlaZa.Feature.Feature - Circle", "Feature - Circle",
            "LanlaZa.Feature.Circle", "Circle",

            "LanlaZa.Feature.Feature - Line", "Feature - Line",
            "LanlaZa.Feature.Line", "Line",

            "LanlaZa.Feature.Feature - Plane", "Feature - Plane",
            "LanlaZa.Feature.Plane", "Plane",

            "LanlaZa.Feature.Feature - Point", "Feature - Point",
            "LanlaZa.Feature.Point", "Point",
            
            "LanlaZa.Feature.Feature - ConstructedPointFeature", "Feature - Constructed Point",
            "LanlaZa.Feature.Feature - ConstructedLineFeature", "Feature - Constructed Line",
            "LanlaZa.Feature.ConstructedPointFeature", "Constructed Point",
            "LanlaZa.Feature.ConstructedLineFeature", "Constructed Line",
            "LanlaZa.Feature.IncludedAngleObject1","Included Angle Object1",
            "LanlaZa.Feature.IncludedAngleObject2","Included Angle Object2",


            "LanlaZa.Measure.Measure - CircleMeasure", "Measure - Circle",
            "LanlaZa.Measure.CircleMeasure", "Measure Circle",
            
            "LanlaZa.Measure.Measure - PointToLineMeasure", "Measure - Point To Line",
            "LanlaZa.Measure.PointToLineMeasure", "Point To Line",
            
            "LanlaZa.Measure.Measure - PointToPlaneMeasure", "Measure - Point To Plane",
            "LanlaZa.Measure.PointToPlaneMeasure", "Point To Plane",
            
            "LanlaZa.Measure.Measure - PointToPointMeasure", "Measure - Point To Point",
            "LanlaZa.Measure.PointToPointMeasure", "Point To Point",
            
            "LanlaZa.Measure.Measure - FlatnessMeasure", "Measure - Flatness",
            "LanlaZa.Measure.FlatnessMeasure", "Flatness",

            "LanlaZa.Measure.Measure - RoughnessMeasure", "Measure - Roughness",
            "LanlaZa.Measure.RoughnessMeasure", "Roughness",

            "LanlaZa.Measure.Measure - RepeatabilityMeasure", "Measure - Repeatability",
            "LanlaZa.Measure.RepeatabilityMeasure", "Repeatability",
            
            "LanlaZa.Measure.Measure - CombinationMeasure", "Measure - Combination",
            "LanlaZa.Measure.CombinationMeasure", "Combination",
            
            "LanlaZa.Measure.Measure - IncludedAngleMeasure", "Measure - IncludedAngle",
            "LanlaZa.Measure.IncludedAngleMeasure", "IncludedAngle",

            "LanlaZa.Measure.Measure - VolumeMeasure", "Measure - Volume",
            "LanlaZa.Measure.VolumeMeasure", "Volume",

            "LanlaZa.Measure.Measure - SectionalAreaMeasure", "Measure - Sectional Area",
            "LanlaZa.Measure.SectionalAreaMeasure", "Sectional Area",
            


            "LanlaZa.Misc.IOControl", "Ouput Control",
            "LanlaZa.Misc.Report", "Report",
            "LanlaZa.InnerOuterRadiusPixel", "Inner,Outer Radius (Pixel)",
            "LanlaZa.CenterPixel", "Center (Pixel)",
            "LanlaZa.ZRangeMm", "Z Range (mm)",
            "LanlaZa.XStartYStart", "Start X, Start Y(Pixel)",
            "LanlaZa.XEndYEnd", "End X, End Y(Pixel)",
            "LanlaZa.RegionWidthHeight", "Region Width,Height (Pixel)",
            "LanlaZa.StartAngle", "Start Angle°",
            "LanlaZa.RotateAngle", "Rotate Angle°",
            "LanlaZa.SweepAngle", "Sweep Angle°",

            "LanlaZa.RotateReferenceLine","Rotate Reference",
            "LanlaZa.RotateLineReferenceCord","Rotate Reference Cord",
            "LanlaZa.RotateReferCord","Use Rotate Reference",
            "LanlaZa.UseXCordReference","Use X Cord Reference",
            "LanlaZa.UseYCordReference","Use Y Cord Reference",

            "LanlaZa.ToleranceMm", "Tolerance (mm)",

            "LanlaZa.Use Rectify","Use Rectify",
            "LanlaZa.Rectify Ratio", "Rectify Ratio",
            "LanlaZa.Rectify Offset","Rectify Offset",

            "LanlaZa.NominalValueMm", "Nominal Value (mm)",

            "LanlaZa.EnabelStatistics","Enabel Statistics",
            "LanlaZa.MaxStatisticRecords","Max Statistic Records",
            
            "LanlaZa.Invalid","Invalid",
            "LanlaZa.MinimumValue","Min",
            "LanlaZa.MaximumValue","Max",
            "LanlaZa.AverageValue","Avg",
            "LanlaZa.Std","Stdev",
            "LanlaZa.Range","Range",
            "LanlaZa.Yield","Yield",
            "LanlaZa.Unit","Unit",
            "LanlaZa.LowerTolerenceMm","Lower Tolerence (mm)",
            "LanlaZa.UpperTolerenceMm","Upper Tolerence (mm)",

            "LanlaZa.Value","Value",
            "LanlaZa.Timestamp","Timestamp",
            "LanlaZa.Statistics","Statistics",

            "LanlaZa.All","All",


            "LanlaZa.StatisticsReportTitle","Auto generated report by SizectorS",
            "LanlaZa.SystemYield","System Yield",
            "LanlaZa.OverallYield","Overall Yield",

            "LanlaZa.MeasureIntervalMs","Measure Interval (ms)",
            "LanlaZa.DefaultLoadSetting","Default Load",
            "LanlaZa.DefaultLoadFileName","Default Meas. Setting File",
            "LanlaZa.LoadSaveSetting","Load/Save Meas. Setting",
            "LanlaZa.LoadSuccess","Load successfully",
            "LanlaZa.LoadFail","Load failed",
            "LanlaZa.SaveSuccess","Save successfully",
            "LanlaZa.SaveFail","Save failed",
            "LanlaZa.RecentSettings","Recent Meas. Settings",
            "LanlaZa.Global","General",
            "LanlaZa.Yield","Yield",

            "LanlaZa.Open","Open",
            "LanlaZa.Load","Load",
            "LanlaZa.SaveAsDefault","Save As Default",
            "LanlaZa.UnsupportFileVersion","Unsupport file version",
            "LanlaZa.OldFileVersion","Old file version, some setting may be loaded improperly",
            "LanlaZa.LoadException","Load exception",
            "LanlaZa.ResetMeasureStatistics","Reset Measurement Statistics",

        };

        /// <summary>
        /// Turns each flat pair array into a dictionary once, before the first Translate call. An
        /// exception thrown here would make the Language type unusable for the rest of the process,
        /// so the loop avoids Dictionary.Add on a repeated key.
        /// </summary>
        static Language()
        {
            // Assigned only here, and Translate reads it but never adds to it, so every lookup
            // after construction sees the same two inner tables. zh_cnLan and en_usLan are static
            // field initializers. C# runs all static field initializers before the static
            // constructor body, so both arrays are already filled when this constructor reads
            // them. The outer dictionary uses the default string comparer, which is ordinal.
            mLanguageDictionary = new Dictionary<string, Dictionary<string, string>>();

            // These codes are compared exactly against the current system language. "zh-CN" would
            // not match "zh-cn", so that language would get only the fallback text.
            string[] languageArray = new string[] { "zh-cn", "en-us"};
            // Index i in this array must be the table for languageArray[i]. Swapping the order
            // here or in languageArray would show one language's text under the other's code. A
            // new language needs an entry in both arrays at the same index.
            string[][] arr2 = new string[][] { zh_cnLan, en_usLan};

            // The loop count comes from languageArray alone, and arr2 is read with the same index
            // i. If arr2 held fewer entries than languageArray, arr2[i] would throw
            // IndexOutOfRangeException during type initialisation. Extra entries in arr2 would
            // simply never be read. With the two entries shown, i is 0 for "zh-cn" with zh_cnLan,
            // then 1 for "en-us" with en_usLan, and the loop ends at i = 2.
            for (int i = 0; i < languageArray.Length; i++)
            {
                // lang becomes the outer key under which this iteration's dictionary is stored
                // once its pairs are loaded. It is therefore the exact string that the language
                // value read in Translate has to equal for this table to be used.
                string lang = languageArray[i];
                // arr is only read, and the static arrays keep their contents after loading. The
                // dictionary holds the same string objects that the array holds. Strings are
                // immutable, so neither structure can change the other's text.
                string[] arr = arr2[i];

                // A new inner dictionary for each language keeps the tables apart. A key present
                // only in zh_cnLan is absent from the en-us dictionary, so Translate gives it the
                // dot-segment fallback there rather than borrowing the Chinese text. Like the
                // outer dictionary, it uses the default ordinal string comparer.
                Dictionary<string, string> d = new Dictionary<string, string>();

                // Steps through the array two at a time. The bound Length - 1 means a trailing key
                // without a value is ignored rather than read past the end. For example, a length
                // of 5 reads pairs 0-1 and 2-3 and skips index 4.
                for (int j = 0; j < arr.Length - 1; j += 2)
                {
                    // Even indexes hold keys. With j starting at 0 and stepping by 2, the first
                    // iteration over zh_cnLan reads "LanlaZa.Framework.EdgeType.Falling" here and
                    // its Chinese text from index 1 on the next line. The second iteration reads
                    // "LanlaZa.Framework.EdgeType.Rising" from index 2.
                    string k = arr[j];
                    // The loop runs only while j < Length - 1, so j + 1 is at most Length - 1 and
                    // this read stays inside the array. For a length of 4, the pairs read are
                    // indexes 0 and 1, then 2 and 3, and the loop stops when j reaches 4. For a
                    // length of 0, Length - 1 is -1, the loop body never runs, and the language
                    // gets an empty dictionary.
                    string v = arr[j + 1];
                    // When a key appears more than once, the first value wins and later ones are
                    // dropped. "LanlaZa.Yield" appears twice in each table, so only its first
                    // value is used. Editing the later copy has no effect.
                    if (d.ContainsKey(k) == false)
                    {
                        // The value is stored exactly as written in the table. Nothing here trims
                        // it or checks whether it is empty, so Translate would return an empty or
                        // whitespace value as the translation instead of the fallback.
                        // Dictionary.Add throws ArgumentNullException for a null key, so a null at
                        // an even index would stop construction. The tables shown hold only string
                        // literals.
                        d.Add(k, v);
                    }
                }
                // Each language code is added once. A repeated code in languageArray would make
                // Add throw inside the static constructor.
                mLanguageDictionary.Add(lang, d);
            }
        }

        /// <summary>
        /// Returns the text for key in the current system language. If the language is null,
        /// unknown, or has no entry for key, it returns the part of key after its last '.'. For
        /// example, "LanlaZa.Feature.Feature - Circle" gives "Feature - Circle", and
        /// "LanlaZa.Add Module" gives "Add Module". A key with no '.' is returned whole. A null
        /// key throws when Split is called on it.
        /// </summary>
        public static string Translate(string key)
        {
            // Read on every call rather than cached, so a language change takes effect the next
            // time text is translated.
            string lan = MSystem.Language;

            // The fallback uses only the last segment. Two different keys ending in the same
            // segment, such as "LanlaZa.Region" and
            // "LanlaZa.Framework.RepeatabilityMeasureType.Region", fall back to the same
            // "Region".
            string[] keyArray = key.Split('.');
            // String.Split with a single separator returns at least one element, so Length - 1 is
            // zero or more and this index is valid for any non-null key. "LanlaZa.Rectify Offset"
            // splits into two parts and gives "Rectify Offset".
            // "LanlaZa.Framework.PlaneType.Z0Plane" splits into four parts and gives "Z0Plane". An
            // empty key gives one empty element, and a key ending in '.' ends with an empty
            // element, so both fall back to the empty string. The fallback is computed before the
            // language check so that every return path below can hand back sn.
            string sn = keyArray[keyArray.Length - 1];

            // Checked before the dictionary lookup because ContainsKey throws on a null key.
            if (lan == null)
            {
                // A null language value skips the tables entirely. Even a key present in both
                // tables, such as "LanlaZa.Save", comes back as its last segment, "Save", rather
                // than "保存" or the English "Save" entry.
                return sn;
            }
            else
            {
                // An unrecognised language code keeps the fallback and does not fall through to
                // another table.
                if (mLanguageDictionary.ContainsKey(lan))
                {
                    // dic is the inner table the static constructor built for this code. Only the
                    // exact strings "zh-cn" and "en-us" are outer keys, so only those two values
                    // of MSystem.Language reach this line.
                    Dictionary<string, string> dic = mLanguageDictionary[lan];
                    // The lookup uses the full key, not the shortened sn, so keys that share a
                    // last segment can still map to different text. Under "zh-cn",
                    // "LanlaZa.Framework.PointType.Average" gives "平均" while
                    // "LanlaZa.Framework.MeasurementCombinationMethodEnum.Average" gives "平均值".
                    // Under "en-us", "LanlaZa.Feature.ConstructedPlaneFeature" and
                    // "LanlaZa.Preprocess.CrossSectionRectangle" have no entry. They fall back to
                    // "ConstructedPlaneFeature" and "CrossSectionRectangle", while "zh-cn" maps
                    // them to "构造平面" and "矩形横截面".
                    if (dic.ContainsKey(key))
                    {
                        // The stored text replaces the fallback held in sn. Under "en-us",
                        // "LanlaZa.Misc" changes sn from "Misc" to "Miscellaneous". Under "zh-cn",
                        // "LanlaZa.Add Module" changes it from "Add Module" to "添加模块".
                        sn = dic[key];
                    }
                }

                // Both branches return sn, which is either the table text or the key's last
                // segment. For any non-null key the caller therefore gets a string, even when
                // neither the language code nor the key is known.
                return sn;
            }
        }
    }
}
