/*
 * Light visitor whose connector factory returns a JiaLiLightConnector built from the model and
 * communication protocol kept by LightVisitorBase.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.JiaLi
{
    /// <summary>
    /// 嘉硎的光源控制访问器
    /// </summary>
    internal class JiaLiLightVisitor : LightVisitorBase
    {
        public JiaLiLightVisitor(DeviceBase device) : base(device) { }

        protected override ILightConnector CreateLightConnetor()
        {
            return new JiaLiLightConnector(this._model, this._communicationProtocol);
        }
    }
}
