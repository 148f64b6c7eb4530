using System;

using Cognex.VisionPro;


using Cognex.VisionPro.CorePlus;

namespace PlaneEstimation
{
    /// <summary>
    /// 解析平面的计算方法
    /// </summary>
    public enum RobustFitTechnique
    {
        /// <summary>
        /// 适合整个图像中的所有点。
        /// </summary>
        AllPoints = 0,
        /// <summary>
        /// 尝试通过离群点的选择性修剪来优化整个拟合的RMS。模拟试错过程。
        /// </summary>
        OptimizeRMS = 1,
        /// <summary>
        /// 选择仅在指定距离内对面拟合所有的点。
        /// </summary>
        TrimRMSByDistance = 2,
        /// <summary>
        /// 丢弃、低于或高于计算出的最低点的指定距离的所有点。确保捕获所有点下面的点，因为他们很可能显示物体的高度。
        /// </summary>
        TrimRMSByZeroPlane = 3,
    }

    /// <summary>
    /// 定义可用于确定点的Z值的计算样式。
    /// </summary>
    public enum ZLookMethod
    {
        /// <summary>
        /// 使用像素坐标处的真实Z值。快速，但更容易出错，对噪声非常敏感。
        /// </summary>
        SinglePixel = 0,
        /// <summary>
        /// 使用邻域的Z值的中值。如果在邻域中没有发现值，SinglePixel将使用的一个值。默认邻域为8。
        /// </summary>
        NeighborhoodMedian = 1,
        /// <summary>
        /// 使用领域中的任何z值样本。如果在邻域中没有发现值，SinglePixel将使用的一个值。默认邻域为8。可使用Z INterpolation方法设置 双线性内插，双三次内插淹没 的。
        /// </summary>
        Neighborhood = 2,
    }

    /// <summary>
    /// 用于配置PlaneEstimator工具的运行历史记录
    /// </summary>
    [Flags]
    public enum PlaneEstimatorCurrentRunRecordConstants
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 工具结果中可用的输入图像的副本。
        /// </summary>
        InputImage = 1,
        /// <summary>
        /// 用于观察可用的工具结果的平面的点集
        /// </summary>
        Points = 2,
        /// <summary>
        /// 保留工具记录中有关调整是否可用的所有信息。
        /// </summary>
        All = Points | InputImage,
    }

    /// <summary>
    /// 用来配置Planeestimator工具的最后一次的运行历史信息
    /// </summary>
    [Flags]
    public enum PlaneEstimatorLastRunRecordConstants
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 所有输出图像都可以用于构造平面和Z图像
        /// </summary>
        OutputImages = 1,
        /// <summary>
        /// 保留工具记录中有关输出图像是够可用的信息。
        /// </summary>
        All = OutputImages,
    }
}
