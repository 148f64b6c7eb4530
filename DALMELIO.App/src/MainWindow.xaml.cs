using System;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Presentation.Shell.Windows;

namespace DALMELIO.App
{
    /// <summary>
    /// The main window: the start page over the main page (see MainWindowViewModel). While the
    /// wizard manager is open, its wizard window shows over it and runs the wizard's task.
    /// </summary>
    public partial class MainWindow : Window
    {
        private WizardWindow _wizardWindow;

        public MainWindow()
        {
            InitializeComponent();
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            wizardManager.IsOpenChanged += (sender, e) => Dispatcher.BeginInvoke((Action)(() =>
            {
                if (wizardManager.IsOpen && _wizardWindow == null)
                {
                    _wizardWindow = new WizardWindow(wizardManager) { Owner = this };
                    _wizardWindow.Show();
                }
                else if (!wizardManager.IsOpen && _wizardWindow != null)
                {
                    _wizardWindow.Close();
                    _wizardWindow = null;
                }
            }));
        }
    }
}
