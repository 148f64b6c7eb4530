/*
 * On each Initialize, reads the device service's current device list and files every camera, light
 * controller and TCP device by type, also gathering camera serial numbers per camera type.
 * GlueWizardViewModel calls Initialize when leaving the seventh page, then passes the same
 * instance to the communication and capture manager pages. Devices of any other type are skipped.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device.Communication;
using DALMELIO.Services.Zalnovio.Device.LightController;
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    /// <summary>
    /// Sorts the devices the device service reports into camera, light and TCP buckets for the last
    /// two wizard pages. Each Initialize empties the collections first, so they hold the devices
    /// the service lists now, each once.
    /// </summary>
    public class GlueDeviceManager
    {
        #region Constructors

        public GlueDeviceManager()
        {
            // The service is fetched once here, but Devices is read anew on every Initialize.
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            // Device types treated as cameras; a device whose type is listed here goes into
            // CameraSettings.
            _cameraTypes = new []
            {
                DeviceTypeEnum.CameraELLEVEL,
                DeviceTypeEnum.Camera3DDorderixRobot,
                DeviceTypeEnum.CameraMindVision,
                DeviceTypeEnum.CameraDorderixRobot,
                DeviceTypeEnum.CameraTalvoDor
            };

            // Light types. Camera membership is checked first, so a type in both lists would count
            // as a camera.
            _lightTypes = new[]
            {
                DeviceTypeEnum.LightELLEVEL,
            };

            TcpServiceList = new List<Tcp>();
            TcpClientList = new List<Tcp>();
            CameraSettings = new Dictionary<DeviceTypeEnum, IList<CameraBase>>();
            CameraTypeSNDictionary = new Dictionary<DeviceTypeEnum, string[]>();
            LightSettings = new Dictionary<DeviceTypeEnum, IList<LightControllerBase>>();
        }

        #endregion
        
        #region Public Properties

        public IList<Tcp> TcpServiceList { get; private set; }
        public IList<Tcp> TcpClientList { get; private set; }
        /// <summary>
        /// Keyed by camera type; each list keeps devices in the order the service yields them.
        /// </summary>
        public IDictionary<DeviceTypeEnum, IList<CameraBase>> CameraSettings { get; private set; }
        /// <summary>
        /// For each camera type, the serial numbers from the AllCameraInfo answer of one device of
        /// that type.
        /// </summary>
        public IDictionary<DeviceTypeEnum, string[]> CameraTypeSNDictionary { get; private set; }

        public IDictionary<DeviceTypeEnum, IList<LightControllerBase>> LightSettings { get; private set; }

        #endregion
        
        #region Methods

        public void Initialize()
        {
            TcpServiceList.Clear();
            TcpClientList.Clear();
            CameraSettings.Clear();
            CameraTypeSNDictionary.Clear();
            LightSettings.Clear();
            // The collections are already emptied, so a null device list leaves them empty rather
            // than stale.
            if(_deviceService.Devices == null) return;

            foreach (var device in _deviceService.Devices)
            {
                if (_cameraTypes.Contains(device.DeviceType))
                {
                    var cameraDvc = device as CameraBase;
                        
                    // Once a type has an entry, later devices of that type are not asked. A null
                    // answer adds no key, so the next device of that type asks again.
                    if(!CameraTypeSNDictionary.ContainsKey(device.DeviceType))
                    {
                        cameraDvc.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out IVPCameraInfo[] supported);
                        if (supported != null)
                        {
                            // For example, two reported cameras with serials A1 and B2 give the
                            // array {A1, B2}.
                            CameraTypeSNDictionary.Add(device.DeviceType, supported.Select(x => x.SN).ToArray());
                        }
                    }

                    if (!CameraSettings.ContainsKey(device.DeviceType))
                    {
                        CameraSettings.Add(device.DeviceType, new List<CameraBase>());
                    }
                    CameraSettings[device.DeviceType].Add(cameraDvc);
                }
                else if (_lightTypes.Contains(device.DeviceType))
                {
                    if (!LightSettings.ContainsKey(device.DeviceType))
                    {
                        LightSettings.Add(device.DeviceType, new List<LightControllerBase>());
                    }

                    LightSettings[device.DeviceType].Add(device as LightControllerBase);
                }
                else if (device.DeviceType == DeviceTypeEnum.CommunicationTcp)
                {
                    Tcp tcp = device as Tcp;
                    // Each TCP device lands in exactly one of the two lists, chosen by its
                    // IsClient setting.
                    if (tcp.InnerSettings.IsClient)
                    {
                        TcpClientList.Add(tcp);
                    }
                    else
                    {
                        TcpServiceList.Add(tcp);
                    }
                }
            }
        }
        #endregion


        #region Private
        private IDeviceService _deviceService;
        private IList<DeviceTypeEnum> _cameraTypes;
        private IList<DeviceTypeEnum> _lightTypes;

        #endregion
    }
}
