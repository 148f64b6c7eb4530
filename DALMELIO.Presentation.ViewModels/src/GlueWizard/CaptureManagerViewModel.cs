/*
 * Presents the glue wizard's camera and light-controller setup and applies it when the Create
 * command runs. Initialize turns the device manager's camera settings into one tab per camera
 * type, each holding one CameraOpInfo per camera with a serial-number choice. It turns the light
 * settings into one tab per key. Create writes the chosen serial numbers, connects cameras that
 * are not yet open, pushes port and baud rate into each light controller and initializes it, then
 * raises OpenZalnovioEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Presentation.ViewModels.Property;
using System.Windows.Input;
using DALMELIO.Models.Base.Specific.Device;
namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class CaptureManagerViewModel : GlueItemPageBaseViewModel
    {
        private TabCameraItem _selectedCameraItem;
        private TabLightItem _selectedLightItem;
        private GlueDeviceManager _deviceManager;
        /// <summary>
        /// The device manager is only stored here. Initialize has to run before Create, because
        /// Create enumerates the tab lists that Initialize builds.
        /// </summary>
        public CaptureManagerViewModel(GlueConfigViewModel config,GlueDeviceManager deviceManager) : base(config)
        {
            _deviceManager = deviceManager;
            CreateCommand = new Command("Create", OnCreateCommandExecuter, null);
           
        }

        /// <summary>
        /// Invoked at the end of Create, even when no device was connected.
        /// </summary>
        public Action OpenZalnovioEvent { get; set; }

        public IList<TabCameraItem> TabCameraItems { get; private set; }
        public IList<TabLightItem> TabLightItems { get; private set; }

        public ICommand CreateCommand { get; }
        public TabCameraItem SelectedCameraItem
        {
            get { return _selectedCameraItem; }
            set
            {
                if (_selectedCameraItem != value)
                {
                    _selectedCameraItem = value;
                    this.RaisePropertyChanged("SelectedCameraItem");
                }
            }
        }

        public TabLightItem SelectedLightItem
        {
            get { return _selectedLightItem; }
            set
            {
                if (_selectedLightItem != value)
                {
                    _selectedLightItem = value;
                    this.RaisePropertyChanged("SelectedLightItem");
                }
            }
        }

        public override void Initialize()
        {
            TabCameraItems = new List<TabCameraItem>();
            foreach (var cameraSetting in _deviceManager.CameraSettings)
            {
                // Each camera-type key is looked up in CameraTypeSNDictionary, and the array found
                // there becomes the serial-number options for every camera of that type.
                TabCameraItems.Add(new TabCameraItem(cameraSetting.Key, cameraSetting.Value, _deviceManager.CameraTypeSNDictionary[cameraSetting.Key]));
            }

            // Only the first tab is enabled and preselected; with no cameras, SelectedCameraItem
            // keeps its previous value.
            if (TabCameraItems.Count > 0)
            {
                this.TabCameraItems[0].IsEnabled = true;
                SelectedCameraItem = TabCameraItems[0];
            }

            TabLightItems = new List<TabLightItem>();
            foreach (var lightSetting in _deviceManager.LightSettings)
            {
                // Only the first controller of each light setting gets a tab; when a setting has
                // no controllers, FirstOrDefault passes null.
                TabLightItems.Add(new TabLightItem(lightSetting.Key, lightSetting.Value.FirstOrDefault()));
            }

            if (TabLightItems.Count > 0)
            {
                TabLightItems[0].IsEnabled = true;
                SelectedLightItem = TabLightItems[0];
            }
        }

        private void OnCreateCommandExecuter(object obj)
        {
          
            foreach (var cameraItem in TabCameraItems)
            {
                foreach (var cameraOpInfo in cameraItem.Items)
                {
                    // Cameras without a chosen serial number are left untouched.
                    if (cameraOpInfo.Camera != null && cameraOpInfo.StringChoiceHeaderVM.SelectedItem != null)
                    {
                        cameraOpInfo.Camera.Visitor.SetParamValue(DeviceParameterEnum.CurrentSN, cameraOpInfo.StringChoiceHeaderVM.SelectedItem);
                        // An already opened camera keeps its connection, and only its
                        // serial-number parameter is rewritten.
                        if (cameraOpInfo.Camera.Status != DeviceStatus.Opened)
                        {
                            cameraOpInfo.SetConnected(true);
                        }
                    }
                }
            }

            foreach (var lightItem in TabLightItems)
            {
                if (lightItem.LightController != null)
                {
                    LightSettingBase lightSetting = lightItem.LightController.Setting as LightSettingBase;
                    // Without a port choice the controller keeps its existing port name, while the
                    // baud rate from the text box is always written.
                    if (lightItem.PortStringChoiceHeaderVM.SelectedItem != null)
                    {
                        lightSetting.SerialSettings.PortName = lightItem.PortStringChoiceHeaderVM.SelectedItem;
                    }


                    lightSetting.SerialSettings.BaudRate = lightItem.IntTextBoxHeaderVM.Value;
                    // Port and baud rate are set before Initialize so that the controller starts
                    // with the chosen serial settings.
                    lightItem.LightController.Initialize();
                }
            }

            OpenZalnovioEvent?.Invoke();
        }
    }

    public class TabCameraItem : CollectionViewModel<CameraOpInfo>
    {
        /// <summary>
        /// The tab header is the camera type's enum name, and cameras are numbered from 1 within
        /// each tab in list order.
        /// </summary>
        public TabCameraItem(DeviceTypeEnum cameraType,IList<CameraBase> cameraList,string [] snArray):base(cameraType.ToString())
        {
            CameraItems = new List<CameraOpInfo>();
            foreach (var camera in cameraList)
            {
                // Each operation item is kept both in CameraItems and in the base collection that
                // the view binds to.
                var cameraOpInfo = new CameraOpInfo(snArray,camera, CameraItems.Count+1);
                CameraItems.Add(cameraOpInfo);
                Add(cameraOpInfo);
            }
        }

        public IList<CameraOpInfo> CameraItems { get; }
    }
    public class CameraOpInfo : ConnectViewModel
    {
        private CameraBase _camera;
        
        public CameraOpInfo(IList<string> snList, CameraBase camera, int index)
        {
            _camera = camera;
         
          string  header = TranslateHelper.Translate("GlueWizard.CameraSN") + index;
            StringChoiceHeaderVM = new StringChoiceHeaderViewModel(header, -1, snList);
        }

        public CameraBase Camera
        {
            get { return _camera; }
        }

        public StringChoiceHeaderViewModel StringChoiceHeaderVM { get; }

        private string _header;
        public string Header
        {
            get { return _header; }
            set
            {
                if (_header != value)
                {
                    _header = value;
                    this.RaisePropertyChanged("Header");
                }
            }
        }

        protected override void OnClean()
        {
            // The serial-number choice is cleaned before the base clean-up runs.
            StringChoiceHeaderVM?.Clean();
            base.OnClean();
        }
        public override void SetConnected(bool connect)
        {
            // Without a camera or a chosen serial number the call does nothing, for connecting and
            // disconnecting alike.
            if (_camera == null || StringChoiceHeaderVM.SelectedItem == null)
            {
                return;
            }

            if (connect)
            {
                // Parameters are written before Initialize so that the camera opens with this
                // serial number and, for Camera2, with the forced pixel format.
                _camera.Visitor.SetParamValue(DeviceParameterEnum.CurrentSN, StringChoiceHeaderVM.SelectedItem);
                //IRI2相机仅支持mono8像素格式
                if (_camera.DeviceType == DeviceTypeEnum.Camera2)
                {
                    _camera.Visitor.SetParamValue(DeviceParameterEnum.CurrentFormat, PixelFormat.Mono8);
                }
                _camera.Initialize();
                // After connecting, the connect text switches to ClosedDisplayName; disconnecting
                // switches it back to ConnectedDisplayName.
                ConnectName = ClosedDisplayName;
            }
            else
            {
                _camera.UnInitialize();
                ConnectName = ConnectedDisplayName;
            }

        }
    }
}
