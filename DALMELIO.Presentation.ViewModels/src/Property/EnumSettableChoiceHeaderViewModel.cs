using System;
using System.Collections.Generic;
using System.Linq;

using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Enum choice list that reports each selection through a callback.
/// </summary>
public class EnumSettableChoiceHeaderViewModel : EnumChoiceHeaderViewModel
{
    private Action<Enum>? _setAction;

    /// <summary>
    /// The callback runs before the base selects the item, so it also runs for an item that is not
    /// in Items.
    /// </summary>
    public override EnumElementVM? SelectedItem 
    {
        get => base.SelectedItem;
        set
        {
            // While the base constructor selects the default item this field is still null, so
            // that first selection does not call the callback.
            if (_setAction != null && value != null)
            {
                _setAction(value.Value);
            }
            base.SelectedItem = value;
        }
    }

    /// <summary>
    /// construct dropdown header use model
    /// </summary>
    /// <param name="description">description to be displayed in the upper left corner</param>
    /// <param name="enumType">enum type  to be converted</param>
    /// <param name="setAction">called with the newly selected value</param>
    /// <param name="getAction">provides the default selected value</param>
    /// <param name="excludedValues">excluded value filter</param>
    public EnumSettableChoiceHeaderViewModel(string description, Type enumType,Action<Enum> setAction , Func<Enum> getAction, IList<Enum>? excludedValues = null)
        : base(description, enumType, getAction(),excludedValues)
    {
        _setAction = setAction;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSettableChoiceHeaderViewModel" /> class.
    /// </summary>
    /// <param name="description">the description will at the left of combobox</param>
    /// <param name="enumItems">the displayer collection</param>
    /// <param name="setAction">called with the newly selected value</param>
    /// <param name="getAction">provides the default selected value</param>
    public EnumSettableChoiceHeaderViewModel(string description, IList<Enum> enumItems,Action<Enum> setAction, Func<Enum> getAction) : base(description, enumItems, getAction())
    {
        _setAction = setAction;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSettableChoiceHeaderViewModel" /> class.
    /// </summary>
    /// <param name="description">the item description at the left of combobox</param>
    /// <param name="setAction">called with the newly selected value</param>
    public EnumSettableChoiceHeaderViewModel(string description,Action<Enum> setAction) : base(description)
    {
        _setAction = setAction;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSettableChoiceHeaderViewModel" /> class.
    /// </summary>
    /// <param name="description">the item description at the left of combobox</param>
    /// <param name="enumItems">the item dictionary,key is display value,value is the description string</param>
    /// <param name="setAction">called with the newly selected value</param>
    /// <param name="getAction">provides the default selected value</param>
    public EnumSettableChoiceHeaderViewModel(string description, IEnumerable<KeyValuePair<Enum, string>> enumItems, Action<Enum> setAction , Func<Enum> getAction) : base(description, enumItems, getAction())
    {
        _setAction = setAction;
    }
    
    /// <summary>
    /// Does the same checks as UpdateDefaultSelectedItem; a value not in Items is ignored.
    /// </summary>
    public void SetCurrentSelection(Enum item)
    {
        if (SelectedItem != null)
        {
            if (SelectedItem.Value.Equals(item))
                return;
        }
        var find = Items.FirstOrDefault(x => x.Value.Equals(item));
        if (find != null)
            SelectedItem = find;
    }
}
