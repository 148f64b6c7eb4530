/*
 * Bindable image path plus a component type for one device component entry.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class DeviceComponentItem:ViewModel
    {
        string _imagePath { get; set; }
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    RaisePropertyChanged(nameof(ImagePath));
                }
            }
        }

        public DeviceComponentType ComponentType { get; set; }
    }
}
