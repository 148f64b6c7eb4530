/*
 * Shared camera behaviour built on the device base. It fixes the device group and feature code,
 * builds typed settings and a visitor through two abstract factory methods, and drives that
 * visitor through open, parameter push, grab and teardown. OnInitialize opens the visitor by
 * serial number, pushes the format, connects and marks the device Opened. OnUnInitialize reverses
 * those steps and marks it Closed, and both then run the base step. Snap grabs only while Status
 * is Opened; otherwise it may first try a reconnect, and on failure it returns an ImageDataImpl
 * carrying a translated message. Images passed to the two Raise methods are published through two
 * events, and each subscriber is invoked asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera
{
    /// <summary>
    /// 相机基类
    /// </summary>
    public abstract class CameraBase : DeviceBase, ICamera, IDeviceDataReceivedEvent
    {
        /// <summary>
        /// 相机指令
        /// </summary>
        public IList<string> Commands { get; } = new List<string>();

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="name"></param>
        protected CameraBase(string name) : base(name)
        {
        }

        /// <inheritdoc/>
        public sealed override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.Camera;

        /// <inheritdoc/>
        public sealed override FeatureCodeType FeatureCode => FeatureCodeType.LuBanV4Camera;

        /// <summary>
        /// 接收数据的类型
        /// </summary>
        public virtual Type ReceiveDataType => typeof(IBitmap);

        /// <summary>
        /// 相机数据接收事件
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> DataReceivedEvent;

        /// <summary>
        /// 相机取像完成事件
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;

        /// <inheritdoc/>
        protected sealed override IDeviceInputSetting CreateSetting() => CreateCameraSetting();

        /// <inheritdoc/>
        protected sealed override IDeviceVisitor CreateVisitor() => CreateCameraVisitor();

        /// <summary>
        /// Create the setting
        /// </summary>
        /// <returns></returns>
        protected abstract CameraSettingBase CreateCameraSetting();

        /// <summary>
        /// Create the visitor
        /// </summary>
        /// <returns></returns>
        protected abstract ICameraVisitor CreateCameraVisitor();

        /// <summary>
        /// Get the visitor
        /// </summary>
        public new ICameraVisitor Visitor => base.Visitor as ICameraVisitor;

        /// <summary>
        /// Grabs one image with the given timeout. When the device is not Opened, it either fails
        /// at once or checks the configured serial number (and the format, for cameras of the
        /// interface tested below) before calling EnsureDeviceConnected.
        /// </summary>
        public IImageData Snap(uint timeout)
        {
            // 设备状态非正常初始化，并且允许尝试连接设备
            if (Status != DeviceStatus.Opened)
            {
                // Without the reconnect flag, a closed camera fails fast with the translated
                // not-connected message instead of attempting to open it.
                if (!_tryConneteDevice)
                    return new ImageDataImpl($"{TranslateHelper.Translate("Device.NotConnected", true, false)}");

                // Setting must be a CameraSettingBase: the as-cast gives null otherwise, and
                // reading SN below would throw NullReferenceException.
                var cameraSetting = this.Setting as CameraSettingBase;

                // A connection attempt needs a serial number, so a null or empty SN returns the
                // translated not-configured template with "SN" filled into its placeholder.
                if (string.IsNullOrEmpty(cameraSetting.SN))
                    return new ImageDataImpl(
                        $"{string.Format(TranslateHelper.Translate("Camera.NotConfig", true, false), "SN")}");
                // Cameras implementing this interface also need a format name, and missing it
                // yields the same template filled with "Format".
                if (this is ICognexCamera &&
                    string.IsNullOrEmpty(cameraSetting.Format))
                    return new ImageDataImpl(
                        $"{string.Format(TranslateHelper.Translate("Camera.NotConfig", true, false), "Format")}");
                EnsureDeviceConnected();
            }

            // Status is read again because EnsureDeviceConnected may leave the device closed. The
            // uint timeout is cast to int for GrabImage, so in an unchecked context values above
            // int.MaxValue arrive negative.
            return Status != DeviceStatus.Opened
                ? new ImageDataImpl($"{TranslateHelper.Translate("Device.NotConnected", true, false)}")
                : Visitor.GrabImage((int)timeout);
        }

        /// <summary>
        /// Pushes the stored camera settings to the visitor one parameter at a time, each call with
        /// its own description string. Reconnect and grab timing go first, then imaging values, the
        /// crop and auto-AOI rectangles, exposure mode and hardware-trigger details. Subclasses may
        /// override this to add or reorder parameters.
        /// </summary>
        public virtual void SyncParamToDevice()
        {
            var setting = this.Setting as CameraSettingBase;

            // Both rectangles are read once here and split into separate X, Y, width and height
            // parameters below.
            var cropRegion = setting.CropRegion;
            var aoiRegion = setting.AOIRegion;
            TrySetParamValueToVisitor(DeviceParameterEnum.ReConnectInterval, setting.ReConnectInterval, $"Initialize ReConnectInterval");
            TrySetParamValueToVisitor(DeviceParameterEnum.ReConnecTimes, setting.ReConnecTimes, "Initialize SetReConnecTimes");
            TrySetParamValueToVisitor(DeviceParameterEnum.GrabberInterval, setting.GrabberInterval, "Initialize SetGrabberInterval");
            TrySetParamValueToVisitor(DeviceParameterEnum.Exposure, setting.Exposure, "Initialize SetExposure");
            TrySetParamValueToVisitor(DeviceParameterEnum.Gain, setting.Gain, "Initialize SetGain");
            TrySetParamValueToVisitor(DeviceParameterEnum.Gamma, setting.Gamma, "Initialize SetGamma");
            TrySetParamValueToVisitor(DeviceParameterEnum.Brightness, setting.TargetBrightness, "Initialize Set Brightness");
            TrySetParamValueToVisitor(DeviceParameterEnum.WhiteBalance, setting.IsWhiteBalance, "Initialize Set WhiteBalance");
            TrySetParamValueToVisitor(DeviceParameterEnum.LineDebouncerTime, setting.LineDebouncerTime, "Initialize Set FillterWidth");
            TrySetParamValueToVisitor(DeviceParameterEnum.CropX, cropRegion.X, "Initialize SetCropX");
            TrySetParamValueToVisitor(DeviceParameterEnum.CropY, cropRegion.Y, "Initialize SetCropY");
            TrySetParamValueToVisitor(DeviceParameterEnum.CropWidth, cropRegion.Width, "Initialize SetCropWidth");
            TrySetParamValueToVisitor(DeviceParameterEnum.CropHeight, cropRegion.Height, "Initialize SetCropHeight");
            TrySetParamValueToVisitor(DeviceParameterEnum.AutoAOIOffsetX, aoiRegion.X, "Initialize AOIX");
            TrySetParamValueToVisitor(DeviceParameterEnum.AutoAOIOffsetY, aoiRegion.Y, "Initialize AOIY");
            TrySetParamValueToVisitor(DeviceParameterEnum.AutoAOIWidth, aoiRegion.Width, "Initialize AOIWidth");
            TrySetParamValueToVisitor(DeviceParameterEnum.AutoAOIHeight, aoiRegion.Height, "Initialize AOIHeight");
            TrySetParamValueToVisitor(DeviceParameterEnum.AutoExposureType, setting.AutoExposureType, "Initialize SetAutoExposureType");
            TrySetParamValueToVisitor(DeviceParameterEnum.HardImageNum, setting.HardImageNum, "Initialize SetHardTriggerNum");
            TrySetParamValueToVisitor(DeviceParameterEnum.HardTriggerDelay, setting.HardTriggerDelay, "Initialize SetHardTriggerDelay");
            TrySetParamValueToVisitor(DeviceParameterEnum.HardTriggerSource, setting.HardTriggerSource, "Initialize SetHardTriggerSource");
            TrySetParamValueToVisitor(DeviceParameterEnum.HardTriggerActivation, setting.HardTriggerActivation, "Initialize SetHardTriggerMode");
            // The hard-trigger switch comes after its image count, delay, source and activation,
            // so those values are already pushed when triggering is toggled.
            TrySetParamValueToVisitor(DeviceParameterEnum.HardTrigger, setting.IsHardTrigger, "Initialize SetHardTrigger");
            TrySetParamValueToVisitor(DeviceParameterEnum.AcquisitionFrequency, setting.AcquisitionFrequency, "Initialize SetAcquisitionFrequency");
            TrySetParamValueToVisitor(DeviceParameterEnum.IsAcquisitionStart, setting.IsAcquisitionStart, "Initialize SetIsAcquisitionStart");
            TrySetParamValueToVisitor(DeviceParameterEnum.IsLineStart, setting.IsLineStart, "Initialize SetIsLineStart");
            TrySetParamValueToVisitor(DeviceParameterEnum.StroboscopicOutputLine, setting.StroboscopicOutput, "Initialize SetStroboscopicOutput");
            TrySetParamValueToVisitor(DeviceParameterEnum.IsStroboscopicPhoto, setting.IsStroboscopicPhoto, "Initialize SetIsStroboscopicPhoto");
            // The completion line is written only when info logging is enabled.
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Device, nameof(CameraBase), $"Sync parameter to device done.");
            }
        }
        /// <summary>
        /// 相机初始化
        /// </summary>
        /// <returns></returns>
        protected override DeviceResultEnum OnInitialize()
        {
            // Opening is skipped when Status is already Opened, so a repeat call goes straight to
            // the base initialisation.
            if (Status != DeviceStatus.Opened)
            {
                var setting = this.Setting as CameraSettingBase;

                // Without a serial number there is nothing to open, so NotImplement is returned
                // before the visitor is touched.
                if (string.IsNullOrEmpty(setting.SN))
                    return DeviceResultEnum.NotImplement;

                var firstInit = setting.IsFirstConnect;
                // Open takes the serial number; a false result ends initialisation with
                // NotImplement and leaves Status unchanged.
                if (Visitor.Open(setting.SN))
                {
                    // The format is pushed after Open but before Connect.
                    TrySetParamValueToVisitor(DeviceParameterEnum.CurrentFormat, setting.Format, "Initialize SetFormat");

                    Visitor.Connect();
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Device, nameof(CameraBase), $"OnInitialize done.");
                    }
                    // The result of Connect is read from IsConnected. When it is false,
                    // NotImplement is returned and Status stays not Opened, so Snap reports not
                    // connected. The debug line above is written before this check, so it appears
                    // even when connecting fails.
                    if(!Visitor.IsConnected)
                    {
                        return DeviceResultEnum.NotImplement;
                    }
                    // Status becomes Opened only after a confirmed connection; Snap and
                    // OnUnInitialize both test this value.
                    Status = DeviceStatus.Opened;
                }
                else
                {
                    return DeviceResultEnum.NotImplement;
                }
            }
            return base.OnInitialize();
        }

        /// <summary>
        /// 相机反初始化
        /// </summary>
        /// <returns></returns>
        protected override DeviceResultEnum OnUnInitialize()
        {
            // Teardown runs only for an Opened camera. It stops grabbing, disconnects, closes and
            // destroys in that order, then sets Closed so a later OnInitialize opens the camera
            // again.
            if (Status == DeviceStatus.Opened)
            {
                Visitor.StopGrabbing();

                Visitor.DisConnect();

                Visitor.Close();
                Visitor.Destroy();

                Status = DeviceStatus.Closed;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, nameof(CameraBase), $"OnUnInitialize done.");
                }
            }

            // The base step runs whether or not the camera was open.
            return base.OnUnInitialize();
        }

        /// <summary>
        /// 触发数据接收完成事件
        /// </summary>
        /// <param name="imageData">图像数据</param>
        /// <param name="index">index</param>
        public virtual void RaiseDataReceivedEvent(IImageData imageData, int index)
        {
            // The image data is converted to an IBitmap, which matches the default
            // ReceiveDataType, and is then published with the Grab receive type and the caller's
            // index.
            var image = IImageDataExtensions.ToIBitmap(imageData);
            this.OnDataReceivedEvent(new DataReceivedEventArgs(image, index, ReceiveDataTypeEnum.Grab));
        }

        /// <summary>
        /// Raise camera image arrived event.
        /// </summary>
        /// <param name="imageData">Image data.</param>
        /// <param name="index">Index.</param>
        public void RaiseImageArrivedEvent(IImageData imageData, int index)
        {
            // Unlike the data-received path, the raw IImageData is passed on without conversion.
            this.OnImageArrived(new ImageArrivedEventArgs(imageData, index));
        }

        /// <summary>
        /// 触发数据接收完成事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDataReceivedEvent(DataReceivedEventArgs e)
        {
            // The delegate is copied to a local first, so a subscriber removed on another thread
            // between the null check and the loop cannot lead to a call on null.
            var handler = this.DataReceivedEvent;
            if (handler != null)
            {
                var invokeList = handler.GetInvocationList().Cast<EventHandler<DataReceivedEventArgs>>();
                foreach (var handlerInvoker in invokeList)
                {
                    // Each subscriber is started separately with BeginInvoke, so this method
                    // returns without waiting and handlers may run concurrently in any order. No
                    // EndInvoke is called, so the raiser never sees their results.
                    handlerInvoker?.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>
        /// Clears pending hardware-trigger state in the visitor. It relies on Visitor, the base
        /// visitor as-cast to ICameraVisitor, which is the one built by CreateCameraVisitor.
        /// </summary>
        public void ClearCache()
        {
            Visitor.ClearHardTrigger();
        }

        /// <summary>
        /// Raises the image arrived event.
        /// </summary>
        /// <param name="e">E.</param>
        protected virtual void OnImageArrived(ImageArrivedEventArgs e)
        {
            // Follows the same pattern as OnDataReceivedEvent: a local copy of the delegate, then
            // one asynchronous BeginInvoke per subscriber.
            var handler = this.ImageArrived;
            if (handler != null)
            {
                var invokeList = handler.GetInvocationList().Cast<EventHandler<ImageArrivedEventArgs>>();
                foreach (var handlerInvoker in invokeList)
                {
                    handlerInvoker?.BeginInvoke(this, e, null, null);
                }
            }
        }
    }
}
