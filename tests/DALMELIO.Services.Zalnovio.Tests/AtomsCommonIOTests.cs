using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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

        [Fact]
        public void WaitIO_RisingEdgeLowReachedAfterTheTimeout_StepFailsInsteadOfWaitingForever()
        {
            // The input is high at the first read; the second read answers low only after 300 ms,
            // past the 150 ms timeout, and the input then stays low, so the high level never comes.
            var input = new IOInfo("In0", 0);
            var reads = 0;
            var device = new Mock<IIO>();
            device.SetupGet(d => d.Id).Returns("IO_1");
            device.SetupGet(d => d.IsLicenseEnabled).Returns(true);
            device.SetupGet(d => d.Status).Returns(DeviceStatus.Opened);
            device.SetupGet(d => d.Inputs).Returns(new List<IOInfo> { input });
            device.Setup(d => d.ReadIO(input)).Returns(() =>
            {
                var n = Interlocked.Increment(ref reads);
                if (n == 2)
                {
                    Thread.Sleep(300);
                }
                return n == 1;
            });
            var devices = new Mock<IDeviceService>();
            devices.SetupGet(s => s.Devices).Returns(new VPList<IDevice> { device.Object });

            var previous = ServiceManager.Instance.GetService<IDeviceService>();
            ServiceManager.Instance.RegisterService(typeof(IDeviceService), devices.Object);
            try
            {
                var atom = new AtomWaitIO();
                atom.InitAtom(null, 0);
                var setting = (AtomWaitIOSetting)atom.Setting;
                setting.DeviceID = "IO_1";
                setting.IOAddress = "0";
                setting.Mode = WaitIOMode.Rising;
                setting.EnableTimeOut = true;
                setting.Timeout = 150;

                var run = Task.Run(() => atom.Run(false));

                Assert.True(run.Wait(5000), "the step is still waiting for the high level");
                Assert.False(run.Result);
                // The low level was seen, and the wait for high ran out.
                Assert.True(Volatile.Read(ref reads) > 2);
            }
            finally
            {
                ServiceManager.Instance.RegisterService(typeof(IDeviceService), previous);
            }
        }
    }
}
