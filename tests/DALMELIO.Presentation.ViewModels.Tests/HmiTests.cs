using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Advance;
using DALMELIO.Presentation.ViewModels.HMI.Basic;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Advance;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// Operator window report table, device status, atom editor and module editor toolbox, the
    /// designer's window list, and the flow diagram's node shapes.
    /// </summary>
    public class HmiTests
    {
        private static ObservableCollection<FAIData> Rows()
        {
            return new ObservableCollection<FAIData>
            {
                new FAIData { Name = "B", MeasuredValue_o = 2.0, DiffrenceValue = 0.5 },
                new FAIData { Name = "C", MeasuredValue_o = 1.0, DiffrenceValue = 0.1 },
                new FAIData { Name = "A", MeasuredValue_o = 3.0, DiffrenceValue = 0.9 },
            };
        }

        [Fact]
        public void ReportTable_SortsRowsByTheChosenOrder()
        {
            var setting = new HMISettingDataGridFilter { OrderByDifference_Descending = true };
            var vm = new DataGridFilterViewModel(setting);

            var sorted = vm.OrderCollection(Rows());

            Assert.Equal(new[] { "A", "B", "C" }, sorted.Select(r => r.Name));
        }

        [Fact]
        public void ReportTable_NameOrderWinsAndNoOrderGivesNothing()
        {
            var setting = new HMISettingDataGridFilter { OrderByName_Descending = true, OrderByMeasureValue_Ascending = true };
            var vm = new DataGridFilterViewModel(setting);

            Assert.Equal(new[] { "C", "B", "A" }, vm.OrderCollection(Rows()).Select(r => r.Name));
            Assert.Null(new DataGridFilterViewModel(new HMISettingDataGridFilter()).OrderCollection(Rows()));
        }

        [Fact]
        public void DeviceStatus_ACheckedDevicesStatusChangeRefreshesItsRow()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                var device = new Mock<IDevice>();
                var deviceService = new Mock<IDeviceService>();
                deviceService.SetupGet(s => s.Devices).Returns(new VPList<IDevice> { device.Object });
                ServiceManager.Instance.RegisterService(typeof(IDeviceService), deviceService.Object);
                var tool = new HMIDeviceStatus();
                ((HMIDeviceStatusInputSetting)tool.InputSetting).DeviceItems.Add(device.Object);
                var row = new HMIDeviceStatusViewModel(tool).DeviceItems.Single();
                var changed = new List<string>();
                row.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

                device.Raise(d => d.StatusChanged += null, EventArgs.Empty);

                // The row's template reads Device.Status, so the row reports Device again.
                Assert.True(row.IsChecked);
                Assert.Contains(nameof(DeviceItemViewModel.Device), changed);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void ModuleEditorToolbox_LeavesOutLoopsButKeepsTheSharedLogicGroupWhole()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                var names = new[] { "If", "WhileStart", "WhileEnd", "Queue", "Summary", "Switch" };
                var logic = new GroupToolInfo { Name = "Logic", Icon = "None" };
                foreach (var name in names)
                {
                    logic.Add(new ToolInfo { Name = name, GroupName = "Logic", Icon = "None" });
                }
                var toolBoxService = new Mock<IToolBoxService>();
                toolBoxService.SetupGet(s => s.AtomTools).Returns(new List<GroupToolInfo> { logic });
                ServiceManager.Instance.RegisterService(typeof(IToolBoxService), toolBoxService.Object);

                var toolBox = new EditModuleToolBoxViewModel();

                Assert.Equal(new[] { "If", "Switch" }, toolBox.Items.Single().Items.Select(t => t.Info.Name));
                // The normal toolbox reads the same list afterwards.
                Assert.Equal(names, logic.Items.Select(t => t.Name));
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void AtomEditor_AddsAnItemBesideOneRenamedAfterTheDefaultName()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                var flowPageService = new Mock<IFlowPageService>();
                flowPageService.SetupGet(s => s.FlowPageSet.ChildPages).Returns(new NotificationList<IFlowPage>());
                ServiceManager.Instance.RegisterService(typeof(IFlowPageService), flowPageService.Object);
                var tool = new HMIAdvanceCommonAtomEditor();
                var items = ((HMIAdvanceCommonAtomEditorSetting)tool.InputSetting).HMIAtomEditorItems;
                items.Add(new HMIAtomEditorItem { ItemName = "Atom1 copy" });

                new HMIAdvanceCommonAtomEditorViewModel(tool).AddCommand.Execute(null);

                Assert.Equal("Atom1", items.Last().ItemName);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void DiagramNodes_TakeTheirShapeFromTheAtomType()
        {
            // A signal is a 54 circle, a normal step a 72 by 36 box with corners of 5.
            Assert.Equal(54, AtomGeometryUtil.GetAtomCellWidth(AtomType.Signal));
            Assert.Equal(27, AtomGeometryUtil.GetAtomCellCornerRadius(AtomType.Signal)[0]);
            Assert.Equal(36, AtomGeometryUtil.GetAtomCellHeight(AtomType.Normal));
            Assert.Equal(5, AtomGeometryUtil.GetAtomCellCornerRadius(AtomType.Normal)[0]);
            Assert.True(double.IsNaN(AtomGeometryUtil.GetAtomCellWidth(AtomType.None)));
        }

        [Fact]
        public void Designer_RemovingTheCurrentWindowMakesTheMainWindowCurrent()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            TranslateHelper.Initialize("English", new[] { "English" });
            try
            {
                var cache = new Dictionary<string, object>();
                var hmiService = new Mock<IHMIService>();
                hmiService.SetupGet(s => s.HMIWindowSet).Returns(new HMIWindowSet());
                hmiService.SetupGet(s => s.HMIWindowVMCache).Returns(cache);
                hmiService.Setup(s => s.AddHMIWindowVMCache(It.IsAny<string>(), It.IsAny<object>())).Callback<string, object>((id, vm) => cache[id] = vm);
                hmiService.Setup(s => s.RemoveHMIWindowVMCache(It.IsAny<string>())).Callback<string>(id => cache.Remove(id));
                ServiceManager.Instance.RegisterService(typeof(IHMIService), hmiService.Object);
                ServiceManager.Instance.RegisterService(typeof(IRealTimeInteropService), new Mock<IRealTimeInteropService>().Object);
                var messageBox = new Mock<IMessageBoxService>();
                messageBox.Setup(m => m.ShowMessageBox(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<MessageBoxButtonEnum>(), It.IsAny<bool>(), It.IsAny<IRootWindow>()))
                    .Returns(MessageBoxResultExtend.Yes);
                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), messageBox.Object);
                var toolBar = new HMIToolBarViewModel();
                var designer = new HMIDesignerViewModel(toolBar);
                designer.AddNewWindowCommand.Execute(null);

                designer.RemoveWindowCommand.Execute(designer.HMIWindowViewModel);

                // The removed window is cleaned; the main window takes over, in the toolbar too.
                Assert.Single(designer.WindowCollection);
                Assert.True(designer.HMIWindowViewModel.IsMainWindow);
                Assert.True(toolBar.WindowViewModel.IsMainWindow);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
