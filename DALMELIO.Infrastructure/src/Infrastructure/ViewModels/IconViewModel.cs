/*
 * Holds an arbitrary icon object for binding and raises Icon change notification only when a
 * different reference or value is assigned.
 */
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Infrastructure.ViewModels
{
    public class IconViewModel : ViewModel, IIconHost
    {
        private object _icon;
        public object Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (value != _icon)
                {
                    _icon = value;
                    RaisePropertyChanged("Icon");
                }
            }
        }
    }
}
