/*
 * Declares the interfaces and constant sets that the rest of the library builds on. They cover
 * image streaming with its start, stop, buffer and statistics calls, triggering, saved user sets,
 * USB device and interface details, an internal YUV conversion worker and a display zoom. The file
 * holds no logic. It fixes the shape of each contract: which calls return a bool, which events
 * carry which argument types, and the numeric values behind each enum member.
 */
using System;
using System.Runtime.InteropServices;
using CLIDelegate;
using System.Drawing;


namespace ThridLibray
{
    /// <summary>
    /// Four Start overloads combine an optional Int64 frame limit with an optional grab strategy
    /// and loop type. Stop, the buffer and packet setters and clearFrameBuffer each report their
    /// outcome as a bool.
    /// </summary>
    public interface IStream : IDisposable
    {
        bool IsStart { get; }
        bool Start();
        bool Start(Int64 maxImages);
        bool Start(GrabStrategyEnum strategy, GrabLoop grabLoopType);
        bool Start(Int64 maxImages, GrabStrategyEnum strategy, GrabLoop grabLoopType);
        /// <summary>
        /// Takes the handler and its parameter as raw IntPtr values, unlike the ImageGrabbed event,
        /// which hands GrabbedEventArgs to managed handlers.
        /// </summary>
        void AddGrabbedHandler(IntPtr pHandle, IntPtr pParam);
        bool Stop();
        bool SetBufferCount(int nCount);
        bool setInterPacketTimeout(int nTimeout);
        bool setSingleResendMaxPacketNum(int nMaxPacketNum);
        bool setMaxLostPacketNum(int nMaxLostPacketNum);
        IStreamStatisticsInfo getStatisticsInfo();
        bool resetStatisticsInfo();
        bool clearFrameBuffer();
        event EventHandler<EventArgs> GrabStarted;
        event EventHandler<EventArgs> GrabStoped;
        event EventHandler<GrabbedEventArgs> ImageGrabbed;
        bool SetImageRotate(ImageRotateEnum Angle);
    }

    public interface IStreamEventArgs
    {
        UInt64 BlockID { get; }
        UInt32 Channel { get; }
        UInt64 Timestamp { get; }
        StreamEventStatus StreamEventStatus { get; }
    }
    /// <summary>
    /// Every counter has a setter as well as a getter, so any holder of this interface can
    /// overwrite the figures that getStatisticsInfo returned.
    /// </summary>
    public interface IStreamStatisticsInfo
    {
        UInt32 ImageError { get; set; }
        UInt32 LostPacketBlock { get; set; }
        UInt32 ImageReceived { get; set; }
        double Fps { get; set; }
        double Bandwidth { get; set; }
    }

    public interface IStringItem
    {
        string Item { get; set; }
    }

    public interface IStringName
    {
        string Name { get; }
    }

    public interface IStringParameter : IDisposable
    {
        string GetValue();
        bool SetValue(string value);
    }
    public interface ITimeRecord : IDisposable
    {
        void TagBegin();
        void TagEnd(string message);
    }

    public interface ITrigger : IDisposable
    {
        bool Open(string source);
        bool Open(string source, int frameCount);
        bool Start();
        bool Close();
        bool ExecuteSoftwareTrigger();

        bool IsOpen { get; }
    }

    public interface IUsbDeviceInfo
    {
        string ConfigurationValid { get; set; }
        string GenCPVersion { get; set; }
        string U3VVersion { get; set; }
        string DeviceGUID { get; set; }
        string FamilyName { get; set; }
        string U3VSerialNumber { get; set; }
        bool isLowSpeedSupported { get; set; }
        bool isFullSpeedSupported { get; set; }
        bool isHighSpeedSupported { get; set; }
        bool isSuperSpeedSupported { get; set; }
        string Speed { get; set; }
        string MaxPower { get; set; }
        bool isDriverInstalled { get; set; }
        int Index { get; set; }
    }

    public interface IUsbInterfaceInfo
    {
        string Description { get; set; }
        string VendorID { get; set; }
        string DeviceID { get; set; }
        string SubsystemID { get; set; }
        string Revision { get; set; }
        string Speed { get; set; }
        int Index { get; set; }
    }

