/*
 * Declares the device registry: all devices and the valid ones, lookup by string id, creation from
 * a ToolInfo, deletion, reordering, folder-based save and load, file and XML import and export,
 * auto-connect, and license permission checks.
 */
using System.Xml.Linq;

using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Models.Base.Specific
{
    public interface IDeviceService : ISerialize, IResetService
    {
        event CollectionChangedEventHandler<IDevice> DevicesChanged;

        IReadableList<IDevice> Devices { get; }

        IReadableList<IDevice> ValidDevices { get; }

        IDevice this[string id] { get; }

        string DeviceFileExtension { get; }

        void MoveDevice(int oldIndex, int newIndex);

        /// <summary>
        /// An out parameter must be assigned before the method returns, so device always holds a
        /// value on return, possibly null; check the returned enum before using it.
        /// </summary>
        DeviceCreatedResultEnum CreateDevice(ToolInfo toolInfo, out IDevice device);

        void DeleteDevice(IDevice device, bool isNeedUnInit = true);

        void Dispose();

        XElement Save(string folder);

        void Load(string folder, XElement ele);

        void AutoConnect();

        void Import(string filePath);

        void Import(XElement ele);

        void Export(string filePath);

        /// <summary>
        /// CheckDeviceCreatePermission and the ToolInfo overload of CheckDevicePermission need only
        /// a ToolInfo, so they can be called before any device exists.
        /// </summary>
        DeviceLicensePermissionEnum CheckDeviceCreatePermission(ToolInfo toolInfo);

        DeviceLicensePermissionEnum CheckDevicePermission(ToolInfo toolInfo);

        DeviceLicensePermissionEnum CheckDevicePermission(IDevice device);

        DeviceLicensePermissionEnum CheckDeviceInitializePermission(IDevice device);
    }
}
