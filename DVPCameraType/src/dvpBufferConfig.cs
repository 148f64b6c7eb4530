/*
 * Holds the frame buffer settings passed to the camera as one struct: how frames are kept, queue
 * length, what to do when the queue is full, and compact allocation.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// The bool fields have no MarshalAs, so they marshal as 4-byte values by default; reserved is
    /// marshaled inline as 32 Int32 values.
    /// </summary>
    public struct dvpBufferConfig
    {
        /// <summary>
        /// 缓存工作模式
        /// </summary>
        [Description("缓存工作模式")]
        public dvpBufferMode mode;
        /// <summary>
        /// 缓存队列大小
        /// </summary>
        [Description("缓存队列大小")]
        public UInt32 uQueueSize;
        /// <summary>
        /// 缓存队列满时，是否丢弃新产生的帧
        /// </summary>
        [Description("缓存队列满时，是否丢弃新产生的帧")]
        public bool bDropNew;
        /// <summary>
        /// 紧凑缓存的内存申请
        /// </summary>
        [Description("紧凑缓存的内存申请")]
        public bool bLite;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =32)]
        public Int32[] reserved;
    }
}
