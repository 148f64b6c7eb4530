/*
 * Edits an atom's light setup. The user picks a light controller from the device service and sets
 * one row per lamp channel, and a work mode chooses between setting lights directly and using an
 * MPA reference. InitializeSettingItems must run first. It casts InputSetting to
 * AtomSettingLightSetup, subscribes to DevicesChanged, builds the child view models, fills the
 * light list and restores the saved light and its channel rows. Later device changes rebuild the
 * light list. Picking another light rebuilds the channel rows from that device through
 * _setting.UpdateChannels. Both rebuilds run through ServiceManager.MainDispatcher.Invoke. OnClean
 * ends the device subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;


namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class AtomLightSetupViewModel : AtomSettingViewModelBase
    {

        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.MediumLarge;

        /// <summary>
        /// Light controllers found in the device service, kept in step by UpdateLightList and
        /// matched to devices by ID.
        /// </summary>
        public ObservableCollection<LightDeviceItem> LightIdCollection { get; set; } = new ObservableCollection<LightDeviceItem>();

        /// <summary>
        /// One row per entry in _setting.lampChannelInfos. Each row wraps the same LampChannelSetup
        /// object, so edits in a row go straight into the setting.
        /// </summary>
        public ObservableCollection<LampChannelSetupViewMode> LampChannelSetupCollection { get; set; } = new ObservableCollection<LampChannelSetupViewMode>();

        public AtomLightSetupViewModel(IAtom atom) : base(atom)
        {

            SelectAllCommand = new ButtonCommand("Atom.Setting.LightSetup.SelectAll",
                new System.Action<object>(SelectAll));

            // This command is built with its own text key, distinct from SelectAllCommand.
            SelectNoneCommand = new ButtonCommand("Atom.Setting.LightSetup.SelectNone",
               new System.Action<object>(SelectNone));
        }

        private void SelectNone(object obj)
        {
            // Goes through the row's Enable setter, which writes LampChannelSetup.Enable in the
            // setting and raises a change notification.
            LampChannelSetupCollection.Foreach(x => x.Enable = false);
        }

        private void SelectAll(object obj)
        {
            LampChannelSetupCollection.Foreach(x => x.Enable = true);
        }

        public ButtonCommand SelectAllCommand { get; set; }
        public ButtonCommand SelectNoneCommand { get; set; }

        /// <summary>
        /// Assigned in InitializeSettingItems. The properties, handlers and update methods below
        /// dereference it.
        /// </summary>
        AtomSettingLightSetup _setting { get; set; }

        IDeviceService deviceService { get; set; }

        public RefInputItemControlViewModel CommandInputViewModel { get; set; }

        public EnumSettableRadiosHeaderViewModel ModeSelectViewModel { get; set; }

        /// <summary>
        /// Recomputed by UpdateControlStatus from the runtime flag and the work mode.
        /// </summary>
        private bool selectLightEnable = true;

        public RefItemControlViewModel MpaVM { get; set; }


        public bool SelectLightEnable
        {
            get { return selectLightEnable; }

            set
            {
                selectLightEnable = value;

                RaisePropertyChanged("SelectLightEnable");
            }
        }
        /// <summary>
        /// Has no backing field, so Setter raises its change notification after the mode changes.
        /// </summary>
        public bool IsDirectlySetupMode
        {
            get
            {
                return _setting.WorkMode == LightSetupWorkMode.AtomLightMode_DirectlySetup;
            }
        }

        LightDeviceItem selectedLight;
        public LightDeviceItem SelectedLight
        {
            get { return selectedLight; }
            set
            {
                selectedLight = value;

                // Only a light with a different ID is written to the setting and rebuilds the
                // channel rows. For null or the same light, only the field is stored, and the
                // setting, the rows and the notification stay untouched.
                if (selectedLight != null && selectedLight.ID != _setting.LightId)
                {
                    _setting.LightId = selectedLight.ID;
                    _setting.LightName = selectedLight.Name;
                    UpdataLampChannelCollection();
                    RaisePropertyChanged("SelectedLight");
                }

            }


        }

        protected override void InitializeSettingItems()
        {

            // The cast gives null for any other setting type.
            _setting = InputSetting as AtomSettingLightSetup;
            deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            // Removed again in OnClean.
            deviceService.DevicesChanged += DeviceService_DevicesChanged;
            CommandInputViewModel = new AtomRefInputItemControlViewModel(Atom, _setting.CommandInput, null)
            {
                ShowSelectType = false,
                IsNameEditable = false,
                Description = "格式: 光源名-命令字由'通道号:值'组成，多条请以;分隔, 多个光源之间使用#分隔，示例: Light1-1:0;3:255#Light2-1:100;2:0"
            };

            ///工作模式
            ModeSelectViewModel = new EnumSettableRadiosHeaderViewModel(TranslateHelper.Translate("Atom.ViewModel.LightSetup.ModeSelect"),
                                                                                     typeof(LightSetupWorkMode),
                                                                                      new Action<Enum>(Setter),
                                                                                     new Func<Enum>(Getter));


            MpaVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.MpaDisplayName, null)
            {
                Description = Translate("UseMpa"),
                CompatibleTypes = new List<Type> { typeof(IMPAAdjustImageData) },
                DataSourceFilter = DataSource.Recipe
            };

            // Removing before adding keeps a single handler if this method runs more than once.
            MpaVM.RefItemChanged -= MpaVM_RefItemChanged;
            MpaVM.RefItemChanged += MpaVM_RefItemChanged;

            // Restores SelectedMpa from a saved reference with the same type check as
            // MpaVM_RefItemChanged. A reference of another type leaves SelectedMpa as stored.
            if (_setting.ContainsReference(_setting.MpaDisplayName))
            {
                var type = _setting.GetReferencedType(_setting.MpaDisplayName);
                if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                {
                    var data = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                    _setting.SelectedMpa = data;
                }
            }


            // The list must be filled before the saved LightId can be matched below.
            UpdateLightList(deviceService);

            // When the saved ID is found, it already equals _setting.LightId, so the setter only
            // stores the field and no channel rebuild happens here.
            SelectedLight = LightIdCollection.Where(x => x.ID == _setting.LightId).FirstOrDefault();

            if (SelectedLight != null)
            {
                var item = deviceService[SelectedLight.ID] as ILightController;

                if (item != null)
                {
                    // When the counts differ, the channels are rebuilt from the device. When they
                    // are equal, the saved values are kept, only display names are refreshed, and
                    // one row is added per saved info.
                    if (item.Channels.Count != _setting.lampChannelInfos.Count)
                    {
                        UpdataLampChannelCollection();
                    }
                    else
                    {
                        UpdataLampChannelsName();

                        foreach (var info in _setting.lampChannelInfos)
                        {
                            LampChannelSetupCollection.Add(new LampChannelSetupViewMode(Atom, _setting, info));
                        }
                    }

                }

            };


        }

        /// <summary>
        /// Only a change of the linked source (SourceId) is handled. When the reference is removed, SelectedMpa is cleared. A
        /// reference whose type is not IMPAAdjustImageData leaves the previous SelectedMpa in
        /// place.
        /// </summary>
        private void MpaVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.SourceId)
            {

                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {
                    var type = _setting.GetReferencedType(_setting.MpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                    {
                        var data = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = data;
                    }
                }
                else
                {
                    _setting.SelectedMpa = null;
                }


            }
        }

        /// <summary>
        /// The mode radios are locked at runtime. The light choice is enabled only in direct mode
        /// and the MPA reference only in the other mode.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            ModeSelectViewModel.IsEnabled = !IsRuntime;
            SelectLightEnable = !IsRuntime && IsDirectlySetupMode;
            MpaVM.IsEnabled = !IsRuntime && !IsDirectlySetupMode;
        }

        private Enum Getter()
        {
            return _setting.WorkMode;
        }

        private void Setter(Enum @enum)
        {
            // The mode is stored first, so UpdateControlStatus and the IsDirectlySetupMode
            // notification see the new value.
            _setting.WorkMode = (LightSetupWorkMode)@enum;
            UpdateControlStatus();
            RaisePropertyChanged(nameof(IsDirectlySetupMode));
        }

        private void DeviceService_DevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {

            UpdateLightList(sender as IDeviceService);
        }

        /// <summary>
        /// Adds lights not yet listed and drops entries whose ID is no longer among the devices.
        /// Example: list {A, B} and devices {B, C} give C added and A removed.
        /// </summary>
        public void UpdateLightList(IDeviceService deviceService)
        {
            ServiceManager.MainDispatcher.Invoke(new Action(() =>
            {
                //加入
                foreach (var device in deviceService.Devices)
                {
                    var light = device as ILightController;
                    if (light != null)
                    {
                        if (!LightIdCollection.Where(x => x.ID == light.Id).Any())
                        {
                            var lightItem = new LightDeviceItem
                            {
                                Name = light.DisplayName,
                                ID = light.Id
                            };
                            LightIdCollection.Add(lightItem);
                        }
                    }
                }

                //移除
                var removedDevice = new List<LightDeviceItem>();

                // Removals are collected first because removing from LightIdCollection while
                // enumerating it would throw.
                foreach (var lightItem in LightIdCollection)
                {
                    // The ID is matched against any device, not only light controllers.
                    if (!deviceService.Devices.Where(x => x.Id == lightItem.ID).Any())
                    {
                        removedDevice.Add(lightItem);
                    }
                }

                foreach (var item in removedDevice)
                {
                    // The backing field is cleared directly because the setter ignores null. With
                    // LightId cleared, UpdataLampChannelCollection finds no selected light and
                    // empties both the rows and the setting's channels.
                    if (SelectedLight == item)
                    {

                        selectedLight = null;
                        _setting.LightId = null;
                        _setting.LightName = null;
                        UpdataLampChannelCollection();
                        RaisePropertyChanged("SelectedLight");

                    }

                    LightIdCollection.Remove(item);

                }

                removedDevice.Clear();

            }));

        }

        /// <summary>
        /// Copies each device channel's DisplayName onto the saved info with the same Name. Saved
        /// infos without a matching channel keep their display name. Reads SelectedLight.ID, and is
        /// called here only inside the SelectedLight != null branch.
        /// </summary>
        public void UpdataLampChannelsName()
        {
            var device = deviceService[SelectedLight.ID] as ILightController;

            if (device != null)
            {
                foreach (var channel in device.Channels)
                {
                    DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq.LampChannelSetup laChannel = _setting.lampChannelInfos.Where(x => x.lampChannelInfo.Name == channel.Name).FirstOrDefault();

                    if (laChannel != null)
                    {
                        laChannel.lampChannelInfo.DisplayName = channel.DisplayName;
                    }
                }
            }


        }

        /// <summary>
        /// Clears the rows, lets _setting.UpdateChannels rebuild lampChannelInfos from the device
        /// channels, then adds one row per info. With no selected light, or a device that is not an
        /// ILightController, the rows are cleared and the setting gets an empty channel list.
        /// </summary>
        public void UpdataLampChannelCollection()
        {
            ServiceManager.MainDispatcher.Invoke(new Action(() =>
            {
                if (SelectedLight != null)
                {
                    var device = deviceService[SelectedLight.ID] as ILightController;

                    if (device != null)
                    {
                        LampChannelSetupCollection.Clear();
                        _setting.UpdateChannels(device.Channels);

                        foreach (var info in _setting.lampChannelInfos)
                        {
                            LampChannelSetupCollection.Add(new LampChannelSetupViewMode(Atom, _setting, info));
                        }
                        // Skips the clearing below, which is only for the no-device case.
                        return;
                    }

                }

                LampChannelSetupCollection.Clear();
                _setting.UpdateChannels(new List<LampChannelInfo>());



            }));
        }
        protected override void OnClean()
        {
            // Unsubscribes first so device changes stop touching the lists after cleanup.
            deviceService.DevicesChanged -= DeviceService_DevicesChanged;
            LightIdCollection.Clear();
            MpaVM.Clean();
            base.OnClean();
        }

        private string Translate(string key)
        {

            // Prefixes the key, so "UseMpa" becomes "Atom.UseMpa.UseMpa".
            return TranslateHelper.Translate("Atom.UseMpa." + key);

        }
    }

    /// <summary>
    /// List entry for a light controller. ID holds the device Id and Name is set from DisplayName
    /// when the entry is created.
    /// </summary>
    public class LightDeviceItem : ViewModel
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
    }

}
