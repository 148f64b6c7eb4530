using DALMELIO.Core.Geometry;
using System;

namespace DALMELIO.Algorithm.Wrapper.Tool.IDDecoder
{
    /// <summary>
    /// 解码结果
    /// </summary>
    public class DecoderResult
    {
        public int Index { get; set; }
        /// <summary>
        /// 解码的内容
        /// </summary>
        public string CodeContent { get; set; } = string.Empty;
        /// <summary>
        /// 解码的码的旋转矩形
        /// </summary>
        public VPRectAffine CodeRect { get; set; }
        /// <summary>
        /// 中心点
        /// </summary>
        public VPPoint CodeCenterPoint { get; set; } = new VPPoint(0, 0);
        /// <summary>
        /// 左上角的点
        /// </summary>
        public VPPoint LeftTopPoint { get; set; } = new VPPoint(0, 0);
        /// <summary>
        /// Read-only shortcuts to CodeCenterPoint; they throw if CodeCenterPoint is set to null.
        /// </summary>
        public double CenterX { get => CodeCenterPoint.X; }
        public double CenterY { get => CodeCenterPoint.Y; }
        /// <summary>
        /// 解码的旋转角度
        /// </summary>
        public double CodeAngle { get; set; }
    }
}
