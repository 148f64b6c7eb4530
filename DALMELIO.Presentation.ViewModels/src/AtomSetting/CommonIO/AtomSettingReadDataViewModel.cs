/*
 * Edits a read-data atom: a communication device, port, clear-cache flag, timeout, a check-value
 * flag and a target value whose literal can be shown as text or hex. Every editor reads and writes
 * the AtomReadDataSetting taken from InputSetting; if that cast fails, nothing is built. The
 * target value editor is wrapped in ButtonRefItemControlViewModel, whose button switches CodeHex
 * between "Str." and "HEX". A literal target is converted between UTF-8 text and hex on each
 * switch, while a referenced target only has its label changed. The check-value flag turns the
 * target value row on or off through UpdateControlStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    public class AtomSettingReadDataViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Null when InputSetting is not an AtomReadDataSetting; in that case
        /// InitializeSettingItems creates no controls.
        /// </summary>
        private AtomReadDataSetting _setting;
        private IDeviceService _deviceService;

        private  RefItemControlViewModel _targetValueVM;

        private CheckBoxHeaderViewModel _checkValueVM;
        private ElementChoiceHeaderViewModel _avaliableDevicesVM;
        private ButtonRefItemControlViewModel _buttonRefTargetValueVM;
        private AtomRefItemControlViewModel _clearCacheData;

        private AtomRefItemControlViewModel _timeout;
        private AtomRefItemControlViewModel _port;


        public AtomSettingReadDataViewModel(IAtom atom) : base(atom)
        {
        }


        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomReadDataSetting;

            if (_setting != null)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

                var availableDevicesList = GetAvailableDevices();
                // FirstOrDefault yields null when DeviceID is not offered, and IndexOf(null) then
                // gives -1.
                var selected = availableDevicesList.FirstOrDefault(p => p.Value == _setting.DeviceID);
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel("Atom.ReadData.Devices", availableDevicesList.IndexOf(selected), availableDevicesList)
                {
                    IsNeedTranslateItem = false,
                };

                // The port, clear-cache and timeout editors each accept only values of the single
                // type in their CompatibleTypes list.
                _port = new AtomRefItemControlViewModel(Atom, _setting, _setting.Port)
                {
                    Description = "Atom.ReadData.Port",
                    CompatibleTypes = new List<Type> { typeof(int) }
                };
                _clearCacheData = new AtomRefItemControlViewModel(Atom, _setting, _setting.ClearCahce)
                {
                    Description = "Atom.ReadData.ClearCache",
                    CompatibleTypes = new List<Type> { typeof(bool) }
                };
                _timeout = new AtomRefItemControlViewModel(Atom, _setting, _setting.Timeout)
                {
                    Description = "Atom.ReadData.Timeout",
                    CompatibleTypes = new List<Type> { typeof(int) }
                };

                _checkValueVM = new CheckBoxHeaderViewModel("Atom.ReadData.CheckValue", x => { _setting.CheckValue = x; }, () => _setting.CheckValue);

                _targetValueVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.TargetValue)
                {
                    Description = "Atom.ReadData.TargetValue",
                    CompatibleTypes = new List<Type> { typeof(string) },
                };

                // Wraps the target value editor and takes its Description; the box's own text is
                // CodeHex, so the button shows the current format.
                _buttonRefTargetValueVM = new ButtonRefItemControlViewModel(_targetValueVM,
                    x =>
                    {
                        _setting.CodeHex = x;
                    }, () => _setting.CodeHex);

                // The target value row can be edited only while CheckValue is set.
                _buttonRefTargetValueVM.IsEnabled= _setting.CheckValue;

                Items.Add(_avaliableDevicesVM);
                Items.Add(_port);
                Items.Add(_clearCacheData);
                Items.Add(_timeout);
                Items.Add(_checkValueVM);
                Items.Add(_buttonRefTargetValueVM);

                // Any property change on the check box reruns UpdateControlStatus, which re-reads
                // CheckValue.
                _checkValueVM.PropertyChanged += OnCheckValueChanged;
                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
                _buttonRefTargetValueVM.ButtonClick += OnCodeHexChange;
            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Clear-cache and timeout stay editable while running; the port is locked at runtime.
            _clearCacheData.IsEnabled = true;
            _timeout.IsEnabled = true;
            _buttonRefTargetValueVM.IsEnabled = _setting.CheckValue;
            _port.IsEnabled = !IsRuntime;
        }


        private void OnDeviceSelectedItemChanged(object sender, EventArgs e)
        {
            // Only DeviceID is stored; no other setting is reset when the device changes.
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
        }

        private void OnCheckValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateControlStatus();
        }

        private void OnCodeHexChange(object sender, EventArgs e)
        {
            // Conversion applies only to a literal target; a referenced value cannot be rewritten
            // here.
            if (!_setting.ContainsReference(_setting.TargetValue))
            {
                var value = _setting.GetReferencedData<string>(_setting.TargetValue);
                // A null or empty literal gets a warning and leaves CodeHex as it was.
                if (value == null || value==string.Empty)
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Atom.ReadData.Warnning"), 
                        TranslateHelper.Translate("Atom.ReadData.TragetValueIsNull"), MessageBoxButtonEnum.OK);
                    return;
                }
                // Saved so the catch block can put back the format the literal is in.
                var codeHex = _setting.CodeHex;
                try
                {
                    var button = sender as ButtonRefItemControlViewModel;
                    // "Str." means the literal is currently plain text, so it is encoded as hex
                    // from its UTF-8 bytes.
                    if (_setting.CodeHex.Equals("Str."))
                    {
                        button.Value = _setting.CodeHex = "HEX";
                        // 转16进制
                        _targetValueVM.CustomValue = _setting.TargetValue.CustomValue =
                            _setting.StringToHexString(Atom.Setting.GetReferencedData<string>(_setting.TargetValue), Encoding.UTF8);
                    }
                    else
                    {
                        // Any CodeHex other than "Str." is treated as hex and decoded back to
                        // UTF-8 text.
                        button.Value = _setting.CodeHex = "Str.";
                        // 转成字符串
                        _targetValueVM.CustomValue = _setting.TargetValue.CustomValue = 
                            _setting.HexStringToString(Atom.Setting.GetReferencedData<string>(_setting.TargetValue), Encoding.UTF8);
                    }
                }
                catch
                {
                    // If conversion fails (for example, an invalid hex string), the literal is
                    // kept and CodeHex and the label go back to the format it is written in.
                    _buttonRefTargetValueVM.Value = _setting.CodeHex = codeHex;
                }
            }
            else
            {
                // A referenced target only switches the format label; no value is converted.
                var button = sender as ButtonRefItemControlViewModel;
                if (_setting.CodeHex.Equals("Str."))
                {
                    button.Value = _setting.CodeHex = "HEX";
                }
                else
                {
                    button.Value = _setting.CodeHex = "Str.";
                }
            }
        }

        private List<ElementStringVM> GetAvailableDevices()
        {
            var list = new List<ElementStringVM>();

            // Only devices that implement ICommunication are offered, shown by display name with
            // Id as value.
            var allDevices = new List<IDevice>(_deviceService.Devices);
            foreach (var device in allDevices)
            {
                if (device is ICommunication)
                {
                    list.Add(new ElementStringVM()
                    { Description = device.DisplayName, Value = device.Id });
                }
            }

            return list;
        }

        protected override void OnClean()
        {
            // Detaches the three handlers attached in InitializeSettingItems.
            _checkValueVM.PropertyChanged -= OnCheckValueChanged;
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            _buttonRefTargetValueVM.ButtonClick -= OnCodeHexChange;
            base.OnClean();
        }
    }

    /// <summary>
    /// A header text box bound through setAction and getAction, labelled with the wrapped editor's
    /// Description, whose ClickCommand raises ButtonClick.
    /// </summary>
    public class ButtonRefItemControlViewModel : StringTextBoxHeaderViewModel
    {
        public event EventHandler ButtonClick;

        public RefItemControlViewModel RefControlVM { get; set; }

        public System.Windows.Input.ICommand ClickCommand { get; set; }

        public ButtonRefItemControlViewModel(RefItemControlViewModel refDataVM, Action<string> setAction, Func<string> getAction):base(refDataVM.Description, setAction, getAction)
        {
            RefControlVM = refDataVM;
            ClickCommand = new Command("CodeHexChange", OnButtonClick, null);
        }

        private void OnButtonClick(object obj)
        {
            // Passes itself as sender, which OnCodeHexChange casts back to set the button text;
            // the event args are null.
            ButtonClick?.Invoke(this, null);
        }
    }

    public class DeviceItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
