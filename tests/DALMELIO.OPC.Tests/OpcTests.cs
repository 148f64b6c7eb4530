using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.OPC.Atom;
using DALMELIO.OPC.Device;
using DALMELIO.OPC.ViewModels;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Services.Zalnovio.Procedure;
using Moq;
using Xunit;

namespace DALMELIO.OPC.Tests
{
    public class OpcTests
    {
        private const string ClosedServer = "opc.tcp://127.0.0.1:1";

        static OpcTests()
        {
            // The engine's run state, which every PLC device's scanner follows; the host hands it in.
            if (ServiceManager.Instance.GetService<IZalnovioService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
        }

        /// <summary>
        /// The plugin registers its device under "PLC.OpcUA" and its subscription atom under
        /// "Signal.OpcSubscription"; the factories create both from those keys. The device,
        /// pointed at a server that is not there: starting fails with the client's reason, and the
        /// connector answers reads and writes with its own "Device Not Connected".
        /// </summary>
        [Fact]
        public void Plugin_DeviceCreatedFromItsKey_StartWithNoServer_FailsAndReadsAndWritesAnswerNotConnected()
        {
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var atomFactory = new AtomFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IAtomFactoryManager), atomFactory);
            var plugin = new OpcPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);
            var atom = Assert.IsType<AtomOpcSubscription>(atomFactory.Create(new ToolInfo { GroupName = "Signal", Name = "OpcSubscription" }));
            Assert.True(atomFactory.AtomSettingVMCreatorFactory.IsRegister(atom));

            var device = Assert.IsType<OpcDevice>(factory.Create(new ToolInfo { GroupName = "PLC", Name = "OpcUA" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(device));
            var visitor = device.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.OpcServerUri, ClosedServer);
            visitor.SetParamValue(DeviceParameterEnum.PLCCommunicationType, PLCCommunicationProtocolEnum.OPCUA);
            visitor.SetParamValue(DeviceParameterEnum.PLCModel, PLCModelEnums.OpcUa);

            Assert.Equal(ParamResultEnum.Failure, visitor.SetParamValue(DeviceParameterEnum.PLCStart, true));
            visitor.GetParamValue(DeviceParameterEnum.PLCStart, out bool started);
            Assert.False(started);
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out string error);
            Assert.Contains(ClosedServer, error);
            var info = new OpcDataInfo { ID = "1", Address = "ns=4;s=Addr_0", DataType = PLCDataTypeEnum.Int16, Length = 1 };
            Assert.Equal(ParamResultEnum.GetParamWhenDisconnected, visitor.GetParamValue(DeviceParameterEnum.ReadData, info, out object _));

