/*
 * Holds a camera's settings and converts them to and from an XML element: scalar settings become
 * attributes on one element, and the AOI and crop rectangles become nested child elements. The
 * base class drives the process through the overridden DoDeserialize, DoSerialize and OnReset
 * hooks. Each Int32RegionInfo keeps two sets of values: its current rectangle and transform, and a
 * set of defaults. Deserialize and UpdateDefaultSize/UpdateDefaultTransform write the defaults,
 * and Reset copies the defaults back into the current values. A reset therefore restores whichever
 * defaults were written last.
 */
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
namespace DALMELIO.Services.Zalnovio.Device.Camera
{
    /// <summary>
    /// 相机设置基类
    /// </summary>
    public abstract class CameraSettingBase : DeviceInputSettingBase
    {
        #region -- 私有变量（XML节点定义） --
        /// <summary>
        /// XML节点：序列号
        /// </summary>
        private const string SegSN = "SN";

        /// <summary>
        /// XML节点：图像格式
        /// </summary>
        private const string SegFormat = "Format";

        /// <summary>
        /// XML节点：是否使用硬触发
        /// </summary>
        private const string SegIsHardTrigger = "IsHardTrigger";

        /// <summary>
        /// XML节点：硬触发采集图像数量
        /// </summary>
        private const string SegHardTriggerNum = "HardImageNum";

        /// <summary>
        /// XML节点：相机伽马系数
        /// </summary>
        private const string SegGamma = "Gamma";

        /// <summary>
        /// XML节点：相机增益
        /// </summary>
        private const string SegGain = "Gain";

        /// <summary>
        /// XML节点：相机曝光
        /// </summary>
        private const string SegExposure = "Exposure";

        /// <summary>
        /// XML节点：相机目标亮度
        /// </summary>
        private const string SegTargetBrightness = "TargetBrightness";

        /// <summary>
        /// XML节点：相机硬触发源
        /// </summary>
        private const string SegTriggerSource = "HardTriggerSource";

        /// <summary>
        /// XML节点：相机触发激发方式
        /// </summary>
        private const string SegTriggerActivation = "HardTriggerActivation";

        /// <summary>
        /// XML节点：相机采图间隔
        /// </summary>
        private const string SegGrabberInterval = "GrabberInterval";

        /// <summary>
        /// XML节点：相机硬触发延时
        /// </summary>
        private const string SegHardTriggerDelay = "HardTriggerDelay";

        /// <summary>
        /// XML节点：采图时是否已经采了第一张图
        /// </summary>
        private const string SegIsFirstConnect = "IsFirstConnect";

        /// <summary>
        /// XML节点：是否执行白平衡
        /// </summary>
        private const string SegIsWhiteBalance = "IsWhiteBalance";

        /// <summary>
        /// XML节点：相机行触发激发时间
        /// </summary>
        private const string SegLineDebouncerTime = "LineDebouncerTime";

        /// <summary>
        /// XML节点：相机帧率
        /// </summary>
        private const string SegAcquisitionFrequency = "AcquisitionFrequency";

        /// <summary>
        /// XML节点：AOI区域
        /// </summary>
        private const string SegAOIRegion = "AOIRegion";

        /// <summary>
        /// XML节点：Crop区域
        /// </summary>
        private const string SegCropRegion = "CropRegion";

        /// <summary>
        /// XML节点：自动曝光方式
        /// </summary>
        private const string SegAutoExposureType = "AutoExposureType";

        /// <summary>
        /// XML节点：是否连续采图
        /// </summary>
        private const string SegIsAcquisitionStart = "IsAcquisitionStart";

        /// <summary>
        /// XML节点：是否线连续采图
        /// </summary>
        private const string SegIsLineStart = "IsLineStart";

        /// <summary>
        /// XML节点：是否开启与光源控制器的同步频闪拍照
        /// </summary>
        private const string SegIsStroboscopicPhoto = "IsStroboscopicPhoto";

        /// <summary>
        /// XML节点：重连最大次数
        /// </summary>
        private const string SegReConnecTimes = "ReConnecTimes";

        /// <summary>
        /// XML节点：重连次数间隔
        /// </summary>
        private const string SegReConnectInterval = "ReConnectInterval";

        /// <summary>
        /// XML节点：绑定的光源控制器通道
        /// </summary>
        private const string SegStroboscopicPhotoLine = "StroboscopicPhotoLine";

        /// <summary>
        /// 默认采图间隔（毫秒）
        /// </summary>
        private const int DefaultGrabberInterval = 250;
        #endregion

