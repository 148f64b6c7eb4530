/*
 * Code-behind for a record preview control. It copies colour-map settings chosen in its display
 * into the bound view model, and logs each data-context change to the console with a millisecond
 * timestamp.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Preview;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.MessageService;
using System;
using DALMELIO.Presentation.Controls;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Presentation.Shell.UserControls.Preview
{
    /// <summary>
    /// Interaction logic for VPRecordPreview.xaml
    /// </summary>
    public partial class VPRecordPreview : UserControl
    {
        public VPRecordPreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pushes the mode and both range limits into the view model only when the DataContext is a
        /// ColorMapCustomPreviewViewModelBase; any other context ignores the change.
        /// </summary>
        private void VPRecordDisplay_ColorMapConfigChanged(DALMELIO.Models.Base.Specific.Procedure.ColorMapMode mode, int minRange, int maxRange)
        {
            if(this.DataContext is ColorMapCustomPreviewViewModelBase previewViewModel)
            {
                previewViewModel.ColorMapMode = mode;
                previewViewModel.MinRange = minRange;
                previewViewModel.MaxRange = maxRange;
            }
        }

        /// <summary>
        /// Writes the local time in HH:mm:ss.fff form, so successive context swaps can be timed to
        /// the millisecond.
        /// </summary>
        private void VPRecordDisplay_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Console.WriteLine("VPRecordPreview.DataContextChanged " + DateTime.Now.ToString("HH:mm:ss.fff"));
        }
    }
}
