/*
 * Builds the device toolbox: groups of device tools read from the toolbox service, where each tool
 * is enabled only when its license, registered component and installed driver all pass, and
 * otherwise carries a key naming the first failure. Double-clicking a tool forwards to the command
 * given at construction, which the device page wires to the device list's drop command.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class DeviceToolboxViewModel : ToolBoxViewModelBase
    {
        private bool _isRuntime;
        private readonly Command _command;

        public bool IsRuntime
        {
            set
            {
                if (_isRuntime != value)
                {
                    _isRuntime = value;
                    RaisePropertyChanged(nameof(IsRuntime));
                }
            }
            get
            {
                return _isRuntime;
            }
        }

        public Command LeftDoubleClickCommand { get; }

        public DeviceToolboxViewModel(Command command) : base("DeviceToolBox")
        {
            LeftDoubleClickCommand = new Command("LeftDoubleClick", OnLeftDoubleClickExecuted);
            _command = command;
        }

        private void OnLeftDoubleClickExecuted(object obj)
        {
            // The command may be null, and then a double-click does nothing.
            _command?.Execute(obj);
        }

        #region Override

        /// <summary>
        /// Rebuilds the groups from the service, skipping the group named FakeDevice and any hidden
        /// group; each group's display key is its name prefixed with "DevicesGroup.".
        /// </summary>
        protected override void Reload()
        {
            foreach (GroupToolInfo groupToolInfo in ToolBoxService.DeviceTools)
            {
                if (groupToolInfo.Name != "FakeDevice" && groupToolInfo.IsVisible)
                {
                    Add(new DeviceGroupToolViewModel(groupToolInfo, "DevicesGroup." + groupToolInfo.Name));
                }
            }
        }

        #endregion Override
    }

    public class DeviceGroupToolViewModel : GroupToolViewModel
    {
        public DeviceGroupToolViewModel(GroupToolInfo info, string name) : base(info, name)
        {
        }

        #region Override

        /// <summary>
        /// Makes every tool in the group a DeviceToolViewModel, so the availability checks run for
        /// each tool.
        /// </summary>
        protected override ToolViewModel Create(ToolInfo info)
        {
            return new DeviceToolViewModel(info);
        }

        #endregion Override
    }

    public class DeviceToolViewModel : ToolViewModel
    {
        private string _addtionalDescription;
        public string AddtionalDescription
        {
            get
            {
                return _addtionalDescription;
            }
            set
            {
                _addtionalDescription = value;
                RaisePropertyChanged(nameof(AddtionalDescription));
            }
        }

        public DeviceToolViewModel(ToolInfo info) : base(info)
        {
            UpdateEnabled();
        }

        /// <summary>
        /// Checks run in the order license, component, driver, and the first failure sets its
        /// reason key and stops. A tool lacking both a license and a driver therefore shows only
        /// DriverHasNoLicense. Passing all three enables the tool and clears the text.
        /// </summary>
        private void UpdateEnabled()
        {
            if (!CheckAuthorize(Info))
            {
                IsEnabled = false;
                AddtionalDescription = "DriverHasNoLicense";
                return;
            }
            if (!CheckComponet(Info.Key))
            {
                IsEnabled = false;
                AddtionalDescription = "DriverHasNoComponent";
                return;
            }
            if (!CheckDriver(Info.Key))
            {
                IsEnabled = false;
                AddtionalDescription = "DriverHasNotInstalled";
                return;
            }
            IsEnabled = true;
            AddtionalDescription = string.Empty;
        }

        /// <summary>
        /// True when the device factory manager has a registration for the tool's key.
        /// </summary>
        private bool CheckComponet(string key)
        {
            var deviceManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            return deviceManager.IsRegistered(key);
        }

        /// <summary>
        /// Passes only on LicenseOK; any other permission result disables the tool.
        /// </summary>
        bool CheckAuthorize(ToolInfo info)
        {
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            return deviceService.CheckDevicePermission(info) == DeviceLicensePermissionEnum.LicenseOK;
        }

        public static bool CheckDriver(string key)
        {
            return ServiceManager.Instance.GetService<IDeviceFactoryManager>().DeviceDriverManager.IsDriverInstalled(key);
        }
    }
}
