/*
 * Code-behind for a device page. Its key-down handler saves through a static helper when Ctrl+S is
 * pressed.
 */
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.StartPage;

namespace DALMELIO.Presentation.Shell.UserControls.Device
{
    public partial class DevicePage
    {
        public DevicePage()
        {
            InitializeComponent();
            this.Unloaded += DevicePage_Unloaded;
        }

        private void DevicePage_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void Device_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+S or Ctrl+Alt+S does not trigger
            // a save.
            if (e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ZalnovioSaveHelper.Save();
            }
        }
    }
}