        #region -- 属性 --
        /// <summary>
        /// 相机序列号
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 图像格式
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// 是否是第一次连接相机
        /// </summary>
        public bool IsFirstConnect { get; set; } = true;

        /// <summary>
        /// 相机伽马系数
        /// </summary>
        public double Gamma { get;set; } = 1.0;

        /// <summary>
        /// 相机曝光时间
        /// </summary>
        public double Exposure { get; set; }

        /// <summary>
        /// 增益值
        /// </summary>
        public double Gain { get; set; }

        /// <summary>
        /// 目标亮度
        /// </summary>
        public double TargetBrightness { get; set; }

        /// <summary>
        /// 采图间隔
        /// </summary>
        public int GrabberInterval { get; set; } = DefaultGrabberInterval;

        /// <summary>
        /// 是否执行白平衡
        /// </summary>
        public bool IsWhiteBalance { get; set; }

        /// <summary>
        /// 相机的行触发激发时间 us
        /// </summary>
        public double LineDebouncerTime { get; set; }

        /// <summary>
        /// AOI区域
        /// </summary>
        public Int32RegionInfo AOIRegion { get; }

        /// <summary>
        /// CROP区域
        /// </summary>
        public Int32RegionInfo CropRegion { get; }

        /// <summary>
        /// 相机自动曝光方式
        /// </summary>
        public CameraExposureAutoEnum AutoExposureType { get; set; }

        /// <summary>
        /// 是否使用硬触发（用于开启关闭连续采图）
        /// </summary>
        public bool IsHardTrigger { get; set; }

        /// <summary>
        /// 硬触发采图数量
        /// </summary>
        public int HardImageNum { get; set; } = 10;

        /// <summary>
        /// 相机硬触发延时
        /// </summary>
        public double HardTriggerDelay { get; set; }

        /// <summary>
        /// 相机硬触发源
        /// </summary>
        public CameraTriggerSourceEnum HardTriggerSource { get; set; }

        /// <summary>
        /// 相机触发激发方式
        /// </summary>
        public CameraTriggerActivationEnum HardTriggerActivation { get; set; }

        /// <summary>
        /// 采集开关
        /// </summary>
        public bool IsAcquisitionStart { get; set; }

        /// <summary>
        /// 采集帧率
        /// </summary>
        public double AcquisitionFrequency { get; set; }

        /// <summary>
        /// 线驱动
        /// </summary>
        public bool IsLineStart { get; set; }

        /// <summary>
        /// 是否开启与光源控制器的同步频闪拍照
        /// </summary>
        public bool IsStroboscopicPhoto { get; set; }

        /// <summary>
        /// 绑定的光源控制器通道
        /// </summary>
        public string StroboscopicOutput { get; set; }

        /// <summary>
        /// 重连最大次数
        /// </summary>
        public int ReConnecTimes { get; set; } = 5;

        /// <summary>
        /// 重连次数间隔
        /// </summary>
        public int ReConnectInterval { get; set; } = 5000;
        #endregion

        #region -- 构造方法 --
        /// <summary>
        /// 构造方法
        /// </summary>
        public CameraSettingBase()
        {
            // Both regions are created once here and exposed through getter-only properties, so
            // the instances are never replaced. Deserialization and reset change them in place,
            // and any reference a caller already holds stays valid.
            AOIRegion = new Int32RegionInfo();
            CropRegion = new Int32RegionInfo();
        }
        #endregion

