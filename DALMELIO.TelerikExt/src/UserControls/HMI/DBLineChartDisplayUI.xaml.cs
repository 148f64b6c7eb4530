/*
 * Draws a Telerik line chart for an HMIDBLineChartViewModel. On Loaded the control stores the
 * DataContext, marks it loaded and calls UpdateChart. UpdateChart replaces every series with one
 * LineSeries per ChartSeries entry, each holding one point per time from GetDateTimes. It then
 * hands the point collections to the view model, and Unloaded clears the loaded flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using DALMELIO.TelerikExt.ViewModels.HMI;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// DBLineChartDisplayUI.xaml 的交互逻辑
    /// </summary>
    public partial class DBLineChartDisplayUI : UserControl
    {
        // 数据绑定模式
        private HMIDBLineChartViewModel _dataContext;

        public DBLineChartDisplayUI()
        {
            InitializeComponent();
        }

        private void UpdateChart()
        {
            string labelFormat = _dataContext.GetDateTimeFormat();

            // Clearing first makes a repeated Loaded rebuild the chart rather than append
            // duplicate series.
            chart.Series.Clear();

            // 创建时间点的样式模版
            DataTemplate pointTemplate = this.FindResource("PointTemplate") as DataTemplate;
            DataTemplate pointToolTip = this.FindResource("ToolTipTemplate") as DataTemplate;

            var pointsList = new List<ObservableCollection<DBChartPointViewModel>>();

            // 在图表中绘制
            foreach (DBChartSeriesViewModel series in _dataContext.ChartSeries)
            {
                var points = new ObservableCollection<DBChartPointViewModel>();

                pointsList.Add(points);

                // Every series is evaluated over the same times, so they line up on shared
                // categories. The categories are strings from labelFormat; for example,
                // "yyyy-MM-dd" labels 2:00 and 5:00 on one day with the same text.
                foreach (DateTime floorTime in _dataContext.GetDateTimes())
                {
                    points.Add(new DBChartPointViewModel()
                    {
                        Name = series.Name,
                        Color = series.Color,
                        FloorTime = floorTime,
                        FloorTimeFormat = floorTime.ToString(labelFormat),
                        Value = _dataContext.GetSeriesPointValue(floorTime, series)
                    });
                }

                var lineSeries = new LineSeries()
                {
                    PointTemplate = pointTemplate,
                    TooltipTemplate = pointToolTip,
                    ItemsSource = points,
                    Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(series.Color)),
                    ShowLabels = false,
                    CategoryBinding = new PropertyNameDataPointBinding()
                        { PropertyName = "FloorTimeFormat" },
                    ValueBinding = new PropertyNameDataPointBinding()
                        { PropertyName = "Value" },
                    LegendSettings = new SeriesLegendSettings()
                    {
                        Title = series.Name
                    }
                };

                chart.Series.Add(lineSeries);
            }

            // The collections keep ChartSeries order and are the same ObservableCollection
            // instances bound as ItemsSource.
            _dataContext.PointsList = pointsList;
        }

        private void LineChart_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The unchecked cast means a DataContext of any other type fails on the next line.
            _dataContext = DataContext as HMIDBLineChartViewModel;
            _dataContext.IsLoaded = true;

            UpdateChart();
        }

        private void LineChart_Unloaded(object sender, RoutedEventArgs e)
        {
            _dataContext.IsLoaded = false;
        }
    }
}
