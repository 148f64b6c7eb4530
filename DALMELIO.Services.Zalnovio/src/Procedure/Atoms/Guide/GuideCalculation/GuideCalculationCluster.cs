using System.Drawing;
using DALMELIO.Core.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    /// <summary>
    /// 引导坐标计算结果
    /// </summary>
    public struct Point
    {
        /// <summary>
        /// X坐标
        /// </summary>
        public double X;

        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y;

        /// <summary>
        /// 角度
        /// </summary>
        public double Rotation;
    }

    /// <summary>
    /// 用于提供多种计算方法的小工具包，需要提供实现类
    /// </summary>
    internal interface IGuideCalculate
    {
        /// <summary>
        /// 从大界面传入的原始点
        /// </summary>
        Point RobotPoint { get; set; }

        /// <summary>
        /// 计算方法
        /// </summary>
        /// <param name="sourceMode"></param>
        /// <param name="trainData"></param>
        /// <param name="offset"></param>
        /// <param name="rotateDirection"></param>
        /// <param name="relativePoint"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        Point Calculate(SourceMode sourceMode, TrainData trainData, Point offset, RotateDirection rotateDirection, out Point relativePoint, out string errorCode);
    }
}
