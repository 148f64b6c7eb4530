using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// Base of the view models: a description, the enabled and visible states that views bind
    /// to, the text to display, and Clean for releasing what a view model holds.
    /// </summary>
    public abstract class ViewModel : NotificationObject, IViewModel, IClean
    {
        private string _description;
        private bool _isEnabled;
        private bool _isVisible = true;

        protected ViewModel() : this(null, true)
        {
        }

        protected ViewModel(string description, bool isEnabled)
        {
            _description = description;
            _isEnabled = isEnabled;
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(nameof(Description));
                    RaisePropertyChanged(nameof(Display));
                }
            }
        }

        /// <summary>
        /// A change runs OnIsEnabledChanged before the property notification.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnIsEnabledChanged();
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        /// <summary>
        /// A change is kept only when OnIsVisibleChanging accepts it.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value && OnIsVisibleChanging(value))
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public string Display
        {
            get { return GetDisplay(); }
        }

        public void Clean()
        {
            OnClean();
        }

        protected virtual string GetDisplay()
        {
            return Description;
        }

        protected virtual void OnIsEnabledChanged()
        {
        }

        /// <summary>
        /// Returns whether IsVisible may take the new value; every change is accepted here.
        /// </summary>
        protected virtual bool OnIsVisibleChanging(bool isVisible)
        {
            return true;
        }

        /// <summary>
        /// Subclasses release their subscriptions and children here and call the base.
        /// </summary>
        protected virtual void OnClean()
        {
        }
    }
}
