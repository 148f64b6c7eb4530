/*
 * Text box header whose Value is read and written through the getter and setter delegates held by
 * HeaderControlViewModel<T>. It adds three view flags: AllowEnterTraversal starts true, while
 * IsUpdateOnLostFocus and IsReadOnly start false. Each flag raises its change notification only
 * when its value actually changes.
 */
using System;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class InputTextBoxHeaderViewModel<T> : HeaderControlViewModel<T>
    {
        public bool AllowEnterTraversal
        {
            get => _allowEnterTraversal;
            set
            {
                if (_allowEnterTraversal != value)
                {
                    _allowEnterTraversal = value;
                    RaisePropertyChanged(nameof(AllowEnterTraversal));
                }
            }
        }
        
        public bool IsUpdateOnLostFocus
        {
            get => _isUpdateOnLostFocus;
            set
            {
                if (_isUpdateOnLostFocus != value)
                {
                    _isUpdateOnLostFocus = value;
                    RaisePropertyChanged(nameof(IsUpdateOnLostFocus));
                }
            }
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    RaisePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private bool _allowEnterTraversal = true;
        private bool _isUpdateOnLostFocus;
        private bool _isReadOnly;

        /// <summary>
        /// The delegates go straight to the base, which stores the description and throws
        /// ArgumentNullException if either delegate is null.
        /// </summary>
        public InputTextBoxHeaderViewModel(string description, Action<T> setAction, Func<T> getAction) : base(
            description, setAction, getAction)
        {
        }
    }
}
