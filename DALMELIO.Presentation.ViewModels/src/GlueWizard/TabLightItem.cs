/*
 * One light controller tab. It lets the user pick the light model, serial port and baud rate, and
 * connect or disconnect the controller. The model choice writes into the controller's setting when
 * that setting is a LightSettingBase. The port and baud rate go through the controller's Visitor
 * as device parameters. The three editors subscribe to events in the constructor, and OnClean must
 * run to clean them and detach those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class TabLightItem : ConnectViewModel
    {
        private LightControllerBase _controller;
        public TabLightItem(DeviceTypeEnum cameraType,LightControllerBase lightController)
        {
            Description = cameraType.ToString();
            _controller = lightController;

            // The model list always comes from the Ellevel profile, whatever camera type this
            // tab was built for.
            var modelEnums = LightConfig.Instance.Profilnets[LightProfinetEnum.Ellevel].Items.Select(
                x =>
                {
                    return new KeyValuePair<Enum, string>(x.Model, x.Description);
                });

            // The initial model is taken from the controller's setting. It is null when the
            // setting is not a LightSettingBase.
            ChannelStringChoiceHeaderVM = new EnumChoiceHeaderViewModel("Light.Model", modelEnums, (_controller.Setting as LightSettingBase)?.Model);
            ChannelStringChoiceHeaderVM.SelectItemChanged += ChannelStringChoiceHeaderVM_SelectItemChanged;


            // Port names are read once, at construction, so ports added later are not offered
            // until a new tab is built.
            PortStringChoiceHeaderVM = new StringChoiceHeaderViewModel("PLC.SerialPortName", -1, System.IO.Ports.SerialPort.GetPortNames());
            PortStringChoiceHeaderVM.SelectItemChanged += PortStringChoiceHeaderVM_SelectItemChanged;

            IntTextBoxHeaderVM = new IntTextBoxHeaderViewModel("PLC.SerialBaudRate", x =>
            {
                _controller.Visitor.SetParamValue(DeviceParameterEnum.SerialBaudRate, x);
            },
            () =>
            {
                return GetBaudRate();
            });

        }


        public LightControllerBase LightController
        {
            get { return _controller; }
        }

        public EnumChoiceHeaderViewModel ChannelStringChoiceHeaderVM { get; }
        public StringChoiceHeaderViewModel PortStringChoiceHeaderVM { get; }
        public IntTextBoxHeaderViewModel IntTextBoxHeaderVM { get; }


        public override void SetConnected(bool connect)
        {
            if (_controller == null) return;

            if (connect)
            {
                _controller.Initialize();
                // On connect the label changes to the closed text, and on disconnect it changes to
                // the connected text. This is the reverse of the state just reached.
                ConnectName = ClosedDisplayName;
            }
            else
            {
                _controller.UnInitialize();
                ConnectName = ConnectedDisplayName;
            }
        }

        protected override void OnClean()
        {
            ChannelStringChoiceHeaderVM.Clean();
            PortStringChoiceHeaderVM.Clean();
            IntTextBoxHeaderVM.Clean();
            // Handlers are detached after the editors are cleaned and before the base cleanup.
            // This stops the editors from keeping this tab alive.
            ChannelStringChoiceHeaderVM.SelectItemChanged -= ChannelStringChoiceHeaderVM_SelectItemChanged;
            PortStringChoiceHeaderVM.SelectItemChanged -= PortStringChoiceHeaderVM_SelectItemChanged;
            base.OnClean();

        }

        private void PortStringChoiceHeaderVM_SelectItemChanged(object sender, EventArgs e)
        {
            if (PortStringChoiceHeaderVM.SelectedItem != null)
                _controller.Visitor.SetParamValue(DeviceParameterEnum.SerialPortName, PortStringChoiceHeaderVM.SelectedItem);
        }

        private void ChannelStringChoiceHeaderVM_SelectItemChanged(object sender, EventArgs e)
        {
            if (ChannelStringChoiceHeaderVM.SelectedItem != null)
            {
                // The model is written only when the controller exists and its setting is a
                // LightSettingBase. Otherwise the choice is dropped.
                if ((_controller != null) && (_controller.Setting is LightSettingBase))
                {
                    (_controller.Setting as LightSettingBase).Model = (LightModelEnum)(ChannelStringChoiceHeaderVM.SelectedItem.Value);
                }
            }
        }

        int GetBaudRate()
        {
            int x;
            _controller.Visitor.GetParamValue(DeviceParameterEnum.SerialBaudRate, out x);
            // A stored baud rate of 0 is shown as 19200.
            if (x == 0)
                x = 19200;

            return x;
        }
    }
}
