using System;
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Enum choice list shown as radio buttons, with no write-back callback.
/// </summary>
public class EnumRadiosHeaderViewModel : EnumChoiceHeaderViewModel
{
    /// <summary>
    /// construct Radios header use model
    /// </summary>
    /// <param name="description">description to be displayed in the upper left corner</param>
    /// <param name="enumType">enum type  to be converted</param>
    /// <param name="excludedValues">excluded value filter</param>
    public EnumRadiosHeaderViewModel(string description, Type enumType, IList<Enum>? excludedValues = null)
        : base(description, enumType, excludedValues)
    { }

    public EnumRadiosHeaderViewModel(string description, Type enumType, Enum defaultSelectedItem, IList<Enum>? excludedValues = null) : base(description, enumType, defaultSelectedItem, excludedValues)
    {

    }

    public EnumRadiosHeaderViewModel(string description, IList<Enum> enumItems, Enum defaultSelectedItem) : base(description, enumItems, defaultSelectedItem)
    {
    }
}
