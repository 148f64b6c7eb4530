/*
 * Shows the entries of one IZalnovioLog as LogItemViewModel rows, newest first. Each WriteLogEvent
 * inserts a row at the top after trimming the oldest rows to the DisplayCount limit from the
 * logger configuration. Filtering works on a snapshot of the rows taken by GotFocusCommand, and
 * setting Filter replaces the shown rows with the matches from that snapshot. The export and clear
 * buttons are enabled only while the service is not Running. OnClean detaches the log and status
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.Log;

public class LogTableViewModel : CollectionViewModel<LogItemViewModel>
{
    private IZalnovioService _zalnovioService;
    private ILoggerService _loggerService;
    private ILogConfig _logConfig;
    /// <summary>
    /// Holds the snapshot from the last GotFocusCommand. Rows that arrive after the snapshot is
    /// taken are not searched by Filter.
    /// </summary>
    private IList<LogItemViewModel>? _currentItems; //为了保存过滤前的结果

    private bool _gridLinesVisible;

    private string _filter = string.Empty,
        _title1Header= string.Empty, 
        _title2Header= string.Empty; 

    private bool _filterVisible = true, _timeStampVisible= true, _title1Visible=true, _title2Visible=true, _logLevelVisible=true;


    public LogTableViewModel(IZalnovioLog zalnovioLog) : base("LogTable")
    {
        _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
        _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
        _logConfig = _loggerService.LogConfig;
        ZalnovioLog = zalnovioLog;
        // Each item is inserted at index 0, so the last entry in LogTabItems ends up first. ToList
        // makes the loop iterate over a copy taken up front.
        foreach (var tabItem in ZalnovioLog.LogTabItems.ToList())
        {
            Insert(0,new LogItemViewModel(tabItem));
        }
        ZalnovioLog.WriteLogEvent += ZalnovioLog_WriteLogEvent;
        ExportCommand = new ButtonCommand("Open", OnExportCommandExecuted)
        {
            Icon = IconEnum.OpenFolder,
            Description = "Open",
            IsShowText = false
        };
        ClearCommand = new ButtonCommand("Clear", OnClearCommandExecuted)
        {
            Icon = IconEnum.Clear,
            Description = "View.FindResults.Clear",
            IsShowText = false
        };
        GotFocusCommand = new Command("LogTable_GotFocus",OnGotFocusCommandExecuted);
        // Sets the button state for the status at construction. Later changes arrive through
        // StatusChanged.
        SetEnable(_zalnovioService.Status);
        _zalnovioService.StatusChanged += _zalnovioService_StatusChanged;
    }

    private void OnGotFocusCommandExecuted(object obj)
    {
        _currentItems = Items.ToList();
    }

    public IZalnovioLog ZalnovioLog { get; }

    public ButtonCommand ExportCommand { get; }

    public ButtonCommand ClearCommand { get; }

    public ICommand GotFocusCommand { get; }

    public bool GridLinesVisible
    {
        get => _gridLinesVisible;
        set
        {
            if (_gridLinesVisible != value)
            {
                _gridLinesVisible = value;
                this.RaisePropertyChanged(nameof(GridLinesVisible));
            }
        }
    }

    public bool FilterVisible
    {
        get => _filterVisible;
        set
        {
            if (_filterVisible != value)
            {
                _filterVisible = value;
                this.RaisePropertyChanged(nameof(FilterVisible));
            }
        }
    }

    public bool LogLevelVisible
    {
        get => _logLevelVisible;
        set
        {
            if (_logLevelVisible != value)
            {
                _logLevelVisible = value;
                this.RaisePropertyChanged(nameof(LogLevelVisible));
            }
        }
    }

    public bool TimeStampVisible
    {
        get => _timeStampVisible;
        set
        {
            if (_timeStampVisible != value)
            {
                _timeStampVisible = value;
                this.RaisePropertyChanged(nameof(TimeStampVisible));
            }
        }
    }

    public bool Title1Visible
    {
        get => _title1Visible;
        set
        {
            if (_title1Visible != value)
            {
                _title1Visible = value;
                this.RaisePropertyChanged(nameof(Title1Visible));
            }
        }
    }

    public bool Title2Visible
    {
        get => _title2Visible;
        set
        {
            if (_title2Visible != value)
            {
                _title2Visible = value;
                this.RaisePropertyChanged(nameof(Title2Visible));
            }
        }
    }


    public string Filter
    {
        get => _filter;
        set
        {
            if (_filter == value) return;
            _filter = value;
            if (_filter is not null)
            {
                // If no snapshot row matches, the shown rows stay as they were. Otherwise they are
                // replaced by the matches, in snapshot order.
                var results = _currentItems.Where(p => (p.IsContains(value))).ToList();
                if (results is not null && results.Count>0)
                {
                    Clear();
                    AddRange(results);
                    RaisePropertyChanged(nameof(Items));
                }
            }
            RaisePropertyChanged(nameof(Filter));
        }
    }

    public string Title1Header
    {
        get => _title1Header;
        set
        {
            if (_title1Header == value)
                return;
            _title1Header = value;
            RaisePropertyChanged(nameof(Title1Header));
        }
    }

    public string Title2Header
    {
        get => _title2Header;
        set
        {
            if (_title2Header == value)
                return;
            _title2Header = value;
            RaisePropertyChanged(nameof(Title2Header));
        }
    }

    protected override void OnClean()
    {
        ZalnovioLog.WriteLogEvent -= ZalnovioLog_WriteLogEvent;
        _zalnovioService.StatusChanged -= _zalnovioService_StatusChanged;
        _currentItems?.Clear();
        base.OnClean();
    }

    private void OnClearCommandExecuted(object obj)
    {
        // Empties both the shown rows and the log's own cache.
        Clear();
        ZalnovioLog.ClearCache();
    }

    private void OnExportCommandExecuted(object obj)
    {
        // The subfolder is UserLog for a user log and OperationLog for any other log, giving for
        // example FolderPath\OperationLog\FolderName. Nothing happens if that folder does not
        // exist.
        string? folderPath = ZalnovioLog is IUserLog ? "UserLog" : "OperationLog";
        string exportPath = Path.Combine(_loggerService.LogConfig.FolderPath, folderPath,ZalnovioLog.FolderName);
        if (Directory.Exists(exportPath))
        {
            Process.Start(exportPath);
        }
    }

    private void _zalnovioService_StatusChanged(object sender, EventArgs e)
    {
        SetEnable(RunningStatus.Running);
    }

    private void ZalnovioLog_WriteLogEvent(ILogTabItem logTabItem)
    {
        // Invoke runs the change on the main dispatcher and blocks the writer until the row is in
        // place.
        ServiceManager.MainDispatcher.Invoke(() =>
        {
            // Rows are removed from the end until there is room. With DisplayCount 3 and three
            // rows, the oldest row is removed and the new one inserted, leaving three. With
            // DisplayCount 0 or less, every row is removed and nothing is added.
            while (Items.Count > 0 && Items.Count >= _logConfig.DisplayCount)
            {
                Remove(Items[Items.Count - 1]);
            };
            if (_logConfig.DisplayCount > 0)
                Insert(0, new LogItemViewModel(logTabItem));
        });
    }

    private void SetEnable(RunningStatus status)
    {
        // The enabled state comes from the service's current status: both commands are on for
        // every status except Running.
        ExportCommand.IsEnabled = ClearCommand.IsEnabled= _zalnovioService.Status!= RunningStatus.Running;
    }
}