        #region -- 重载方法 --
        /// <summary>
        /// 从XML对象中反序列化
        /// </summary>
        /// <param name="ele">待反序列化的XML对象</param>
        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            // Each scalar is read from an attribute on this element, with the second argument as
            // the default value. Every property is reassigned on every load, so nothing from an
            // earlier load survives.
            SN = ele.GetAttributeValue(SegSN, string.Empty);
            Format = ele.GetAttributeValue(SegFormat, string.Empty);
            IsHardTrigger = ele.GetAttributeValue(SegIsHardTrigger, false);
            // A missing attribute gives 0 here, while the property initializer and OnReset both
            // use 10. A document without this attribute therefore loads as 0 images.
            HardImageNum = ele.GetAttributeValue(SegHardTriggerNum, 0);
            Gamma = ele.GetAttributeValue(SegGamma, 1.0);
            Gain = ele.GetAttributeValue(SegGain, 0.0);
            TargetBrightness = ele.GetAttributeValue(SegTargetBrightness, 0.0);
            Exposure = ele.GetAttributeValue(SegExposure, 0.0);
            // For the two trigger enums, the current property value is passed as the default. A
            // missing attribute leaves whatever the property already held, for example Software
            // and RisingEdge after OnReset.
            HardTriggerSource = ele.GetAttributeValue(SegTriggerSource, HardTriggerSource);
            HardTriggerActivation = ele.GetAttributeValue(SegTriggerActivation, HardTriggerActivation);
            // A missing interval falls back to the shared 250 ms constant, the same value used by
            // the property initializer and by OnReset.
            GrabberInterval = ele.GetAttributeValue(SegGrabberInterval, DefaultGrabberInterval);
            HardTriggerDelay = ele.GetAttributeValue(SegHardTriggerDelay, 0.0);
            // Unlike the other flags, this one defaults to true when absent, which matches its
            // initializer and OnReset.
            IsFirstConnect = ele.GetAttributeValue(SegIsFirstConnect, true);
            IsWhiteBalance = ele.GetAttributeValue(SegIsWhiteBalance, false);
            LineDebouncerTime = ele.GetAttributeValue(SegLineDebouncerTime, 0.0);
            AcquisitionFrequency = ele.GetAttributeValue(SegAcquisitionFrequency, 0.0);
            // A missing exposure mode loads as Continuous, the same value OnReset assigns.
            AutoExposureType = ele.GetAttributeValue(SegAutoExposureType, CameraExposureAutoEnum.Continuous);
            IsAcquisitionStart = ele.GetAttributeValue(SegIsAcquisitionStart, false);
            IsLineStart = ele.GetAttributeValue(SegIsLineStart, false);
            IsStroboscopicPhoto = ele.GetAttributeValue(SegIsStroboscopicPhoto, false);
            // The cast picks the string overload, so a missing channel loads as null. DoSerialize
            // writes null out as an empty string, so after one save and load the value becomes
            // empty rather than null.
            StroboscopicOutput = ele.GetAttributeValue(SegStroboscopicPhotoLine, (string)null);
            // The reconnect interval and the reconnect count fall back to 5000 and 5, the same
            // values as their initializers and OnReset.
            ReConnectInterval = ele.GetAttributeValue(SegReConnectInterval, 5000);
            ReConnecTimes = ele.GetAttributeValue(SegReConnecTimes, 5);

            // 反序列化AOI区域
            if (ele.Element(SegAOIRegion) != null)
            {
                // The expected layout is an AOIRegion wrapper containing a Region child, matching
                // what DoSerialize writes. If the wrapper is missing, the AOI keeps its current
                // values and its defaults.
                AOIRegion.Deserialize(ele.Element(SegAOIRegion).Element(Int32RegionInfo.SegRegion));
            }

            // 反序列化Crop区域
            if (ele.Element(SegCropRegion) != null)
            {
                // This follows the same wrapper-then-Region layout as the AOI. Loading also
                // overwrites the crop defaults, so a later Reset returns to the loaded rectangle.
                CropRegion.Deserialize(ele.Element(SegCropRegion).Element(Int32RegionInfo.SegRegion));
            }

            // The flag is checked first so the message is built only when debug logging is on.
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(Core.Enums.VPModule.ZALNOVIO, nameof(CameraSettingBase), "DoDeserialize done.");
        }

