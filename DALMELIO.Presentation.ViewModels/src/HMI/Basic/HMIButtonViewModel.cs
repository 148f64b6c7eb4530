/*
 * View model for an HMI button tool. It exposes the button's stored input setting (image, stretch,
 * caption, press feedback, click interval) as bindable properties and builds the editors that
 * change it. It also runs the action chosen by the setting's handler when the button is clicked.
 * InitializeSettingItems fills _setting and the choice editors, and every other member
 * dereferences them, so it must run first. It keeps the window and signal choice lists in step
 * with the HMI window set and the main flow page's atoms through collection and rename events, and
 * OnClean detaches those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    /// <summary>
    /// Button thumbnail view model whose state lives in the HMIButtonInputSetting taken from the
    /// base tool, so edits here change the tool's stored setting directly.
    /// </summary>
    public class HMIButtonViewModel : HMIToolThumbnailViewModel
    {
        public HMIButtonViewModel(IHMITool tool) : base(tool)
        {

        }

        /// <summary>
        /// Set only in InitializeSettingItems by casting HMITool.InputSetting; the properties below
        /// dereference it and fail if called before initialization.
        /// </summary>
        HMIButtonInputSetting _setting;
        public HMIButtonInputSetting Setting
        {
            get { return _setting; }
        }

        /// <summary>
        /// Time of the last click that passed the interval check, used by ClickCommand to drop
        /// clicks that come too fast.
        /// </summary>
        public DateTime LastTime { get; set; }

        /// <summary>
        /// Writes through to the setting and raises a change only when the value differs, so
        /// setting the same value again is silent; Content and IsPressed follow the same pattern.
        /// </summary>
        public VPStretch Stretch
        {
            get => _setting.ImageStretch;
            set
            {
                if (_setting.ImageStretch != value)
                {
                    _setting.ImageStretch = value;
                    RaisePropertyChanged(nameof(Stretch));
                }
            }
        }
        public string Content
        {
            get => _setting.Content;
            set
            {
                if (_setting.Content != value)
                {
                    _setting.Content = value;
                    RaisePropertyChanged(nameof(Content));
                }
            }
        }
        public bool IsPressed
        {
            get => _setting.IsPressed;
            set
            {
                if (_setting.IsPressed != value)
                {
                    _setting.IsPressed = value;
                    RaisePropertyChanged(nameof(IsPressed));
                }
            }
        }
        public RefItemControlViewModel ImagePathVM { get; set; }

        /// <summary>
        /// Editor for the handler choice, which decides which of the window, modal and signal
        /// editors are visible.
        /// </summary>
        EnumChoiceHeaderViewModel _handlerVM;

        ElementChoiceHeaderViewModel _windowVM;

        CheckBoxHeaderViewModel _modalVM;

        ElementChoiceHeaderViewModel _signalVM;

        /// <summary>
        /// Drops a click that comes too soon after the last accepted one, then runs the action for
        /// the stored handler; a handler with no matching branch does nothing.
        /// </summary>
        public void ClickCommand()
        {
            // Interval is compared in milliseconds: with Interval 500, a click 300 ms after the
            // last accepted click returns here, and one 600 ms later goes on.
            if ((DateTime.Now - LastTime).TotalMilliseconds < Setting.Interval)
            {
                return;
            }
            // Only accepted clicks move LastTime, so the gap is always measured from the last
            // click that ran an action.
            LastTime = DateTime.Now;

            if (_setting.Hander == Handler.ShowWindow)
            {
                if (_windowVM.SelectedItem is not null)
                {
                    // The chosen window is stored on the shared HMI service, and its modal flag is
                    // copied from the setting, before the popup service is asked to show the
                    // window.
                    _hMIService.CurrentWindow = _windowVM.SelectedItem.GetValue() as IHMIWindow;
                    _hMIService.CurrentWindow.IsModal = _setting.IsModal;
                    ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.Add_Button);
                }
            }
            else if (_setting.Hander == Handler.TriggerSignal)
            {
                if (_signalVM.SelectedItem is not null)
                {
                    IAtomSignal signal = _signalVM.SelectedItem.GetValue() as IAtomSignal;

                    if (signal is not null)
                    {
                        // These three signal kinds are fired through UserTrigger; every other
                        // signal goes through Trigger.
                        if (signal is AtomDataReceived || signal is AtomIOScan || signal is AtomPLCScan)
                        {
                            signal.UserTrigger();
                        }
                        else
                        {
                            signal.Trigger();
                        }
                    }
                }
            }
            else if (_setting.Hander == Handler.OpenMockDevice)
            {
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.MockCamera);
            }
            else if (_setting.Hander == Handler.OpenIO)
            {
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.IO);
            }
            else if (_setting.Hander == Handler.OpenPLC)
            {
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.PLC);
            }
            else if (_setting.Hander == Handler.SaveZalnovio)
            {
                // Saving is allowed only while the service status is Stop; in any other status a
                // warning is shown, and the success tip appears only when the save helper returns
                // Yes.
                if (ServiceManager.Instance.GetService<IZalnovioService>().Status is RunningStatus.Stop)
                {
                    //Save
                    if (ZalnovioSaveHelper.Save() == SaveResultEnum.Yes)
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>()
                            .ShowMessageBox("Tips", "Evrinex.SavingSuccess");
                    }
                }
                else
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox("Warning", "Evrinex.SavingSuccess.IsRunning");
                }

            }
            else if (_setting.Hander == Handler.CloseSolution)
            {
                //Close Solution
                _hMIService.CloseRuntime();
            }
            else if (_setting.Hander == Handler.OpenPCIEWindow && ServiceManager.Instance.GetService<ILicenseService>().GetFeatureData(FeatureCodeType.PMIC_PCIECard) == 1)
            {
                // Reached only when the handler is OpenPCIEWindow and the license feature value is
                // exactly 1; otherwise the click does nothing.
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.PCIE_Add);
            }
        }

        IHMIService _hMIService;
        IFlowPageService _flowPageService;

        /// <summary>
        /// Builds the setting editors in display order and hooks the service events that keep the
        /// choice lists current; the final handler call sets editor visibility to match the stored
        /// handler.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            // MinValue makes the first click always pass the interval check.
            LastTime = DateTime.MinValue;

            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            // New or removed HMI windows are added to or removed from the window choice list;
            // detached in OnClean.
            _hMIService.HMIWindowSet.IHMIWindowsChanged += HMIWindowSet_OnIHMIWindowsChanged;

            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            // Signal atoms added to or removed from the main flow page refresh the signal choice
            // list; detached in OnClean.
            _flowPageService.FlowPageSet.MainPage.AtomsChanged += MainPage_OnAtomsChanged;


            //Base Window Binding
            _setting = HMITool.InputSetting as HMIButtonInputSetting;

            // Image path editor limited to manual entry of a bmp, jpg or png file.
            ImagePathVM = new HMIRefItemControlViewModel(_setting, _setting.ImagePath)
            {
                Description = "HMI.Button.ImagePath",
                DirectoryMode = DirectoryMode.OpenFile,
                DataSourceFilter = DataSource.Manual,
                FileFilter = "Image|*.bmp;*.jpg;*.png"
            };

            Items.Add(ImagePathVM);

            // The setter and getter go through the Stretch property so that edits raise change
            // notifications.
            EnumSettableChoiceHeaderViewModel stretchVM = new("HMI.Button.ImageStretch", typeof(VPStretch), v => { Stretch = (VPStretch)v; }, () => { return Stretch; });
            Items.Add(stretchVM);

            IntTextBoxHeaderViewModel pressMirroring = new IntTextBoxHeaderViewModel("HMI.Button.Interval", v => { _setting.Interval = v; }, () => _setting.Interval);
            Items.Add(pressMirroring);

            // Editor for PressMills, limited to 1 to 99999 and shown inside the press checkbox
            // below.
            IntTextBoxHeaderViewModel delayVM = new IntTextBoxHeaderViewModel("", v => { _setting.PressMills = v; }, () => _setting.PressMills)
            {
                MinValue = 1,
                MaxValue = 99999,
                InputControl = NumbericInputControlEnum.NumbericInput
            };
            // Turning the checkbox on or off sets IsPressed and enables or disables the delay
            // editor with it.
            var pressColoring = new CheckBoxWithHeaderContentHeaderViewModel("HMI.Button.IsPressed", delayVM, v => { IsPressed = v; delayVM.IsEnabled = v; }, () => { return IsPressed; });

            // The callback above runs only on a change, so the delay editor's first enabled state
            // is copied from the stored flag here.
            delayVM.IsEnabled = IsPressed;
            Items.Add(pressColoring);

            StringTextBoxHeaderViewModel contentVM = new StringTextBoxHeaderViewModel("HMI.Button.Content", v => { Content = v; }, () => { return Content; });
            Items.Add(contentVM);

            // Starts on the handler held in the setting.
            _handlerVM = new EnumChoiceHeaderViewModel("HMI.Button.Handler", typeof(Handler), _setting.Hander);
            Items.Add(_handlerVM);
            _handlerVM.SelectItemChanged += HandlerVM_OnSelectItemChanged;

            List<ElementViewModel<IHMIWindow>> winVMs = GetAllHMIWindows();
            // The stored window Id picks the first selected entry; if no window matches,
            // FirstOrDefault returns null and IndexOf gives -1.
            _windowVM = new ElementChoiceHeaderViewModel("HMI.Button.Window", winVMs.IndexOf(winVMs.FirstOrDefault(w => w.Value.Id.Equals(_setting.SelectedWindow))), winVMs);
            Items.Add(_windowVM);
            _windowVM.SelectItemChanged += WindowVM_OnSelectItemChanged;

            _modalVM = new CheckBoxHeaderViewModel("HMI.Button.Modal", v => { _setting.IsModal = v; }, () => { return _setting.IsModal; });
            Items.Add(_modalVM);

            List<ElementViewModel<IAtomSignal>> signalVMs = GetAllHMISignals();
            // Same lookup for the stored signal Id, giving -1 when no signal matches.
            _signalVM = new ElementChoiceHeaderViewModel("HMI.Button.Signal", signalVMs.IndexOf(signalVMs.FirstOrDefault(s => s.Value.Id == _setting.SelectedSignal)), signalVMs);

            _signalVM.SelectItemChanged += SignalVM_OnSelectItemChanged;
            Items.Add(_signalVM);

            // Called directly with null arguments to apply the stored handler's visibility and
            // write it back to the setting.
            HandlerVM_OnSelectItemChanged(null, null);
        }

        /// <summary>
        /// Added signal atoms are appended one by one, while a removal rebuilds the whole signal
        /// list and reselects the stored signal.
        /// </summary>
        private void MainPage_OnAtomsChanged(object sender, Core.Collections.CollectionChangedArgs<IAtom> e)
        {
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    // Flow atoms are left out, the same filter that GetAllHMISignals uses.
                    if (item is IAtomSignal signal && item is not IAtomFlow)
                    {
                        // Removing before adding keeps a single rename subscription even when an
                        // atom is reported more than once.
                        signal.DisplayNameChanged -= Atom_OnRenamed;
                        signal.DisplayNameChanged += Atom_OnRenamed;

                        _signalVM.AddItem(new ElementViewModel<IAtomSignal>()
                        {
                            Value = signal,
                            Description = signal.DisplayName
                        });
                    }
                }
            }
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    if (item is IAtomSignal)
                    {
                        // The list is rebuilt only when the removed atom had an entry; its Id is
                        // matched against each entry's signal.
                        var pageVM = _signalVM.Items.FirstOrDefault(i => (i.GetValue() as IAtomSignal).Id.Equals(item.Id));
                        if (pageVM is not null)
                        {
                            (pageVM.GetValue() as IAtomSignal).DisplayNameChanged -= Atom_OnRenamed;

                            // All current entries drop their rename handler first, because
                            // GetAllHMISignals attaches it again to every signal still on the
                            // page.
                            foreach (var signal in _signalVM.Items)
                            {
                                (signal.GetValue() as IAtomSignal).DisplayNameChanged -= Atom_OnRenamed;
                            }

                            var signalVMs = GetAllHMISignals();

                            _signalVM.UpdateItems(signalVMs);

                            // Reselects by the stored Id, so the index becomes -1 when the stored
                            // signal is no longer present.
                            _signalVM.SelectedIndex = signalVMs.IndexOf(signalVMs.FirstOrDefault(s => s.Value.Id == _setting.SelectedSignal));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps an entry's description equal to its signal's new display name, matching entries by
        /// Id.
        /// </summary>
        private void Atom_OnRenamed(object sender, Core.CustomEventArgs.ValueChangedEventArgs<string> e)
        {
            if (sender is IAtomSignal atomSignal)
            {
                var vm = _signalVM.Items.FirstOrDefault(i => (i.GetValue() as IAtomSignal).Id.Equals(atomSignal.Id));
                if (vm is not null)
                {
                    vm.Description = atomSignal.DisplayName;
                }
            }
        }

        /// <summary>
        /// Unlike signals, windows are removed by dropping just their own entry, and new ones are
        /// appended with a rename subscription.
        /// </summary>
        private void HMIWindowSet_OnIHMIWindowsChanged(object sender, Core.Collections.CollectionChangedArgs<IHMIWindow> e)
        {
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    item.HMIWindowRenamedEvent -= HMIWindow_OnHMIWindowRenamedEvent;
                    item.HMIWindowRenamedEvent += HMIWindow_OnHMIWindowRenamedEvent;

                    ElementViewModel<IHMIWindow> winVM = new()
                    {
                        Description = item.Title,
                        Value = item
                    };

                    _windowVM.AddItem(winVM);
                }
            }

            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    item.HMIWindowRenamedEvent -= HMIWindow_OnHMIWindowRenamedEvent;

                    var pageVM = _windowVM.Items.FirstOrDefault(win => (win.GetValue() as IHMIWindow).Id.Equals(item.Id));
                    if (pageVM is not null)
                    {
                        _windowVM.RemoveItem(pageVM);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the matching entry's text when a window is renamed, matching entries by Id.
        /// </summary>
        private void HMIWindow_OnHMIWindowRenamedEvent(IHMIWindow sender, string newName)
        {
            var pageVM = _windowVM.Items.FirstOrDefault(win => (win.GetValue() as IHMIWindow).Id.Equals(sender.Id));
            if (pageVM is not null)
            {
                pageVM.Description = newName;

            }
        }

        /// <summary>
        /// Lists every child window of the HMI window set as a choice entry titled by the window,
        /// attaching one rename handler to each.
        /// </summary>
        private List<ElementViewModel<IHMIWindow>> GetAllHMIWindows()
        {
            List<ElementViewModel<IHMIWindow>> winVMs = new();
            foreach (var item in _hMIService.HMIWindowSet.ChildWindows)
            {
                item.HMIWindowRenamedEvent -= HMIWindow_OnHMIWindowRenamedEvent;
                item.HMIWindowRenamedEvent += HMIWindow_OnHMIWindowRenamedEvent;

                winVMs.Add(new ElementViewModel<IHMIWindow>
                {
                    Description = item.Title,
                    Value = item
                });
            }
            return winVMs;
        }
        /// <summary>
        /// Lists the non-flow signal atoms of the main flow page as choice entries named by display
        /// name, attaching one rename handler to each.
        /// </summary>
        private List<ElementViewModel<IAtomSignal>> GetAllHMISignals()
        {
            List<ElementViewModel<IAtomSignal>> signals = new();
            var items = _flowPageService.FlowPageSet.MainPage.Atoms.Where(a => a is IAtomSignal && a is not IAtomFlow);
            if (items is not null)
            {
                foreach (var item in items)
                {
                    item.DisplayNameChanged -= Atom_OnRenamed;
                    item.DisplayNameChanged += Atom_OnRenamed;

                    signals.Add(new ElementViewModel<IAtomSignal>()
                    {
                        Description = item.DisplayName,
                        Value = item as IAtomSignal
                    });
                }
            }

            return signals;
        }

        /// <summary>
        /// Hides all three optional editors, then shows the window and modal editors for ShowWindow
        /// or the signal editor for TriggerSignal; any other handler shows none.
        /// </summary>
        private void HandlerVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            _windowVM.IsVisible = false;
            _modalVM.IsVisible = false;
            _signalVM.IsVisible = false;

            if ((Handler)_handlerVM.SelectedItem.Value == Handler.ShowWindow)
            {
                _windowVM.IsVisible = true;
                _modalVM.IsVisible = true;
            }
            else if ((Handler)_handlerVM.SelectedItem.Value == Handler.TriggerSignal)
            {
                _signalVM.IsVisible = true;
            }

            // Persists the chosen handler so that ClickCommand uses it.
            _setting.Hander = (Handler)_handlerVM.SelectedItem.Value;
        }

        /// <summary>
        /// Stores the chosen signal's Id, or an empty string when nothing is selected.
        /// </summary>
        private void SignalVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            if (_signalVM.SelectedItem is not null)
            {
                _setting.SelectedSignal = (_signalVM.SelectedItem.GetValue() as IAtomSignal).Id;
            }
            else
            {
                _setting.SelectedSignal = string.Empty;
            }
        }


        /// <summary>
        /// Stores the chosen window's Id, or an empty string when nothing is selected.
        /// </summary>
        private void WindowVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            if (_windowVM.SelectedItem is not null)
            {
                _setting.SelectedWindow = (_windowVM.SelectedItem.GetValue() as IHMIWindow).Id;
            }
            else
            {
                _setting.SelectedWindow = string.Empty;
            }
        }

        /// <summary>
        /// Detaches every handler hooked during initialization and list building, so the services
        /// and atoms no longer call back into this view model, then cleans the child editors and
        /// finally the base.
        /// </summary>
        protected override void OnClean()
        {
            _handlerVM.SelectItemChanged -= HandlerVM_OnSelectItemChanged;

            _flowPageService.FlowPageSet.MainPage.AtomsChanged -= MainPage_OnAtomsChanged;

            _signalVM.SelectItemChanged -= SignalVM_OnSelectItemChanged;
            _windowVM.SelectItemChanged -= WindowVM_OnSelectItemChanged;

            _hMIService.HMIWindowSet.IHMIWindowsChanged -= HMIWindowSet_OnIHMIWindowsChanged;

            // Rename handlers were attached to each listed signal and window, so they are removed
            // item by item.
            foreach (var sig in _signalVM.Items)
            {
                (sig.GetValue() as IAtomSignal).DisplayNameChanged -= Atom_OnRenamed;
            }
            foreach (var win in _windowVM.Items)
            {
                (win.GetValue() as IHMIWindow).HMIWindowRenamedEvent -= HMIWindow_OnHMIWindowRenamedEvent;
            }

            _handlerVM.Clean();
            _signalVM.Clean();
            _windowVM.Clean();

            base.OnClean();
        }
    }
}
