/*
 * Declares the wizard manager, which starts up with a title, message and task, then shows progress
 * and buttons. Startup opens it, the UpdateProgress, UpdateMessage and UpdateOperations calls
 * change what it shows, and the Close calls end it. IsOpenChanged, StateChanged and ButtonClicked
 * report changes, and State exposes the current title, message, buttons and progress.
 */
using System;
using DALMELIO.Infrastructure.DataTypes;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.Services
{
    using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;

    public interface IWizardManager
    {
        bool IsOpen { get; }
        IWizardState State { get; }

        event EventHandler<WizardMessageResultEventArgs> ButtonClicked;
        event EventHandler StateChanged;
        event EventHandler IsOpenChanged;

        void Startup(string title, string message, Action task);
        /// <summary>
        /// Across these overloads, buttons are given as flag values, as an array, or as a single
        /// WizardButton.
        /// </summary>
        void Startup(string title, string message, Action task, double progressValue, WizardButtonEnum wizardButtons, bool isRingProgress);
        void Startup(string title, string message, Action task, double progressValue, WizardButton[] wizardButtons, bool isRingProgress);
        void Startup(string title, string message, Action task, double progressValue, WizardButton wizardButton, bool isRingProgress);
        /// <summary>
        /// isCancelable tells whether the user may cancel the running wizard.
        /// </summary>
        void Startup(string title, string message, Action task, double progressValue, bool isCancelable);

        void UpdateProgress(double progressValue);

        void UpdateProgress(string message, double progressValue);

        void UpdateProgress(string title, string message, double progressValue);

        void UpdateMessage(string title);
        void UpdateOperations(WizardButtonEnum wizardButtons);
        void UpdateOperations(WizardButton wizardButton);
        void UpdateOperations(WizardButton[] wizardButtons);
        void GetMemorySystemLogError(string title, string message);
        /// <summary>
        /// The default combines the Ok and Cancel flags, and the pressed choice comes back as a
        /// WizardButtonEnum.
        /// </summary>
        WizardButtonEnum ShowMessage(string title, string message, WizardButtonEnum wizardButtons = WizardButtonEnum.Ok | WizardButtonEnum.Cancel);
        WizardButtonEnum ShowMessage(string title, string message, WizardButton[] wizardButtons);
        void Close(string message, bool autoClose);
        void Close();
        /// <summary>
        /// The IDisposable return lets a using block scope the closing.
        /// </summary>
        IDisposable ClosingWizard();
        void CloseAfter(string message, WizardButtonEnum button = WizardButtonEnum.Close);
        void HandleButtonClick(WizardButton button);
    }

}
