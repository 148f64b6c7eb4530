using System;

namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// Activable View model
    /// </summary>
    [Serializable]
    public class ActivableViewModel : ViewModel, IActiveAware 
    {
        private bool _isActive;

        /// <summary>
        /// Is active changed event
        /// </summary>
        [field: NonSerialized]
        public event EventHandler IsActiveChanged;

        ///<summary>
        ///Is this view model active?
        ///</summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Only a real change runs this sequence. OnIsActiveChanging still sees the old
                // value in IsActive. Then come the hook, the IsActiveChanged event and finally the
                // property notification.
                if (_isActive != value)
                {
                    OnIsActiveChanging(value);
                    _isActive = value;
                    OnIsActiveChanged();
                    OnIsActiveChanged(EventArgs.Empty);
                    RaisePropertyChanged(() => IsActive); 
                }
            }
        }


        /// <summary>
        /// Subclass hook, called after the new value is stored and before IsActiveChanged is
        /// raised.
        /// </summary>
        protected virtual void OnIsActiveChanged()
        {
            
        }

        /// <summary>
        /// Enents of is active changed
        /// </summary>
        /// <param name="e">Event args</param>
        protected virtual void OnIsActiveChanged(EventArgs e)
        {
            EventHandler handler = IsActiveChanged;
            if (handler != null) 
                handler(this, e);
        }


        protected virtual void OnIsActiveChanging(bool newValue)
        {
        }
    }
}
