/*
 * Builds a Telerik line chart from an HMIDBAnalysisLineChartViewModel once the control is loaded.
 * The Loaded handler captures the DataContext and marks it loaded. UpdateChart then turns each
 * ChartSeries entry into a LineSeries with one point per time from GetDateTimes, and gives the
 * point collections back to the view model. The Unloaded handler clears the loaded flag on the
 * same view model.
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
    /// DBAnalysisLineChartDisplayUI.xaml 的交互逻辑
    /// </summary>
    public partial class DBAnalysisLineChartDisplayUI : UserControl
    {
        // 数据绑定模式
        private HMIDBAnalysisLineChartViewModel _dataContext;

        public DBAnalysisLineChartDisplayUI()
        {
            InitializeComponent();
        }

        private void UpdateChart()
        {
            string labelFormat = _dataContext.GetDateTimeFormat();

            // Clearing first means a repeated Loaded, which WPF raises when the control re-enters
            // the visual tree, rebuilds the series instead of adding duplicates.
            chart.Series.Clear();

            // 创建时间点的样式模版
            DataTemplate pointTemplate = this.FindResource("PointTemplate") as DataTemplate;
            DataTemplate pointToolTip = this.FindResource("ToolTipTemplate") as DataTemplate;

            var pointsList = new List<ObservableCollection<DBChartPointViewModel>>();

            // 在图表中绘制
            foreach (DBChartSeriesViewModel series in _dataContext.ChartSeries)
            {
                var points = new ObservableCollection<DBChartPointViewModel>();

                // The list is added before it is filled, so pointsList keeps the order of
                // ChartSeries: entry i holds the points of series i.
                pointsList.Add(points);

                // Every series gets one point per time, so all series share the same categories.
                // The category is the time formatted with labelFormat; for example, "HH:mm" turns
                // 14:30:00 into "14:30".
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
                    StrokeThickness = 2,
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

            _dataContext.PointsList = pointsList;
        }

        private void AnalysisLineChart_OnLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be an HMIDBAnalysisLineChartViewModel here, because the cast result
            // is used without a null check.
            _dataContext = DataContext as HMIDBAnalysisLineChartViewModel;
            _dataContext.IsLoaded = true;

            UpdateChart();
        }

        private void AnalysisLineChart_Unloaded(object sender, RoutedEventArgs e)
        {
            _dataContext.IsLoaded = false;
        }
    }
}
