using System;
using System.ComponentModel;

#pragma warning disable 1591
namespace LanlaZa.Framework
{
    /// <summary>
    /// The numeric values follow declaration order, not rank. Normal is 0, Low 1, High 2 and so on,
    /// so don't compare them as priorities.
    /// </summary>
    public enum SettingOrderEnum : int
    {
        Normal,
        Low,
        High,

        Lower,
        Higher,
        
        Lowest,
        Highest
    }

    /// <summary>
    /// Members are numbered in declaration order. Insert new ones at the end so existing numeric
    /// values stay the same.
    /// </summary>
    public enum SettingType : int{
        Default,
        Model3D,
        PointData,
        LineData,
        CircleData,
        PlaneData,
        MeasureResult,
        
        CombinedFeatureData, //花纹深度

        RectangleRegion,
        CircleRegion,
        CrossSectionRegion,
       
        OutputMeasureResult,

        //UI
        SelectFromList,
        Button,
        StatusIndicator,
        PassIndicator,
        Directory,
        Info,
        
        LoadSaveSetting,
        GlobalInfo
    }

    public enum ConstructedPointType : int{
        /// <summary>
        /// 圆中点
        /// </summary>
        CenterOfCircle,
        /// <summary>
        /// 线段中点
        /// </summary>
        MidOfLine, 
        /// <summary>
        /// 两个点的中点
        /// </summary>
        MidOfTwoPoints,
        /// <summary>
        /// 点到线
        /// </summary>
        ProjectedToLine,
        /// <summary>
        /// 线交点
        /// </summary>
        IntersectOfLines,
        /// <summary>
        /// 平面上拟合点中的最高点
        /// </summary>
        HighestOfPlaneFitPoints,
        /// <summary>
        /// 平面上拟合点中的最低点
        /// </summary>
        LowestOfPlaneFitPoints
    }

    public enum ConstructedLineType : int{
        /// <summary>
        /// 点到另一线垂线
        /// </summary>
        VerticalPointToLine,
        /// <summary>
        /// 两线的夹角的角平分线
        /// </summary>
        AngularBisector,
        /// <summary>
        /// 两点直线
        /// </summary>
        PointToPoint
    }

    public enum RepeatabilityMeasureType : int{
        Point,
        Region
    }
    public enum VisualType : int
    {
        RectangleRegion,
        CircleRegion,
        CrossSectionRegion,
        PointData,
        LineData,
        CircleData,
        PlaneData
    }

    public enum UnitEnum : int
    {
        m, mm, um, nm
    }

    public enum EdgeType : int
    {
        Falling,
        Rising
    }

    public enum CircleMeasureType : int
    {
        Radius,
        Area
    }

    public enum SaveType : int
    {
        Yes,
        Conditional,
        No,
        SaveToSystemSetting,
    }
    public enum TempType:int
    {
        TempCore,
        Temp0,
    }
    public enum PointType : int
    {
        //平均
        Average,
        //Z最大
        MaximumZ,
        //Z最小
        MinimumZ,
        //中值
        MedianZ,
        Fixed,
        Center
    }
    /// <summary>
    /// The three low bits of a 3D point's Mask; a point is valid only when none is set
    /// (MSystem.MaskValidBits).
    /// </summary>
    [Flags]
    public enum MaskType : byte
    {
        Direction_Inward = 0x01,
        Direction_Outward = 0x02,
        InvalidData = 0x04
    }

    public enum BinningStateEnum : int
    {
        Unknown,
        Off,
        Binning2x2
    }

    /// <summary>
    /// Used to combine single or paired results and their pass or fail state into one value.
    /// </summary>
    public enum MeasurementCombinationMethodEnum : int // 单项/配对 通过/失败 综合方式
    {
        Maximum,//最大值
        Minimum,//最小值
        Average,//平均值
        Range, //范围值
        Add,//求和
        Minus,//求差
        PassCount,//统计合格数量
    }

    public enum DistanceType : int
    {
        XYZ,
        XY,
        X,
        Y,
        Z
    }

    public enum LogLevelType : int
    {
        Debug, Info, Error
    }

    /// <summary>
    /// Engineering data always use 2-Dimensions since no real 3D data is provided.
    /// 
    /// 工程数据一般按照二维数据计算
    /// </summary>
    public enum PlaneType : int
    {
        /// <summary>
        /// 将3D模型的点和矢量投影到实际构造的平面上，
        /// 比如某矢量在构造平面的法向上投射为0就意味着无法使用X、Y平面进行判断。
        /// </summary>
        Construction,
        /// <summary>
        /// 将3D模型的点和矢量投影到XY平面上，
        /// </summary>
        Z0Plane,  
        /// <summary>
        /// 将3D模型的点和矢量投影到XZ平面上
        /// </summary>
        Y0Plane, 
        /// <summary>
        /// 将3D模型的点和矢量投影到YZ平面上 
        /// </summary>
        X0Plane
    }
    public enum CrossSectionMethodType
    {
        Round,//round才是我们需要的值
         NearEdgeInterpolation, //插值算法
         EnhanceNearEdgeInterpolation,//线性插值算法， 严格来说还是插值算法
    }
    /// <summary>
    /// Axis that a region's rotation angle is measured from.
    /// </summary>
    public enum RotateReferType
    {
        X,
        Y
    }

    public enum CircleSearchDirectionEnum
    {
        Inward, Outward
    }

    public enum DirectionEnum : int
    {
        Rightward, Leftward, Downward, Upward
    }


    /// <summary>
    /// Data object with a validity flag and a timestamp that can be muted, so a batch of property
    /// sets can be grouped.
    /// </summary>
    public interface IDataBase : IModelBase
    {
        /// <summary>
        /// 测量有效性标志，测量是否出现异常，如找圆弧App没找到圆弧，就设为False，点数据如果有任意一项是不合理的，都要设为无效数据
        /// </summary>
        bool SaveValid { get; set; }
        bool Valid { get; set; }
        string Timestamp { get; }

        /// <summary>
        /// Mute and unmute are used in pairs around a batch of changes, as the region drag does
        /// between mouse down and mouse up.
        /// </summary>
        void SetTimestamp();
        //unTime Stamp
        void UnmuteTimestamp();

        //Mute Time Stamp
        void MuteTimestamp();
    }
    public interface IModuleFactory
    {
        /// <summary>
        /// Builds a new module instance. Title names the module.
        /// </summary>
        ModuleBase Create();
        string Title { get; }
    }
    public interface IModelBase : INotifyPropertyChanged, IDisposable
    {
        string Name { get; set; }
    }

}
