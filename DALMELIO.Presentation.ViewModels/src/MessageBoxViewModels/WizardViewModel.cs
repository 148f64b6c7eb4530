/*
 * Mirrors the state of an IWizardManager into bindable properties for a wizard or message box
 * view. While active, it listens to StateChanged and copies the title, message, progress and
 * buttons from State on the UI thread. Activation also does one immediate copy, and deactivation
 * stops listening. Each button becomes a Command paired with its WizardButton, and the commands
 * are rebuilt only when the manager supplies a different button array. Clicking a standard button
 * hands it back to the manager. RunTask queues the manager's task on the main dispatcher when the
 * manager also provides one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.MessageBoxViewModels;

public class WizardViewModel : ActivableViewModel
{
    private readonly IWizardManager _wizardService;

    private string _title, _message, _progressText;

    private WizardButton[] _wizardButtons;

    private bool _showProgress, _showDetails, _isRingProgress = true;

    /// <summary>
    /// Each entry pairs a button with the command the view binds to. CreateCommands rebuilds the
    /// collection.
    /// </summary>
    public ObservableCollection<Tuple<WizardButton, Command>> Commands { get; private set; }

    public bool IsOpen => _wizardService.IsOpen;

    public string Title
    {
        get => _title;
        set
        {
            if (_title != value)
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
    }

    public string Message
    {
        get => _message;
        set
        {
            if (_message != value)
            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }
    }

    public string ProgressText
    {
        get => _progressText;
        set
        {
            if (_progressText != value)
            {
                _progressText = value;
                RaisePropertyChanged(() => ProgressText);
            }
        }
    }

    public bool ShowProgress
    {
        get => _showProgress;
        set
        {
            if (_showProgress != value)
            {
                _showProgress = value;
                RaisePropertyChanged(() => ShowProgress);
            }
        }
    }

    public bool IsRingProgress
    {
        get => _isRingProgress;
        set
        {
            if (_isRingProgress != value)
            {
                _isRingProgress = value;
                RaisePropertyChanged(() => IsRingProgress);
            }
        }
    }

    /// <summary>
    /// Read directly from the manager's state. UpdateProperty raises its change notice on every
    /// update.
    /// </summary>
    public double ProgressValue => _wizardService.State.ProgressValue;

    public bool ShowDetails
    {
        get => _showDetails;
        set
        {
            if (_showDetails!= value)
            {
                _showDetails = value;
                RaisePropertyChanged(() => ShowDetails);
            }
        }
    }

    public ButtonCommand ShowDetailsCommand { get; }

    public WizardViewModel(IWizardManager wizardService)
    {
        _wizardService = wizardService ?? throw new ArgumentNullException(nameof(wizardService));
        Commands = new ObservableCollection<Tuple<WizardButton, Command>>();
        ShowDetailsCommand = new ButtonCommand(TranslateHelper.Translate("ShowDetails"), OnShowDetailsCommand);
    }

    /// <summary>
    /// Toggles the details area and swaps the button caption between the translated show and hide
    /// texts.
    /// </summary>
    private void OnShowDetailsCommand(object obj)
    {
        ShowDetails = !ShowDetails;
        ShowDetailsCommand.Description = ShowDetails ? TranslateHelper.Translate("HideDetails") : TranslateHelper.Translate("ShowDetails");
    }

    protected override void OnIsActiveChanged()
    {
        base.OnIsActiveChanged();
        // Subscribe or unsubscribe to/from events.
        if (IsActive)
        {
            _wizardService.StateChanged += WizardServicePropertySetChanged;
            // Calling the handler at once with null arguments brings the properties up to date
            // with the current state, without waiting for the next change.
            WizardServicePropertySetChanged(null, null);
        }
        else
        {
            _wizardService.StateChanged -= WizardServicePropertySetChanged;
        }
    }

    /// <summary>
    /// Fallback captions for standard buttons that have no description of their own.
    /// </summary>
    private static readonly Dictionary<WizardButtonEnum, string> ButtonDescriptions = new()
    {
        [WizardButtonEnum.OK] = "OK",
        [WizardButtonEnum.Cancel] = "Cancel",
        [WizardButtonEnum.Yes] = "Yes",
        [WizardButtonEnum.No] = "No",
        [WizardButtonEnum.Retry] = "Retry",
        [WizardButtonEnum.Close] = "Close"
    };

    private void CreateCommands(IEnumerable<WizardButton> wizardButtons)
    {
        Commands.Clear();
        foreach (WizardButton wizardButton in wizardButtons)
        {
            // Custom buttons are listed only when they have a description, and their commands
            // start disabled. OnCommandExecute never forwards them to the manager.
            if (wizardButton.ButtonType == WizardButtonEnum.Custom)
            {
                if (!string.IsNullOrEmpty(wizardButton.Description))
                {
                    Command command = new(wizardButton.Description, OnCommandExecute) { IsEnabled = false };
                    Commands.Add(new Tuple<WizardButton, Command>(wizardButton, command));
                }
            }
            else
            {
                string commandText = wizardButton.Description;
                if (string.IsNullOrEmpty(commandText))
                {
                    // A standard button type must be one of the six keys here, because the
                    // dictionary indexer throws KeyNotFoundException for any other type.
                    commandText = ButtonDescriptions[wizardButton.ButtonType];
                }
                Command command = new(commandText, OnCommandExecute);
                Commands.Add(new Tuple<WizardButton, Command>(wizardButton, command));
            }
        }
    }

    private void OnCommandExecute(object args)
    {
        // The command parameter must be the WizardButton itself.
        if (args is WizardButton wizardButton && wizardButton.ButtonType != WizardButtonEnum.Custom)
        {
            _wizardService.HandleButtonClick(wizardButton);
        }
    }

    private void WizardServicePropertySetChanged(object sender, EventArgs e)
    {
        // Updates inline when already on the UI thread. Otherwise Invoke blocks the caller until
        // the update has run there.
        if (ServiceManager.MainDispatcher.CheckAccess())
            UpdateProperty();
        else
            ServiceManager.MainDispatcher.Invoke(UpdateProperty);
    }

    private void UpdateProperty()
    {
        Title = _wizardService.State.Title;
        Message = _wizardService.State.Message;
        IsRingProgress = _wizardService.State.IsRingProgress;
        var progressValue = _wizardService.State.ProgressValue;
        // NaN shows the progress area with no text. A value from 0 to 100 shows a percentage
        // rounded to a whole number, so 42.6 gives "43%". Any other value, such as -1, hides the
        // progress area.
        if (double.IsNaN(progressValue))
        {
            ShowProgress = true;
            ProgressText = null;
            RaisePropertyChanged(() => ProgressValue);
        }
        else if ((progressValue >= 0) && (progressValue <= 100))
        {

            ShowProgress = true;
            ProgressText = string.Format(CultureInfo.InvariantCulture, "{0:n0}%", progressValue);
            RaisePropertyChanged(() => ProgressValue);
        }
        else
        {
            ShowProgress = false;
            ProgressText = null;
            RaisePropertyChanged(() => ProgressValue);
        }
        // Arrays are compared by reference, so commands are recreated only when State hands over a
        // different array, not when the same array's contents change.
        if (_wizardButtons != _wizardService.State.WizardButtons)
        {
            _wizardButtons = _wizardService.State.WizardButtons;
            CreateCommands(_wizardButtons);
        }
    }

    public void RunTask()
    {
        // Only managers that also implement IWizardTask have a task to run. BeginInvoke queues the
        // task at background priority and returns at once.
        if (_wizardService is IWizardTask task)
        {
            var taskAction = task.Task;
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, taskAction);
        }
    }

    public void Dispose()
    {

    }
}
