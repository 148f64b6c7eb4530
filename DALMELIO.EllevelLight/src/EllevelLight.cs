using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;


namespace DALMELIO.EllevelLight
{
    /// <summary>
    /// ELLEVEL 灯光控制器
    /// </summary>
    public class EllevelLight : LightControllerBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public
        EllevelLight() : base("EllevelLight")
        {
        }

        /// <summary>
        /// Device Type description.
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightELLEVEL;

        /// <summary>
        /// Overrides this method to create the light setting.
        /// </summary>
        /// <returns>The ELLEVEL light setting with its default model.</returns>
        protected override LightSettingBase CreateLightSetting()
        {
            // ELLEVEL4 is the default model until stored settings are loaded; the connector maps it
            // to 4 channels.
            return new EllevelLightSetting() { Model = LightModelEnum.Ellevel };
        }
        /// <summary>
        /// Overrides this method to create the visitor for this light controller.
        /// </summary>
        /// <returns>Created visitor.</returns>
        protected override IDeviceVisitor CreateVisitor()
        {
            return new EllevelLightVisitor(this);
        }

        /// <summary>
        /// Overrides this method to initialize device's hardware.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            // When the device is stopped there is nothing to push to hardware, so only the base
            // initialization runs.
            if (Status != DeviceStatus.Closed)
            {
                EllevelLightSetting setting = Setting as EllevelLightSetting;
                DeviceResultEnum result = base.OnInitialize();
                if (result == DeviceResultEnum.Success)
                {
                    // The reply mode is pushed only over the serial protocol; the TCP pipe never
                    // reads replies, so the mode has no effect there.
                    if (!LightHelper.IsTcpProtocol(setting.Protocol))
                        TrySetParamValueToVisitor(DeviceParameterEnum.LightSpMode, setting.SpMode, "Initialize Set LightSpMode");
                }
                // A failed base initialization is returned unchanged and the reply mode is not
                // sent.
                return result;
            }
            else
            {
                return base.OnInitialize();
            }
        }

    }
}