    /// <summary>
    /// Current is both read and written as a UserSetType, while Save takes its target set as an
    /// argument rather than using Current.
    /// </summary>
    public interface IUserSet : IDisposable
    {
        bool Restore();
        UserSetType Current { get; set; }
        bool IsAvailable();
        bool Save(UserSetType type);
    }

    /// <summary>
    /// Raw frames go in through Schedule as GrabbedRawData, and converted results come out through
    /// the YUVImaged event.
    /// </summary>
    internal interface IYUVConveretThread : IDisposable
    {
        void Start();
        void Stop();
        event EventHandler<YUVConvertEvetnArgs> YUVImaged;
        bool IsStart { get; }
        void Schedule(GrabbedRawData data);
    }

    /// <summary>
    /// The members are numbered 0 and 1 implicitly, so default(ImageFlipEnum) is flipToVertical.
    /// </summary>
    public enum ImageFlipEnum
    {
        flipToVertical,
        flipToHorizontal
    }
    /// <summary>
    /// Image Rotation Angle
    /// </summary>
    public enum ImageRotateEnum
    {
        /// <summary>
        /// no Rotation
        /// </summary>
        noRotation,
        /// <summary>
        /// 90 Degrees
        /// </summary>
        rotation90Degrees,
        /// <summary>
        /// 180 Degrees
        /// </summary>
        rotation180Degrees,
        /// <summary>
        /// 270 Degrees
        /// </summary>
        rotation270Degrees
    }
    /// <summary>
    /// The values 0, 1 and 2 are not separate bits, so each names one BMP layout on its own.
    /// Because grayscale is 0, default(ImageType) reads as the 8-bit grayscale layout.
    /// </summary>
    [Flags]
    [Serializable]
    internal enum ImageType
    {
        IT_BMP_8_GAY = 0,/*Grayscale image 8位BMP图像*/
        IT_BMP_24 = 1,/*24 bit color image 24位BMP图像*/
        IT_BMP_32 = 2,/*32 bit color image 32位BMP图像*/
    }
    /// <summary>
    /// Daily is implicitly 0, so it is the value an unset LogType field holds.
    /// </summary>
    public enum LogType
    {
        Daily,
        Weekly,
        Monthly,
        Annually
    }
    public enum MessageType
    {
        UnKnown,
        Information,
        Warnning,
        Debug,
        Error
    }

