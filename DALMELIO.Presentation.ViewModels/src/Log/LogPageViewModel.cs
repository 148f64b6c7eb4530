/*
 * Builds the log page from its three sections, user log settings, the operation log table and
 * common settings, each created once in the constructor.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Log;

public class LogPageViewModel:ViewModel
{
    public UserLogSettingViewModel UserLogSettingVM { get; }

    public OperationLogViewModel OperationLogVM { get; }

    public CommonSettingViewModel CommonSettingVM { get; }

    public LogPageViewModel()
    {
        UserLogSettingVM = new UserLogSettingViewModel();
        OperationLogVM = new OperationLogViewModel();
        CommonSettingVM= new CommonSettingViewModel();
    }
}
