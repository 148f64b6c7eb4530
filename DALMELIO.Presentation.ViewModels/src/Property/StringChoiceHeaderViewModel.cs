/*
 * String choice list that can also hold free-input text backed by optional delegates.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Core.Collections;

namespace DALMELIO.Presentation.ViewModels.Property;

public class StringChoiceHeaderViewModel : ChoiceHeaderViewModel<string>
{
    public string InputValue
    {
        // With no getter, or a null result, the text reads as empty. Without a setter, an
        // assignment is dropped, but the notification is still raised.
        get => _getAction?.Invoke() ?? string.Empty;
        set
        {
            _setAction?.Invoke(value);
            RaisePropertyChanged(nameof(InputValue));
        }
    }
    public bool AllowInput
    {
        get => _allowInput;
        set
        {
            if (_allowInput != value)
            {
                _allowInput = value;
                RaisePropertyChanged(nameof(AllowInput));
            }
        }
    }
    private bool _allowInput;
    private Action<string>? _setAction;
    private Func<string>? _getAction;
    
    public StringChoiceHeaderViewModel(string description) : base(description)
    {
    }

    public StringChoiceHeaderViewModel(string description, int defaultSelectedItem, IEnumerable<string>? items) : base(description, defaultSelectedItem, items)
    {
    }
    /// <summary>
    /// FindIndex turns the default value into an index, which the base applies after loading the
    /// items. SelectedIndex ignores an index below -1 or at or above the item count.
    /// </summary>
    public StringChoiceHeaderViewModel(string description,string defaultSelectedValue,IEnumerable<string> items):base(description,items.FindIndex(defaultSelectedValue), items)
    {

    }
    public StringChoiceHeaderViewModel(string description, Action<string> setAction,
        Func<string> getAction) : base(description)
    {
        _setAction = setAction;
        _getAction = getAction;
    }
}
