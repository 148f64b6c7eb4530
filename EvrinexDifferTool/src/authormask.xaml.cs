/*
 * AuthorMask is a user control that only runs its XAML-generated initialisation. AuthorViewModel
 * runs a background loop that asks LicenseService about once per second and publishes the answer
 * as MaskVisibility for binding.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm.License;

namespace EvrinexDifferTool
{
    public partial class AuthorMask : UserControl
    {
        public AuthorMask()
        {
            InitializeComponent();
        }
    }

    public class AuthorViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _maskVisibility = false;
        public bool MaskVisibility
        {
            get => _maskVisibility;
            set
            {
                _maskVisibility = value;
                NotifyPropertyChanged("MaskVisibility");
            }
        }

        /// <summary>
        /// Setting this to false ends the loop after its current pass; until then it keeps polling.
        /// </summary>
        public bool ContinouCheck { get; set; } = true;

        public AuthorViewModel()
        {
            // The loop runs on a thread-pool thread, so MaskVisibility and its PropertyChanged are
            // set off the UI thread, once per pass, even when the value is unchanged.
            Task.Run(() => 
            {
                while (ContinouCheck)
                {
                    // The mask covers the window while CheckLicenseAvailable(1800) is false;
                    // this is re-evaluated on every pass.
                    MaskVisibility = LicenseService.Instance.CheckLicenseAvailable(1800);
                    System.Threading.Thread.Sleep(1000);
                }
                
            });
        }

    }
}
