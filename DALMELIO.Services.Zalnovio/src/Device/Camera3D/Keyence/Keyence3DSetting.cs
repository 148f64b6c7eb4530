using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;

public class Keyence3DSetting : Camera3DSettingBase
{
    /// <summary>
    /// These are the XML attribute names; changing them stops previously saved files from loading
    /// these values.
    /// </summary>
    private const string SegKTriggerMode = "KTriggerMode";
    private const string SegProgramNo = "ProgramNo";
    private const string SegDeviceId = "DeviceId";
    private const string SegHighSpeedPort = "HighSpeedPort";

    /// <summary>
    /// Program No，0-15.
    /// </summary>
    public int ProgramNo { get; set; }
    /// <summary>
    /// ProfilerConfig.DeviceId. It is 0 originally.
    /// </summary>
    public int DeviceId { get; set; }
    /// <summary>
    /// 触发模式
    /// </summary>
    public KeyenceTriggerModeEnum KTriggerMode
    {
        // The value is stored in the base TriggerMode integer, so the base class sees the same
        // value; the cast does not check that the integer names a defined member.
        get => (KeyenceTriggerModeEnum)TriggerMode;
        set => TriggerMode = (int)value;
    }

    /// <summary>
    /// 高速（HighSpeed）端口，目前与Port始终相差1
    /// <para>ProfilerConfig.HighSpeedPortNumber. It is 24692 originally.</para>
    /// </summary>
    public int HighSpeedPort { get; set; } = 24692;

    public Keyence3DSetting() : base()
    {
        NetSettings.IP = "192.168.0.1";
        NetSettings.Port = 24691; 
    }

    /// <summary>
    /// Missing attributes fall back to the same defaults that OnReset applies.
    /// </summary>
    protected override void DoDeserialize(System.Xml.Linq.XElement ele)
    {
        KTriggerMode = ele.GetAttributeValue<KeyenceTriggerModeEnum>(SegKTriggerMode, KeyenceTriggerModeEnum.Continues);

        ProgramNo = ele.GetAttributeValue<int>(SegProgramNo, 0);
        DeviceId = ele.GetAttributeValue<int>(SegDeviceId, 0);
        HighSpeedPort = ele.GetAttributeValue<int>(SegHighSpeedPort, 24692);

        base.DoDeserialize(ele);
    }
    protected override System.Xml.Linq.XElement DoSerialize()
    {
        // The base builds the element first, and the Keyence attributes are then appended to it.
        var ele = base.DoSerialize();
        ele.SetAttributeValue(SegKTriggerMode, KTriggerMode);
        ele.SetAttributeValue(SegProgramNo, ProgramNo);
        ele.SetAttributeValue(SegDeviceId, DeviceId);
        ele.SetAttributeValue(SegHighSpeedPort, HighSpeedPort);

        return ele;
    }

    protected override void OnReset()
    {
        base.OnReset();

        KTriggerMode = KeyenceTriggerModeEnum.Continues;
        ProgramNo = 0;
        DeviceId = 0;
        HighSpeedPort = 24692;
        NetSettings.Port = 24691;
        NetSettings.IP = "192.168.0.1";
    }
}
