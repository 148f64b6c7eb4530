using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>
    /// Sets a grid's rows from one text of space-separated heights ("Auto * 2* 25").
    /// </summary>
    public static class GridHelper
    {
        public static readonly DependencyProperty RowsProperty = DependencyProperty.RegisterAttached(
            "Rows", typeof(string), typeof(GridHelper), new PropertyMetadata(null, OnRowsChanged));

        public static string GetRows(Grid grid) => (string)grid.GetValue(RowsProperty);

        public static void SetRows(Grid grid, string value) => grid.SetValue(RowsProperty, value);

        private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (Grid)d;
            grid.RowDefinitions.Clear();
            var converter = TypeDescriptor.GetConverter(typeof(GridLength));
            foreach (var height in ((string)e.NewValue ?? string.Empty).Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)converter.ConvertFromInvariantString(height) });
            }
        }
    }
}
