using System;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.Services
{
    /// <summary>
    /// Holds the state of the one progress wizard and raises its events; the shell's wizard window
    /// shows while IsOpen is true and runs Task once it is shown. Startup returns once the task has
    /// closed the wizard, as the callers go on with what it did; ShowMessage blocks its caller until
    /// HandleButtonClick reports the button chosen.
    /// </summary>
    public class WizardManager : IWizardManager, IWizardTask
    {
        private class WizardState : IWizardState
        {
            public string Title { get; set; }
            public string Message { get; set; }
            public WizardButton[] WizardButtons { get; set; } = new WizardButton[0];
            public double ProgressValue { get; set; }
            public bool IsRingProgress { get; set; }
        }

        private class Closing : IDisposable
        {
            private readonly WizardManager _manager;

            public Closing(WizardManager manager)
            {
                _manager = manager;
            }

            public void Dispose()
            {
                _manager.Close();
            }
        }

        private readonly WizardState _state = new WizardState();
        private readonly AutoResetEvent _buttonClicked = new AutoResetEvent(false);
        private WizardButtonEnum _clickedButton;

        public bool IsOpen { get; private set; }

        public IWizardState State => _state;

        public Action Task { get; private set; }

        public event EventHandler<WizardMessageResultEventArgs> ButtonClicked;
        public event EventHandler StateChanged;
        public event EventHandler IsOpenChanged;

        public void Startup(string title, string message, Action task)
        {
            Startup(title, message, task, 0, WizardButtonEnum.None, true);
        }

        public void Startup(string title, string message, Action task, double progressValue, WizardButtonEnum wizardButtons, bool isRingProgress)
        {
            Startup(title, message, task, progressValue, ToButtons(wizardButtons), isRingProgress);
        }

        public void Startup(string title, string message, Action task, double progressValue, WizardButton wizardButton, bool isRingProgress)
        {
            Startup(title, message, task, progressValue, new[] { wizardButton }, isRingProgress);
        }

        /// <summary>
        /// A NaN progress value (unknown extent) shows the ring.
        /// </summary>
        public void Startup(string title, string message, Action task, double progressValue, bool isCancelable)
        {
            Startup(title, message, task, progressValue, isCancelable ? WizardButtonEnum.Cancel : WizardButtonEnum.None, double.IsNaN(progressValue));
        }

        /// <summary>
        /// Waits for the close on the UI thread while it runs its queue (the wizard window shows
        /// there and runs the task), elsewhere while the UI thread runs it.
        /// </summary>
        public void Startup(string title, string message, Action task, double progressValue, WizardButton[] wizardButtons, bool isRingProgress)
        {
            Open(title, message, task, progressValue, wizardButtons, isRingProgress);
            var dispatcher = ServiceManager.MainDispatcher;
            while (IsOpen)
            {
                if (dispatcher != null && dispatcher.CheckAccess())
                {
                    dispatcher.UnsafeWait(0.02, VDispatcherPriority.Background, false);
                }
                else
                {
                    Thread.Sleep(20);
                }
            }
        }

        private void Open(string title, string message, Action task, double progressValue, WizardButton[] wizardButtons, bool isRingProgress)
        {
            _state.Title = title;
            _state.Message = message;
            _state.ProgressValue = progressValue;
            _state.WizardButtons = wizardButtons;
            _state.IsRingProgress = isRingProgress;
            Task = task;
            OnStateChanged();
            SetIsOpen(true);
        }

        public void UpdateProgress(double progressValue)
        {
            _state.ProgressValue = progressValue;
            OnStateChanged();
        }

        public void UpdateProgress(string message, double progressValue)
        {
            _state.Message = message;
            UpdateProgress(progressValue);
        }

        public void UpdateProgress(string title, string message, double progressValue)
        {
            _state.Title = title;
            UpdateProgress(message, progressValue);
        }

        public void UpdateMessage(string title)
        {
            _state.Message = title;
            OnStateChanged();
        }

        public void UpdateOperations(WizardButtonEnum wizardButtons)
        {
            UpdateOperations(ToButtons(wizardButtons));
        }

        public void UpdateOperations(WizardButton wizardButton)
        {
            UpdateOperations(new[] { wizardButton });
        }

        public void UpdateOperations(WizardButton[] wizardButtons)
        {
            _state.WizardButtons = wizardButtons;
            OnStateChanged();
        }

        /// <summary>
        /// Shows the error with a Close button that closes the wizard.
        /// </summary>
        public void GetMemorySystemLogError(string title, string message)
        {
            _state.Title = title;
            CloseAfter(message);
        }

        public WizardButtonEnum ShowMessage(string title, string message, WizardButtonEnum wizardButtons = WizardButtonEnum.Ok | WizardButtonEnum.Cancel)
        {
            return ShowMessage(title, message, ToButtons(wizardButtons));
        }

        public WizardButtonEnum ShowMessage(string title, string message, WizardButton[] wizardButtons)
        {
            _buttonClicked.Reset();
            Open(title, message, null, double.NaN, wizardButtons, false);
            _buttonClicked.WaitOne();
            Close();
            return _clickedButton;
        }

        public void Close(string message, bool autoClose)
        {
            UpdateMessage(message);
            if (autoClose)
            {
                Close();
            }
        }

        public void Close()
        {
            Task = null;
            SetIsOpen(false);
        }

        /// <summary>
        /// Closes the wizard when the returned object is disposed.
        /// </summary>
        public IDisposable ClosingWizard()
        {
            return new Closing(this);
        }

        public void CloseAfter(string message, WizardButtonEnum button = WizardButtonEnum.Close)
        {
            _state.Message = message;
            UpdateOperations(new WizardButton(button, Close));
        }

        /// <summary>
        /// Runs the button's command, reports the button, and hands it to a waiting ShowMessage.
        /// </summary>
        public void HandleButtonClick(WizardButton button)
        {
            _clickedButton = button.ButtonType;
            button.Command?.Invoke();
            ButtonClicked?.Invoke(this, new WizardMessageResultEventArgs(button.ButtonType));
            _buttonClicked.Set();
        }

        private static WizardButton[] ToButtons(WizardButtonEnum flags)
        {
            return Enum.GetValues(typeof(WizardButtonEnum)).Cast<WizardButtonEnum>()
                .Where(b => b != WizardButtonEnum.None && flags.HasFlag(b)).Distinct()
                .Select(b => new WizardButton(b)).ToArray();
        }

        private void SetIsOpen(bool isOpen)
        {
            if (IsOpen != isOpen)
            {
                IsOpen = isOpen;
                IsOpenChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
