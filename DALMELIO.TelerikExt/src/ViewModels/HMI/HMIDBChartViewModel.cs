/*
 * Drives a runtime chart that plots, for each configured series, statistics read from database
 * statistic tables in minute, hour or day buckets. InitializeSettingItems fetches the services and
 * builds the header view models, plus one DBChartSeriesViewModel per stored series. It must run
 * before the chart methods, which read DateTimeTypeVM, _pointCountVM and _dbManagerService.
 * ChartSeries and PointsList are parallel lists: entry i of PointsList holds the points of series
 * i, and every update loop indexes both with the same i. A DispatcherTimer ticking once per bucket
 * calls UpdateChartPoints to roll the window forward, while GetSeriesPointValue turns one bucket
 * of table rows into a single number. The timer runs only at runtime while the status service
 * reports Start, and it is restarted whenever that status or the bucket size changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.TelerikExt.Models.HMI;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
	/// <summary>
	/// Series are added and removed only through _setting; ChartSeries follows those changes
	/// through the setting's SeriesChanged event.
	/// </summary>
	public class HMIDBChartViewModel : HMIToolThumbnailViewModel
	{
		/// <summary>
		/// Used only for IsRuntime, which is one of the conditions InitTimer checks before starting
		/// the timer.
		/// </summary>
		private IHMIService _hmiService;
		/// <summary>
		/// Set in InitializeSettingItems from the tool's input setting; title and point-count edits
		/// write straight into it, and its Series order mirrors ChartSeries.
		/// </summary>
		private HMIDBChartInputSetting _setting;
		private DBChartSeriesViewModel _selectedChartSeries;
		private StringTextBoxHeaderViewModel _titleVM;
		private NumbericInputTextBoxHeaderViewModel<int> _pointCountVM;
		private EnumChoiceHeaderViewModel _dateTimeTypeVM;
		private IDBManagerService _dbManagerService;
		private IZalnovioService _zalnovioService;
		/// <summary>
		/// One timer instance serves the whole view model: DisposeTimer only stops it and detaches
		/// Tick, so InitTimer can start it again.
		/// </summary>
		private DispatcherTimer _timer = new DispatcherTimer();

		private ObservableCollection<DBChartSeriesViewModel> _chartSeries = new ObservableCollection<DBChartSeriesViewModel>();
		/// <summary>
		/// PointsList[i] belongs to ChartSeries[i]; the update methods assume PointsList has at
		/// least as many entries as ChartSeries.
		/// </summary>
		private List<ObservableCollection<DBChartPointViewModel>> _pointsList = new List<ObservableCollection<DBChartPointViewModel>>();
		/// <summary>
		/// Only wires the commands; services, setting and header view models stay null until
		/// InitializeSettingItems runs.
		/// </summary>
		public HMIDBChartViewModel(IHMITool tool) : base(tool)
		{
            this.AddCommand = new Command("Add", OnAdd);
            this.RemoveCommand = new ButtonCommand("Remove", OnRemove) { Icon = IconEnum.Delete };
            this.MoveUpCommand = new Command("MoveUp", OnMoveUp);
            this.MoveDownCommand = new Command("MoveDown", OnMoveDown);
            this.RefreshCommand = new ButtonCommand("Refresh", OnRefresh) { Icon = IconEnum.ReportRefresh };
        }

		public HMIDBChartInputSetting Setting
		{
			get { return _setting; }
		}

		/// <summary>
		/// Timer_Tick checks this flag, so ticks change nothing while it is false.
		/// </summary>
		public bool IsLoaded { get; set; }

		public ObservableCollection<DBChartSeriesViewModel> ChartSeries
		{
			get { return _chartSeries; }
			set
			{
				if (_chartSeries != value)
				{
					_chartSeries = value;
					RaisePropertyChanged("ChartSeries");
				}
			}
		}

        /// <summary>
        /// MoveUp and MoveDown act on this item.
        /// </summary>
        public DBChartSeriesViewModel SelectedChartSeries
        {
			get { return _selectedChartSeries; }
			set
			{
				if (_selectedChartSeries != value)
				{
					_selectedChartSeries = value;
					RaisePropertyChanged("SelectedChartSeries");
                }
            }
        }

		public StringTextBoxHeaderViewModel TitleVM
		{
			get { return _titleVM; }
			set
			{
				if (_titleVM != value)
				{
					_titleVM = value;
					RaisePropertyChanged("TitleVM");
				}
			}
		}

		/// <summary>
		/// Its Value is the length of the time window: GetDateTimes produces that many buckets, and
		/// UpdateChartPoints drops the oldest point once a list reaches it.
		/// </summary>
		public NumbericInputTextBoxHeaderViewModel<int> PointCountVM
		{
			get { return _pointCountVM; }
			set
			{
				if (_pointCountVM != value)
				{
					_pointCountVM = value;
					RaisePropertyChanged("PointCountVM");
				}
			}
		}

		public List<ObservableCollection<DBChartPointViewModel>> PointsList
		{
			get { return _pointsList; }
			set
			{
				if (_pointsList != value)
				{
					_pointsList = value;
					RaisePropertyChanged("PointsList");
				}
			}
		}

		public EnumChoiceHeaderViewModel DateTimeTypeVM
		{
			get { return _dateTimeTypeVM; }
			set
			{
				if (_dateTimeTypeVM != value)
				{
					_dateTimeTypeVM = value;
					RaisePropertyChanged("DateTimeTypeVM");
				}
			}
		}

		/// <summary>
		/// RemoveCommand expects the DBChartSeriesViewModel to remove as its parameter; the other
		/// commands ignore theirs.
		/// </summary>
		public ICommand AddCommand { get; set; }
		public ICommand RemoveCommand { get; set; }
		public ICommand MoveUpCommand { get; set; }
		public ICommand MoveDownCommand { get; set; }
		public ICommand RefreshCommand { get; set; }

		/// <summary>
		/// Rewrites every point with the current time window. A PointsList entry that holds fewer
		/// points than GetDateTimes returns is extended to that count.
		/// </summary>
		public virtual void UpdateChartXAxis()
		{
            // Times come oldest first, so index i of every series refers to the same bucket start.
            string format = GetDateTimeFormat();
            var times = GetDateTimes();
        
            // The outer loop runs over buckets and the inner over series; a list shorter than the
            // window grows by one point per missing index, and points past times.Count are left as
            // they were.
            for (int i = 0; i < times.Count; i++)
            {
                var t = times[i];
                for (int j = 0; j < ChartSeries.Count; j++)
                {
                    if (PointsList[j].Count <= i)
                    {
                        PointsList[j].Add(new DBChartPointViewModel() { Name = ChartSeries[j].Name, Color = ChartSeries[j].Color });
                    }
                    PointsList[j][i].FloorTime = t;
                    PointsList[j][i].FloorTimeFormat = t.ToString(format);
                    // Each point runs its own table query through GetSeriesPointValue.
                    PointsList[j][i].Value = GetSeriesPointValue(t, ChartSeries[j]);
                }
            }
        }

        /// <summary>
        /// Aggregates the rows of one bucket, which spans startTime plus one minute, hour or day,
        /// read from the statistic table whose SourceId and Id match the series' selected source.
        /// Returns 0 when the series has no source, no bucket size is selected or no such table
        /// exists.
        /// </summary>
        public double GetSeriesPointValue(DateTime startTime, DBChartSeriesViewModel vm)
        {
            if (vm.SelectedSource == null)
                return 0;

            // endTime stays equal to startTime unless the selected type is Minute, Hour or Day.
            var endTime = startTime;

            if (DateTimeTypeVM.SelectedItem != null)
            {
                if (((DateTimeType)DateTimeTypeVM.SelectedItem.Value) == DateTimeType.Minute)
                {
                    endTime = startTime.AddMinutes(1);
                }
                else if (((DateTimeType)DateTimeTypeVM.SelectedItem.Value) == DateTimeType.Hour)
                {
                    endTime = startTime.AddHours(1);
                }
                else if (((DateTimeType)DateTimeTypeVM.SelectedItem.Value) == DateTimeType.Day)
                {
                    endTime = startTime.AddDays(1);
                }

                // FirstOrDefault takes the first match if several tables share these ids.
                var table = _dbManagerService.Tables.FirstOrDefault(t => t is IStatisticTable && t.SourceId == vm.SelectedSource.SourceId && t.Id == vm.SelectedSource.TableId) as IStatisticTable;
                if (table != null)
                {
                    var rowData = table.Query(startTime, endTime);
                    // Count-type statistics sum one column; rows where that column is null are
                    // left out.
                    switch (vm.SelectedSource.StatisticType)
                    {
                        case StatisticType.Amount:
                            return rowData.Where(d => d.Amount.HasValue).Sum(d => d.Amount.Value);
                        case StatisticType.Production:
                            return rowData.Where(d => d.Production.HasValue).Sum(d => d.Production.Value);
                        // CT is the CT sum divided by the Amount sum. For example, CT values 40
                        // and 80 with Amount 20 and 20 give 120 / 40 = 3. The result is 0 when no
                        // row has CT or the amounts add up to 0.
                        case StatisticType.CT:
                            var ctData = rowData.Where(d => d.CT.HasValue);
                            var amount = rowData.Where(d => d.Amount.HasValue).Sum(d => d.Amount.Value);
                            if (ctData.Any() && amount != 0)
                            {
                                return ctData.Sum(d => d.CT.Value) / amount;
                            }
                            return 0;
                        // Scales the Production sum by bucket size: times 60 in minute mode,
                        // unchanged in hour mode, divided by 24 in day mode. A sum of 48 gives
                        // 2880, 48 and 2. Any other type falls through to 0.
                        case StatisticType.Downtime:
                            var prodata = rowData.Where(d => d.Production.HasValue);
                            if (prodata.Any())
                            {
                                if (((DateTimeType)DateTimeTypeVM.SelectedItem.Value) == DateTimeType.Minute)
                                {
                                    return prodata.Sum(d => d.Production.Value) * 60;
                                }
                                else if (((DateTimeType)DateTimeTypeVM.SelectedItem.Value) == DateTimeType.Hour)
                                {
                                    return prodata.Sum(d => d.Production.Value);
                                }
                                else if (((DateTimeType)DateTimeTypeVM.SelectedItem.Value) == DateTimeType.Day)
                                {
                                    return prodata.Sum(d => d.Production.Value) / 24;
                                }
                            }
                            return 0;
                        case StatisticType.OK:
                            return rowData.Where(d => d.OK.HasValue).Sum(d => d.OK.Value);
                        case StatisticType.NG:
                            return rowData.Where(d => d.NG.HasValue).Sum(d => d.NG.Value);
                        case StatisticType.NG1:
                            return rowData.Where(d => d.NG1.HasValue).Sum(d => d.NG1.Value);
                        case StatisticType.NG2:
                            return rowData.Where(d => d.NG2.HasValue).Sum(d => d.NG2.Value);
                        case StatisticType.NG3:
                            return rowData.Where(d => d.NG3.HasValue).Sum(d => d.NG3.Value);
                        case StatisticType.Reject:
                            return rowData.Where(d => d.Reject.HasValue).Sum(d => d.Reject.Value);
                        // Rate statistics divide a column sum by the Production sum and round to
                        // three decimals, and multiplying by 1.0 keeps the division in floating
                        // point. For example, OK 95 over Production 100 gives 0.95. They return 0
                        // when no row has the numerator column or the denominator sums to 0.
                        case StatisticType.YieldRate:
                            var yrOK = rowData.Where(d => d.OK.HasValue);
                            if (yrOK.Any())
                            {
                            var yr = rowData.Where(d => d.Production.HasValue).Sum(d => d.Production.Value);
                            if (yr == 0)
                                return 0;
                            return Math.Round(yrOK.Sum(d => d.OK.Value) * 1.0 / yr, 3);
                        }
                        return 0;
                    case StatisticType.NG1Rate:
                        var ng1Rate = rowData.Where(d => d.NG1.HasValue);
                        if (ng1Rate.Any())
                        {
                            var ng1 = rowData.Where(d => d.Production.HasValue).Sum(d => d.Production.Value);
                            if (ng1 == 0)
                                return 0;
                            return Math.Round(ng1Rate.Sum(d => d.NG1.Value) * 1.0 / ng1, 3);
                        }
                        return 0;
                    case StatisticType.NG2Rate:
                        var ng2Rate = rowData.Where(d => d.NG2.HasValue);
                        if (ng2Rate.Any())
                        {
                            var ng2 = rowData.Where(d => d.Production.HasValue).Sum(d => d.Production.Value);
                            if (ng2 == 0)
                                return 0;
                            return Math.Round(ng2Rate.Sum(d => d.NG2.Value) * 1.0 / ng2, 3);
                        }
                        return 0;
                    case StatisticType.NG3Rate:
                        var ng3Rate = rowData.Where(d => d.NG3.HasValue);
                        if (ng3Rate.Any())
                        {
                            var ng3 = rowData.Where(d => d.Production.HasValue).Sum(d => d.Production.Value);
                            if (ng3 == 0)
                                return 0;
                            return Math.Round(ng3Rate.Sum(d => d.NG3.Value) * 1.0 / ng3, 3);
                        }
                        return 0;
                    // RejectRate divides by the Amount sum instead of the Production sum.
                    case StatisticType.RejectRate:
                        var rjRate = rowData.Where(d => d.Reject.HasValue);
                        if (rjRate.Any())
                        {
                            var rj = rowData.Where(d => d.Amount.HasValue).Sum(d => d.Amount.Value);
                            if (rj == 0)
                                return 0;
                            return Math.Round(rjRate.Sum(d => d.Reject.Value) * 1.0 / rj, 3);
                        }
                        return 0;
                    case StatisticType.Mismatch:
                        return rowData.Where(d => d.Mismatch.HasValue).Sum(d => d.Mismatch.Value);
                    // The share of rows whose Online flag is true among rows where it is set; for
                    // example, 3 of 4 gives 0.75.
                    case StatisticType.OEE:
                        var oeeData = rowData.Where(d => d.Online.HasValue);
                        if (oeeData.Any())
                        {
                            var oee = Math.Round(oeeData.Count(d => d.Online.Value) / (oeeData.Count() * 1.0), 3);
                            return oee;
                        }
                        return 0;
                    // Model has no numeric value here and always plots 0.
                    case StatisticType.Model:
                        return 0;
                    }
                }
            }
            return 0;
        }

		/// <summary>
		/// Moves each series to the current bucket. When the newest point already carries this
		/// bucket's start, only its value is recomputed. Otherwise the oldest point is dropped if
		/// the window is full, the previous newest point is recomputed with its complete rows, and
		/// a point for the new bucket is appended.
		/// </summary>
		public virtual void UpdateChartPoints()
		{
            string format = GetDateTimeFormat();

            DateTime floorTime = FloorDateTime(DateTime.Now);

            for (int i = 0; i < ChartSeries.Count; i++)
            {
                var chartSeries = ChartSeries[i];
                var pointList = PointsList[i];

                bool needAdd = false;

                if (pointList.Count > 0)
                {
                    // needAdd is true when the current bucket already has a point, so true means
                    // nothing is appended. Example: PointCount 5 in minute mode, points 10:00 to
                    // 10:04, tick at 10:05:01 floors to 10:05. The 10:00 point is removed, 10:04
                    // is refreshed and 10:05 is added, leaving 5 points.
                    needAdd = pointList.Last().FloorTime == floorTime;

                    if (pointList.Count >= PointCountVM.Value && !needAdd)
                    {
                        pointList.RemoveAt(0);
                    }
                    // Checked again because the removal can empty the list, as with PointCount 1
                    // and one stored point.
                    if (pointList.Count > 0)
                    {
						pointList[pointList.Count - 1].Value = GetSeriesPointValue(pointList[pointList.Count - 1].FloorTime, chartSeries);
                    }
                }

                if (!needAdd)
                {
                    DBChartPointViewModel newPoint = new DBChartPointViewModel()
                    {
                        Name = chartSeries.Name,
                        Color = chartSeries.Color,
                        FloorTime = floorTime,
                        FloorTimeFormat = floorTime.ToString(format),
                        Value = GetSeriesPointValue(floorTime, chartSeries),
                    };
                    pointList.Add(newPoint);
                }
            }
        }

		/// <summary>
		/// Returns PointCount bucket starts ending at the current bucket, oldest first, since
		/// Insert(0) puts each earlier time in front. Example: hour mode, PointCount 3, now 14:37
		/// gives 12:00, 13:00 and 14:00. The list is empty when the type is none of the three.
		/// </summary>
		public List<DateTime> GetDateTimes()
        {
            List<DateTime> newPoints = new List<DateTime>();

            var nowTime = FloorDateTime(DateTime.Now);

            for (int i = 0; i < _pointCountVM.Value; i++)
            {
                if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Minute)
                {
                    newPoints.Insert(0, nowTime.AddMinutes(-i));
                }
                else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Hour)
                {
                    newPoints.Insert(0, nowTime.AddHours(-i));
                }
                else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Day)
                {
                    newPoints.Insert(0, nowTime.AddDays(-i));
                }
            }
            return newPoints;
        }

		/// <summary>
		/// Labels carry only as much as the bucket needs: month, day, hour and minute for Minute;
		/// month, day and hour for Hour; month and day for Day. Any other type gets an empty
		/// format.
		/// </summary>
		public string GetDateTimeFormat()
        {
            if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Minute)
            {
                return "MM-dd HH:mm";
            }
            else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Hour)
            {
                return "MM-dd HH";
            }
            else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Day)
            {
                return "MM-dd";
            }
            return string.Empty;
        }
        /// <summary>
        /// Handlers are removed before they are added, so that running this again does not attach
        /// ZalnovioService_OnStatusChanged twice.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _hmiService = ServiceManager.Instance.GetService<IHMIService>();
            _dbManagerService = ServiceManager.Instance.GetService<IDBManagerService>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            _zalnovioService.StatusChanged -= ZalnovioService_OnStatusChanged;
            _zalnovioService.StatusChanged += ZalnovioService_OnStatusChanged;

            _setting = HMITool.InputSetting as HMIDBChartInputSetting;

            // DateTimeTypeVM starts at Minute; the title and point-count view models read and
            // write _setting through the getter and setter lambdas.
            _dateTimeTypeVM = new EnumChoiceHeaderViewModel("HMI.DBChart.DateTimeType", typeof(DateTimeType), DateTimeType.Minute, null);
            _titleVM = new StringTextBoxHeaderViewModel("HMI.DBChart.Title",
                (obj) => _setting.Title = obj,
                () => _setting.Title);
            // MinValue and MaxValue give the window a range of 1 to 10 points.
            _pointCountVM = new NumbericInputTextBoxHeaderViewModel<int>("HMI.DBChart.PointCount",
                (obj) => _setting.PointCount = obj,
                () => _setting.PointCount)
            {
                MaxValue = 10,
                MinValue = 1,
            };

            _dateTimeTypeVM.SelectItemChanged += DateTimeTypeVM_OnSelectItemChanged;

            // Series view models are created in _setting.Series order, which lets the move
            // commands swap the same index in both lists.
            foreach (var s in _setting.Series)
            {
                _chartSeries.Add(new DBChartSeriesViewModel(_setting, s));
            }

            // Later additions and removals in the setting reach ChartSeries through
            // OnSeriesChanged.
            _setting.SeriesChanged += OnSeriesChanged;

            // Stopping first means a repeated initialization never leaves an earlier run going;
            // InitTimer starts the timer again only when its conditions hold.
            DisposeTimer();
            InitTimer();
        }

        /// <summary>
        /// Truncates to the start of the bucket: 14:37:52 becomes 14:37:00 in minute mode, 14:00:00
        /// in hour mode and midnight in day mode. With no selected type, the time is returned
        /// unchanged.
        /// </summary>
        private DateTime FloorDateTime(DateTime dateTime)
        {
            DateTime floorTime = dateTime;
            if (DateTimeTypeVM.SelectedItem != null)
            {
                if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Minute)
                {
                    floorTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
                }
                else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Hour)
                {
                    floorTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
                }
                else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Day)
                {
                    floorTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
                }
            }
            return floorTime;
        }

        /// <summary>
        /// Detaches every handler attached in InitializeSettingItems and stops the timer.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _setting.SeriesChanged -= OnSeriesChanged;
            _dateTimeTypeVM.SelectItemChanged -= DateTimeTypeVM_OnSelectItemChanged;
            _zalnovioService.StatusChanged -= ZalnovioService_OnStatusChanged;

            DisposeTimer();
        }

        /// <summary>
        /// ChartSeries is not touched here; the setting raises SeriesChanged, and OnSeriesChanged
        /// appends the view model.
        /// </summary>
        private void OnAdd(object obj)
        {
            _setting.AddSeries();
        }
        /// <summary>
        /// The parameter is the series view model of the row; anything else is ignored.
        /// </summary>
        private void OnRemove(object obj)
        {
            var vm = obj as DBChartSeriesViewModel;
            if (vm != null)
            {
                _setting.RemoveSeries(vm.DBChartSeries);
            }
        }
        private void OnRefresh(object obj)
        {
            UpdateLastChartPoints();
        }

        /// <summary>
        /// Recomputes only the newest point of each series, without shifting the window or adding a
        /// bucket.
        /// </summary>
        private void UpdateLastChartPoints()
        {
            for (int i = 0; i < ChartSeries.Count; i++)
            {
                var chartSeries = ChartSeries[i];
                var pointList = PointsList[i];

                if (pointList.Count > 0)
                {
                    pointList[pointList.Count - 1].Value = GetSeriesPointValue(pointList[pointList.Count - 1].FloorTime, chartSeries);
                }
            }
        }

        /// <summary>
        /// Swaps the selected series with the one above it in both ChartSeries and _setting.Series,
        /// so the two orders stay matched. Does nothing at the top or with no selection.
        /// </summary>
        private void OnMoveUp(object obj)
        {
			if (SelectedChartSeries != null)
            {
                var idx = ChartSeries.IndexOf(SelectedChartSeries);
                if (idx > 0)
                {
                    var cacheVM = ChartSeries[idx - 1];
                    ChartSeries[idx - 1] = SelectedChartSeries;
                    ChartSeries[idx] = cacheVM;
                    // The selection is set to the moved item, which now sits at idx - 1.
                    SelectedChartSeries = ChartSeries[idx - 1];

                    var cache = _setting.Series[idx - 1];
                    _setting.Series[idx - 1] = SelectedChartSeries.DBChartSeries;
                    _setting.Series[idx] = cache;
                }
            }
        }

        /// <summary>
        /// Mirrors OnMoveUp, swapping with the item below; the bound check stops it at the last
        /// position.
        /// </summary>
        private void OnMoveDown(object obj)
        {
            if (SelectedChartSeries != null)
            {
                var idx = ChartSeries.IndexOf(SelectedChartSeries);
                if (idx < ChartSeries.Count - 1)
                {
                    var cacheVM = ChartSeries[idx + 1];
                    ChartSeries[idx + 1] = SelectedChartSeries;
                    ChartSeries[idx] = cacheVM;
                    SelectedChartSeries = ChartSeries[idx + 1];

                    var cache = _setting.Series[idx + 1];
                    _setting.Series[idx + 1] = SelectedChartSeries.DBChartSeries;
                    _setting.Series[idx] = cache;
                }
            }
        }

        /// <summary>
        /// Removed series are matched by Equals on their DBChartSeries; when none matches,
        /// FirstOrDefault gives null and Remove leaves the collection unchanged. Added series are
        /// appended at the end.
        /// </summary>
        private void OnSeriesChanged(object sender, CollectionChangedArgs<DBChartSeries> e)
        {
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    ChartSeries.Remove(ChartSeries.FirstOrDefault(c => c.DBChartSeries.Equals(item)));
                }
            }
            if (e.AddedItems != null)
            {
                foreach (var i in e.AddedItems)
                {
                    ChartSeries.Add(new DBChartSeriesViewModel(_setting, i));
                }
            }
        }

        /// <summary>
        /// A new bucket size changes both the axis times and the timer interval, so the axis is
        /// rebuilt and the timer restarted.
        /// </summary>
        private void DateTimeTypeVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            UpdateChartXAxis();
            DisposeTimer();
            InitTimer();
        }

        /// <summary>
        /// The timer is stopped on every status change and runs again only when the new status is
        /// Start.
        /// </summary>
        private void ZalnovioService_OnStatusChanged(object sender, EventArgs e)
        {
            DisposeTimer();
            if (_zalnovioService.Status == RunningStatus.Start)
            {
                InitTimer();
            }
        }

        /// <summary>
        /// Starts the timer only in runtime mode while the status service reports Start. The
        /// interval counts from this call, not from a bucket boundary, and each tick floors
        /// DateTime.Now to find its bucket.
        /// </summary>
        private void InitTimer()
        {
            if (_timer != null && _hmiService.IsRuntime && _zalnovioService.Status == RunningStatus.Start)
            {
                // TimeSpan(days, hours, minutes, seconds) here gives one minute, one hour or one
                // day, the same as the bucket size.
                if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Minute)
                {
                    _timer.Interval = new TimeSpan(0, 0, 1, 0);
                }
                else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Hour)
                {
                    _timer.Interval = new TimeSpan(0, 1, 0, 0);
                }
                else if ((DateTimeType)DateTimeTypeVM.SelectedItem.Value == DateTimeType.Day)
                {
                    _timer.Interval = new TimeSpan(1, 0, 0, 0);
                }
                // Detaching before attaching keeps a single Tick handler across repeated calls.
                _timer.Tick -= Timer_Tick;
                _timer.Tick += Timer_Tick;
                _timer.Start();
            }
        }
        /// <summary>
        /// Stops and detaches without releasing the timer, so InitTimer reuses the same instance.
        /// </summary>
        private void DisposeTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= Timer_Tick;
            }
        }

        /// <summary>
        /// DispatcherTimer raises Tick on its dispatcher thread, so the point collections are
        /// changed there.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (IsLoaded)
            {
                UpdateChartPoints();
            }
        }
    }
}
