using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;
using Xunit;

namespace DALMELIO.EllevelLight.Tests
{
    /// <summary>
    /// The ELLEVEL light controller: its TCP commands (against a local listener) and its setting.
    /// </summary>
    public class EllevelLightTests
    {
        /// <summary>
        /// The light model catalogue the engine reads from ../etc/Device/LightConfig.xml beside the
        /// program; the install ships it, so a small one is written for a temporary program folder.
        /// </summary>
        static EllevelLightTests()
        {
            var root = Path.Combine(Path.GetTempPath(), "EllevelLightTests" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "etc", "Device"));
            var channels = "<Channel Name='Channel1'/><Channel Name='Channel2'/><Channel Name='Channel3'/>";
            File.WriteAllText(Path.Combine(root, "etc", "Device", "LightConfig.xml"),
                "<LightConfig><Profilnets><Profilnet Name='Ellevel'>" +
                "<Item Name='Ellevel'>" + channels + "</Item><Item Name='Ellevel_8'>" + channels + "</Item>" +
                "</Profilnet></Profilnets></LightConfig>");
            ServiceManager.AssignRootPath(Path.Combine(root, "bin") + Path.DirectorySeparatorChar);
        }

        private static string Received(TcpClient client, int length)
        {
            var stream = client.GetStream();
            stream.ReadTimeout = 5000;
            var buffer = new byte[length];
            int read = 0;
            while (read < length)
                read += stream.Read(buffer, read, length - read);
            return Encoding.ASCII.GetString(buffer);
        }

        /// <summary>
        /// The light as the program joins it: the plugin registers it under "Light.ELLEVELLight"
        /// and the device factory creates it from that key. Its setting points it at the test's
        /// listener, and it is opened by the step the engine's Initialize runs once the driver and
        /// licence checks have passed.
        /// </summary>
        private static (EllevelLight, TcpClient) OpenOverTcp(TcpListener listener)
        {
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new EllevelLightPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);
            var tool = new ToolInfo { GroupName = "Light", Name = "ELLEVELLight" };
            var light = Assert.IsType<EllevelLight>(factory.Create(tool));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(light));
            Assert.True(factory.DeviceDriverManager.IsDriverInstalled(tool.Key));

            var setting = (EllevelLightSetting)light.Setting;
            setting.Protocol = LightCommunicationProtocolEnum.TCP;
            setting.NetSettings.IP = IPAddress.Loopback.ToString();
            setting.NetSettings.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var open = typeof(EllevelLight).GetMethod("OnInitialize", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(DeviceResultEnum.Success, open.Invoke(light, null));
            Assert.Equal(DeviceStatus.Opened, light.Status);
            return (light, listener.AcceptTcpClient());
        }

        [Fact]
        public void TcpLight_SetChannel_SendsTheIntensityCommand()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var (light, client) = OpenOverTcp(listener);
                using (client)
                {
                    var result = light.SetChannel(new LampChannelInfo(LightChannelIndexEnum.Channel3, "3"), 25);
                    Assert.True(result.IsSuccess);
                    Assert.Equal("S03025#\r\n", Received(client, 9));
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void TcpLight_SetChannels_SendsOneCommandPerChannel()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var (light, client) = OpenOverTcp(listener);
                using (client)
                {
                    var channels = new[] { new LampChannelInfo(LightChannelIndexEnum.Channel1, "1"), new LampChannelInfo(LightChannelIndexEnum.Channel2, "2") };
                    var result = light.SetChannels(channels, new byte[] { 7, 255 });
                    Assert.True(result.IsSuccess);
                    Assert.Equal("S01007#\r\nS02255#\r\n", Received(client, 18));
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void Setting_SavedAndLoaded_KeepsModelProtocolAndReplyMode()
        {
            var setting = new EllevelLightSetting { SpMode = true, Model = LightModelEnum.Ellevel_8, Protocol = LightCommunicationProtocolEnum.TCP };
            XElement saved = setting.Serialize();

            var loaded = new EllevelLightSetting();
            loaded.Deserialize(XElement.Parse(saved.ToString()));
            Assert.True(loaded.SpMode);
            Assert.Equal(LightModelEnum.Ellevel_8, loaded.Model);
            Assert.Equal(LightCommunicationProtocolEnum.TCP, loaded.Protocol);
        }
    }
}
