using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Procedure/Atoms CommonIO: the data-stream read step against a stand-in TCP device.
    /// </summary>
    public class AtomsCommonIOTests
    {
        private delegate IDeviceRunResult ReadDataFn(int timeOut, int port, out byte[] datas);

        static AtomsCommonIOTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            if (ServiceManager.Instance.GetService<ICTAnalysisService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
        }

        [Fact]
        public void ReadDataStream_SecondRead_LeavesTheFirstOutputAsItWas()
        {
            var frames = new[] { "AB123", "AB456" };
            var next = 0;
            var device = new Mock<ICommunication>();
            device.SetupGet(d => d.Id).Returns("DEV_1");
            device.SetupGet(d => d.IsLicenseEnabled).Returns(true);
            device.SetupGet(d => d.Status).Returns(DeviceStatus.Opened);
            device.As<ITcpDataStream>()
                .Setup(d => d.ReadData(It.IsAny<int>(), It.IsAny<int>(), out It.Ref<byte[]>.IsAny))
                .Returns(new ReadDataFn((int t, int p, out byte[] datas) =>
                {
                    datas = Encoding.ASCII.GetBytes(frames[next++]);
                    return new DeviceRunResultBase();
                }));
            var devices = new Mock<IDeviceService>();
            devices.SetupGet(s => s.Devices).Returns(new VPList<IDevice> { device.Object });

            var previous = ServiceManager.Instance.GetService<IDeviceService>();
            ServiceManager.Instance.RegisterService(typeof(IDeviceService), devices.Object);
            try
            {
                var atom = new AtomReadDataStream();
                atom.InitAtom(null, 0);
                var setting = (AtomReadDataStreamSetting)atom.Setting;
                setting.DeviceID = "DEV_1";
                setting.Header.CustomValue = "AB";
                setting.Timeout.CustomValue = 1;

                Assert.True(atom.Run(false));
                var first = (byte[])atom.OutputItems.GetValueByName("DataArray");
                Assert.True(atom.Run(false));

                Assert.Equal(Encoding.ASCII.GetBytes("123"), first);
                Assert.Equal(Encoding.ASCII.GetBytes("456"), (byte[])atom.OutputItems.GetValueByName("DataArray"));
            }
            finally
            {
                ServiceManager.Instance.RegisterService(typeof(IDeviceService), previous);
            }
        }
    }
}
