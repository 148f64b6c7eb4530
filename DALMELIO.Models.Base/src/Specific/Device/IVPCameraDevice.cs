/*
 * Low-level 2D camera handle whose settings cover format, exposure, gain, gamma, an image region,
 * an auto AOI, white balance, triggers, line IO, stroboscopic output and acquisition. The life
 * cycle runs through Open, Connect, DisConnect, Close and Destroy. Images come from GrabImage with
 * a timeout or from the ImageArrived event, and StartGrabbing and StopGrabbing bracket grabbing.
 * Software triggers go through ExecuteSoftwareTrigger or the SoftTriggerManager.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IVPCameraDevice
    {
        /// <summary>
        /// Camera IO infos in a read-only dictionary keyed by string.
        /// </summary>
        IReadOnlyDictionary<string, CameraIOInfo> IOInfos { get; }
        string Format { get; set; }
        double Exposure { get; set; }
        double Gain { get; set; }
        double Gamma { get; set; }
        double AutoTargetValue { get; set; }
        bool AutoAOIUsageWhiteBalance { get; set; }

        /// <summary>
        /// 触发过滤（微秒）
        /// </summary>
        double LineDebouncerTime { get; set; }

        /// <summary>
        /// X, Y, Width and Height give the offset and size of the image region.
        /// </summary>
        int X { get; set; }
        int Y { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        CameraTransformEnum Transform { get; set; }
        /// <summary>
        /// Offset and size of the auto AOI region, kept apart from the image region above.
        /// </summary>
        int AutoAOIOffsetX { get; set; }
        int AutoAOIOffsetY { get; set; }
        int AutoAOIWidth { get; set; }
        int AutoAOIHeight { get; set; }
        CameraExposureAutoEnum AutoExposureType { get; set; }
        CameraTriggerSourceEnum TriggerSource { get; set; }
        CameraTriggerActivationEnum TriggerActivation { get; set; }
        CameraTiggerSelectorEnum TriggerSelector { get; set; }
        CameraTriggerModeEnum TriggerMode { get; set; }
        int HardImageNum { get; set; }
        double TriggerDelay { get; set; }
        /// <summary>
        /// 频闪曝光，启用触发过滤 防抖
        /// </summary>
        bool IsStroboscopicPhoto { get; set; }
        string StroboscopicOutput { get; set; }
        double AcquisitionFrequency { get; set; }
        /// <summary>
        /// 相机采集模式
        /// </summary>
        CameraAcquisitionModeEnum AcquisitionMode { get; set; }

        /// <summary>
        /// 相机扫描类型
        /// </summary>
        CameraScanTypeEnum ScanType { get; }

        bool IsOpen { get; }

        bool IsConnected { get; }

        bool IsGrabbing { get; }

        /// <summary>
        /// Serial number and index of the camera; UpdateCameraInfo takes a new IVPCameraInfo.
        /// </summary>
        IVPCameraInfo CameraInfo { get; }

        /// <summary>
        /// Line selector, mode and source are plain strings, while the trigger settings use enums.
        /// </summary>
        string LineSelector { get; set; }

        string LineMode { get; set; }

        string LineSource { get; set; }

        IVpCameraSoftTriggerManager SoftTriggerManager { get; }

        event EventHandler<ImageArrivedEventArgs> ImageArrived;
        event EventHandler ConnectionLost;

        void Open();
        void Connect();
        void DisConnect();
        void Close();

        void UpdateCameraInfo(IVPCameraInfo info);
        void StartGrabbing();
        IImageData GrabImage(int timeout);
        void StopGrabbing();
        void Destroy();

        /// <summary>
        /// EnableStroboscopic takes a line selector string and returns a bool; DisableStroboscopic
        /// takes no line.
        /// </summary>
        bool EnableStroboscopic(string lineSelector);
        void DisableStroboscopic();

        /// <summary>
        /// 获取当前线路选择器防抖时间
        /// </summary>
        /// <returns></returns>
        double GetLineDebouncerTime(string lineSelector);

        void ExecuteSoftwareTrigger();
    }
}
