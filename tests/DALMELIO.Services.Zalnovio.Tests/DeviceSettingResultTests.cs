using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Device visitors' results for requests that succeed while connected, the Ellevel light's
    /// SpMode at start, and a cloned insert step saved and loaded again.
    /// </summary>
    public class DeviceSettingResultTests
    {
        static DeviceSettingResultTests()
        {
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            if (ServiceManager.Instance.GetService<IZalnovioService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
        }

        [Fact]
        public void TcpServer_ClearingTheCacheWhileConnected_ReportsSuccess()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var visitor = new Tcp().Visitor;
            visitor.SetParamValue(DeviceParameterEnum.IsTcpClient, false);
            visitor.SetParamValue(DeviceParameterEnum.TcpIp, "127.0.0.1");
            visitor.SetParamValue(DeviceParameterEnum.TcpPort, port);
            Assert.Equal(ParamResultEnum.Success, visitor.SetParamValue(DeviceParameterEnum.TcpStart, true));
            try
            {
                Assert.Equal(ParamResultEnum.Success, visitor.SetParamValue(DeviceParameterEnum.ClearCache, 0));
            }
            finally
            {
                visitor.SetParamValue(DeviceParameterEnum.TcpStart, false);
            }
        }

        private class ProbeIOCardVisitor : IOCardVisitorBase
        {
            protected override IIOCardConnector CreateConnetor()
            {
                var connector = new Mock<IIOCardConnector>();
                connector.Setup(c => c.Connect()).Returns(true);
                return connector.Object;
            }
        }

        [Fact]
        public void IOCard_ASuccessfulConnect_ReportsOk()
        {
            var visitor = new ProbeIOCardVisitor();

            Assert.Equal(ParamResultEnum.ParamValueOK, visitor.SetParamValue(DeviceParameterEnum.IOCardStart, true));
            visitor.GetParamValue(DeviceParameterEnum.IOCardStart, out bool started);
            Assert.True(started);
        }

        private class ProbePlcVisitor : PLCVisitorBase
        {
            public ProbePlcVisitor() : base(null)
            {
            }

            protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
            {
                var connector = new Mock<IPlcConnetor>();
                connector.Setup(c => c.Connect()).Returns(true);
                return connector.Object;
            }
        }

        [Fact]
        public void Plc_ASuccessfulConnect_ReportsSuccess()
        {
            var visitor = new ProbePlcVisitor();

            Assert.Equal(ParamResultEnum.Success, visitor.SetParamValue(DeviceParameterEnum.PLCStart, true));
            visitor.GetParamValue(DeviceParameterEnum.PLCStart, out bool started);
            Assert.True(started);
        }

        /// <summary>
        /// Stands in for the controller: the start succeeds, and every value set is recorded.
        /// </summary>
        private class RecordingLightVisitor : DeviceVistorBase
        {
            public readonly Dictionary<DeviceParameterEnum, object> Sets = new Dictionary<DeviceParameterEnum, object>();

            protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
            {
                parameterRange = null;
                return ParamResultEnum.NotSupport;
            }

            protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
            {
                paramValue = paramName == DeviceParameterEnum.LightStart ? (object)true : null;
                return ParamResultEnum.Success;
            }

            protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
            {
                Sets[paramName] = paramValue;
                return ParamResultEnum.Success;
            }
        }

        private class ProbeEllevelLight : EllevelLight
        {
            public RecordingLightVisitor Recorder => (RecordingLightVisitor)Visitor;

            protected override IDeviceVisitor CreateVisitor()
            {
                return new RecordingLightVisitor();
            }

            public DeviceResultEnum RunInitialize() => OnInitialize();
        }

        [Fact]
        public void EllevelLight_FirstInitialize_SendsTheSavedSpMode()
        {
            // The model catalogue normally comes from the installed LightConfig.xml.
            if (!LightConfig.Instance.Models.ContainsKey(LightModelEnum.Ellevel))
                LightConfig.Instance.Models[LightModelEnum.Ellevel] = new LightModelInfo { Model = LightModelEnum.Ellevel };
            var light = new ProbeEllevelLight();
            ((EllevelLightSetting)light.Setting).SpMode = true;

            Assert.Equal(DeviceResultEnum.Success, light.RunInitialize());
            Assert.True(light.Recorder.Sets.TryGetValue(DeviceParameterEnum.LightSpMode, out var sent));
            Assert.Equal(true, sent);
        }

        [Fact]
        public void InsertItem_ClonedParameterSavedAndLoaded_KeepsIndexAndValue()
        {
            var atom = new AtomCollectiveOperation();
            atom.InitAtom(null, 0);
            var setting = (AtomCollectionToolSetting)atom.Setting;
            setting.AddItem(CollectiveOperationMethodEnums.Insert);
            var item = (CollectiveOperationInsertItem)setting.Items[0];
            item.OperationParameter.RefIndex.Value = 2;
            item.OperationParameter.RefEndValue.Value = "x";

            var clone = (InsertItemParameter)item.OperationParameter.CloneParammeter();
            var loaded = new InsertItemParameter(setting, item);
            loaded.Deserialize(clone.Serialize());

            Assert.Equal(2, loaded.RefIndex.Value);
            Assert.Equal("x", loaded.RefEndValue.Value);
        }
    }
}
