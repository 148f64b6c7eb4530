/*
 * Creates the control by loading its XAML-defined layout through InitializeComponent; the class
 * adds no fields, handlers or other logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.MPA;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// Interaction logic for MPACameraManualRecordView.xaml
    /// </summary>
    public partial class MPACameraManualRecordView : UserControl
    {
        public MPACameraManualRecordView()
        {
            InitializeComponent();
        }
    }
}
