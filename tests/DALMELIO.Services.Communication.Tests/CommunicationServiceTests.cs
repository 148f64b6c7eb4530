using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.ProcessBridge;
using Moq;
using Xunit;

namespace DALMELIO.Services.Communication.Tests
{
    // One service for the whole class, as the program has one: its reader thread lives as long as
    // the channel it waits on.
    public class ServedChannel : IDisposable
    {
        public readonly Mock<IZalnovioService> Zalnovio = new Mock<IZalnovioService>();
        public readonly Mock<IVariableService> Variables = new Mock<IVariableService>();
        public readonly Mock<IAccountAuthorityService> Accounts = new Mock<IAccountAuthorityService>();
        public readonly Mock<ILoggerService> Logger = new Mock<ILoggerService>();
        public readonly CommunicationService Service;
        public readonly CrossProcessCommunication Client = new CrossProcessCommunication();

        public ServedChannel()
        {
            var speed = new Mock<IVariableItem>();
            speed.SetupGet(p => p.Id).Returns("v1");
            speed.SetupGet(p => p.Name).Returns("Speed");
            speed.SetupGet(p => p.Type).Returns(typeof(double));
            Variables.SetupGet(p => p.Items).Returns(new List<IVariableItem> { speed.Object });
            Variables.Setup(p => p.GetValue("v1")).Returns(2.5);

            var manager = new ServiceManager();
            manager.RegisterService(typeof(IZalnovioService), Zalnovio.Object);
            manager.RegisterService(typeof(IVariableService), Variables.Object);
            manager.RegisterService(typeof(IAccountAuthorityService), Accounts.Object);
            manager.RegisterService(typeof(ILoggerService), Logger.Object);
            ServiceManager.SetServiceManager(manager);

            Service = new CommunicationService();
            Service.GetDesignerWindowEvent += () => new IntPtr(77);
            Service.GetHMIWindowEvent += title => title == "Main" ? new IntPtr(1234) : IntPtr.Zero;
            Client.CreateOrOpen();
        }

        public void Dispose()
        {
            Service.Dispose();
            Client.Dispose();
        }
    }

    // The service serves commands that a client process (DALMELIO.DevelopmentAPI) writes into the
    // shared channel; here the client is a second CrossProcessCommunication in the same process.
    public class CommunicationServiceTests : IClassFixture<ServedChannel>
    {
        private readonly ServedChannel _c;

        public CommunicationServiceTests(ServedChannel channel)
        {
            _c = channel;
            foreach (var mock in new Mock[] { _c.Zalnovio, _c.Variables, _c.Accounts, _c.Logger }) mock.Invocations.Clear();
            while (_c.Client.ReadVP() != null) { }
        }

        private void Send(CommunicationDataType type, object data) => _c.Client.ClientWriteToVP(new CommunicationData(type, data));

        private static void Eventually(Action check)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try { check(); return; }
                catch when (watch.ElapsedMilliseconds < 5000) { Thread.Sleep(20); }
            }
        }

        private CommunicationData Reply()
        {
            var watch = Stopwatch.StartNew();
            CommunicationData reply;
            while ((reply = _c.Client.ReadVP()) == null && watch.ElapsedMilliseconds < 2000) Thread.Sleep(20);
            return reply;
        }

        [Fact]
        public void ClientStartsAndStopsTheProject()
        {
            Send(CommunicationDataType.TurnOn, "TurnOn");
            Eventually(() => _c.Zalnovio.Verify(p => p.Start(), Times.Once));
            Send(CommunicationDataType.TurnOff, "TurnOff");
            Eventually(() => _c.Zalnovio.Verify(p => p.Stop(), Times.Once));
        }

        [Fact]
        public void ClientWritesVariableAsItsType_AndReadsItBack()
        {
            Send(CommunicationDataType.SetVariable, "Speed,12.5");
            Eventually(() => _c.Variables.Verify(p => p.SetValue("v1", 12.5, false), Times.Once));

            Send(CommunicationDataType.GetVariable, "Speed");
            var reply = Reply();
            Assert.Equal(CommunicationDataType.GetVariable, reply.DataType);
            Assert.Equal(2.5, reply.Data);
        }

        [Fact]
        public void ClientGetsWindowHandles()
        {
            Send(CommunicationDataType.DesignerWindowHandle, "DesignerWindowHandle");
            Assert.Equal(77, Reply().Data);

            Send(CommunicationDataType.HMIWindowHandle, "Main");
            var reply = Reply();
            Assert.Equal(CommunicationDataType.HMIWindowHandle, reply.DataType);
            Assert.Equal("1234,Main", reply.Data);
        }

        [Fact]
        public void ClientLogsInWithNameAndPassword_AndLogsOut()
        {
            var account = Mock.Of<IVPAccount>(a => a.Name == "op" && a.Password == "pw");
            _c.Accounts.SetupGet(p => p.VPAccounts).Returns(new List<IVPAccount> { account });

            Send(CommunicationDataType.Login, "op,wrong");
            Send(CommunicationDataType.Login, "op,pw");
            Eventually(() => _c.Accounts.Verify(p => p.LogIn(It.IsAny<IVPAccount>()), Times.Once));
            _c.Accounts.Verify(p => p.LogIn(account));

            Send(CommunicationDataType.Logout, "Logout");
            Eventually(() => _c.Accounts.Verify(p => p.LogOut(), Times.Once));
        }

        [Fact]
        public void UnmatchedOrBadRequests_AreDropped_AndServingGoesOn()
        {
            Send(CommunicationDataType.HMIWindowHandle, "None");   // no window: no reply
            Send(CommunicationDataType.GetVariable, "Unknown");    // no variable: no reply
            Send(CommunicationDataType.SetVariable, "Speed");      // no value: nothing set
            Send(CommunicationDataType.SetVariable, "Speed,fast"); // not a double: logged, loop goes on
            Send(CommunicationDataType.TurnOn, "TurnOn");

            Eventually(() => _c.Zalnovio.Verify(p => p.Start(), Times.Once));
            _c.Logger.Verify(p => p.WriteRunningLog(LogLevel.Error, VPModule.Core, "CommunicationService", "0x00000100", It.IsAny<string>()), Times.Once);
            _c.Variables.Verify(p => p.SetValue(It.IsAny<string>(), It.IsAny<object>(), It.IsAny<bool>()), Times.Never);
            Assert.Null(_c.Client.ReadVP());
        }
    }
}