    /// <summary>
    /// Numbering runs consecutively from 0x9001 to 0x9006, so default(MsgChannelEvent), which is 0,
    /// matches no named event.
    /// </summary>
    public enum MsgChannelEvent
    {
        //曝光结束事件
        MSG_CHANNEL_EVENT_EXPOSURE_END = 0x9001,
        //触发硬触发事件
        MSG_CHANNEL_EVENT_FRAME_TRIGGER = 0x9002,
        //开始帧曝光事件
        MSG_CHANNEL_EVENT_FRAME_START = 0x9003,
        //开始采集事件
        MSG_CHANNEL_EVENT_ACQ_START = 0x9004,
        //触发软触发事件
        MSG_CHANNEL_EVENT_ACQ_TRIGGER = 0x9005,
        //讀出结束
        MSG_CHANNEL_EVENT_DATA_READ_OUT = 0x9006
    }
    /// <summary>
    /// The top byte separates mono (0x01) from color (0x02), and bits 16 to 23 hold the bits per
    /// pixel: 0x000C0000 is 12 &lt;&lt; 16 and 0x00300000 is 48 &lt;&lt; 16. For example,
    /// GVSP_PIX_MONO | GVSP_PIX_OCCUPY8BIT is 0x01080000, and (value &amp; 0x00FF0000) &gt;&gt; 16
    /// gives back 8.
    /// </summary>
    internal struct PixelParam
    {
        public const int GVSP_PIX_MONO = 0x01000000;
        public const int GVSP_PIX_RGB = 0x02000000;
        /// <summary>
        /// Same value as GVSP_PIX_RGB, so the two names are interchangeable in any comparison.
        /// </summary>
        public const int GVSP_PIX_COLOR = 0x02000000;
        public const int GVSP_PIX_OCCUPY1BIT = (0x00010000);
        public const int GVSP_PIX_OCCUPY2BIT = (0x00020000);
        public const int GVSP_PIX_OCCUPY4BIT = (0x00040000);
        public const int GVSP_PIX_OCCUPY8BIT = (0x00080000);
        public const int GVSP_PIX_OCCUPY12BIT = (0x000C0000);
        public const int GVSP_PIX_OCCUPY16BIT = (0x00100000);
        public const int GVSP_PIX_OCCUPY24BIT = (0x00180000);
        public const int GVSP_PIX_OCCUPY32BIT = (0x00200000);
        public const int GVSP_PIX_OCCUPY36BIT = (0x00240000);
        public const int GVSP_PIX_OCCUPY48BIT = (0x00300000);
    }
    /// <summary>
    /// Numbering starts at 1, so 0, which is also default(StreamEventStatus), matches no status.
    /// </summary>
    public enum StreamEventStatus
    {
        EN_EVENT_STATUS_NORMAL = 1,
        EN_EVENT_STATUS_LOST_FRAME = 2,
        EN_EVENT_STATUS_LOST_PACKET = 3,
        EN_EVENT_STATUS_IMAGE_ERROR = 4,
        EN_EVENT_STATUS_CHANNEL_ERROR = 5
    }
    internal enum TriggerFrameEnum
    {
        SignalFrameTrigger,
        MultiFrameTrigger
    }
    /// <summary>
    /// userSetInvalid has the implicit value 3 and comes after the three usable sets, which are
    /// numbered 0 to 2.
    /// </summary>
    public enum UserSetType
    {
        userSetDefault,
        userSet1,
        userSet2,
        userSetInvalid,
    }
    /// <summary>
    /// Sequential layout keeps x before y in memory as two Int64 fields, 16 bytes in all, and
    /// marshalling relies on that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    internal struct VRPoint
    {
        public Int64 x;
        public Int64 y;
    }
    /// <summary>
    /// VR_SUCCESS is 0, so a zero result and default(VideoRenderErr) both mean success. The other
    /// codes run from 1 to 7 as plain numbers rather than combinable bits.
    /// </summary>
    [Serializable]
    [Flags]
    internal enum VideoRenderErr
    {
        VR_SUCCESS = 0, //操作成功  
        VR_ILLEGAL_PARAM = 1, //非法参数 
        VR_ERROR_ORDER = 2, //错误顺序 
        VR_NO_MEMORY = 3, //分配内存失败 
        VR_NOT_SUPPORT = 4, // -不支持该功能 
        VR_D3D_PRESENT_FAILED = 5, //D3D说明操作失败 
        VR_GDI_CREATE_OBJ_FAILED = 6,//GDI没有创建成功 
        VR_DEFAULT_FONT_NOT_EXIT = 7//默认字体不存在 
    }
    [Serializable]
    [Flags]
    internal enum VideoRenderMode
    {
        VR_MODE_D3D = 0,
        VR_MODE_GDI = 1
    }
}
namespace ThridLibray.GrabImageDisplay
{
    /// <summary>
    /// InitImageGrabRect takes the image size and the largest display rectangle, and DisplayWidth
    /// and DisplayHeight expose the resulting display size. ZoomIn and ZoomOut take a centre Point,
    /// Offset takes a pixel delta, and ReduceImage returns a Bitmap built from the one passed in.
    /// </summary>
    internal interface IImageZoom : IDisposable
    {
        void InitImageGrabRect(int ImageWidth, int ImageHeight, int MaxDisplayRectWidth, int MaxDisplayRectHeight);
        int DisplayWidth { get; }
        int DisplayHeight { get; }
        void ZoomIn(Point CenterPoint);
        void ZoomOut(Point CenterPoint);
        void Offset(int dx, int dy);
        void Reset();
        Bitmap ReduceImage(Bitmap OriBmp);
    }
}
