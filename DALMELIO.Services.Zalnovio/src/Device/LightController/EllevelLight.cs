/*
 * Defines the Ellevel light controller and its settings. The controller supplies an
 * EllevelLightSetting and an EllevelLightVisitor. When it is not Closed and base initialization
 * succeeds, it pushes the setting's SpMode flag to the visitor as DeviceParameterEnum.LightSpMode.
 * EllevelLightSetting adds that flag to the base setting, stores it as an XML attribute, and
 * applies the Ellevel serial defaults both on construction and on reset.
 */
using System.IO.Ports;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.LightController.Ellevel;
using DALMELIO.Models.Base.Specific.Device;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class EllevelLight : LightControllerBase
    {
        public EllevelLight() : base("EllevelLight")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightELLEVEL;

        protected override LightSettingBase CreateLightSetting()
        {
            // The setting's own constructor already assigns this Model through SetDefaultSettings,
            // so this initializer sets the same value again.
            return new EllevelLightSetting() { Model = LightModelEnum.Ellevel };
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new EllevelLightVisitor(this);
        }

        protected override DeviceResultEnum OnInitialize()
        {
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.ZALNOVIO, nameof(EllevelLight), "OnInitialize.");

            // SpMode is sent only when the status is not Closed and the base initialization
            // succeeded. A failed initialization returns its result without sending SpMode.
            if (this.Status != DeviceStatus.Closed)
            {
                // Setting is expected to be the EllevelLightSetting built by CreateLightSetting,
                // and it is read before base initialization runs.
                EllevelLightSetting setting = this.Setting as EllevelLightSetting;

                DeviceResultEnum re = base.OnInitialize();
                if (re == DeviceResultEnum.Success)
                {
                    // The base result is returned unchanged whatever this parameter push does, so
                    // SpMode failing to apply does not turn a successful initialization into a
                    // failure.
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.LightSpMode, setting.SpMode, "Initialize Set LightSpMode");
                }
                return re;
            }
            // A Closed controller gets the base initialization only, and SpMode is never sent.
            return base.OnInitialize();
        }
    }
    /// <summary>
    /// Ellevel settings: a serial link at 19200 baud, 8 data bits, no parity and one stop bit, plus
    /// the SpMode flag.
    /// </summary>
    public class EllevelLightSetting : LightSettingBase
    {
        /// <summary>
        /// Defaults to false, and loading keeps it false when the XML has no SpMode attribute.
        /// </summary>
        public bool SpMode { get; set; }

        public EllevelLightSetting()
        {
            this.SetDefaultSettings();
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // Base fields are read first, then SpMode, so a missing attribute yields false rather
            // than keeping the current value.
            this.SpMode = XmlHelper.GetAttributeValue(ele, nameof(EllevelLightSetting.SpMode), false);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();

            // Written as an attribute on the element the base built, for example SpMode="true".
            ele.SetAttributeValue(nameof(EllevelLightSetting.SpMode), this.SpMode);

            return ele;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // The defaults run after the base reset so the Ellevel serial values win;
            // SetDefaultSettings does not touch SpMode.
            this.SetDefaultSettings();
        }

        private void SetDefaultSettings()
        {
            this.Model = LightModelEnum.Ellevel;

            this.Protocol = LightCommunicationProtocolEnum.SerialPort;
            this.SerialSettings.BaudRate = 19200;
            this.SerialSettings.StopBits = StopBits.One;
            this.SerialSettings.DataBits = 8;
            this.SerialSettings.Parity = Parity.None;
        }
    }
}
