/*
 * String choice list that sends each changed selection to a setter delegate. Its starting
 * selection comes from a getter called once, at construction.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.Property;

public class StringSettableChoiceHeaderViewModel : StringChoiceHeaderViewModel
{
    public override string? SelectedItem 
    {
        get => base.SelectedItem;
        set
        {
            // Only a different item reaches the delegate, which runs before the base selection is
            // updated.
            if (base.SelectedItem != value)
            {
                _setAction(value);
                base.SelectedItem = value;
            }
        }
    }

    public StringSettableChoiceHeaderViewModel(string description, IEnumerable<string> items,Action<string> setter , Func<string> getter) : base(description, getter.Invoke(), items)
    {
        _setAction = setter;
    }

    private Action<string> _setAction;
}
