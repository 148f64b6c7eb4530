/*
 * Wraps one log entry as a row of a log table. The constructor copies the level, time stamp, two
 * titles and message from an ILogTabItem, and each property raises a change notice only when its
 * value really changes. IsContains decides whether the entry passes a text filter, and CanDisplay
 * is a flag the view can bind to. A button command opens a popup dialog for the entry. It uses a
 * window popup service that is fetched from ServiceManager on first use.
 */
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.Log;

public class LogItemViewModel : ViewModel
{
    private string _timeStamp = string.Empty, _title1 = string.Empty, _title2 = string.Empty, _message = string.Empty;
    private bool _canDisplay = true;
    /// <summary>
    /// The "Info" default is replaced in the constructor by the item's own level.
    /// </summary>
    private string? _logLevel = "Info";
    private IWindowPopupService? _windowPopupService;

    public LogItemViewModel(ILogTabItem logTabItem)
    {
        _logLevel = logTabItem.LogLevel;
        _timeStamp = logTabItem.TimeStamp;
        _title1 = logTabItem.Title1;
        _title2 = logTabItem.Title2;
        _message = logTabItem.Message;
        ShowMoreInfoCommand = new ButtonCommand("ShowMoreInfo", OnShowMoreInfoCommandExecuted)
        {
            Icon = IconEnum.More,
            Description = "ShowMoreInfo",
            IsShowText = false
        };
    }

    public ICommand ShowMoreInfoCommand { get; }

    public bool IsContains(string filter)
    {
        var result = false;
        // Fields are tried in order: level, then Title1, Title2 and Message. The level must equal
        // the filter ignoring case, while the other fields use a case-sensitive substring search.
        // For example, filter "info" matches level "Info" but not a message that contains "Info".
        // An empty filter skips the level test but matches any entry with a non-empty title or
        // message.
        if (!string.IsNullOrEmpty(_logLevel) && !string.IsNullOrEmpty(filter) && _logLevel.ToLower().Equals(filter.ToLower()))
        {
            result = true;
        }
        else if (!string.IsNullOrEmpty(_title1) && _title1.Contains(filter))
        {
            result = true;
        }
        else if (!string.IsNullOrEmpty(_title2) && _title2.Contains(filter))
        {
            result = true;
        }
        else if (!string.IsNullOrEmpty(_message) && _message.Contains(filter))
        {
            result = true;
        }
        return result;
    }

    public string? LogLevel
    {
        get => _logLevel;
        set
        {
            if (_logLevel != value)
            {
                _logLevel = value;
                this.RaisePropertyChanged(nameof(LogLevel));
            }
        }
    }

    public string TimeStamp
    {
        get => _timeStamp;
        set
        {
            if (_timeStamp != value)
            {
                _timeStamp = value;
                this.RaisePropertyChanged(nameof(TimeStamp));
            }
        }
    }

    public string Title1
    {
        get => _title1;
        set
        {
            if (_title1 != value)
            {
                _title1 = value;
                this.RaisePropertyChanged(nameof(Title1));
            }
        }
    }

    public string Title2
    {
        get => _title2;
        set
        {
            if (_title2 != value)
            {
                _title2 = value;
                this.RaisePropertyChanged(nameof(Title2));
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
                this.RaisePropertyChanged(nameof(Message));
            }
        }
    }

    public bool CanDisplay
    {
        get => _canDisplay;
        set
        {
            if (_canDisplay != value)
            {
                _canDisplay = value;
                this.RaisePropertyChanged(nameof(CanDisplay));
            }
        }
    }

    public IWindowPopupService WindowPopupService
    {
        get
        {
            // The service is resolved once and cached, and later reads reuse the same instance.
            if (_windowPopupService is null)
            {
                _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            }
            return _windowPopupService;
        }
    }

    /// <summary>
    /// The command parameter must be the LogItemViewModel to show. Any other argument does nothing.
    /// </summary>
    private void OnShowMoreInfoCommandExecuted(object obj)
    {
        //弹窗显示
        if (obj is LogItemViewModel logItemViewModel)
        {
           WindowPopupService.ShowDialogWindow(WindowType.PopupWindowLogInfo, logItemViewModel);
        }
    }
}
