using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility;
using DALMELIO.Presentation.ViewModels.Device.Light;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Presentation.ViewModels.HMI.Basic;
using DALMELIO.Presentation.ViewModels.HMI.Tools;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using Moq;
using Xunit;

namespace DALMELIO.App.Tests
{
    /// <summary>
    /// After the start's steps (those AppStartTests runs), an engine atom, device or operator
    /// window tool created from its toolbox entry gets its view model from the factory of its kind,
    /// and names templates that the shell's resources, which the start loads, hold.
    /// </summary>
    public class ViewModelRegistrationTests
    {
        static ViewModelRegistrationTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(AppStartTests).TypeHandle);
            // The display manager of the step the set-up leaves out (InitThemeMananger) hands the
            // view models WPF's collection views, and the start's dispatcher is WPF's, both of
            // which Mono can't load; these stand for them.
            if (ServiceManager.Instance.GetService<IDisplayManager>() == null)
            {
                ServiceManager.Instance.RegisterService(typeof(IDisplayManager), new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
            }
            if (ServiceManager.MainDispatcher == null)
            {
                var dispatcher = new Mock<IDispatcher> { DefaultValue = DefaultValue.Mock };
                dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
                ServiceManager.AssignDispatcherProvider(Mock.Of<IDispatcherProvider>(p => p.Main == dispatcher.Object));
            }
        }

        private static readonly HashSet<string> Templates = new HashSet<string>(
            XDocument.Load(Path.Combine(Folder(), "../../DALMELIO.Presentation.Shell/src/Resources/Specific.xaml")).Root.Elements()
                .Select(e => (string)e.Attribute(XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml"))));

        private static string Folder([CallerFilePath] string file = null) => Path.GetDirectoryName(file);

        private static ToolInfo Tool(string key) => ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo(key);

        [Fact]
        public void EngineAtoms_GetTheirSettingViewModels_AndTemplatesTheShellHolds()
        {
            var factory = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            var constant = factory.Create(Tool("Setting.Constant"));
            var delay = factory.Create(Tool("Utility.Delay"));
            var stringTool = factory.Create(Tool("Setting.StringTool"));

            Assert.IsType<AtomSettingConstantViewModel>(factory.AtomSettingVMCreatorFactory.CreateViewModel(constant));
            Assert.IsType<AtomSettingDelayViewModel>(factory.AtomSettingVMCreatorFactory.CreateViewModel(delay));
            Assert.IsType<AtomSettingStringToolViewModel>(factory.AtomSettingVMCreatorFactory.CreateViewModel(stringTool));
            Assert.Contains(factory.AtomSettingVMCreatorFactory.SelectTemplate(constant), Templates);
            Assert.Contains(factory.AtomSettingVMCreatorFactory.SelectTemplate(delay), Templates);
            Assert.Contains(factory.AtomSettingVMCreatorFactory.SelectTemplate(stringTool), Templates);
        }

        [Fact]
        public void EngineDevices_GetTheirViewModels_AndTemplatesTheShellHolds()
        {
            var factory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var plc = factory.Create(Tool("PLC.Siemens"));
            var light = factory.Create(Tool("Light.OPT"));

            Assert.IsType<PlcSiemensViewModel>(factory.DeviceVMCreatorFactory.CreateViewModel(plc));
            Assert.IsType<OptLightViewModel>(factory.DeviceVMCreatorFactory.CreateViewModel(light));
            Assert.Contains(factory.DeviceVMCreatorFactory.SelectTemplate(plc), Templates);
            Assert.Contains(factory.DeviceVMCreatorFactory.SelectTemplate(light), Templates);
        }

        [Fact]
        public void ThePluginsEllevelLight_GetsTheLightViewTheEnginesLightsUse()
        {
            var factory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var light = factory.Create(Tool("Light.ELLEVELLight"));

            Assert.Equal("DALMELIO.EllevelLight", light.GetType().Namespace);
            Assert.Equal(factory.DeviceVMCreatorFactory.SelectTemplate(factory.Create(Tool("Light.OPT"))), factory.DeviceVMCreatorFactory.SelectTemplate(light));
        }

        [Fact]
        public void OperatorWindowTools_GetTheirViewModels_AndDisplayAndSettingTemplatesTheShellHolds()
        {
            var factory = ServiceManager.Instance.GetService<IHMIFactoryManager>();
            var views = (HMIViewModelCreatorFactory)factory.HMIVMCreatorFactory;
            var button = factory.Create(Tool("Basic.Button"));
            var okng = factory.Create(Tool("Result.OKNG"));
            var comboBox = factory.Create(Tool("Basic.VariableComboBox"));

            Assert.IsType<HMIButtonViewModel>(views.CreateViewModel(button));
            Assert.IsType<HMIOKNGViewModel>(views.CreateViewModel(okng));
            Assert.IsType<HMIVariableEnumViewModel>(views.CreateViewModel(comboBox));
            Assert.Subset(Templates, new HashSet<string> { views.SelectTemplate(button), views.SelectSettingTemplate(button), views.SelectTemplate(okng), views.SelectSettingTemplate(okng),
                views.SelectTemplate(comboBox), views.SelectSettingTemplate(comboBox) });
        }
    }
}
