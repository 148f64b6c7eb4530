/*
 * Edits a write-IO atom's settings: which IO device to use and an ordered list of outputs, each
 * with a write mode, a value and a pulse width. InitializeSettingItems builds the commands, casts
 * InputSetting to AtomWriteIOSetting and, only when that works, builds the device choice and one
 * WriteIOItemViewModel per stored IOInfo. Every list edit (add, delete, clear, move) goes both to
 * NeedWriteIOsVM and to the setting, so row i and entry i stay matched. Changing the device writes
 * DeviceID and makes every row reload its outputs, because rows find their device through DeviceID
 * in the atom's setting. Row deletion goes back to the parent through a callback, which confirms
 * it and removes it from both places.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    /// <summary>
    /// 原子 设置 - 写入Out
    /// </summary>
    public class AtomSettingWriteIOViewModel : AtomSettingViewModelBase
    {
        #region 数据字段
        /// <summary>
        /// Stays null when InputSetting is not an AtomWriteIOSetting; the device choice and rows
        /// are then not built.
        /// </summary>
        private AtomWriteIOSetting _setting;
        private IDeviceService _deviceService;

        #endregion

        #region 构造函数

        public AtomSettingWriteIOViewModel(IAtom atom)
            : base(atom)
        {
        }

        #endregion

        #region 属性

        /// <summary>
        /// The commands are created in InitializeSettingItems, so they are null until it has run.
        /// </summary>
        public ButtonCommand AddCommand { get; private set; }


        public ButtonCommand ClearCommand { get; private set; }
        public ButtonCommand MoveDownCommand { get; private set; }
        public ButtonCommand MoveUpCommand { get; private set; }

        /// <summary>
        /// Assigned straight to the field in InitializeSettingItems, which skips the setter and its
        /// change notification.
        /// </summary>
        private ElementChoiceHeaderViewModel _avaliableDevicesVM;
        /// <summary>
        /// 设备列表
        /// </summary>
        public ElementChoiceHeaderViewModel AvaliableDevicesVM
        {
            get { return _avaliableDevicesVM; }
            set
            {
                _avaliableDevicesVM = value;
                RaisePropertyChanged(nameof(AvaliableDevicesVM));
            }
        }

        /// <summary>
        /// 写入Out列表
        /// </summary>
        public ObservableCollection<WriteIOItemViewModel> NeedWriteIOsVM { get; } = new ObservableCollection<WriteIOItemViewModel>();
        #endregion

        #region 方法

        /// <summary>
        /// 初始化设置项
        /// </summary>
        protected override void InitializeSettingItems()
        {
            AddCommand = new ButtonCommand("AddCommand", OnAddCommand);
            ClearCommand = new ButtonCommand("ClearCommand", OnClearCommand);
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownCommandExecuted)
            {
                Icon = IconEnum.Down,
                Description = "MoveDown"
            };

            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpCommandExecuted)
            {
                Icon = IconEnum.Up,
                Description = "MoveUp"
            };
            // Everything below runs only when the input setting has the write-IO type.
            _setting = InputSetting as AtomWriteIOSetting;
            if (_setting != null)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                var devices=GetAvaliableDevices();
                // FindIndex returns -1 when the saved DeviceID is not the Id of any listed IO
                // device, for example when DeviceID is null.
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel(
                    "Atom.WriteIO.Devices",
                    devices.FindIndex(p => p.Value == _setting.DeviceID),
                    devices);
                _avaliableDevicesVM.IsNeedTranslateItem = false;
                var vms=new List<WriteIOItemViewModel>();
                // Rows are built in IOInfos order, so row i wraps entry i; MoveIndex takes row
                // indexes and depends on this match.
                for (int i = 0; i < _setting.IOInfos.Count; i++)
                {
                    var info = _setting.IOInfos.ElementAt(i);
                    var itemVM = new WriteIOItemViewModel(this.Atom as AtomWriteIO, info, OnDeleteCommandCallback);
                    vms.Add(itemVM);
                }
                NeedWriteIOsVM.AddRange(vms);
                // Hooked only after the initial selection and the rows exist, so building the
                // choice neither writes DeviceID nor reloads rows.
                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
            }
        }
        /// <summary>
        /// 上移clicked
        /// </summary>
        /// <param name="obj"></param>
        private void OnMoveUpCommandExecuted(object obj)
        {
            if(obj is WriteIOItemViewModel wio)
            {
                // With zero or one row there is nothing to move.
                if (this.NeedWriteIOsVM.Count <= 1)
                {
                    return;
                }
                var index = this.NeedWriteIOsVM.IndexOf(wio);
                // Index 0 is already at the top, and -1 means the parameter is not a row of this
                // list.
                if (index <= 0)
                {
                    return;
                }
                // Example: with rows [A,B,C], moving C up finds index 2, so the list and the
                // setting both move 2 to 1, giving [A,C,B].
                this.NeedWriteIOsVM.Move(index, index-1);
                _setting.MoveIndex(index, index - 1);
            }
        }
        /// <summary>
        /// 下移clicked
        /// </summary>
        /// <param name="obj"></param>
        private void OnMoveDownCommandExecuted(object obj)
        {
            if (obj is WriteIOItemViewModel wio)
            {
                if (this.NeedWriteIOsVM.Count <= 1)
                {
                    return;
                }
                var index = this.NeedWriteIOsVM.IndexOf(wio);
                // The last row cannot move further down; with 3 rows, index 2 returns here.
                if (index < 0|| index== this.NeedWriteIOsVM.Count - 1)
                {
                    return;
                }
                this.NeedWriteIOsVM.Move(index, index + 1);
                _setting.MoveIndex(index, index + 1);
            }
        }

        /// <summary>
        /// 更新控件状态
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // At runtime adding, clearing and changing the device are disabled; the move commands
            // are not changed here.
            bool enabled = !IsRuntime;

            AddCommand.IsEnabled = enabled;
            ClearCommand.IsEnabled = enabled;
            AvaliableDevicesVM.IsEnabled = enabled;
        }

        protected override void OnClean()
        {
            // Unhooks the device handler and cleans each row so the rows detach their own handlers
            // too.
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            this.NeedWriteIOsVM.Foreach(p=>p.Clean());
            base.OnClean();
        }
        #region 私有

        /// <summary>
        /// 设备选中项改变 更新IO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceSelectedItemChanged(object sender, EventArgs e)
        {
            // With no selection DeviceID becomes null; each row then looks up the new DeviceID and
            // lists no outputs if no IO device matches.
            _setting.DeviceID= _avaliableDevicesVM.SelectedItem?.GetValue() as string;
            this.NeedWriteIOsVM.Foreach(p=>p.UpdateIOs());
        }
        /// <summary>
        /// 获取可用的设备
        /// </summary>
        /// <returns></returns>
        private List<ElementStringVM> GetAvaliableDevices()
        {
            var avalibleDevices = new List<ElementStringVM>();
            var devices = new List<IDevice>(_deviceService.Devices);
            foreach (var device in devices)
            {
                // Only devices implementing IIO are offered, because rows list IIO outputs; each
                // item's Value is the device Id that DeviceID is compared with.
                if (device is IIO)
                {
                    avalibleDevices.Add(new ElementStringVM() { Description=device.DisplayName, Value=device.Id});
                }
            }
            return avalibleDevices;
        }
        /// <summary>
        /// 添加clicked
        /// </summary>
        /// <param name="obj"></param>
        private void OnAddCommand(object obj)
        {
            // The setting creates and stores the new entry, and the new row wraps that returned
            // entry.
            var info = _setting.AddIOInfo();
            var itemVM = new WriteIOItemViewModel(this.Atom as AtomWriteIO, info, OnDeleteCommandCallback);
            this.NeedWriteIOsVM.Add(itemVM);
        }
        /// <summary>
        /// 清除clicked
        /// </summary>
        /// <param name="obj"></param>
        private void OnClearCommand(object obj)
        {
            // Clears only after the user answers Yes; rows are cleaned before they are dropped so
            // their event handlers are detached.
            var service = ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = service.ShowMessageBox("Atom.WriteIO.ClearAll.Title", "Atom.WriteIO.ClearAll.Info", "AtomSettingWindow", MessageBoxButtonEnum.YesNo);
            if (result == MessageBoxResultExtend.Yes)
            {
                this.NeedWriteIOsVM.Foreach(p=>p.Clean());
                this.NeedWriteIOsVM.Clear();
                _setting.Clear();
            }
        }
        /// <summary>
        /// 删除回调
        /// </summary>
        /// <param name="sender"></param>
        private void OnDeleteCommandCallback(object sender)
        {
            // Uses the same title key as the clear-all dialog with a different info key; a sender
            // that is not a row changes nothing, even after Yes.
            var service = ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = service.ShowMessageBox("Atom.WriteIO.ClearAll.Title", "Atom.WriteIO.Delete.Info", "AtomSettingWindow", MessageBoxButtonEnum.YesNo);
            if (result == MessageBoxResultExtend.Yes)
            {
                if (sender is WriteIOItemViewModel wioitem)
                {
                    // Order: remove the entry from the setting by its info, detach the row's
                    // handlers, then drop the row from the list.
                    _setting.RemoveInfo(wioitem.IOInfo);
                    wioitem.Clean();
                    NeedWriteIOsVM.Remove(wioitem);
                }
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// One output entry: wraps a WriteIOInfo and edits its address, write mode, value and pulse
    /// width, writing each change straight into the info. It listens to the address choice, the
    /// mode choice and the value's RefItemChanged, and OnClean must run to detach them.
    /// </summary>
    public class WriteIOItemViewModel : ViewModel
    {
        #region 数据字段
        private AtomWriteIOSetting _setting;
        private IDeviceService _deviceService;
        private EnumChoiceRefItemManualContentViewModel _writeModeChoice;
        #endregion
        #region 构造函数
        public WriteIOItemViewModel(AtomWriteIO atom,WriteIOInfo info, Action<object> deleteCallback)
        {
            // The command calls the parent's callback directly, so the parent decides, with its
            // confirmation dialog, whether the row goes.
            DeleteCommand = new Command(nameof(DeleteCommand), deleteCallback);

            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            // GetAvaliableIOs reads DeviceID from this setting, so a device change in the parent
            // shows up here once UpdateIOs runs.
            _setting = atom.Setting as AtomWriteIOSetting;

            IOInfo = info;
            var ioVMs = GetAvaliableIOs();
            // AddressName holds an output's BitIndex as text, so the saved address is found by
            // string match, giving -1 if the device has no such output.
            AvaliableIOAddressVM = new ElementChoiceHeaderViewModel(
                $"Atom.WriteIO.IOs",
                ioVMs.FindIndex(p => p.Value == info.AddressName),
                ioVMs
                );
            AvaliableIOAddressVM.IsNeedTranslateItem = false;

            PulseWidthVM = new AtomRefItemControlViewModel(atom,atom.Setting, info.PulseWidth)
            {
                Description = "Atom.WriteIO.PulseWidth",
            };

            // FromLink is left out of the choices; it only comes from switching the value to
            // reference mode in BooleanValue_RefItemChanged.
            List<Enum> intNums = new List<Enum>()
            {
                WriteMode.Off,
                WriteMode.On,
                WriteMode.LowPulse,
                WriteMode.HighPulse
            };
            // A saved FromLink mode is shown as Off. IOInfo.Mode itself stays FromLink until the
            // choice changes or the reference mode is switched.
            var wmode = info.Mode == WriteMode.FromLink ? WriteMode.Off : info.Mode;
            _writeModeChoice = new EnumChoiceRefItemManualContentViewModel(intNums, wmode);
            // The mode choice is attached as this control's ManualContent.
            WriteBooleanValue = new AtomRefItemControlViewModel(atom, atom.Setting, info.BooleanValue)
            {
                Description = "Atom.WriteIO.WriteValue",
                ManualContent = _writeModeChoice
            };

            // Handlers are attached after every control is built, so the initial selections do not
            // write back into IOInfo.
            AvaliableIOAddressVM.SelectItemChanged += OnAddressSelectedItemChanged;

            _writeModeChoice.Choice.SelectedItemChanged += Choice_SelectedItemChanged;
            info.BooleanValue.RefItemChanged += BooleanValue_RefItemChanged;
            // Visibility starts from the saved mode: saved HighPulse shows the pulse width, while
            // a saved FromLink hides it.
            UpdatePulseWidthVMVisible();

        }

        private void BooleanValue_RefItemChanged(object sender, RefItemEventArgs e)
        {
            // Only a switch between reference and fixed value changes the mode. In reference mode
            // the mode is FromLink, so the value comes from the reference.
            if (e.ChangeMode == RefItemChangeMode.ChangeReferenceMode)
            {
                if (IOInfo.BooleanValue.IsReferenceMode)
                {
                    IOInfo.Mode = WriteMode.FromLink;
                }
                else
                {
                    var eItem = _writeModeChoice.Choice.SelectedItem;
                    if (eItem != null)
                    {
                        // Back to a fixed value: the mode currently selected in the choice is
                        // restored, for example LowPulse if it was chosen before the switch.
                        IOInfo.Mode =(WriteMode) eItem.Value;
                    }
                    else
                    {
                        // There is no current choice, so Off is selected. IOInfo.Mode is then
                        // set through Choice_SelectedItemChanged, assuming the selection raises
                        // that event.
                        _writeModeChoice.SetSelectedItem(WriteMode.Off);
                    }
                }
                // Visibility follows the new mode; switching to reference hides the pulse width
                // even while LowPulse is still selected.
                UpdatePulseWidthVMVisible();
            }
        }
        #endregion

        #region 方法
        private void Choice_SelectedItemChanged(object sender, EventArgs e)
        {
            // A null selection leaves Mode unchanged, but visibility is still recomputed.
            var eItem = _writeModeChoice.Choice.SelectedItem;
            if (eItem != null)
            {
                IOInfo.Mode = (WriteMode)eItem.Value;
            }
            
            UpdatePulseWidthVMVisible();
        }
        /// <summary>
        /// 更新OutIOs显示列表
        /// </summary>
        public void UpdateIOs()
        {
            var ioVMs = GetAvaliableIOs();
            AvaliableIOAddressVM.UpdateItems(ioVMs);
            // Rebuilds the output list for the current DeviceID and finds the stored AddressName
            // again; the index is -1 when the new device has no output with that bit index.
            AvaliableIOAddressVM.SelectedIndex = ioVMs.FindIndex(p => p.Value == IOInfo.AddressName);
        }


        private void OnAddressSelectedItemChanged(object sender, EventArgs e)
        {
            // No selection stores null as the address.
            IOInfo.AddressName = AvaliableIOAddressVM.SelectedItem?.GetValue() as string;
        }
        private void UpdatePulseWidthVMVisible()
        {
            // A pulse width applies only to the two modes that switch the output twice. Off,
            // On and FromLink hide it.
            PulseWidthVM.IsVisible = IOInfo.Mode== WriteMode.HighPulse || IOInfo.Mode== WriteMode.LowPulse;
        }

        private List<ElementStringVM> GetAvaliableIOs()
        {
            // Looks up DeviceID in the atom's setting; if nothing matches, or the device is not
            // IIO, the list is empty.
            var device = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID);
            if (device is IIO io)
            {
                var ios = new List<ElementStringVM>();
                // Each output becomes an item with its description as text and its BitIndex as
                // value, so bit 3 is stored as "3".
                foreach (var iOInfo in io.Outputs)
                {
                    ios.Add(new ElementStringVM()
                    {
                        Description = iOInfo.GetDescription(),
                        Value = iOInfo.BitIndex.ToString()
                    });
                }
                return ios;
            }        
            else
            {
                return new List<ElementStringVM>();
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        protected override void  OnClean()
        {
            // Cleans the child controls and detaches the three handlers added in the constructor;
            // the parent calls this before dropping a row.
            AvaliableIOAddressVM.Clean();
            PulseWidthVM.Clean();
            AvaliableIOAddressVM.SelectItemChanged -= OnAddressSelectedItemChanged;
            _writeModeChoice.Choice.SelectedItemChanged -= Choice_SelectedItemChanged;
            IOInfo.BooleanValue.RefItemChanged -= BooleanValue_RefItemChanged;
            WriteBooleanValue.Clean();
            base.OnClean();
        }
        #endregion

        #region 属性
        /// <summary>
        /// The parent passes this info to RemoveInfo when the row is deleted, so it must stay the
        /// entry the row was built from.
        /// </summary>
        public WriteIOInfo IOInfo { get; set; }

        public ICommand DeleteCommand { get; }
        public ElementChoiceHeaderViewModel AvaliableIOAddressVM { get; }

        public RefItemControlViewModel PulseWidthVM { get; }
        public RefItemControlViewModel WriteBooleanValue { get; }

        #endregion
    }
}
