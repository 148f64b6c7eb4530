/*
 * Enum radio header that passes each selected enum value to a setter delegate; the getter delegate
 * supplies the starting selection once, during construction. The base constructor's default
 * selection calls the overridden SelectedItem setter before _setAction is assigned, and the null
 * check there keeps that first call from reaching the delegate.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property;

public class EnumSettableRadiosHeaderViewModel:EnumChoiceHeaderViewModel
{
    private Action<Enum>? _setAction;

    public override EnumElementVM? SelectedItem
    {
        get => base.SelectedItem;
        set
        {
            // The base selection is applied after the delegate call. A null value bypasses the
            // delegate, and the base setter maps it to index -1.
            if(_setAction != null && value != null)
            {
                _setAction(value.Value);
            }
            base.SelectedItem = value;
        }
    }
    /// <summary>
    /// construct Radios header use model
    /// </summary>
    /// <param name="description">description to be displayed in the upper left corner</param>
    /// <param name="enumType">enum type  to be converted</param>
    /// <param name="excludedValues">excluded value filter</param>
    public EnumSettableRadiosHeaderViewModel(string description, Type enumType, Action<Enum> setAction,
        Func<Enum> getAction, IList<Enum>? excludedValues = null)
        : base(description, enumType,getAction(),excludedValues)
    {
        _setAction = setAction;
    }

    public EnumSettableRadiosHeaderViewModel(string description, IList<Enum> enumItems, Action<Enum> setAction, Func<Enum> getAction) : base(description, enumItems, getAction())
    {
        _setAction = setAction;
    }

    public EnumSettableRadiosHeaderViewModel(string description, IEnumerable<KeyValuePair<Enum, string>> enumItems,
        Action<Enum> setAction, Func<Enum> getAction) : base(description, enumItems, getAction())
    {
        _setAction = setAction;
    }
}
