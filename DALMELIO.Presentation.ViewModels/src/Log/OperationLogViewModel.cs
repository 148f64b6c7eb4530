/*
 * Builds the operation log section as one LogTableViewModel over the logger's OperationLog. The
 * table's two title columns are headed by translated user-name and event labels. OnClean passes
 * cleanup on to the table, which detaches its own log and status handlers.
 */
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.Log;

public class OperationLogViewModel : ViewModel
{
    LogTableViewModel _logTableVM;
    private ILoggerService _loggerService;

    public OperationLogViewModel()
    {
        _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
        _logTableVM = new LogTableViewModel(_loggerService.OperationLog)
        {
            Title1Header = TranslateHelper.Translate("Log.UserName"),
            Title2Header = TranslateHelper.Translate("Log.Event")
        };
    }

    public LogTableViewModel LogTableVM
    {
        get { return _logTableVM; }
        set
        {
            if (_logTableVM != value)
            {
                _logTableVM = value;
                this.RaisePropertyChanged(nameof(LogTableVM));
            }
        }
    }

    protected override void OnClean()
    {
        base.OnClean();
        _logTableVM.Clean();
    }
}
