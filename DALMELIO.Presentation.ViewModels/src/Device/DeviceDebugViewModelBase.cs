/*
 * Base for a device's factory test page. A "Test" toggle command starts and stops a test, and
 * derived classes plug in through OnTestStarted, OnStopTest and CanTest. A start goes through
 * CanTest, which requires the device to be Opened. A test stops when the toggle is pressed again
 * or when the device status leaves Opened. Each change of the toggle's checked state runs
 * UpdateControlState, which disables the inputs in Items while a test runs. Page visibility comes
 * from a setting read once and shared by all instances.
 */
namespace DALMELIO.Presentation.ViewModels.Device
{
    using System;
    using System.Collections.ObjectModel;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Presentation.ViewModels.Common;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Core;
    using DALMELIO.Core.Enums;

    public class DeviceDebugViewModelBase : ViewModel
    {
        /// <summary>
        /// One generator shared by every instance and derived class.
        /// </summary>
        protected static Random Random = new Random();
        protected static bool _IsShowDeviceTestPage = false;
        private bool _isTestingView = false;

        public DeviceViewModelBase DeviceVm { get; }
        public IDevice Device => DeviceVm.Device;
        public ObservableCollection<HeaderControlViewModel> Items { get; }
        public ToggleCommand DebugCommand { get; }
        public IntTextBoxHeaderViewModel TimesVm { get; }

        protected int Times { get; set; }

        public bool IsTestingView
        {
            get => _isTestingView;
            set
            {
                _isTestingView = value;
                RaisePropertyChanged(nameof(IsTestingView));
            }
        }

        /// <summary>
        /// The testing state is the toggle's checked state; IsTestingView is a separate flag and is
        /// not tied to it.
        /// </summary>
        protected bool IsTesting => DebugCommand.IsChecked;
        protected IMessageBoxService MessageBoxService { get; }

        static DeviceDebugViewModelBase()
        {
            // Read once in the static constructor, defaulting to false, so every page created
            // afterwards uses the same value.
            _IsShowDeviceTestPage = ResourceManager.GetValue<bool>("FactoryDebug", "IsShowDeviceTestPage", false);
        }

        public DeviceDebugViewModelBase(DeviceViewModelBase deviceViewModel)
        {
            DeviceVm = deviceViewModel;
            MessageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            Items = new ObservableCollection<HeaderControlViewModel>();
            DebugCommand = new ToggleCommand("Test", OnStartTestExecuted);

            // Run-count input bound to Times through the setter and getter lambdas; it accepts -1
            // up to int.MaxValue and starts with a displayed value of 1.
            TimesVm = new IntTextBoxHeaderViewModel(
                "DeviceTest.Times",
                x => Times = x,
                () => Times)
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = -1,
                MaxValue = int.MaxValue,
                Value = 1
            };


            DebugCommand.IsCheckedChanged += DebugCommand_IsCheckedChanged;
            Device.StatusChanged += Device_StatusChanged;

            Items.Add(TimesVm);

            // Hidden unless the static setting enabled the test page.
            IsVisible = _IsShowDeviceTestPage;
        }

        private void Device_StatusChanged(object sender, EventArgs e)
        {
            // Acts only during a test: a status change away from Opened ends the test through the
            // same StopTest path as a user stop.
            if (IsTesting && Device.Status != DeviceStatus.Opened)
            {
                StopTest();
            }
        }

        private void DebugCommand_IsCheckedChanged(object sender, EventArgs e)
        {
            OnDebugCommandIsCheckedChanged();
        }

        protected virtual void OnDebugCommandIsCheckedChanged()
        {
            UpdateControlState();
        }

        protected virtual void OnStartTestExecuted(object obj)
        {
            // The toggle works as one start/stop button. When it is already checked, a press stops
            // the test; otherwise it tries to start one.
            if (DebugCommand.IsChecked)
            {
                StopTest();
            }
            else
            {
                StartTest();
            }
        }

        protected void StartTest()
        {
            // When CanTest refuses, IsChecked stays false and OnTestStarted is not called.
            if (CanTest())
            {
                DebugCommand.IsChecked = true;
                OnTestStarted();
            }
        }

        protected void StopTest()
        {
            // The checked state is cleared before the hook runs, so OnStopTest already sees
            // IsTesting as false.
            DebugCommand.IsChecked = false;
            OnStopTest();
        }

        protected virtual void OnTestStarted()
        {
        }

        protected virtual void OnStopTest()
        {
        }

        protected virtual bool CanTest()
        {
            if (Device.Status != DeviceStatus.Opened)
            {
                MessageBoxService.ShowMessageBox("Tips", "Device.NotConnected", "DeviceManagerWindow");
                return false;
            }
            return true;
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detaches from the device so the device no longer holds a reference to this view
            // model.
            DebugCommand.IsCheckedChanged -= DebugCommand_IsCheckedChanged;
            Device.StatusChanged -= Device_StatusChanged;
        }

        public virtual void UpdateControlState()
        {
            foreach (HeaderControlViewModel item in Items)
            {
                UpdateItemEnabled(item, !IsTesting);
            }
        }

        protected void UpdateItemEnabled(HeaderControlViewModel headerVm, bool isEnabled)
        {
            // Panels are walked recursively and only leaf controls get IsEnabled set. For example,
            // a panel holding two text boxes keeps its own IsEnabled and updates both boxes.
            if (headerVm is HeaderPanelViewModel headerPanel)
            {
                foreach (HeaderControlViewModel item in headerPanel.Items)
                {
                    UpdateItemEnabled(item, isEnabled);
                }
            }
            else
            {
                headerVm.IsEnabled = isEnabled;
            }
        }
    }
}
