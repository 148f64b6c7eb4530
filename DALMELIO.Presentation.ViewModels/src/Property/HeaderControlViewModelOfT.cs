using System;

namespace DALMELIO.Presentation.ViewModels.Property
{
    /// <summary>
    /// control model for binding with view to display and get change of certain control
    /// </summary>
    /// <typeparam name="T">value type</typeparam>
    public class HeaderControlViewModel<T> : HeaderControlViewModel, IRaiseValue
    {
        #region Public Properties

        /// <summary>
        /// Get or set the value for the textbox.
        /// </summary>
        public T Value
        {
            get
            {
                // Every read calls the getter, so the shown value follows the model on each
                // refresh.
                return _getAction();
            }
            set
            {
                // No equality check, so the setter and the notification run even when the value is
                // unchanged.
                _setAction(value);
                RaisePropertyChanged(nameof(Value));
            }
        }

        #endregion

        #region Private Fields

        private Action<T> _setAction;
        private Func<T> _getAction;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderControlViewModel{T}"/> class
        /// </summary>
        public HeaderControlViewModel(string description, Action<T> setAction, Func<T> getAction) : base()
        {
            Description = description;
            // Both callbacks are required; Value would fail on first use without them.
            _setAction = setAction ?? throw new ArgumentNullException(nameof(setAction));
            _getAction = getAction ?? throw new ArgumentNullException(nameof(getAction));
        }

        #endregion

        /// <summary>
        /// Lets code that changed the model directly make the view read Value again.
        /// </summary>
        public void RaiseValue()
        {
            RaisePropertyChanged(nameof(Value));
        }
    }
}
