/*
 * Backs the container panel around one atom's settings. It exposes a run-once command, an
 * interrupt-on-failure flag mirrored onto the atom, and a data-items view model built from the
 * same atom. Run-once is enabled only while the IZalnovioService status is Ready; its
 * StatusChanged event is subscribed in the constructor and removed in OnClean. Running picks a
 * path by atom type: signal atoms are triggered, dialog atoms run directly, and any other atom
 * runs either inside a wizard-hosted task or directly on the caller. Those last two paths then
 * refresh the data items on the main dispatcher.
 */
using System;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Times;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting
{    
    public class AtomSettingContainerViewModel : AtomSettingContainerViewModelBase
    {
        /// <summary>
        /// The atom being configured; IsInteruptIfFailed writes through to it and run-once executes
        /// it.
        /// </summary>
        private IAtom _atom;

        public ButtonCommand RunOnceCommand { get; }
        public ButtonCommand AdvancedSettingCommand { get; }
        public DataItemsCollectionViewModel DataItemsCollectionVm { get; }

        private bool _isInteruptIfFailed;

        public AtomSettingContainerViewModel(AtomSettingViewModelBase owner, IAtom atom) : base(owner)
        {
            RunOnceCommand = new ButtonCommand("RunOnce", OnRunOnceExecuted) { Icon = IconEnum.Run };
            AdvancedSettingCommand = new ButtonCommand("AdvancedSetting", OnAdvancedSettingExecuted) { Icon = IconEnum.AdvancedConfig };
            DataItemsCollectionVm = GenerateDataItemsCollectionViewModel(atom);
            _atom = atom;
            // Assigned through the property, not the field. When the atom's flag is true, the
            // setter stores it, writes the same value back to the atom and raises PropertyChanged.
            // When it is false, the field already matches and nothing happens.
            IsInteruptIfFailed = _atom.IsInteruptIfFailed;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += ZalnovioService_StatusChanged;
            // Called once by hand so the command's enabled state matches the current status before
            // any event fires; the handler ignores both arguments, so nulls are harmless.
            ZalnovioService_StatusChanged(null, null);
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Any status other than Ready disables run-once.
            RunOnceCommand.IsEnabled = zalnovioService.Status == RunningStatus.Ready;
        }

        private void OnAdvancedSettingExecuted(object obj)
        {
          
        }

        public bool IsInteruptIfFailed
        {
            get { return _isInteruptIfFailed; }
            set
            {
                if (value != _isInteruptIfFailed)
                {
                    _isInteruptIfFailed = value;
                    _atom.IsInteruptIfFailed = _isInteruptIfFailed;
                    RaisePropertyChanged(nameof(IsInteruptIfFailed));
                }
            }
        }

        /// <summary>
        /// Base initialization runs first, then the data-items view model is initialized; OnClean
        /// cleans it in the same order.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            DataItemsCollectionVm.Initialize();
        }

        /// <summary>
        /// Virtual so a subclass can supply a differently configured collection; the default shows
        /// every data item.
        /// </summary>
        protected virtual DataItemsCollectionViewModel GenerateDataItemsCollectionViewModel(IAtom atom)
        {
            return new DataItemsCollectionViewModel(atom) { DataItemDisplayMode = AtomDataItemDisplayMode.DisplayAll };
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Undoes the constructor's subscription so status changes stop reaching this view
            // model after cleanup.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZalnovioService_StatusChanged;
            DataItemsCollectionVm.Clean();
        }

        /// <summary>
        /// When true, atoms that are neither signals nor dialogs run under a wizard and a task;
        /// when false they run directly on the calling thread.
        /// </summary>
        public bool ShowWaitingWindowWhenManualRun { get; set; } = true;

        private void OnRunOnceExecuted(object obj)
        {
            // Signal atoms are only triggered, and no data refresh follows.
            if (_atom is IAtomSignal)
            {
                ((IAtomSignal)_atom).UserTrigger();
            }
            else if(_atom is AtomDialogOpen || _atom is AtomDialogConfirm)
            {
                // Dialog atoms run with true and the items are refreshed right after, without the
                // minimum-duration padding.
                _atom.Run(true);
                DataItemsCollectionVm.RefreshItems();
            }
            else
            {
                if (ShowWaitingWindowWhenManualRun)
                {
                    ServiceManager.Instance.GetService<IModalActionService>().DoModalAction(
                        () =>
                        {
                            // The wizard is closed in the task's finally block, so it closes
                            // whether the run succeeds or throws.
                            IWizardManager wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                            wizardManager.Startup("Run", "", () =>
                            {
                                ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Run Atom", () =>
                                {
                                    try
                                    {
                                        CpuClock clock = CpuClock.Now;
                                        switch (_atom)
                                        {
                                            // A group module runs, with false, only when Validate
                                            // returns true; otherwise nothing runs, but the
                                            // padding and refresh still happen.
                                            case AtomGroupModule module:
                                            {
                                                if (module.Validate())
                                                {
                                                    module.Run(false);
                                                }

                                                break;
                                            }
                                            default:
                                                _atom.Run(true);
                                                break;
                                        }
                                        // Pads the run toward 200 ms. remainTime is 200 minus
                                        // clock.TotalMilliSeconds, so a reading of 50 sleeps 150
                                        // ms, while a reading of 195 gives 5, which is not above
                                        // 10, so there is no sleep.
                                        int remainTime = (int)(200 - clock.TotalMilliSeconds);
                                        if (remainTime > 10) Thread.Sleep(remainTime);
                                        // Refresh is marshalled through MainDispatcher.Invoke so
                                        // the items are updated on the dispatcher thread.
                                        ServiceManager.MainDispatcher.Invoke(() => DataItemsCollectionVm.RefreshItems());
                                    }
                                    finally
                                    {
                                        wizardManager.Close();
                                    }
                                },null);

                            });
                        });

                }
                else
                {
                    // Same run, pad and refresh steps as the wizard path, but with no wizard or
                    // task, so the caller is blocked for the whole run, including the sleep.
                    CpuClock clock = CpuClock.Now;
                    switch (_atom)
                    {
                        case AtomGroupModule module:
                        {
                            if (module.Validate())
                            {
                                module.Run(false);
                            }

                            break;
                        }
                        default:
                            _atom.Run(true);
                            break;
                    }
                    int remainTime = (int)(200 - clock.TotalMilliSeconds);
                    if (remainTime > 10) Thread.Sleep(remainTime);
                    ServiceManager.MainDispatcher.Invoke(() => DataItemsCollectionVm.RefreshItems());
                }
            }
        }
    }
}
