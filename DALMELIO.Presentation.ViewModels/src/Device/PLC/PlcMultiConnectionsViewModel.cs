/*
 * Edits the list of extra PLC network connections held in a PLC input setting. Items holds one
 * view model per entry of PlcNetMultiConnectionsConfig.Items, and each wraps the same setting
 * object, so field edits write straight into the configuration. The add, remove and remove-all
 * commands change the observable list and the configuration list together so that the two stay in
 * step, and Update rebuilds the view list from the configuration.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcMultiConnectionsViewModel : NoHeaderControlViewModel
    {
        private readonly PLCInputSettingBase _setting;
        public ButtonCommand AddCommand { get; }
        public ButtonCommand RemoveCommand { get; }

        public ButtonCommand RemoveAllCommand { get; }

        public ObservableCollection<MultiConnectionItemViewModel> Items { get; }

        /// <summary>
        /// The setting is kept by reference, and Update fills the list from the configuration
        /// entries already stored.
        /// </summary>
        public PlcMultiConnectionsViewModel(DALMELIO.Services.Zalnovio.Device.PLCInputSettingBase setting)
        {
            Description = "PLC.MultiConnections";
            _setting = setting;
            Items = new ObservableCollection<MultiConnectionItemViewModel>();
            AddCommand = new ButtonCommand("Add", OnAddExecuted) { Icon = IconEnum.Add, IsShowText = false };
            RemoveCommand = new ButtonCommand("Remove", OnRemoveExecuted) { Icon = IconEnum.Reduce, IsShowText = false };
            RemoveAllCommand = new ButtonCommand("RemoveAll", OnRemoveAllCommandExecuted) { Description = "PLC.RemoveAll", Icon = IconEnum.CameraHdelete, IsShowText = false };
            Update();
        }

        private void OnRemoveAllCommandExecuted(object obj)
        {
            Items.Clear();
            // Both lists are cleared so that no view item is left pointing at an entry that is no
            // longer in the configuration.
            _setting.PlcNetMultiConnectionsConfig.Items.Clear();
        }

        private void OnRemoveExecuted(object obj)
        {
            // The command parameter must be the item view model; any other parameter is ignored.
            if(obj is MultiConnectionItemViewModel vm)
            {
                Items.Remove(vm);
                // The configuration entry is found by reference equality with the item's wrapped
                // setting, so an entry is removed only if it is that same object.
                var model = _setting.PlcNetMultiConnectionsConfig.Items.FirstOrDefault(x => x == vm.SettingItem);
                if(model != null)
                {
                    _setting.PlcNetMultiConnectionsConfig.Items.Remove(model);
                }
            }

        }

        private void OnAddExecuted(object obj)
        {
            // A new entry starts with the IP and port of the main network setting, which the user
            // can then edit.
            var model = new PlcNetMultiConnectionItemSetting();
            model.IP = _setting.NetConfig.IP;
            model.Port = _setting.NetConfig.Port;
            _setting.PlcNetMultiConnectionsConfig.Items.Add(model);
            Items.Add(new MultiConnectionItemViewModel(model));
        }

        /// <summary>
        /// Rebuilds the view list from the configuration, replacing any existing item view models.
        /// </summary>
        public void Update()
        {
            Items.Clear();
            Items.AddRange(_setting.PlcNetMultiConnectionsConfig.Items.Select(x => new MultiConnectionItemViewModel(x)));
        }
    }

    /// <summary>
    /// Exposes one connection entry; each property reads and writes the wrapped setting directly.
    /// </summary>
    public class MultiConnectionItemViewModel : ViewModel
    {

        public PlcNetMultiConnectionItemSetting SettingItem { get; }
        public MultiConnectionItemViewModel(PlcNetMultiConnectionItemSetting settingItem)
        {
            SettingItem = settingItem;
        }

        public int Slot
        {
            get => SettingItem.Slot;
            set
            {
                // The change notification is raised only when the value actually differs, so
                // re-entering the same slot causes no refresh.
                if(SettingItem.Slot != value)
                {
                    SettingItem.Slot = value;
                    RaisePropertyChanged(nameof(Slot));
                }
            }
        }

        public int Port
        {
            get => SettingItem.Port;
            set
            {
                if (SettingItem.Port != value)
                {
                    SettingItem.Port = value;
                    RaisePropertyChanged(nameof(Port));
                }
            }
        }


        public string Ip
        {
            get => SettingItem.IP;
            set
            {
                if (SettingItem.IP != value)
                {
                    SettingItem.IP = value;
                    RaisePropertyChanged(nameof(Ip));
                }
            }
        }
    }
}
