/*
 * Builds a Telerik bar chart from an HMIDBBarChartViewModel when the control is loaded.
 * UpdateChart turns each ChartSeries entry into a BarSeries with one point per time from
 * GetDateTimes, then stores the per-series point collections on the view model. The Loaded and
 * Unloaded handlers set and clear the view model's IsLoaded flag around that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using DALMELIO.TelerikExt.ViewModels.HMI;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// DBBarChartDisplayUI.xaml 的交互逻辑
    /// </summary>
    public partial class DBBarChartDisplayUI : UserControl
    {
        // 数据绑定模式
        private HMIDBBarChartViewModel _dataContext;

        public DBBarChartDisplayUI()
        {
            InitializeComponent();
        }

        private void UpdateChart()
        {
            string labelFormat = _dataContext.GetDateTimeFormat();

            // Removing the old series first keeps a repeated Loaded from stacking a second set of
            // bars.
            chart.Series.Clear();

            // 创建时间点的样式模版
            DataTemplate tooltipTemplate = this.FindResource("ToolTipTemplate") as DataTemplate;
            // The bars take their look from the BarItemStyle resource rather than from
            // series.Color. FindResource throws if a key is missing.
            Style itemStyle = this.FindResource("BarItemStyle") as Style;

            var pointsList = new List<ObservableCollection<DBChartPointViewModel>>();

            // 在图表中绘制
            foreach (DBChartSeriesViewModel series in _dataContext.ChartSeries)
            {
                var points = new ObservableCollection<DBChartPointViewModel>();

                // Adding the list before filling it keeps pointsList index-aligned with
                // ChartSeries.
                pointsList.Add(points);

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

                var barSeries = new BarSeries()
                {
                    ItemsSource = points,
                    ShowLabels = false,
                    CategoryBinding = new PropertyNameDataPointBinding() { PropertyName = "FloorTimeFormat" },
                    ValueBinding = new GenericDataPointBinding<DBChartPointViewModel, double>()
                        { ValueSelector = product => product.Value},
                    DefaultVisualStyle = itemStyle,
                    TooltipTemplate = tooltipTemplate,
                    LegendSettings = new SeriesLegendSettings()
                    {
                        Title = series.Name
                    }
                };

                chart.Series.Add(barSeries);
            }

            _dataContext.PointsList = pointsList;
        }

        private void BarChart_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The cast result is dereferenced immediately, so DataContext must be an
            // HMIDBBarChartViewModel when the control loads.
            _dataContext = DataContext as HMIDBBarChartViewModel;
            _dataContext.IsLoaded = true;

            UpdateChart();
        }

        private void BarChart_Unloaded(object sender, RoutedEventArgs e)
        {
            _dataContext.IsLoaded = false;
        }
    }
}