        /// <summary>
        /// 转换为XML对象
        /// </summary>
        /// <returns>序列化后的XML对象</returns>
        protected override System.Xml.Linq.XElement DoSerialize()
        {
            // The root element takes its name from SegSetting. Every camera setting is written
            // onto it as an attribute under the same names DoDeserialize reads, which keeps the
            // two methods symmetric.
            var root = new System.Xml.Linq.XElement(SegSetting);
            // Null strings are written as empty strings. On reload they come back as empty, not
            // null.
            root.SetAttributeValue(SegSN, SN ?? string.Empty);
            root.SetAttributeValue(SegFormat, Format ?? string.Empty);
            root.SetAttributeValue(SegIsHardTrigger, IsHardTrigger);
            root.SetAttributeValue(SegHardTriggerNum, HardImageNum);
            root.SetAttributeValue(SegGamma, Gamma);
            root.SetAttributeValue(SegGain, Gain);
            root.SetAttributeValue(SegExposure, Exposure);
            root.SetAttributeValue(SegTargetBrightness, TargetBrightness);
            // The enums are passed to SetAttributeValue as objects, so their text form is stored.
            // DoDeserialize reads them back through the enum-typed overload.
            root.SetAttributeValue(SegTriggerSource, HardTriggerSource);
            root.SetAttributeValue(SegTriggerActivation, HardTriggerActivation);
            root.SetAttributeValue(SegGrabberInterval, GrabberInterval);
            root.SetAttributeValue(SegHardTriggerDelay, HardTriggerDelay);
            root.SetAttributeValue(SegIsFirstConnect, IsFirstConnect);
            root.SetAttributeValue(SegIsWhiteBalance, IsWhiteBalance);
            root.SetAttributeValue(SegLineDebouncerTime, LineDebouncerTime);
            root.SetAttributeValue(SegAcquisitionFrequency, AcquisitionFrequency);
            root.SetAttributeValue(SegAutoExposureType, AutoExposureType);
            root.SetAttributeValue(SegIsAcquisitionStart, IsAcquisitionStart);
            root.SetAttributeValue(SegIsLineStart, IsLineStart);
            root.SetAttributeValue(SegIsStroboscopicPhoto, IsStroboscopicPhoto);
            // The property name and the XML attribute name differ. The value is stored under
            // StroboscopicPhotoLine, which is the name DoDeserialize reads.
            root.SetAttributeValue(SegStroboscopicPhotoLine, StroboscopicOutput ?? string.Empty);
            root.SetAttributeValue(SegReConnecTimes, ReConnecTimes);
            root.SetAttributeValue(SegReConnectInterval, ReConnectInterval);

            // 序列化AOI区域
            var aoi = new System.Xml.Linq.XElement(SegAOIRegion);
            // The wrapper is attached before its Region child is added. This works because LINQ to
            // XML adds a parentless element by reference, so later changes to aoi still appear
            // under root.
            root.Add(aoi);
            aoi.Add(AOIRegion.Serialize());

            // 序列化Crop区域
            var crop = new System.Xml.Linq.XElement(SegCropRegion);
            root.Add(crop);
            crop.Add(CropRegion.Serialize());

            // This uses the same guarded debug trace as DoDeserialize.
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(Core.Enums.VPModule.ZALNOVIO, nameof(CameraSettingBase), "DoSerialize done.");

            // The returned element contains two child elements, AOIRegion and CropRegion, each
            // wrapping one Region element.
            return root;
        }

        /// <summary>
        /// 初始化缺省图像大小
        /// </summary>
        /// <param name="x">图像的最小列坐标</param>
        /// <param name="y">图像的最小行坐标</param>
        /// <param name="width">图像宽</param>
        /// <param name="height">图像高</param>
        public void UpdateDefaultSize(int x, int y, int width, int height)
        {
            // Only the crop region's defaults change here. The current crop stays the same until
            // OnReset runs. The AOI defaults are not touched by this method.
            CropRegion.UpdateDefaultSize(x,y,width,height);
        }

        /// <summary>
        /// 图像变换类型
        /// </summary>
        /// <param name="transform">传入的图像变换类型</param>
        public void UpdateDefaultTransform(CameraTransformEnum transform)
        {
            // As with the size, only the crop's default transform is stored. The current Transform
            // is applied on the next OnReset.
            CropRegion.UpdateDefaultTransform(transform);
        }

