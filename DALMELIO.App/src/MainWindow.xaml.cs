using System.Windows;

namespace DALMELIO.App
{
    /// <summary>
    /// The main window: the start page over the main page (see MainWindowViewModel).
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
