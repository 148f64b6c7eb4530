using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 浮点点数
    /// </summary>
    public struct dvpPoint2f
    {
        /// <summary>
        /// 横坐标
        /// </summary>
        [Description("横坐标")]
        public float X;
        /// <summary>
        /// 纵坐标
        /// </summary>
        [Description("纵坐标")]
        public float Y;
    }
}
