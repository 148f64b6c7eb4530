/*
 * Wraps one PinRectViewModel as a list entry with its own Selected and Updated flags; Name and
 * Locked are read live from the pin but raise no notifications here when the pin changes.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class PinUpdateParameterViewModel : ViewModel
    {
        public PinUpdateParameterViewModel(PinRectViewModel pinVM)
        {
            PinVM = pinVM;
        }

        /// <summary>
        /// Kept apart from the pin's Selected, so ticking an entry does not select the pin.
        /// </summary>
        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                _selected = value;
                RaisePropertyChanged();
            }
        }

        private bool _updated;
        public bool Updated
        {
            get => _updated;
            set
            {
                if (_updated == value) return;
                _updated = value;
                RaisePropertyChanged();
            }
        }

        public string Name
        {
            get => PinVM.Name;
        }

        public PinRectViewModel PinVM { get; }

        public bool Locked
        {
            get => PinVM.Locked;
        }
    }
}
