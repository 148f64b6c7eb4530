/*
 * Exposes a serial port's settings, the port name, baud rate, data bits, stop bits and parity, as
 * editable header items. Each item writes its value back to the device's serial setting.
 * SerialSettingViewModel owns these items and keeps the port name in step with the ports present
 * on the machine. SerialPortViewModel adds them to the general communication panel, refreshes the
 * port list when mounted, and disables them while the device is open.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Presentation.ViewModels.Device.Communication;

public class SerialSettingViewModel : GroupHeaderControlViewModel
{
    #region Field

    private static readonly int[] SupportBaudRates = new int[]
    {
            1200,2400,4800,9600,14400,19200,38400,56000,57600,115200,128000,230400,256000,460800,921600
    };
    /// <summary>
    /// When set from configuration, the baud rate box also accepts values typed by the user that
    /// are not in SupportBaudRates.
    /// </summary>
    private static readonly bool _allowBaudRateCustomize = false;

    private readonly ISerialSetting _setting;
    #endregion

    #region Property

    public StringChoiceHeaderViewModel PortName { get; }

    public IntChoiceHeaderViewModel BaudRate { get; }

    public IntTextBoxHeaderViewModel DataBits { get; }

    public EnumSettableChoiceHeaderViewModel StopBits { get; }

    public EnumSettableChoiceHeaderViewModel Parity { get; }
    #endregion

    #region Ctor

    static SerialSettingViewModel()
    {
        _allowBaudRateCustomize = ResourceManager.GetValue("SerialPort", "AllowBaudRateCustomize", false);
    }


    public SerialSettingViewModel(ISerialSetting serialSetting)
        : base("SerialPort.Settings")
    {
        _setting = serialSetting;

        PortName = new StringChoiceHeaderViewModel("SerialPort.PortName");

        BaudRate = new IntChoiceHeaderViewModel("SerialPort.BaudRate", _setting.BaudRate, SupportBaudRates, x => _setting.BaudRate = x, () => _setting.BaudRate)
        {
            AllowInput = _allowBaudRateCustomize
        };

        DataBits = new IntTextBoxHeaderViewModel("SerialPort.DataBits", x => _setting.DataBits = x, () => _setting.DataBits);

        var stopBitsType = typeof(StopBits);
        var parityType = typeof(Parity);

        StopBits = new EnumSettableChoiceHeaderViewModel("SerialPort.StopBits", stopBitsType, x => _setting.StopBits = (StopBits)x, () => _setting.StopBits);
        Parity = new EnumSettableChoiceHeaderViewModel("SerialPort.Parity", parityType, x => _setting.Parity = (System.IO.Ports.Parity)x, () => _setting.Parity);

        foreach (var item in StopBits.Items)
        {
            // Forms descriptions such as "StopBits.One" from the enum type name and the item
            // value.
            item.Description = $"{stopBitsType.Name}.{item.Value}";
        }

        foreach (var item in Parity.Items)
        {
            item.Description = $"{parityType.Name}.{item.Value}";
        }

        Items.Add(PortName);

        Items.Add(BaudRate);

        Items.Add(DataBits);

        Items.Add(Parity);

        Items.Add(StopBits);

        UpdatePortName();

        // Baud rate changes reach the setting both through the setter lambda and through this
        // handler; the handler is detached in OnClean.
        BaudRate.SelectItemChanged += BaudRate_SelectItemChanged;
    }

    private void BaudRate_SelectItemChanged(object sender, EventArgs e)
    {
        _setting.BaudRate = BaudRate.SelectedItem;
    }

    #endregion

    public void UpdatePortName()
    {
        // The handler is detached while the items are replaced, so the temporary selections made
        // by UpdateItems do not overwrite the saved port name.
        PortName.SelectItemChanged -= PortName_SelectItemChanged;

        string oldPortName = _setting.PortName;
        string[] allPortName = SerialPort.GetPortNames();

        PortName.UpdateItems(allPortName);

        // The saved port is reselected only if it is still present; otherwise nothing is selected.
        // The handler is then called once, so the setting always ends up holding the current
        // selection, even when there is none.
        if (!string.IsNullOrEmpty(oldPortName) && allPortName.Contains(oldPortName))
        {
            PortName.SelectedItem = oldPortName;
        }
        else
        {
            PortName.SelectedIndex = -1;
        }
        PortName.SelectItemChanged += PortName_SelectItemChanged;

        PortName_SelectItemChanged(null, null);
    }

    public void UpdateAll()
    {
        UpdatePortName();
        BaudRate.RaiseValue();
        DataBits.RaiseValue();
    }

    private void PortName_SelectItemChanged(object sender, EventArgs e)
    {
        _setting.PortName = PortName.SelectedItem;
    }

    protected override void OnClean()
    {
        base.OnClean();

        PortName.SelectItemChanged -= PortName_SelectItemChanged;
        BaudRate.SelectItemChanged -= BaudRate_SelectItemChanged;
    }

    /// <summary>
    /// Reloads the selections from the setting, then selects the first available port when there is
    /// one.
    /// </summary>
    public void ResetParams()
    {
        UpdatePortName();
        BaudRate.SelectedItem = _setting.BaudRate;

        Parity.SetSelectedItem(_setting.Parity);
        StopBits.SetSelectedItem(_setting.StopBits);
        if (PortName.Items.Count > 0)
        {
            PortName.SelectedIndex = 0;
        }
    }
}

public class SerialPortViewModel : GeneralCommunicationViewModelBase
{
    #region Field

    private SerialPortSetting _setting;
    private SerialPortDevice _communication;
    #endregion

    #region Property

    public SerialSettingViewModel SerialSetting { get; }
    #endregion

    #region Ctor

    public SerialPortViewModel(IDevice deviceEntity)
        : base(deviceEntity)
    {
        // The device must be a SerialPortDevice whose Setting is a SerialPortSetting; the
        // constructor dereferences both casts.
        _communication = deviceEntity as SerialPortDevice;
        _setting = _communication.Setting as SerialPortSetting;
        SerialSetting = new SerialSettingViewModel(_setting);

        // The setting items are added to this panel's own list as well as to SerialSetting's
        // group.
        Items.Add(DisplayName);

        Items.Add(SerialSetting.PortName);

        Items.Add(SerialSetting.BaudRate);

        Items.Add(SerialSetting.DataBits);

        Items.Add(SerialSetting.StopBits);

        Items.Add(SerialSetting.Parity);
    }

    #endregion

    protected override void DoMount()
    {
        base.DoMount();
        // Mounting refreshes the port list, so ports plugged in or removed since the last view are
        // shown.
        SerialSetting.UpdatePortName();
    }

    public override void UpdateControlState()
    {
        // Serial parameters are editable only when the device is not Opened, so they cannot change
        // under an open port.
        bool isStoped = Device.Status != DeviceStatus.Opened;
        SerialSetting.PortName.IsEnabled = isStoped;
        SerialSetting.BaudRate.IsEnabled = isStoped;
        SerialSetting.DataBits.IsEnabled = isStoped;
        SerialSetting.StopBits.IsEnabled = isStoped;
        SerialSetting.Parity.IsEnabled = isStoped;

        base.UpdateControlState();
    }

    protected override void OnPostResetParams()
    {
        SerialSetting.ResetParams();

        base.OnPostResetParams();
    }
}