        /// <summary>
        /// 恢复默认值
        /// </summary>
        protected override void OnReset()
        {
            // The base reset runs first, and then every camera setting is set back to its default.
            base.OnReset();
            // These literal defaults repeat the property initializers and the fallbacks used in
            // DoDeserialize. A change to one default must be made in each of those places.
            Exposure = 0.0;
            Gain = 0.0;
            Gamma = 1.0;
            TargetBrightness = 0.0;
            GrabberInterval = DefaultGrabberInterval;
            IsWhiteBalance = false;
            LineDebouncerTime = 0;
            // Region reset does not zero the rectangles. It copies each region's stored defaults
            // back, which come from the last Deserialize or
            // UpdateDefaultSize/UpdateDefaultTransform call.
            AOIRegion.Reset();
            CropRegion.Reset();
            // Continuous matches the default DoDeserialize uses when the attribute is missing.
            AutoExposureType = CameraExposureAutoEnum.Continuous;
            IsHardTrigger = false;
            HardImageNum = 10;
            HardTriggerDelay = 0.0;
            // These two values later act as the load fallbacks for the trigger attributes, because
            // DoDeserialize passes the current property values as defaults.
            HardTriggerSource = CameraTriggerSourceEnum.Software;
            HardTriggerActivation = CameraTriggerActivationEnum.RisingEdge;
            IsAcquisitionStart = false;
            AcquisitionFrequency = 0.0;
            IsLineStart = false;
            IsStroboscopicPhoto = false;
            // Reset sets an empty string here, while a load with the attribute missing yields
            // null.
            StroboscopicOutput = string.Empty;
            ReConnecTimes = 5;
            ReConnectInterval = 5000;
            IsFirstConnect = true;

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(Core.Enums.VPModule.ZALNOVIO, nameof(CameraSettingBase), "Reset done.");
        }
        #endregion

    }

    /// <summary>
    /// 面阵相机的图像基本信息
    /// </summary>
    public class Int32RegionInfo : DALMELIO.Models.Base.Specific.ISerialize
    {
        /// <summary>
        /// XML节点: 图像信息
        /// </summary>
        public const string SegRegion = "Region";

        /// <summary>
        /// 坐标X
        /// </summary>
        public int X { get; set; }
        /// <summary>
        /// 坐标Y
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 变换类型
        /// </summary>
        public CameraTransformEnum Transform { get; set; }

        #region IDaserialize 接口实现

        /// <summary>
        /// 从XML对象中反序列化
        /// </summary>
        public void Deserialize(System.Xml.Linq.XElement ele)
        {
            // Each chained assignment sets both the current value and its default. After loading
            // X=100, Width=800, a Reset restores 100 and 800, not any size given earlier to
            // UpdateDefaultSize. Missing attributes read as 0, and a missing transform reads as
            // None.
            DefaultCropX = X = ele.GetAttributeValue("X", 0);
            DefaultCropY = Y = ele.GetAttributeValue("Y", 0);
            DefaultCropWidth = Width = ele.GetAttributeValue("Width", 0);
            DefaultCropHeight = Height = ele.GetAttributeValue("Height", 0);
            // The stored default transform is replaced as well, so a Reset after loading keeps the
            // loaded transform.
            DefaultTransform = Transform = ele.GetAttributeValue("Transform", CameraTransformEnum.None);
        }

        /// <summary>
        /// 转换为XML对象
        /// </summary>
        /// <returns>序列化后的XML对象</returns>
        public System.Xml.Linq.XElement Serialize()
        {
            // Only the current values are written, under the same attribute names Deserialize
            // reads. The defaults are not written, so after a reload they equal the saved current
            // values.
            var root = new System.Xml.Linq.XElement(SegRegion);
            root.SetAttributeValue("X", X);
            root.SetAttributeValue("Y", Y);
            root.SetAttributeValue("Width", Width);
            root.SetAttributeValue("Height", Height);
            // The transform enum is stored as text and read back through the enum overload in
            // Deserialize.
            root.SetAttributeValue("Transform", Transform);
            return root;
        }
        #endregion

        /// <summary>
        /// 恢复默认值
        /// </summary>
        public void Reset()
        {
            // The current rectangle and transform are restored from the defaults. Before any
            // Deserialize or Update call, every default is zero or default(CameraTransformEnum).
            X = DefaultCropX;
            Y = DefaultCropY;
            Width = DefaultCropWidth;
            Height = DefaultCropHeight;
            Transform = DefaultTransform;
        }

        #region 变量

        /// <summary>
        /// 默认水平坐标
        /// </summary>
        private int DefaultCropX;

        /// <summary>
        /// 默认垂直坐标
        /// </summary>
        private int DefaultCropY;

        /// <summary>
        /// 默认宽
        /// </summary>
        private int DefaultCropWidth;

        /// <summary>
        /// 默认高
        /// </summary>
        private int DefaultCropHeight;

        /// <summary>
        /// 默认变换类型
        /// </summary>
        private CameraTransformEnum DefaultTransform;
        #endregion

        /// <summary>
        /// 赋值相机当前AOI的所有坐标
        /// </summary>
        /// <param name="x">图像的最小列坐标</param>
        /// <param name="y">图像的最小行坐标</param>
        /// <param name="width">图像宽</param>
        /// <param name="height">图像高</param>
        public void UpdateDefaultSize(int x, int y, int width, int height)
        {
            // Only the defaults are replaced. For example, UpdateDefaultSize(0, 0, 1920, 1080)
            // leaves X, Y, Width and Height unchanged until Reset copies these numbers into them.
            DefaultCropX = x;
            DefaultCropY = y;
            DefaultCropWidth = width;
            DefaultCropHeight = height;
        }

        /// <summary>
        /// 缺省图像变换类型
        /// </summary>
        /// <param name="transform">传入的图像变换类型</param>
        public void UpdateDefaultTransform(CameraTransformEnum transform)
        {
            // Like the size defaults, this takes effect on the current Transform only when Reset
            // runs.
            DefaultTransform = transform;
        }
    }
}
