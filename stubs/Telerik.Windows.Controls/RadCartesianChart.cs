// Stand-in for the Telerik UI controls for WPF: the cartesian chart, its line and bar series, the
// bindings that name a point's category and value, and the legend's item collection. A chart is a
// renderer: it holds its series and their settings and draws nothing of its own.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace Telerik.Windows.Controls
{
    public class RadCartesianChart : Control
    {
        public ObservableCollection<CartesianSeries> Series { get; } = new ObservableCollection<CartesianSeries>();
    }
}

namespace Telerik.Windows.Controls.ChartView
{
    /// <summary>A series of a cartesian chart: its points come from ItemsSource through the two bindings.</summary>
    public abstract class CartesianSeries : Control
    {
        public System.Collections.IEnumerable ItemsSource { get; set; }

        public DataPointBinding CategoryBinding { get; set; }

        public DataPointBinding ValueBinding { get; set; }

        public bool ShowLabels { get; set; }

        public DataTemplate TooltipTemplate { get; set; }

        public SeriesLegendSettings LegendSettings { get; set; }
    }

    public class LineSeries : CartesianSeries
    {
        public DataTemplate PointTemplate { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }
    }

    public class BarSeries : CartesianSeries
    {
        /// <summary>The style of each bar.</summary>
        public Style DefaultVisualStyle { get; set; }
    }

    /// <summary>How a series reads a value from one of its items.</summary>
    public abstract class DataPointBinding
    {
    }

    /// <summary>Reads the item's property of the given name.</summary>
    public class PropertyNameDataPointBinding : DataPointBinding
    {
        public string PropertyName { get; set; }
    }

    /// <summary>Reads a value from the item with the given function.</summary>
    public class GenericDataPointBinding<TElement, TResult> : DataPointBinding
    {
        public Func<TElement, TResult> ValueSelector { get; set; }
    }

    /// <summary>How a series shows in the chart's legend.</summary>
    public class SeriesLegendSettings
    {
        public string Title { get; set; }
    }
}

namespace Telerik.Windows.Controls.Legend
{
    /// <summary>The items a legend lists.</summary>
    public class LegendItemCollection : ObservableCollection<object>
    {
    }
}
