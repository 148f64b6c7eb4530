/*
 * Backs the common log settings panel. Two integer boxes and a level choice are bound straight to
 * the logger service's LogConfig, and an edit flag follows the run status of the service. Each
 * integer box gets a setter and a getter delegate, so every edit writes into LogConfig at once and
 * every read comes back from it. Choosing a new level records the change in the operation log
 * before applying it. The handlers attached in the constructor are detached again in OnClean.
 */
using System;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Log;

public class CommonSettingViewModel: ViewModel
{
    private ILoggerService _loggerService;
    private IZalnovioService _zalnovioService;
    /// <summary>
    /// Starts true and changes only when the service raises StatusChanged.
    /// </summary>
    private bool _canEdit = true;


    public CommonSettingViewModel()
    {
        _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
        _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
        // OnClean removes this handler, so the service no longer keeps a reference to this view
        // model after cleanup.
        _zalnovioService.StatusChanged += _zalnovioService_StatusChanged;
        // Both delegates act on the logger's LogConfig, and LogTableViewModel reads DisplayCount
        // from its config each time a new entry arrives. Accepted values run from 1 to 9999.
        DisplayCountVM = new IntTextBoxHeaderViewModel("Log.DisplayCount",
            new Action<int>((p) => { _loggerService.LogConfig.DisplayCount = p; }),
            new Func<int>(() => { return _loggerService.LogConfig.DisplayCount; }))
        {
            MaxValue = 9999,
            MinValue = 1,
            InputControl = NumbericInputControlEnum.NumbericInput
        };
        NumbericInputTextBoxHeaderVM = new IntTextBoxHeaderViewModel("Log.RetainedFileTime",
            new Action<int>((p) =>
            {
                _loggerService.LogConfig.RetainedFileTimeLimit = p;
            }),
              new Func<int>(() =>
              {
                  return _loggerService.LogConfig.RetainedFileTimeLimit;
              }))
        {
            MaxValue = 9999,
            MinValue = 1,
            InputControl = NumbericInputControlEnum.NumbericInput
        };
        // 运行日志等级
        RunningLogVM = new EnumChoiceHeaderViewModel("Log.RunningLogLevel", typeof(LogLevel),_loggerService.LogConfig.Level);
        // The handler is attached after the choice is built, so the initial selection of the
        // current level does not count as a change.
        RunningLogVM.SelectItemChanged += OnRunningLogLevelSelectItemChanged;
    }

    public bool CanEdit
    {
        get { return _canEdit; }
        set
        {
            if (_canEdit != value)
            {
                _canEdit = value;
                this.RaisePropertyChanged(nameof(CanEdit));
            }
        }
    }

    public IntTextBoxHeaderViewModel DisplayCountVM { get; }

    public IntTextBoxHeaderViewModel NumbericInputTextBoxHeaderVM { get; }

    // 运行日志等级
    public EnumChoiceHeaderViewModel RunningLogVM { get; }

    private void _zalnovioService_StatusChanged(object? sender, EventArgs e)
    {
        // Editing is allowed in every status except Running.
        CanEdit = _zalnovioService.Status != RunningStatus.Running;
    }

    private void OnRunningLogLevelSelectItemChanged(object? sender, EventArgs e)
    {
        // The selected value is turned back into a LogLevel by parsing its string form. A value
        // whose text is not a LogLevel name or number is ignored.
        var value = RunningLogVM.SelectedItem?.GetValue();
        if (value is not null)
        {
            if (Enum.TryParse(value.ToString(), out LogLevel logLevel))
            {
                // The text is built before Level is assigned, so it reads old to new, for example
                // "Normal ->  Debug" after the translated prefix.
                var description = $"{TranslateHelper.Translate("Log.LevelChanged")} {_loggerService.LogConfig.Level} ->  {logLevel}";
                _loggerService.OperationLog.WriteLog(description);
                _loggerService.LogConfig.Level = logLevel;
                // The same text also goes to the running log: at verbose level for Normal and at
                // debug level for Debug. Any other level writes nothing there.
                if (logLevel == LogLevel.Normal)
                {
                    RunningLog.WriteVerbose(VPModule.Log, "Log", description);
                }
                else if (logLevel == LogLevel.Debug)
                {
                    RunningLog.WriteDebug(VPModule.Log, "Log", description);
                }
            }
        }
    }
    /// <summary>
    /// Example: root C:\Logs and path C:\Logs\User\a.txt give User\a.txt. The prefix test ignores
    /// case.
    /// </summary>
    private string GetRelativeOrAbsolutePath(string root, string fullPath)
    {
        string absoluteRoot = Path.GetFullPath(root);
        string absoluteFull = Path.GetFullPath(fullPath);

        // 如果位于根目录下 → 返回相对路径
        if (absoluteFull.StartsWith(absoluteRoot, StringComparison.OrdinalIgnoreCase))
        {
            // The leading separator is trimmed so the result does not start with a backslash once
            // the root is cut off.
            return absoluteFull.Substring(absoluteRoot.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        // 否则返回绝对路径
        return absoluteFull;
    }




    protected override void OnClean()
    {
        base.OnClean();
        _zalnovioService.StatusChanged -= _zalnovioService_StatusChanged;
        RunningLogVM.SelectItemChanged -= OnRunningLogLevelSelectItemChanged;
    }
}
