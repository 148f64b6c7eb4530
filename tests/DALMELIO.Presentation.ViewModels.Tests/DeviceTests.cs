using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Presentation.ViewModels.Response;
using DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;
using DALMELIO.Services.Zalnovio.Response;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    // Device, response and MPA view models (the parts that run without WPF).
    public class DeviceTests
    {
        [Fact]
        public void OfflineModelChecklist_EditsTheCloneAndSavesToTheSource()
        {
            var source = new OfflineSetting();
            var clone = new OfflineSetting();
            clone.ResponseModels.Add(new ResponseModel { ModelID = "A", ModelType = ModelType.Teach });

            var a = new ResponseModelViewModel(clone.ResponseModels, "A", "Atom A");
            var b = new ResponseModelViewModel(clone.ResponseModels, "B", "Atom B");
            bool? raised = null;
            b.CheckedChanged += (s, e) => raised = e;
            Assert.True(a.IsChecked);
            Assert.False(b.IsChecked);

            b.IsChecked = true;
            a.IsChecked = false;

            Assert.True(raised);
            Assert.Empty(source.ResponseModels);
            source.Save(clone);
            var saved = Assert.Single(source.ResponseModels);
            Assert.Equal("B", saved.ModelID);
            Assert.Equal(ModelType.Normal, saved.ModelType);
        }

        [Fact]
        public void PlcStringReadBack_KeepsOnlyPrintableAscii()
        {
            Assert.Equal("AB C~", PlcDeviceAbstractViewModelBase.RemoveNonPrintable("\u0002AB C~\0\r\n\u00e9"));
        }

        [Fact]
        public void Camera3D_AFailedCaptureAfterAGoodOne_LeavesNoDisposedBitmapOnShow()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                // The UI thread, the wizard, the modal action and the capture task each run at once.
                var dispatcher = new Mock<IDispatcher> { DefaultValue = DefaultValue.Mock };
                dispatcher.Setup(d => d.CheckAccess()).Returns(true);
                dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
                ServiceManager.AssignDispatcherProvider(Mock.Of<IDispatcherProvider>(p => p.Main == dispatcher.Object));
                var modal = new Mock<IModalActionService>();
                modal.Setup(m => m.DoModalAction(It.IsAny<Action>())).Callback<Action>(a => a());
                var wizard = new Mock<IWizardManager>();
                wizard.Setup(w => w.Startup(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Action>(), It.IsAny<double>(), It.IsAny<WizardButtonEnum>(), It.IsAny<bool>()))
                    .Callback<string, string, Action, double, WizardButtonEnum, bool>((t, m, a, p, b, r) => a());
                var tasks = new Mock<ITaskManager>();
                tasks.Setup(t => t.StartNewTaskProxy(It.IsAny<string>(), It.IsAny<Action>(), It.IsAny<Action<TaskProxy>>()))
                    .Callback<string, Action, Action<TaskProxy>>((n, a, c) => { a(); c(null); });
                var height = new Mock<IBitmap>();
                var image3D = new Mock<IImage3DService>();
                image3D.Setup(s => s.ToColorImage(It.IsAny<ushort[]>(), 2, 2)).Returns(height.Object);
                ServiceManager.Instance.RegisterService(typeof(IModalActionService), modal.Object);
                ServiceManager.Instance.RegisterService(typeof(IWizardManager), wizard.Object);
                ServiceManager.Instance.RegisterService(typeof(ITaskManager), tasks.Object);
                ServiceManager.Instance.RegisterService(typeof(IImage3DService), image3D.Object);
                ServiceManager.Instance.RegisterService(typeof(IImageService), new Mock<IImageService>().Object);
                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), new Mock<IMessageBoxService>().Object);
                ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), new Mock<IDeviceFactoryManager> { DefaultValue = DefaultValue.Mock }.Object);
                var zmap = Mock.Of<IZMapData>(z => z.Data == new ushort[4] && z.DataWidth == 2 && z.DataHeight == 2);
                TranslateHelper.Initialize("English", new[] { "English" });
                var camera = new Mock<ICamera3D> { DefaultValue = DefaultValue.Mock };
                camera.SetupGet(c => c.Setting).Returns(new Keyence3DSetting());
                camera.SetupGet(c => c.ToolInfo).Returns(new ToolInfo { Icon = "None" });
                camera.SetupSequence(c => c.ReadZMap(It.IsAny<int>(), It.IsAny<int>()))
                    .Returns(OperationResult.CreateSuccessResult(zmap))
                    .Returns(new OperationResult<IZMapData>());
                var vm = new Camera3DViewModelBase(camera.Object);

                vm.StartDataAcq.ExecuteAction(null);
                Assert.Same(height.Object, vm.ImageDisplayVm.Bitmap);
                vm.StartDataAcq.ExecuteAction(null);

                // The failed capture released the height bitmap, so it must no longer be shown.
                height.Verify(b => b.Dispose());
                Assert.Null(vm.ImageDisplayVm.Bitmap);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
