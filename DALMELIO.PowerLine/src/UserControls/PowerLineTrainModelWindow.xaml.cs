/*
 * Opens the training editor in a window: builds a train view model from the atom and record, wraps
 * it in a PowerLineTrainModel control, and makes that control the whole window content.
 */
using System.Windows;
using DALMELIO.PowerLine.Models;
using DALMELIO.PowerLine.ViewModels;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.PowerLine.UserControls
{
    /// <summary>
    /// Interaction logic for PowerLineTrainModelWindow.xaml
    /// </summary>
    public partial class PowerLineTrainModelWindow : Window
    {
        public PowerLineTrainModelWindow(AtomPowerLine atom,
                                 VPRecordViewModel trainRecord)
        {
            InitializeComponent();
            PowerLineTrainModel trainModelControl = new PowerLineTrainModel(new AtomPowerLineTrainViewModel(atom, trainRecord));

            this.Content = trainModelControl; 
            
        }
    }
}
