using System;
using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 图像帧（带有数据）
    /// </summary>
    public struct dvpFrameBuffer
    {
        /// <summary>
        /// 帧信息
        /// </summary>
        [Description("帧信息")]
        public dvpFrame frame;
        /// <summary>
        /// 图像数据首地址
        /// </summary>
        [Description("图像数据首地址")]
        public IntPtr pData;
    }
}
