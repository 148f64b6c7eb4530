/*
 * Offers a fixed list of int choices whose current value is read and written through
 * caller-supplied delegates.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Collections;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class IntChoiceHeaderViewModel : ChoiceHeaderViewModel<int>
    {
        private readonly Action<int> _setAction;
        private readonly Func<int> _getAction;
        private bool _allowInput;

        public int Value
        {
            // Value works only on instances built with the five-argument constructor, because the
            // other constructors leave both delegates null.
            get => _getAction.Invoke();
            set
            {
                _setAction.Invoke(value);
                // The notification is raised on every set, even when the value is unchanged,
                // unlike AllowInput.
                RaisePropertyChanged(nameof(Value));
            }
        }

        public bool AllowInput { get => _allowInput; set { if (_allowInput != value) { _allowInput = value; RaisePropertyChanged(nameof(AllowInput)); } } }
        public IntChoiceHeaderViewModel(string description)
            : base(description)
        {
        }

        public IntChoiceHeaderViewModel(string description, int defaultSelectedValue, IEnumerable<int> items)
            : base(description, items.FindIndex(defaultSelectedValue), items)
        {
        }

        public IntChoiceHeaderViewModel(string description, int defaultSelectedValue, IEnumerable<int> items, Action<int> setAction, Func<int> getAction)
            : base(description, items.FindIndex(defaultSelectedValue), items)
        {
            _setAction = setAction;
            _getAction = getAction;
        }
    }
}
