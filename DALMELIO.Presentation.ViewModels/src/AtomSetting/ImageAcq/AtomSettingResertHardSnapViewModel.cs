/*
 * Lets the user choose the camera used by a reset-hard-snap atom. Cameras from the device service
 * become CameraDeviceItem entries shown in an ElementChoiceHeaderViewModel. A choice in that
 * control reaches SelectedCamera, which writes CameraId and CameraName into the setting.
 * InitializeSettingItems sets _setting and deviceService and must run first. Every DevicesChanged
 * rebuilds the list and reselects the saved camera, and OnClean ends that subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Choice entry for one camera. GetValue returns Name rather than ID.
    /// </summary>
    public class CameraDeviceItem : ElementViewModelBase
    {
        private string id;
        public string ID
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("ID");
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public override object GetValue()
        {
            return Name;
        }
    }

    public class AtomSettingResertHardSnapViewModel : AtomSettingViewModelBase
    {
        AtomSettingResertHardSnap _setting { get; set; }

        IDeviceService deviceService { get; set; }

        public ElementChoiceHeaderViewModel CeameraSelectViewModel { get; set; }

        public ObservableCollection<CameraDeviceItem> CameraCollection { get; set; } = new ObservableCollection<CameraDeviceItem>();

        CameraDeviceItem selectedCamera;

        public CameraDeviceItem SelectedCamera
        {
            get { return selectedCamera; }
            set
            {
                selectedCamera = value;

                // Only a camera with a different ID is written to the setting. Null or the same
                // camera stores just the field and raises no notification.
                if (selectedCamera != null && selectedCamera.ID != _setting.CameraId)
                {
                    _setting.CameraId = selectedCamera.ID;
                    _setting.CameraName = selectedCamera.Name;
                    RaisePropertyChanged("SelectedCamera");
                }

            }
        }

        public AtomSettingResertHardSnapViewModel(IAtom atom) : base(atom)
        {

        }

        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomSettingResertHardSnap;
            deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            deviceService.DevicesChanged += DeviceService_DevicesChanged;

            // CeameraSelectViewModel is still null here, so this first call fills only
            // CameraCollection and skips the choice refresh.
            UpdateCameraList(deviceService);

            SelectedCamera = CameraCollection.Where(x => x.ID == _setting.CameraId).FirstOrDefault();

            // Stays -1 when the saved camera is not listed. For example, cameras {X, Y} with
            // CameraId Y give 1.
            var index = -1;
            if (SelectedCamera != null)
            {
                index = CameraCollection.IndexOf(selectedCamera);
            }

            CeameraSelectViewModel = new ElementChoiceHeaderViewModel(TranslateHelper.Translate("Atom.ResertHardSnap.CameraSlecttor"),
                                                                                       index,
                                                                                       CameraCollection);
            CeameraSelectViewModel.SelectItemChanged += CeameraSelectViewModel_SelectItemChanged;

            Items.Add(CeameraSelectViewModel);


        }

        private void CeameraSelectViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            // An item that is not a CameraDeviceItem gives null, which the setter stores without
            // changing the setting.
            SelectedCamera = CeameraSelectViewModel.SelectedItem as CameraDeviceItem;
        }

        /// <summary>
        /// Runs on the UI thread. Every call clears the list and then adds all current cameras, so
        /// each DevicesChanged rebuilds the full set and removed cameras leave the list. The choice
        /// control holds its own copy of the items, so it is refilled too and the saved camera is
        /// selected again.
        /// </summary>
        public void UpdateCameraList(IDeviceService deviceService)
        {
            ServiceManager.MainDispatcher.Invoke(new Action(() =>
            {
                CameraCollection.Clear();
                foreach (var device in deviceService.Devices)
                {

                    var camera = device as ICamera;
                    if (camera != null)
                    {
                        var cameraItem = new CameraDeviceItem
                        {
                            Name = camera.DisplayName,
                            ID = camera.Id,
                            Description = camera.DisplayName
                        };

                        CameraCollection.Add(cameraItem);
                    }
                

                }

                if (CeameraSelectViewModel != null)
                {
                    CeameraSelectViewModel.UpdateItems(CameraCollection);
                    // FirstOrDefault gives null when the saved camera is gone, and IndexOf(null)
                    // then gives -1.
                    CeameraSelectViewModel.SelectedIndex = CameraCollection.IndexOf(CameraCollection.FirstOrDefault(x => x.ID == _setting.CameraId));
                }

            }));


        }

        protected override void OnClean()
        {
            // Unsubscribes so device changes no longer rebuild the list after cleanup.
            deviceService.DevicesChanged -= DeviceService_DevicesChanged;
            // Clears the camera list; the choice control holds its own copy of the items.
            CameraCollection.Clear();
            base.OnClean();
        }

        private void DeviceService_DevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {

            UpdateCameraList(sender as IDeviceService);
        }
    }
}
