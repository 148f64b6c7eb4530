using System;
using System.Windows;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// Edits the colour map of a record's image (mode and value range) on the record view model
    /// that is its DataContext; the image display's context menu opens it.
    /// </summary>
    public partial class RangeColorMapWindow : Window
    {
        public RangeColorMapWindow()
        {
            InitializeComponent();
            cbColorMapMode.ItemsSource = Enum.GetValues(typeof(ColorMapMode));
        }
    }
}
