using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Services.DB;
using DALMELIO.Services.Zalnovio.DBManager;
using DALMELIO.TelerikExt.Models.HMI;
using DALMELIO.TelerikExt.ViewModels.HMI;
using Moq;
using Xunit;

namespace DALMELIO.TelerikExt.Tests
{
    /// <summary>
    /// The database charts: their setting, and the view model that turns the rows of a statistic
    /// table into the points of its series.
    /// </summary>
    public class ChartTests : IDisposable
    {
        private static readonly DateTime Hour = new DateTime(2024, 3, 5, 10, 0, 0);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "telerikext_" + Guid.NewGuid().ToString("N"));
        private readonly DBManagerService _dbManager;

        public ChartTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            Directory.CreateDirectory(_folder);
            var zalnovio = new Mock<IZalnovioService>();
            zalnovio.Setup(z => z.ZalnovioFolder).Returns(_folder);
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), zalnovio.Object);
            ServiceManager.Instance.RegisterService(typeof(IHMIService), new Mock<IHMIService>().Object);
            _dbManager = new DBManagerService();
            _dbManager.Load();
            ServiceManager.Instance.RegisterService(typeof(IDBManagerService), _dbManager);
        }

        public void Dispose()
        {
            _dbManager.Dispose(true);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A statistic table of the source "Line1", with the columns the engine names after the statistic types, with rows written
        /// at the given minutes past the hour: (minute, Amount, Production, CT, OK, Online).
        /// </summary>
        private ITable StatisticTableWithRows(params (int Minute, int Amount, int Production, double CT, int OK, bool Online)[] rows)
        {
            var columns = new List<ColumnInfo>
            {
                new ColumnInfo { Name = "ACQCount", DataType = typeof(int) },
                new ColumnInfo { Name = "ProductionCount", DataType = typeof(int) },
                new ColumnInfo { Name = "CT", DataType = typeof(double) },
                new ColumnInfo { Name = "OK", DataType = typeof(int) },
            };
            columns.AddRange(new[] { "NG", "NG1", "NG2", "NG3", "Reject", "Mismatch" }.Select(n => new ColumnInfo { Name = n, DataType = typeof(int) }));
            columns.Add(new ColumnInfo { Name = "CPK", DataType = typeof(double) });
            columns.Add(new ColumnInfo { Name = "Online", DataType = typeof(bool) });
            var table = _dbManager.CreateStatisticTable("Line1", "Line 1", columns);
            foreach (var row in rows)
            {
                WriteRow(table, Hour.AddMinutes(row.Minute), row.Amount, row.Production, row.CT, row.OK, row.Online);
            }
            return table;
        }

        private void WriteRow(ITable table, DateTime time, int amount, int production, double ct, int ok, bool online)
        {
            Assert.True(SQLiteDBService.Insert(_dbManager.DBPath,
                $"INSERT INTO {table.Name} (ACQCount,ProductionCount,CT,OK,Online,CreateTime) VALUES (@a,@p,@ct,@ok,@on,@t)",
                new SQLiteParameterWrapper("@a", amount), new SQLiteParameterWrapper("@p", production),
                new SQLiteParameterWrapper("@ct", ct), new SQLiteParameterWrapper("@ok", ok),
                new SQLiteParameterWrapper("@on", online ? 1 : 0),
                new SQLiteParameterWrapper("@t", new DateTimeOffset(time).ToUnixTimeMilliseconds())));
        }

        private static HMIDBChartViewModel ChartWithSeries(ITable table, params StatisticType[] types)
        {
            var chart = new HMIDBLineChart();
            var setting = (HMIDBChartInputSetting)chart.InputSetting;
            foreach (var type in types)
            {
                setting.AddSeries();
                setting.Series.Last().Source = $"{table.Id},{table.SourceId},0,{type}";
            }
            return new HMIDBLineChartViewModel(chart);
        }

        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsTitleCountSeriesAndLines()
        {
            var setting = new HMIDBAnalysisLineChartInputSetting { Title = "Yield", PointCount = 8, MinLineValue = 0.9, MaxLineValue = 1 };
            setting.AddSeries();
            setting.AddSeries();
            setting.Series[1].Source = "Statistic_1,Line1,0,YieldRate";
            setting.Series[1].Color = "#FF00FF00";

            var loaded = new HMIDBAnalysisLineChartInputSetting();
            loaded.Deserialize(XElement.Parse(setting.Serialize().ToString()));

            Assert.Equal("Yield", loaded.Title);
            Assert.Equal(8, loaded.PointCount);
            Assert.Equal(0.9, loaded.MinLineValue);
            Assert.Equal(1, loaded.MaxLineValue);
            Assert.Equal(new[] { "Series0", "Series1" }, loaded.Series.Select(s => s.Name));
            Assert.Equal("Statistic_1,Line1,0,YieldRate", loaded.Series[1].Source);
            Assert.Equal("#FF00FF00", loaded.Series[1].Color);
        }

        [Fact]
        public void SeriesPoint_SumsOrRatesTheRowsOfItsMinute()
        {
            var table = StatisticTableWithRows((2, 10, 8, 30, 6, true), (2, 10, 12, 50, 12, false), (3, 5, 5, 10, 5, true));
            var vm = ChartWithSeries(table, StatisticType.OK, StatisticType.YieldRate, StatisticType.CT, StatisticType.OEE, StatisticType.Model);

            var points = vm.ChartSeries.Select(s => vm.GetSeriesPointValue(Hour.AddMinutes(2), s)).ToArray();

            // OK summed; yield 18 of 20 produced; cycle time 80 over 20 pieces; online in 1 of 2 rows.
            Assert.Equal(new[] { 18, 0.9, 4, 0.5, 0 }, points);
            Assert.Equal(5, vm.GetSeriesPointValue(Hour.AddMinutes(3), vm.ChartSeries[0]));
            Assert.Equal(0, vm.GetSeriesPointValue(Hour.AddMinutes(1), vm.ChartSeries[1]));
        }

        [Fact]
        public void ChangingToDays_RefillsThePointsByDay_AndTheTimerStepUpdatesToday()
        {
            var table = StatisticTableWithRows();
            WriteRow(table, DateTime.Today.AddDays(-1).AddHours(9), 4, 4, 8, 3, true);
            WriteRow(table, DateTime.Now, 2, 2, 4, 2, true);
            var vm = ChartWithSeries(table, StatisticType.OK);
            // The display view hands the view model one point per time of the window.
            var points = new ObservableCollection<DBChartPointViewModel>(
                vm.GetDateTimes().Select(t => new DBChartPointViewModel { FloorTime = t }));
            vm.PointsList = new List<ObservableCollection<DBChartPointViewModel>> { points };

            vm.DateTimeTypeVM.SetSelectedItem(DateTimeType.Day);

            Assert.Equal(Enumerable.Range(-4, 5).Select(d => DateTime.Today.AddDays(d)), points.Select(p => p.FloorTime));
            Assert.Equal(DateTime.Today.ToString("MM-dd"), points[4].FloorTimeFormat);
            Assert.Equal(new double[] { 0, 0, 0, 3, 2 }, points.Select(p => p.Value));

            WriteRow(table, DateTime.Now, 1, 1, 1, 1, true);
            vm.UpdateChartPoints();

            Assert.Equal(5, points.Count);
            Assert.Equal(3, points[4].Value);
        }

        [Fact]
        public void RaisingThePointCountThenChangingTheTimeType_FillsTheLongerWindow()
        {
            var vm = ChartWithSeries(StatisticTableWithRows(), StatisticType.OK);
            var points = new ObservableCollection<DBChartPointViewModel>(
                vm.GetDateTimes().Select(t => new DBChartPointViewModel { FloorTime = t }));
            vm.PointsList = new List<ObservableCollection<DBChartPointViewModel>> { points };
            vm.PointCountVM.Value = 8;

            vm.DateTimeTypeVM.SetSelectedItem(DateTimeType.Hour);

            Assert.Equal(vm.GetDateTimes(), points.Select(p => p.FloorTime));
        }
    }
}
