/*
 * Sets up the Vision Light controller and its connector. The controller registers under the name
 * "VisionLight" with device type LightVision and builds its settings and visitor through factory
 * overrides. The connector maps each Vision Light serial protocol to its own pipe class and leaves
 * any other protocol to LightConnectorBase.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.LightController.VisionLight
{
    /// <summary>
    /// 视田光源控制器,不能直接获取
    /// </summary>
    public class VisionLightControl : LightControllerBase
    {
        public VisionLightControl() : base("VisionLight")
        {

        }
        /// <summary>
        /// Identifies this controller to the device framework as a Vision Light unit.
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightVision;

        protected override LightSettingBase CreateLightSetting()
        {
            return new VisionLightSetting();
        }

        /// <summary>
        /// The visitor receives this controller as its device, and it in turn creates the
        /// VisionLightConnector.
        /// </summary>
        protected override IDeviceVisitor CreateVisitor()
        {
            return new VisionLightVisitor(this);
        }
    }

    /// <summary>
    /// 视田光源连接器
    /// </summary>
    internal class VisionLightConnector : LightConnectorBase
    {
        public VisionLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol): base(model, protocol)
        {

        }

        /// <summary>
        /// Each of the four Vision Light protocols gets its own pipe; any other protocol falls
        /// through to base.CreateReadWrite.
        /// </summary>
        protected override IReadWritePipe CreateReadWrite()
        {
            if(Protocol == LightCommunicationProtocolEnum.VLESerialPort)
            {
                return new VLELightPipe();
            }
            else if (Protocol == LightCommunicationProtocolEnum.VLHLCOSerialPort)
            {
                // The parameterless constructor is used, so this pipe's device id stays 0.
                return new VLHLCOLightPipe();
            }
            else if (Protocol == LightCommunicationProtocolEnum.VLDDYWSerialPort)
            {
                return new VLDDYWLightPipe();
            }
            else if (Protocol == LightCommunicationProtocolEnum.VLRTSerialPort)
            {
                return new VLRTPipe();
            }
            return base.CreateReadWrite();
        }
    }
}
