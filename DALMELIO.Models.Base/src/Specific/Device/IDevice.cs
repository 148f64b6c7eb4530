/*
 * Common contract shared by every device type: identity and names, type and group, tool info,
 * current and previous status with the last error text, an input setting and a visitor. Initialize
 * and UnInitialize report their outcome as a DeviceResultEnum. StatusChanged and
 * DisplayNameChanged let callers follow the device without polling.
 */
using System;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IDevice : ILicenseData, ISerialize
    {
        string Id { get; }

        /// <summary>
        /// 设备自定义名称，建议保存到数据库
        /// </summary>
        string CustomizedName { get; set; }

        string DisplayName { get; set; }

        /// <summary>
        /// 是否可用.
        /// </summary>
        bool IsLicenseEnabled { get; set; }

        DeviceTypeEnum DeviceType { get; }
        DeviceGroupEnum DeviceGroup { get; }

        ToolInfo ToolInfo { get; set; }

        DeviceStatus Status { get; }

        DeviceStatus LastStatus { get; }

        string LastErrorMessage { get; }

        IDeviceInputSetting Setting { get; }

        IDeviceVisitor Visitor { get; }

        event EventHandler StatusChanged;
        event EventHandler<ValueChangedEventArgs<string>> DisplayNameChanged;

        /// <summary>
        /// Check the result against Success, which is zero; every other DeviceResultEnum member is
        /// a negative code.
        /// </summary>
        DeviceResultEnum Initialize();
        DeviceResultEnum UnInitialize();
        /// <summary>
        /// 尝试连接/打开设备
        /// </summary>
        /// <remarks>
        /// 保证此方法是线程安全的，并且可以重复调用. 抛出的异常不需要外部处理
        /// </remarks>
        void TryEnsureDeviceConnect();

        void ResetSettings();
    }
}
