/*
 * Keeps the ordered list of devices for a project and handles their creation, deletion,
 * reordering, reconnection, XML save and load, import and export, and license gating. Creation
 * goes through InnerCreateDevice, which checks registration, license and driver and then asks the
 * device factory manager to build the device. When loading or importing, a device that cannot be
 * built is replaced by a fake placeholder, so its XML is still kept. Changes reported by the list
 * are forwarded to DevicesChanged through OnDevicesChanged, and after a load, import or delete,
 * UpdateDevicesLicenseEnabled sets each device's license flag against the per-group limits from
 * the license service. Save writes Device.device under Config\Device and returns an element whose
 * SubFolder attribute Load needs to find that file again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Fake;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// 设备管理器.
    /// </summary>
    public class DeviceService : IDeviceService, ISerialize, IResetService, IPostInitialize
    {
        /// <summary>
        /// Log name.
        /// </summary>
        private static readonly string LogName = "DeviceService";

        /// <summary>
        /// Backing list for all devices, fakes included, in user order. Its change callback is
        /// OnDevicesChanged, which forwards changes to DevicesChanged.
        /// </summary>
        private NotificationList<IDevice> _devices;
        /// <summary>
        /// Gets the Devices collection.
        /// </summary>
        /// <value>
        /// The Device collection.
        /// </value>
        public IReadableList<IDevice> Devices => new VPList<IDevice>(_devices);

        /// <summary>
        /// Same as Devices but leaves out IFakeDevice placeholders, which are created when a saved
        /// or imported device could not be built. A new wrapper is built on each read.
        /// </summary>
        public IReadableList<IDevice> ValidDevices => new VPList<IDevice>(_devices.Where(x => !(x is IFakeDevice)));


        /// <summary>
        /// Builds devices from ToolInfo and answers whether a key is registered and whether its
        /// driver is installed.
        /// </summary>
        private readonly IDeviceFactoryManager _deviceFactoryManager;
        /// <summary>
        /// Source of the per-feature numbers that CheckPermission and GetLicenseData treat as the
        /// allowed device count for a group; zero means the group is not licensed.
        /// </summary>
        private readonly ILicenseService _licenseService;

        #region ISerialize

        #region Folder_File
        /// <summary>
        /// Relative folder under the project folder given to Save that holds the device file. Save
        /// stores this value in the SubFolder attribute, and Load combines it back.
        /// </summary>
        const string SegDeviceFolder = "Config\\Device";
        const string SegDevice = "Device";
        const string SegDeviceService = "DeviceService";
        const string SegSubFolder = "SubFolder";
        /// <summary>
        /// Save and Load join Device with this extension, so the file is always named
        /// Device.device.
        /// </summary>
        const string SegDeviceFileExtension = ".device";
        /// <summary>
        /// Public copy of the extension used for the device file name.
        /// </summary>
        public string DeviceFileExtension => SegDeviceFileExtension;
        #endregion

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceService" /> class.
        /// 构造函数.
        /// </summary>
        public DeviceService()
        {
            // Both services are taken from ServiceManager at construction, so they must be
            // registered before a DeviceService is created.
            _deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            _licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            _devices = new NotificationList<DALMELIO.Models.Base.Specific.Device.IDevice>(OnDevicesChanged, 4);

            // The PLC, IO card and light controller config singletons are initialized here, before
            // any device can be created or loaded by this instance.
            InitDeviceConfig();
        }



        #region ISerialize members.
        public XElement Serialize()
        {
            // Serialize always reports progress to the wizard; Export goes through the same path
            // with progress turned off.
            return InnerSerialize(true);
        }

        private XElement InnerSerialize(bool updateWizard)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.NONE, SegDeviceService, "InnerSerialize.");
            }

            // Root element named DeviceService with one child per device, in list order.
            // Deserialize and Import read these children back in that same order.
            XElement xmlRoot = new XElement(SegDeviceService);

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var devCount = this._devices.Count;
            // A 30-unit share of the progress bar is split evenly among devices; for example, 3
            // devices give a step of 10. With no devices the loop never runs, so the step is not
            // used.
            double step = 30.0 / devCount;
            for (int i = 0; i < _devices.Count; i++)
            {
                if (updateWizard)
                {
                    // The start message keeps the current progress value, while the end message
                    // below asks for current plus step, so the bar is pushed forward once per
                    // device.
                    wizardManager.UpdateProgress(TranslateHelper.Translate("DeviceService.StartSavingDevice", true) +
                                                 ": " + _devices[i].DisplayName, wizardManager.State.ProgressValue); }
                xmlRoot.Add(_devices[i].Serialize());
                if (updateWizard)
                {
                    wizardManager.UpdateProgress(
                        TranslateHelper.Translate("DeviceService.EndSavingDevice", true) + ": " +
                        _devices[i].DisplayName, wizardManager.State.ProgressValue + step);
                }
            }
            return xmlRoot;
        }

        public void Deserialize(XElement ele)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.NONE, SegDeviceService, "Deserialize.");
            }
            // Reset first uninitializes and removes every current device, so loading replaces the
            // list rather than merging into it. Import is the merging path.
            Reset();
            IToolBoxService toolBoxService = ServiceManager.Instance.GetService<IToolBoxService>();
            // All additions below happen inside one LockOnCollectionChanged scope, which also
            // covers the final license update.
            using (_devices.LockOnCollectionChanged())
            {
                var xmlRoot = ele;
                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                var devCount = xmlRoot.Elements().Count();
                // 28 units of progress are split per element in the file, including elements whose
                // key is unknown and skipped; for example, 4 elements give a step of 7.
                double step = 28.0 / devCount;
                foreach (XElement xmlDev in xmlRoot.Elements())
                {
                    // Each child must carry a Key attribute. If it is missing, Attribute returns
                    // null and the Value access throws, which stops the load.
                    string key = xmlDev.Attribute("Key").Value;
                    ToolInfo info = toolBoxService.GetToolInfo(key);
                    if (info == null) //配置文件描述的设备，可能随着功能升级或者配置文件客户端不一样产生不存在的设备
                    {
                        RunningLog.WriteError(VPModule.NONE, SegDeviceService, "0x00410D00", "Deserialize not found " + key + " device setting, skip to load it.");
                        continue;
                    }
                    var id = XmlHelper.GetAttributeValue<string>(xmlDev, "ID", null);
                    var custName = XmlHelper.GetAttributeValue<string>(xmlDev, "CustName", null);
                    var seq = XmlHelper.GetAttributeValue<int>(xmlDev, "Sequence", 0);

                    // The display name is computed from the tool info and the saved ID, sequence
                    // and custom name, only for progress messages, before the device itself
                    // exists.
                    var devName = DeviceBase.GetDisplayName(info, id, seq, custName);
                    wizardManager.UpdateProgress(TranslateHelper.Translate("DeviceService.StartLoadingDevice", true) + ": " + devName, wizardManager.State.ProgressValue);
                    // forceCreate is true, so a device lacking its license or driver is still
                    // built. Only a null tool info, an unregistered key or a factory failure
                    // leaves device null, and that case falls back to a fake placeholder that
                    // still receives the saved XML.
                    var result = InnerCreateDevice(info, true, out IDevice device);
                    if (device == null)
                    {
                        device = CreateFakeDevice(info);
                    }
                    if (device != null)
                    {
                        try
                        {
                            // A failed deserialize is logged and posted to the messenger, but the
                            // device is still added in whatever state it reached.
                            device.Deserialize(xmlDev);
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.NONE, LogName, device.DisplayName, "0x00700003", string.Format("Ex:{0},Xml={1}", ex, xmlDev));
                            PopDeviceCreateFailedMsg(DeviceCreatedResultEnum.Failed, device.DisplayName);
                        }
                        // For a missing driver or component, the device is marked Error; if it is
                        // a fake, the returned message is stored in its setting. Example: an
                        // unregistered key returns ComponentNotInstalled with a null device, a
                        // fake is created, and this branch marks it. NoLicesence results are not
                        // marked here; the license update at the end decides their flag.
                        if (result == DeviceCreatedResultEnum.DriverNotInstalled || result == DeviceCreatedResultEnum.ComponentNotInstalled)
                        {
                            (device as DeviceBase)?.UpdateStatus(DeviceStatus.Error);
                            var errorMsg = PopDeviceCreateFailedMsg(result, info.Key);
                            if (device is IFakeDevice)
                            {
                                (device.Setting as FakeDeviceSetting).ErrorMsg = errorMsg;
                            }
                        }
                        // The device joins the list whatever its creation result, so the saved
                        // order of loadable entries is kept.
                        _devices.Add(device);
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.NONE, LogName, device?.DisplayName, "0x00700004", string.Format("Key='{0}' Failed,Xml={1}", key, xmlDev));
                        PopDeviceCreateFailedMsg(DeviceCreatedResultEnum.Failed, key);
                    }
                    wizardManager.UpdateProgress(TranslateHelper.Translate("DeviceService.EndLoadingDevice", true) + ": " + devName, wizardManager.State.ProgressValue + step);
                }
                // License flags are recomputed once after all devices are in, while the lock is
                // still held.
                UpdateDevicesLicenseEnabled();
            }
        }

        /// <summary>
        /// 获取Device创建的错误提示消息（翻译过的）
        /// </summary>
        /// <param name="result"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private string GetDeviceCreateFailedMsg(DeviceCreatedResultEnum result, params string[] args)
        {
            // Success has no message. Other results use the translated description of the enum
            // value as a format template.
            if (result == DeviceCreatedResultEnum.Success)
            {
                return string.Empty;
            }

            string template = EnumDescriptionHelper.GetTranslaterDescription(result);
            if (args != null && args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)  //前面强制有一个参数，变成了动态参数列表。这个参数是设备名字。
                {
                    // Arguments are translated in place, so the caller's array is changed. A key
                    // such as info.Key passes through Translate before it fills the template's
                    // placeholders.
                    args[i] = TranslateHelper.Translate(args[i]);
                }
                // Only when arguments are given is the template translated again and formatted.
                // With none, the description is returned without this step.
                template = string.Format(TranslateHelper.Translate(template), args);
            }
            return template;
        }

        /// <summary>
        /// Device创建错误，弹出消息.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="args"></param>
        private string PopDeviceCreateFailedMsg(DeviceCreatedResultEnum result, params string[] args)
        {
            // Success returns an empty string without posting anything. Other results post the
            // message to the messenger and also return it, so Deserialize can store it in a fake's
            // setting.
            if (result == DeviceCreatedResultEnum.Success)
            {
                return string.Empty;
            }

            var msg = GetDeviceCreateFailedMsg(result, args);
            PopErrorMsg(msg);
            return msg;
        }

        private void PopErrorMsg(string errorMsg)
        {
            // Posted as an Error under the translated Device title with the ZalnovioDevice sender
            // type.
            ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.Translate(SegDevice), errorMsg,
                MessageType.Error, SenderType.ZalnovioDevice);
        }

        /// <summary>
        /// Builds a placeholder from the fixed fake tool key with forceCreate true and records the
        /// tool it stands in for. Its creation result is ignored, and null comes back if the fake
        /// itself cannot be built.
        /// </summary>
        private IDevice CreateFakeDevice(ToolInfo originalTool)
        {
            string fakeDeviceKey = "FakeDevice.FakeDevice";
            IToolBoxService toolBoxService = ServiceManager.Instance.GetService<IToolBoxService>();
            ToolInfo info = toolBoxService.GetToolInfo(fakeDeviceKey);
            var result = InnerCreateDevice(info, true, out IDevice device);

            if (device is IFakeDevice fakeDevice)
            {
                // OriginalToolInfo keeps the real tool. This may be null when Import passes a key
                // that the toolbox did not resolve.
                fakeDevice.OriginalToolInfo = originalTool;
            }
            return device;
        }

        /// <summary>
        /// 保存配置文件
        /// 不支持workspacemode之间的切换
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public XElement Save(string folder)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.NONE, SegDeviceService, "Save file to " + folder + ".");
            }
            // The device folder is created if needed. The file always goes to
            // Config\Device\Device.device under folder.
            var devPath = System.IO.Path.Combine(folder, SegDeviceFolder);
            if (!System.IO.Directory.Exists(devPath))
            {
                System.IO.Directory.CreateDirectory(devPath);
            }

            XElement saveEle = new XElement(SegDeviceService);
            // Only the relative sub-folder is recorded, so Load resolves the file from whatever
            // project folder it is given.
            saveEle.SetAttributeValue(SegSubFolder, SegDeviceFolder);

            var filePath = System.IO.Path.Combine(devPath, SegDevice + SegDeviceFileExtension);
            // This calls the public Serialize, so saving also drives wizard progress messages.
            XmlHelper.SaveToDiskDirectly(this.Serialize(), filePath);
            return saveEle;
        }

        public void Load(string folder, XElement ele)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.NONE, SegDeviceService, "Load file from " + folder + ".");
            }

            // ele must be the element returned by Save. Without its SubFolder attribute, Attribute
            // returns null and reading Value throws.
            var strDir = ele.Attribute(SegSubFolder).Value;
            var filePath = Path.Combine(Path.Combine(folder, strDir), SegDevice + SegDeviceFileExtension);
            XElement xmlPrj = XElement.Load(filePath);
            // Deserialize resets the current list before loading, so Load replaces all devices.
            this.Deserialize(xmlPrj);
        }

        #endregion

        /// <summary>
        /// Interactive creation uses forceCreate false, so a failed component, license or driver
        /// check returns early. Only Success adds the new device to the end of the list and hands
        /// it back; otherwise device stays null.
        /// </summary>
        public DeviceCreatedResultEnum CreateDevice(ToolInfo toolInfo, out IDevice device)
        {
            RunningLog.WriteInfo(VPModule.NONE, LogName,
                "CreateDevice Starting key=" + toolInfo?.Key);
            device = null;
            var result = InnerCreateDevice(toolInfo, false, out IDevice newDevice);
            if (result == DeviceCreatedResultEnum.Success)
            {
                device = newDevice;
                _devices.Add(newDevice);
            }
            RunningLog.WriteInfo(VPModule.NONE, LogName,
                $"CreateDevice End key={toolInfo?.Key} device={device?.DisplayName} .Ret={result}");
            return result;
        }

        /// <summary>
        /// Deletes the device.
        /// </summary>
        /// <param name="device">用于点击删除按钮</param>
        /// <param name="isNeedUnInit">判断设备是否需要异常断开关</param>
        public void DeleteDevice(IDevice device, bool isNeedUnInit = true)
        {
            RunningLog.WriteInfo(VPModule.NONE, LogName, "DeleteDevice device=" + device?.DisplayName);
            // Removal and the license recount share one lock scope, so a freed slot goes straight
            // to a disabled device of that group. Example: limit 2, devices A and B enabled, C
            // disabled; deleting A brings the enabled count to 1, so C becomes enabled.
            using (_devices.LockOnCollectionChanged())
            {
                _devices.Remove(device);
                UpdateDevicesLicenseEnabled();
            }
            // UnInitialize runs after the list update and outside the lock. An exception is logged
            // and does not undo the removal.
            if (isNeedUnInit)
            {
                try
                {
                    device.UnInitialize();
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.NONE, LogName, device?.DisplayName, "0x00700005", string.Format(" {0}. Ex={1}", device?.DisplayName, ex));
                }
            }
        }

        /// <summary>
        /// Deletes the device.
        /// </summary>
        /// <param name="device">nouseNeedRemove</param>
        private void UnInitDevice(IDevice device)
        {
            RunningLog.WriteInfo(VPModule.NONE, LogName,
                "UnInitDevice device=" + device?.DisplayName);
            try
            {
                device.UnInitialize();
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.NONE, LogName, device?.DisplayName, "0x00700006", string.Format(" {0}. Ex={1}", device?.DisplayName, ex));
            }
        }

        /// <summary>
        /// 移动设备列表中某个device的顺序
        /// </summary>
        /// <param name="oldIndex"></param>
        /// <param name="newIndex"></param>
        public void MoveDevice(int oldIndex, int newIndex)
        {
            // Reordering matters: Serialize writes devices in list order, and
            // UpdateDevicesLicenseEnabled enables or disables devices by their position.
            this._devices.MoveIndex(oldIndex, newIndex);
        }

        public void Reset()
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.NONE, LogName, "Reset Delete All Device Starting...");
            }

            // A snapshot is taken because DeleteDevice removes items from _devices, which would
            // otherwise change the sequence being enumerated.
            var tmp = this._devices.ToArray();
            foreach (var item in tmp)
            {
                // Each deletion uninitializes the device and reruns the license update.
                DeleteDevice(item);
            }
            // Clear afterwards makes sure the list ends empty.
            this._devices.Clear();
        }

        public void Dispose()
        {
            // Disposing uninitializes and removes all devices through Reset.
            Reset();
        }

        /// <summary>
        /// Gets the <see cref="IDevice" /> with the specified id.
        /// </summary>
        /// <value>
        /// The <see cref="IDevice" />.
        /// </value>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public IDevice this[string id] => _devices.FirstOrDefault(p => p.Id == id);

        private void OnDevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {
            try
            {
                // Exceptions from DevicesChanged subscribers are swallowed, so a failing handler
                // cannot break the list operation that raised the change.
                DevicesChanged?.Invoke(this, e);
            }
            catch
            {
                //silence
            }
        }

        #region 启动后自动重连

        public void AutoConnect()
        {
            // The start time feeds the elapsed-time log at the end, where the difference is
            // multiplied by 1000 for the ms figure.
            double start = DALMELIO.Core.Times.CpuClock.Current;
            RunningLog.WriteInfo(VPModule.NONE, LogName,
                "Device AutoConnect Starting");

            // TCP devices whose IsServer is true are initialized before all other devices, so
            // servers are already started when the rest connect.
            var tcps = _devices.OfType<ITcp>().Where(x => x.IsServer).ToList();
            foreach (var item in tcps)
            {
                InnerAutoConnect(item as IDevice);
            }

            // Except leaves the remaining devices, so no server is initialized twice.
            var others = _devices.Except(tcps.OfType<IDevice>()).ToList();
            foreach (var item in others)
            {
                InnerAutoConnect(item);
            }
            RunningLog.WriteInfo(VPModule.NONE, LogName,
                $"Device AutoConnect End,TimeUsed={(DALMELIO.Core.Times.CpuClock.Current - start) * 1000} ms");
        }

        private void InnerAutoConnect(IDevice device)
        {
            // Only devices that were open when last saved are initialized again. Fake placeholders
            // are skipped.
            if (device.LastStatus == DeviceStatus.Opened && !(device is IFakeDevice))
            {
                RunningLog.WriteInfo(VPModule.NONE, LogName, $"'{device.DisplayName}' AutoConnect Starting.");
                try
                {
                    // Initialize failures are logged and do not stop the other devices from
                    // connecting.
                    var st = device.Initialize();
                    RunningLog.WriteInfo(VPModule.NONE, LogName,
                        $"'{device.DisplayName}' AutoConnect End. Status={device.Status},R={st}");
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.NONE, LogName, device.DisplayName, "0x00700007", string.Format(" {0}. Ex={1}", device.DisplayName, ex));
                }
            }
        }
        #endregion

        /// <summary>
        /// 设备相关局部配置初始化，比如PLC, IOCard, LightController
        /// </summary>
        private void InitDeviceConfig()
        {
            PLCConfig.Instance.Initialize();
            IOCardConfig.Instance.Initialize();
            LightConfig.Instance.Initialize();
        }

        private DeviceCreatedResultEnum InnerCreateDevice(ToolInfo toolInfo, bool forceCreate, out IDevice device)
        {
            device = null;
            // Null tool info yields Failed with no device; loading then falls back to a fake
            // placeholder.
            if (toolInfo == null)
            {
                RunningLog.WriteError(VPModule.NONE, LogName, "", "0x00700004", string.Format($" InnerCreateDevice failed with toolIbfo is null."));
                return DeviceCreatedResultEnum.Failed;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.NONE, LogName, "InnerCreateDevice starting info=" + toolInfo?.Name + ".");
            }

            var result = DeviceCreatedResultEnum.Success;
            try
            {
                // An unregistered key returns ComponentNotInstalled with device null even when
                // forced, so nothing is built.
                if (_deviceFactoryManager.IsRegistered(toolInfo.Key) == false)
                {
                    return DeviceCreatedResultEnum.ComponentNotInstalled;
                }

                // When forced, license and driver failures only record the result, and creation
                // still proceeds. A later driver failure overwrites NoLicesence; for example, no
                // license and no driver with forceCreate true returns DriverNotInstalled with a
                // built device.
                var permission = CheckDeviceCreatePermission(toolInfo);
                if (permission != DeviceLicensePermissionEnum.LicenseOK)  //license不允许创建
                {
                    result = DeviceCreatedResultEnum.NoLicesence;
                    if (!forceCreate)
                    {
                        return result;
                    }
                }

                if (_deviceFactoryManager.DeviceDriverManager.IsDriverInstalled(toolInfo.Key) == false) //驱动检查
                {
                    result = DeviceCreatedResultEnum.DriverNotInstalled;
                    if (!forceCreate)
                    {
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any check is logged, and creation still goes ahead with the
                // result reached so far.
                RunningLog.WriteError(VPModule.NONE, LogName, toolInfo?.Name, "0x0070003F", $" InnerCreateDevice {toolInfo?.Key} Exception.Ex:{ex}");
            }

            try
            {
                // Factory exceptions return Failed with device null.
                device = _deviceFactoryManager.Create(toolInfo);
            }
            catch (Exception ex)
            {
                device = null;
                RunningLog.WriteError(VPModule.NONE, LogName, device?.DisplayName, "0x00700004", $" InnerCreateDevice {toolInfo?.Key} Failed.Ex:{ex}");
                return DeviceCreatedResultEnum.Failed;
            }

            // A non-Success result is returned even though device may be set, so forced callers
            // get both the device and the reason.
            if (result != DeviceCreatedResultEnum.Success)
            {
                return result;
            }
            // A null device from the factory with otherwise passing checks still reports Failed.
            if (device == null)
            {
                return DeviceCreatedResultEnum.Failed;
            }
            return DeviceCreatedResultEnum.Success;

        }

        /// <summary>
        /// Creation check: the group parsed from the tool's GroupName is tested against the count
        /// of existing devices in that group.
        /// </summary>
        public DeviceLicensePermissionEnum CheckDeviceCreatePermission(ToolInfo toolInfo)
        {
            var group = DeviceEnumExtensions.ConvertDeviceGroupFromString(toolInfo.GroupName);
            return CheckPermission(group, DevicPermission.CreateNew, null);
        }
        /// <summary>
        /// Only checks that the group is licensed at all, not how many devices it has.
        /// </summary>
        public DeviceLicensePermissionEnum CheckDevicePermission(ToolInfo toolInfo)
        {
            var group = DeviceEnumExtensions.ConvertDeviceGroupFromString(toolInfo.GroupName);
            return CheckPermission(group, DevicPermission.Normal, null);
        }

        /// <summary>
        /// UI and Initialize checks use the device's own feature code and the IsLicenseEnabled flag
        /// set by UpdateDevicesLicenseEnabled.
        /// </summary>
        public DeviceLicensePermissionEnum CheckDevicePermission(IDevice device)
        {
            return CheckPermission(device.DeviceGroup, DevicPermission.UIOperation, device);
        }

        public DeviceLicensePermissionEnum CheckDeviceInitializePermission(IDevice device)
        {
            return CheckPermission(device.DeviceGroup, DevicPermission.Initialize, device);
        }
        private DeviceLicensePermissionEnum CheckPermission(DeviceGroupEnum deviceGroup, DevicPermission permission, IDevice device)
        {
            // RcsApp devices and fakes always pass, and a NONE group always fails, before the
            // license service is asked.
            if (deviceGroup == DeviceGroupEnum.RcsApp || device is IFakeDevice)
            {
                return DeviceLicensePermissionEnum.LicenseOK;
            }

            if (deviceGroup == DeviceGroupEnum.NONE)
            {
                return DeviceLicensePermissionEnum.NoLicense;
            }

            // A device supplies its own feature code; without a device, the group's code is used.
            // The license value is read as the number of devices allowed, with zero meaning none.
            var featureCode = device != null ? device.FeatureCode : DeviceHelper.GetFeatureCode(deviceGroup);
            var data = _licenseService.GetFeatureData(featureCode);
            if (data == 0)
            {
                return DeviceLicensePermissionEnum.NoLicense;
            }

            if (permission == DevicPermission.Normal)
            {
                return DeviceLicensePermissionEnum.LicenseOK;
            }

            // All devices of the group count here, fakes included. Example: data 3 with 3 existing
            // devices returns DeviceNumberReachLicenseLimit, while 2 existing devices allow a
            // third.
            List<IDevice> devList = _devices.Where(x => x.DeviceGroup == deviceGroup).ToList();
            if (permission == DevicPermission.CreateNew)
            {
                //创建时，如果已经存在的设备（限制组中），数量超过了许可文件中的设备数量，则禁止创建
                //比如设备有4个，许可只允许3个，此时不能创建新的，但是可以初始化
                if (devList.Count >= data)
                {
                    return DeviceLicensePermissionEnum.DeviceNumberReachLicenseLimit;
                }
            }
            else //UI 和 初始化中的check
            {
                //初始化操作（如：右键点击初始化时，或者导入工程时）
                //如果为空则没有权限,避免空指针
                if (device == null)
                {
                    return DeviceLicensePermissionEnum.NoLicense;
                }
                // UI and Initialize permissions depend only on this flag, so a device above the
                // limit can exist but is refused until a slot frees up.
                if (device.IsLicenseEnabled)
                {
                    return DeviceLicensePermissionEnum.LicenseOK;
                }

                return DeviceLicensePermissionEnum.DeviceNumberReachLicenseLimit;
            }

            return DeviceLicensePermissionEnum.LicenseOK;
        }

        void IPostInitialize.PostInitialize()
        {

        }

        #region license

        /// <summary>
        /// Normal checks only that the group is licensed. CreateNew also compares the device count.
        /// Initialize and UIOperation use the device's license flag.
        /// </summary>
        private enum DevicPermission
        {
            Normal, CreateNew, Initialize, UIOperation
        }

        /// <summary>
        /// 许可需要检查的类型
        /// </summary>
        private static readonly DeviceGroupEnum[] DeviceCheckPermissionGroups = new DeviceGroupEnum[]
        {DeviceGroupEnum.Camera, DeviceGroupEnum.Motion, DeviceGroupEnum.PLC,
            DeviceGroupEnum.IoCard,DeviceGroupEnum.LightCtrl,DeviceGroupEnum.RobotArm,DeviceGroupEnum.SerialPort};

        /// <summary>
        /// Recomputes IsLicenseEnabled for non-fake devices in each listed group, with list order
        /// as priority. Groups outside DeviceCheckPermissionGroups and fake devices are left
        /// unchanged, and an empty list returns at once.
        /// </summary>
        private void UpdateDevicesLicenseEnabled()
        {
            var devices = _devices;
            if (devices.Count == 0)
            {
                return;
            }


            DeviceGroupEnum[] arr = DeviceCheckPermissionGroups;
            foreach (var item in arr)
            {
                List<IDevice> devList = devices.Where(x => x.DeviceGroup == item && !(x is IFakeDevice)).ToList();
                if (devList.Count <= 0)
                {
                    continue;
                }
                // A limit of 0 or less disables every device of the group in the else branch
                // below.
                int limitDeviceCount = GetLicenseData(item);
                if (limitDeviceCount > 0)
                {
                    //1. 启用的设备数量小于许可数量，则在未启用的设备中自动启用并初始化设备
                    var enabledList = devList.Where(x => x.IsLicenseEnabled).ToList();
                    //需要启用的设备数量
                    if (enabledList.Count < limitDeviceCount)
                    {
                        var disablledList = devList.Where(x => !x.IsLicenseEnabled).ToList();
                        if (disablledList.Count > 0)
                        {
                            // Enables the first disabled devices in list order, up to the free
                            // slots. Example: limit 3 with 1 enabled and 4 disabled enables the
                            // first 2 of those 4.
                            var endableCount = limitDeviceCount - enabledList.Count;
                            for (int i = 0; i < disablledList.Count && i < endableCount; i++)
                            {
                                disablledList[i].IsLicenseEnabled = true;
                            }
                        }
                    }
                    else //已启用的设备数量大于license中的设备数量（一般license变化时会发生）
                    {
                        var limitCount = limitDeviceCount;
                        var enabledCount = enabledList.Count;
                        // Devices past the limit in list order lose the flag. Example: limit 2
                        // with 4 enabled disables the third and fourth; exactly at the limit, the
                        // loop does nothing.
                        for (int i = limitCount; i < enabledCount; i++)
                        {
                            enabledList[i].IsLicenseEnabled = false;
                        }
                    }
                }
                else //如果此种类型的设备不允许，则全部禁用
                {
                    foreach (var device in devList)
                    {
                        device.IsLicenseEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Group-level license value used as the device limit. Unlike CheckPermission, it never
        /// uses a device's own feature code.
        /// </summary>
        private int GetLicenseData(DeviceGroupEnum deviceGroup)
        {
            var featureCode = DeviceHelper.GetFeatureCode(deviceGroup);
            return _licenseService.GetFeatureData(featureCode);
        }
        #endregion

        #region Import/Export

        public void Import(string filePath)
        {
            // A missing file is ignored without any message.
            if (!File.Exists(filePath))
            {
                return;
            }
            XElement xmlRoot = XElement.Load(filePath);
            Import(xmlRoot);
        }

        /// <summary>
        /// Merges devices from an exported file into the current list without Reset. It uses the
        /// same creation and fake fallback as Deserialize, but failures go to wizard progress text
        /// instead of the messenger.
        /// </summary>
        public void Import(XElement ele)
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            IToolBoxService toolBoxService = ServiceManager.Instance.GetService<IToolBoxService>();
            using (_devices.LockOnCollectionChanged())
            {
                foreach (XElement xmlDev in ele.Elements())
                {
                    string key = xmlDev.Attribute("Key").Value;
                    ToolInfo info = toolBoxService.GetToolInfo(key);
                    var id = XmlHelper.GetAttributeValue<string>(xmlDev, "ID", null);
                    var custName = XmlHelper.GetAttributeValue<string>(xmlDev, "CustName", null);
                    var seq = XmlHelper.GetAttributeValue<int>(xmlDev, "Sequence", 0);
                    var devName = DeviceBase.GetDisplayName(info, id, seq, custName);

                    // An element whose ID matches an existing device, including one imported
                    // earlier in this loop, is skipped with a message.
                    if (_devices.Find(x => x.Id == id) != null)
                    {
                        var existsMsg = TranslateHelper.GetTranslation("Device.ImportAlreadyExists", false);
                        existsMsg = string.Format(existsMsg, id, devName);
                        // NaN is passed as the progress value for every import message, whereas
                        // Deserialize advances by a step.
                        wizardManager.UpdateProgress(existsMsg, double.NaN);
                        continue;
                    }
                    // Also skipped when a device with the same tool key already has the same
                    // display name.
                    if (_devices.Find(x => x.ToolInfo.Key == key && x.DisplayName == devName) != null)
                    {
                        var sameNameMsg = TranslateHelper.GetTranslation("Device.ImportAlreadyExistsSameDeviceSameName", false);
                        sameNameMsg = string.Format(sameNameMsg, key, devName);
                        wizardManager.UpdateProgress(sameNameMsg, double.NaN);
                        continue;
                    }

                    wizardManager.UpdateProgress(TranslateHelper.Translate("DeviceService.StartLoadingDevice", true) + ": " + devName, double.NaN);
                    var result = InnerCreateDevice(info, true, out IDevice device);
                    if (device == null)
                    {
                        device = CreateFakeDevice(info);
                    }
                    if (device != null)
                    {
                        try
                        {
                            device.Deserialize(xmlDev);
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.NONE, LogName, device.DisplayName, "0x00700003", string.Format(" Error:{0}.Xml={1}", ex, xmlDev));
                            var failedMsg = GetDeviceCreateFailedMsg(DeviceCreatedResultEnum.Failed, device.DisplayName);
                            wizardManager.UpdateProgress(failedMsg, double.NaN);
                        }
                        if (result == DeviceCreatedResultEnum.DriverNotInstalled || result == DeviceCreatedResultEnum.ComponentNotInstalled)
                        {
                            (device as DeviceBase)?.UpdateStatus(DeviceStatus.Error);
                            // GetDeviceCreateFailedMsg is used instead of the Pop variant, so
                            // nothing is posted to the messenger during import.
                            var errorMsg = GetDeviceCreateFailedMsg(result, info.Key);
                            if (device is IFakeDevice)
                            {
                                (device.Setting as FakeDeviceSetting).ErrorMsg = errorMsg;
                            }
                        }
                        _devices.Add(device);
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.NONE, LogName, device?.DisplayName, "0x00700004", string.Format(" Key='{0}' Failed,Xml={1}", key, xmlDev));
                        var failedMsg = GetDeviceCreateFailedMsg(DeviceCreatedResultEnum.Failed, key);
                        wizardManager.UpdateProgress(failedMsg, double.NaN);
                    }
                    wizardManager.UpdateProgress(TranslateHelper.Translate("DeviceService.EndLoadingDevice", true) + ": " + devName, double.NaN);
                }
                // Imported devices join the license recount, so they may come in disabled when the
                // group's limit is already used.
                UpdateDevicesLicenseEnabled();
            }
        }

        public void Export(string filePath)
        {
            // Writes the same XML as Save but with wizard progress off, to the exact path given.
            XmlHelper.SaveToDiskDirectly(InnerSerialize(false), filePath);
        }

        #endregion

        /// <summary>
        /// Raised from OnDevicesChanged with this service as sender.
        /// </summary>
        public event CollectionChangedEventHandler<IDevice> DevicesChanged;

    }

}
