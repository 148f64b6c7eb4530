/*
 * Row view models for PLC data entries. PlcDataInfoViewModel binds name, length, notes and data
 * type to an IPlcDataInfo. It listens to the entry's read, write and subscribe callbacks and
 * reports the outcome through Message. Setting Message, ReadValueString or WriteValueString raises
 * no notification itself; it starts a timer whose tick raises all three and stops the timer.
 * PlcDataAddressInfoViewModel adds an address and a data area. Picking an area rebuilds the data
 * type list, and applying a type resets the default write value and reports an address change to
 * the PLC.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcDataInfoViewModel : Infrastructure.ViewModels.ViewModel
    {
        /// <summary>
        /// Starting upper bound for Length; the minimum starts at 1. Subclasses can change both
        /// through the protected setters.
        /// </summary>
        protected const int MAXLength = 240;
        private ushort _maxLength = MAXLength;
        private ushort _minLength = 1;
        protected PLCInputSettingAbstractBase Setting { get; }
        public PlcDeviceAbstractViewModelBase PlcVm { get; }
        public IPlcDataInfo PlcInfo { get; }
        public EnumChoiceHeaderViewModel DataTypeChoice { get; }
        public PLCDataTypeEnum DataType => PlcInfo.DataType;

        private string _readValue;
        public string ReadValueString
        {
            get => _readValue;
            set
            {
                if (_readValue != value)
                {
                    _readValue = value;
                    // The view is not notified here; OnUpdateDataMessage raises the change on the
                    // next timer tick, together with Message and WriteValueString.
                    _updateDataMsgTimer.Start();
                }
            }
        }

        private string _writeValue;
        public string WriteValueString
        {
            get => _writeValue;
            set
            {
                if (_writeValue != value)
                {
                    _writeValue = value;
                    // Same deferred notification as ReadValueString.
                    _updateDataMsgTimer.Start();
                }
            }
        }

        public string Name
        {
            get => PlcInfo.Name;
            set
            {
                if (PlcInfo.Name != value)
                {
                    // The new name is applied through OnNameChanging, by default Setting.ReName,
                    // not stored here. The getter reads PlcInfo.Name, so the view shows whatever
                    // name the rename left.
                    OnNameChanging(value);
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public ushort Length
        {
            get => PlcInfo.Length;
            set
            {
                if (PlcInfo.Length != value)
                {
                    PlcInfo.Length = value;
                    // By default this reports an address change for the entry to the PLC;
                    // overrides may do more.
                    OnLengthChanged();
                    RaisePropertyChanged(nameof(WriteValueString));
                    RaisePropertyChanged(nameof(Length));
                    RaisePropertyChanged(nameof(WriteValueString));
                }
            }
        }

        public string Notes
        {
            get => PlcInfo.Notes;
            set
            {
                if (PlcInfo.Notes != value)
                {
                    PlcInfo.Notes = value;
                    RaisePropertyChanged(nameof(Notes));
                }
            }
        }

        public ushort MaxLength
        {
            get => _maxLength;
            protected set
            {
                _maxLength = value;
                RaisePropertyChanged(nameof(MaxLength));
            }
        }

        public ushort MinLength
        {
            get => _minLength;
            protected set
            {
                _minLength = value;
                RaisePropertyChanged(nameof(MinLength));
            }
        }

        private bool _isShowLengthSymbol = true;
        public bool IsShowLengthSymbol
        {
            get => _isShowLengthSymbol;
            set
            {
                if (_isShowLengthSymbol != value)
                {
                    _isShowLengthSymbol = value;
                    RaisePropertyChanged(nameof(IsShowLengthSymbol));
                }
            }
        }

        private string _message;
        private bool _canEdit = true;
        /// <summary>
        /// Placeholder until the constructor reads the configured interval.
        /// </summary>
        private int _updateDataMsgInterval = 1000;
        private IDispatcherTimer _updateDataMsgTimer;
        public string Message
        {
            get => _message;
            set
            {
                if (_message != value)
                {
                    _message = value;
                    // Same deferred notification as ReadValueString.
                    _updateDataMsgTimer.Start();
                }
            }
        }
        public bool CanEdit
        {
            get => _canEdit;
            set
            {
                if (_canEdit != value)
                {
                    _canEdit = value;
                    RaisePropertyChanged(nameof(CanEdit));
                }
            }
        }

        public PlcDataInfoViewModel(PlcDeviceAbstractViewModelBase plcVm, IPlcDataInfo plcInfo)
        {
            PlcVm = plcVm;
            PlcInfo = plcInfo;
            Setting = plcVm.Setting;
            DataTypeChoice = new EnumChoiceHeaderViewModel("PLC.DataType");
            RegPlcCallBack();

            // The configured interval is clamped to at least 1000 ms: a setting of 500 gives 1000,
            // 2000 stays 2000, and a missing key falls back to 1000.
            _updateDataMsgInterval = Math.Max(ResourceManager.GetValue("PLC", "MessageUpdateInterval", 1000), 1000);
            // Created on the main dispatcher, so OnUpdateDataMessage runs on the UI thread.
            _updateDataMsgTimer = ServiceManager.MainDispatcher.CreateTimer(TimeSpan.FromMilliseconds(_updateDataMsgInterval), VDispatcherPriority.Loaded);
            _updateDataMsgTimer.Tick += OnUpdateDataMessage;
        }

        private void OnUpdateDataMessage(object sender, EventArgs e)
        {
            // Stopping first makes each Start produce a single tick.
            _updateDataMsgTimer.Stop();
            RaisePropertyChanged(nameof(Message));
            RaisePropertyChanged(nameof(WriteValueString));
            RaisePropertyChanged(nameof(ReadValueString));
        }

        protected virtual void SetDataType(PLCDataTypeEnum dataTypeValue)
        {
            PlcInfo.DataType = dataTypeValue;
            RaisePropertyChanged(nameof(DataType));
            // The write value resets to the default for the new type at the current length, joined
            // with commas in the same format the callbacks use.
            var writeValue = PLCHelper.GetDefaultValue(dataTypeValue, Length);
            WriteValueString = DataHelper.FormatToString(writeValue, ",");
            RaiseAddressChanged();
        }

        /// <summary>
        /// Does nothing without a model or when the area is "None". The handler is detached while
        /// the list is rebuilt so the refill itself does not fire it, then it is called once by
        /// hand. The old type stays selected if the new area supports it, otherwise the first type
        /// is taken. The area is looked up by key or by description; if neither matches, the list
        /// is left as it is.
        /// </summary>
        public void UpdateDataTypes(string dataArea)
        {
            if (Setting.Model == PLCModelEnums.None || dataArea == "None")
            {
                return;
            }

            DataTypeChoice.SelectItemChanged -= DataTypeChoice_SelectItemChanged;
            var getDataArea = dataArea;
            var getDataType = PlcInfo.DataType;
            var areaInfo = GetSupportAreas().FirstOrDefault(x => x.Area == getDataArea || x.Description == getDataArea);
            if (areaInfo == null)
            {
                DataTypeChoice.SelectItemChanged += DataTypeChoice_SelectItemChanged;
                return;
            }
            DataTypeChoice.UpdateItems(areaInfo.DataTypes.Select(x => new System.Collections.Generic.KeyValuePair<Enum, string>(x.DataType, x.Description)));
            // Items hold boxed Enum keys, and Equals matches on enum type and value, so the
            // previous type is found in the new list when the area offers it.
            DataTypeChoice.SelectedItem = DataTypeChoice.Items.FirstOrDefault(x => x.Value.Equals(getDataType)) ?? DataTypeChoice.Items.FirstOrDefault();
            DataTypeChoice.SelectItemChanged += DataTypeChoice_SelectItemChanged;
            DataTypeChoice_SelectItemChanged(null, null);
        }

        private void DataTypeChoice_SelectItemChanged(object sender, System.EventArgs e)
        {
            // The choice stores keys as Enum, so the selection is cast back to the PLC type before
            // SetDataType applies it.
            var dataType = (PLCDataTypeEnum)DataTypeChoice.SelectedItem.Value;
            SetDataType(dataType);
        }

        protected virtual System.Collections.Generic.IList<PlcDataAreaInfo> GetSupportAreas()
        {
            // The model is looked up by the setting's model key. The areas are copied into a new
            // list so callers get an IList; subclasses can override to supply their own areas.
            var modelInfo = PLCConfig.Instance.Models[Setting.Model];
            return System.Linq.Enumerable.ToList<PlcDataAreaInfo>(modelInfo.Areas);
        }

        protected virtual void OnLengthChanged()
        {
            RaiseAddressChanged();
        }

        protected void RaiseAddressChanged()
        {
            PlcVm.Plc.RaiseAddressChanged(PlcInfo);
        }

        protected virtual void OnNameChanging(string newName)
        {
            Setting.ReName(PlcInfo, newName);
        }

        protected override void OnClean()
        {
            // Detaches both handlers this class attached, the choice handler and the entry
            // callback.
            DataTypeChoice.SelectItemChanged -= DataTypeChoice_SelectItemChanged;
            UnRegPlcCallBack();
            base.OnClean();
        }

        #region Event
        public void RegPlcCallBack()
        {
            // Removing first means repeated calls leave exactly one subscription, because removing
            // a handler that is not attached does nothing.
            UnRegPlcCallBack();
            PlcInfo.CallbackEvent += PlcInfo_CallbackEvent;
        }

        private void PlcInfo_CallbackEvent(object sender, PlcCallbackValueEventArgs e)
        {
            // When called off the main dispatcher's thread, the handler re-posts itself there with
            // the same arguments and returns, so the property updates below always run on that
            // thread.
            if (!ServiceManager.MainDispatcher.CheckAccess())
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Loaded, new Action<object, PlcCallbackValueEventArgs>(PlcInfo_CallbackEvent), sender, e);
                return;
            }

            // The value is formatted once for every mode, with the same comma format SetDataType
            // uses.
            var value = DataHelper.FormatToString(e.Value, ",");
            switch (e.Mode)
            {
                case PlcCallbackValueEventArgs.CallbackModeEnum.Read:
                    // Message stores a resource key, not translated text. Subscribe results use
                    // the Opc keys.
                    Message = e.IsSuccess ? "PLC.ReadSuccess" : "PLC.ReadFailed";
                    ReadValueString = value;
                    break;
                case PlcCallbackValueEventArgs.CallbackModeEnum.Write:
                    Message = e.IsSuccess ? "PLC.WriteSuccess" : "PLC.WriteFailed";
                    WriteValueString = value;
                    break;
                case PlcCallbackValueEventArgs.CallbackModeEnum.Subscribe:
                    Message = e.IsSuccess ? "Opc.SubscribeReceivedSuccess" : "Opc.SubscribeReceivedFailed";
                    ReadValueString = value;
                    break;
                // Other callback modes leave the view unchanged.
                default:
                    break;
            }
        }

        public void UnRegPlcCallBack()
        {
            PlcInfo.CallbackEvent -= PlcInfo_CallbackEvent;
        }
        #endregion
    }

    /// <summary>
    /// Adds an editable address and a data-area choice to the data row; choosing an area drives the
    /// data type list.
    /// </summary>
    public class PlcDataAddressInfoViewModel : PlcDataInfoViewModel
    {
        private PlcDeviceAbstractViewModelBase _plcVm;
        public string Address
        {
            get => PlcInfo.Address;
            set
            {
                // An address the PLC view model reports as existing is rejected. Raising Address
                // anyway makes the bound editor show the unchanged value again.
                if (_plcVm.CheckPlcAdressExist(PlcInfo.Mode, DataArea, value))
                {
                    // Unlike the callback messages, this text is translated here and starts with
                    // the rejected address.
                    Message = value + TranslateHelper.Translate("PLC.AddressIsExist", true);
                    RaisePropertyChanged(nameof(Address));
                    return;
                }

                if (PlcInfo.Address != value)
                {
                    PlcInfo.Address = value;
                    OnAddressChanged();
                    // An accepted change clears any earlier rejection message.
                    Message = string.Empty;
                    RaisePropertyChanged(nameof(Address));
                }
            }
        }
        public string DataArea => PlcInfo.DataArea;
        /// <summary>
        /// Hides the base property with the more specific interface; the base receives the same
        /// object through its constructor.
        /// </summary>
        public new IPlcDataAddressInfo PlcInfo { get; }
        public StringChoiceHeaderViewModel DataAreaChoice { get; }

        public PlcDataAddressInfoViewModel(PlcDeviceAbstractViewModelBase plcVm, IPlcDataAddressInfo plcInfo) : base(plcVm, plcInfo)
        {
            _plcVm = plcVm;
            PlcInfo = plcInfo;
            DataAreaChoice = new StringChoiceHeaderViewModel("PLC.DataArea");
        }

        public void UpdateDataArea()
        {
            if (Setting.Model == PLCModelEnums.None)
            {
                return;
            }

            // The current area is captured before the list is refilled, so it can be selected
            // again if it is still offered.
            var getDataArea = PlcInfo.DataArea;
            DataAreaChoice.SelectItemChanged -= DataAreaChoice_SelectItemChanged;
            var items = GetSupportAreas();
            // The choices are area descriptions, so DataArea ends up holding a description.
            // UpdateDataTypes accepts either a key or a description.
            var choices = items.Select(x => x.Description).ToArray();
            DataAreaChoice.UpdateItems(choices);
            // Keeps the previous area if it is among the descriptions, otherwise takes the first
            // one.
            DataAreaChoice.SelectedItem = DataAreaChoice.Items.FirstOrDefault(x => x.Equals(getDataArea)) ?? DataAreaChoice.Items.FirstOrDefault();
            DataAreaChoice.SelectItemChanged += DataAreaChoice_SelectItemChanged;
            // Called once by hand so the chain area, then types, then SetDataType runs even when
            // the selection did not change.
            DataAreaChoice_SelectItemChanged(null, null);
        }

        private void DataAreaChoice_SelectItemChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected, for example after an empty refill, so
            // nothing is applied.
            if (DataAreaChoice.SelectedIndex >= 0)
            {
                PlcInfo.DataArea = DataAreaChoice.SelectedItem;
                RaisePropertyChanged(nameof(DataArea));
                UpdateDataTypes(DataArea);
                OnDataAreaChanged();
            }
        }

        /// <summary>
        /// Hook for subclasses, called after the area and its data types are applied.
        /// </summary>
        protected virtual void OnDataAreaChanged()
        {
        }

        /// <summary>
        /// Hook for subclasses, called after a new address is stored and before the message is
        /// cleared.
        /// </summary>
        protected virtual void OnAddressChanged()
        {
        }

        protected override void OnClean()
        {
            // The base cleanup runs first and detaches the type handler and the callback; then the
            // area handler is detached.
            base.OnClean();
            DataAreaChoice.SelectItemChanged -= DataAreaChoice_SelectItemChanged;
        }
    }
}