            // The connector the visitor creates, on its own.
            var connector = new OpcConnetor(PLCModelEnums.OpcUa, PLCCommunicationProtocolEnum.OPCUA, null) { ServerUri = ClosedServer };
            Assert.ThrowsAny<System.Exception>(() => connector.Connect());
            var read = connector.Read(PLCDataTypeEnum.Int16, "UA", "ns=4;s=Addr_0", 1);
            Assert.False(read.IsSuccess);
            Assert.Equal("Device Not Connected", read.ErrorMsg);
            Assert.Equal("Device Not Connected", connector.Write(PLCDataTypeEnum.Int16, "UA", "ns=4;s=Addr_0", 1, (short)5).ErrorMsg);
            Assert.Equal("Device Not Connected", connector.Read(new PLCInfo[] { info }).ErrorMsg);
        }

        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsServerIdentityCacheAndSubscriptions()
        {
            var setting = (OpcSetting)new OpcDevice().Setting;
            setting.ServerUri = ClosedServer;
            setting.IdentityMode = OpcIdentityModeEnum.UserNamePassword;
            setting.UserName = "operator";
            setting.ScanReadInterval = 20;
            setting.IsCacheWrite = true;
            setting.AddressInfos.Add(new OpcDataInfo { ID = "1", Name = "Run", Address = "ns=4;s=Addr_0", DataType = PLCDataTypeEnum.BOOL, Length = 1, IsSubscribed = true });

            var loaded = (OpcSetting)new OpcDevice().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(PLCModelEnums.OpcUa, loaded.Model);
            Assert.Equal(ClosedServer, loaded.ServerUri);
            Assert.Equal(OpcIdentityModeEnum.UserNamePassword, loaded.IdentityMode);
            Assert.Equal("operator", loaded.UserName);
            Assert.Equal(20, loaded.ScanReadInterval);
            Assert.True(loaded.IsCacheWrite);
            Assert.False(loaded.IsCacheRead);
            var info = Assert.IsType<OpcDataInfo>(Assert.Single(loaded.AddressInfos));
            Assert.True(info.IsSubscribed);
            Assert.Equal("ns=4;s=Addr_0", info.Address);
        }

        /// <summary>
        /// In a new step's editor the user turns the true/false match to False; the step's setting,
        /// which is what gets saved, holds False.
        /// </summary>
        [Fact]
        public void SubscriptionEditor_BoolMatchChoiceIsStoredInTheStepSetting()
        {
            if (ServiceManager.Instance.GetService<IDeviceService>() == null)
            {
                var deviceService = new Mock<IDeviceService>();
                deviceService.SetupGet(s => s.Devices).Returns(new VPList<IDevice>());
                ServiceManager.Instance.RegisterService(typeof(IDeviceService), deviceService.Object);
            }
            var atom = new AtomOpcSubscription();
            atom.InitAtom(null, 1);
            var setting = (AtomOpcSubscriptionSetting)atom.Setting;
            Assert.Equal(TrueFalseEnum.True, setting.MatchBoolValue);
            var editor = new AtomSettingOpcSubscriptionViewModel(atom);

            editor.MatchBoolValue.SelectedItem = editor.MatchBoolValue.Items.Single(x => x.Value.Equals(TrueFalseEnum.False));

            Assert.Equal(TrueFalseEnum.False, setting.MatchBoolValue);
        }

        /// <summary>
        /// An OPC setting handed to the device's visitor is taken and read back as a success.
        /// </summary>
        [Fact]
        public void Visitor_OpcSettingIsAcceptedAndReadBack()
        {
            var visitor = new OpcDevice().Visitor;

            Assert.Equal(ParamResultEnum.Success, visitor.SetParamValue(DeviceParameterEnum.OpcScanInterval, 20));
            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.OpcScanInterval, out int interval));
            Assert.Equal(20, interval);
        }

        /// <summary>
        /// Addresses are node ids; the scanner reads only those that pass.
        /// </summary>
        [Fact]
        public void AddressValidator_AcceptsNodeIds_RejectsOtherForms()
        {
            var validator = new OpcAddressValidator();
            foreach (var nodeId in new[] { "ns=4;s=Addr_0", "i=2258", "ns=2;g=09087e75-8e5e-499b-954f-f2a9603db28a", "ns=3;b=M/RbKBsRVkePCePcx24oRA==" })
                Assert.Equal(PlcAddressValidateResultEnum.Success, validator.Validate(nodeId));
            Assert.Equal(PlcAddressValidateResultEnum.CannotBeEmpty, validator.Validate(" "));
            foreach (var address in new[] { "D100", "ns=x;s=A", "ns=4;i=12a", "ns=4;s=" })
                Assert.Equal(PlcAddressValidateResultEnum.IllegalFormat, validator.Validate(address));
        }

        /// <summary>
        /// A direct (not cached) write on an opened device whose server does not take it returns
        /// false, and the point's listeners are told the write failed.
        /// </summary>
        [Fact]
        public void DirectWriteThatFails_ReportsFailureToListeners()
        {
            var device = new OpcDevice();
            device.UpdateStatus(DeviceStatus.Opened);
            var info = new OpcDataInfo { ID = "3", Name = "Speed", Address = "ns=4;s=Addr_2", DataType = PLCDataTypeEnum.Int16, Length = 1 };
            var told = new List<PlcCallbackValueEventArgs>();
            info.CallbackEvent += (s, e) => told.Add(e);

            Assert.False(device.Write(info, (short)5));
            var callback = Assert.Single(told);
            Assert.Equal(PlcCallbackValueEventArgs.CallbackModeEnum.Write, callback.Mode);
            Assert.False(callback.IsSuccess);
        }

        /// <summary>
        /// A monitored value pushed for a known address reaches the device's subscribers; one for
        /// an id the device does not hold is dropped.
        /// </summary>
        [Fact]
        public void MonitoredValue_ReachesSubscribersOnlyForKnownAddresses()
        {
            var device = new OpcDevice();
            var info = new OpcDataInfo { ID = "7", Name = "Done", Address = "ns=4;s=Addr_1", DataType = PLCDataTypeEnum.BOOL, Length = 1, IsSubscribed = true };
            ((OpcSetting)device.Setting).AddressInfos.Add(info);
            var pushed = new List<SubscriptionPushedEventArgs>();
            device.SubscriptionPushed += (s, e) => pushed.Add(e);

            device.OnMonitorCallBack("8", true);
            device.OnMonitorCallBack("7", true);
            var push = Assert.Single(pushed);
            Assert.Same(info, push.PlcInfo);
            Assert.Equal(true, push.Value);
        }
    }
}
