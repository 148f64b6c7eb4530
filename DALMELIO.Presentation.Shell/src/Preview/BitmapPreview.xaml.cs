/*
 * Code-behind for a preview user control that only loads its XAML content. Anything it displays
 * comes through bindings declared in that XAML, not from code here.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Preview;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Presentation.Shell.UserControls.Preview
{
    /// <summary>
    /// Interaction logic for BitmapPreview.xaml
    /// </summary>
    public partial class BitmapPreview : UserControl
    {
        public BitmapPreview()
        {
            InitializeComponent();
        }

    }
}
