using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Utilities;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Choice list of enum values wrapped in EnumElementVM.
/// </summary>
public class EnumChoiceHeaderViewModel : ChoiceHeaderViewModel<EnumElementVM>
{
    public EnumChoiceHeaderViewModel(string description) : base(description)
    { }

    /// <summary>
    /// construct use enum type
    /// </summary>
    /// <param name="description"></param>
    /// <param name="enumType">type to generate item</param>
    /// <param name="excludedValues">using to exclude certain values</param>
    public EnumChoiceHeaderViewModel(string description, Type enumType, IList<Enum>? excludedValues = null)
    : base(description)
    {
        // enumType must be an enum type, as Enum.GetValues requires.
        Array enumValues = Enum.GetValues(enumType);
        var items = new List<EnumElementVM>();

        //add all valid enums
        for (int i = 0; i < enumValues.Length; i++)
        {
            Enum enumValue = (Enum)enumValues.GetValue(i)!;
            // Enum values are public static fields with the same name, so the attribute lookup can
            // be done on that field.
            FieldInfo invalidCheck = enumValue.GetType().GetField(enumValue.ToString())!;
            //not selectable
            if (invalidCheck.GetCustomAttributes(typeof(NoneEnumeratingAttribute), false).Any())
                continue;

            // A null excludedValues keeps every value that is not marked.
            if (excludedValues == null || (excludedValues != null && !excludedValues.Contains(enumValue)))
            {
                items.Add(new EnumElementVM(enumValue));
            }
        }
        UpdateItems(items.ToArray());
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="EnumChoiceHeaderViewModel"/>
    /// </summary>
    /// <param name="description">the title description will displayed at the left of combobox</param>
    /// <param name="enumType">the specific enum</param>
    /// <param name="defaultSelectedItem">defaultItem</param>
    /// <param name="excludedValues">the values to be removed</param>
    public EnumChoiceHeaderViewModel(string description, Type enumType, Enum defaultSelectedItem,
        IList<Enum>? excludedValues = null) : this(description, enumType, excludedValues)
    {
        // Runs after the base constructor has filled the items, so the value can be found among
        // them.
        UpdateDefaultSelectedItem(defaultSelectedItem);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumChoiceHeaderViewModel" /> class.
    /// </summary>
    /// <param name="description">the description will at the left of combobox</param>
    /// <param name="enumItems">the displayer collection</param>
    /// <param name="defaultSelectedItem">the default selected item</param>
    public EnumChoiceHeaderViewModel(string description, IList<Enum> enumItems,
        Enum defaultSelectedItem) : base(description)
    {
        UpdateItems(enumItems);
        UpdateDefaultSelectedItem(defaultSelectedItem);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumChoiceHeaderViewModel" /> class.
    /// </summary>
    /// <param name="description">the item description at the left of combobox</param>
    /// <param name="enumItems">the item dictionary,key is display value,value is the description string</param>
    /// <param name="defaultSelectedItem">the default selected key onframe initializing</param>
    public EnumChoiceHeaderViewModel(string description, IEnumerable<KeyValuePair<Enum, string>> enumItems,
        Enum defaultSelectedItem) : base(description)
    {
        UpdateItems(enumItems);
        UpdateDefaultSelectedItem(defaultSelectedItem);
    }
    public void SetSelectedItem(Enum selectedValue)
    {
        UpdateDefaultSelectedItem(selectedValue);
    }
    /// <summary>
    /// Does nothing when the value is already selected or is not in Items, so the current selection
    /// is kept.
    /// </summary>
    protected virtual void UpdateDefaultSelectedItem(Enum defaultSelectedItem)
    {
        if (SelectedItem != null)
        {
            // Enum Equals compares both type and value, so a value of another enum type never
            // matches.
            if (SelectedItem.Value.Equals(defaultSelectedItem))
                return;
        }
        var item = Items.FirstOrDefault(x => x.Value.Equals(defaultSelectedItem));
        if (item != null)
            SelectedItem = item;
    }
    /// <summary>
    /// update all items using specific items
    /// </summary>
    /// <param name="enumItems">the collection used to generate item</param>
    public void UpdateItems(IEnumerable<Enum> enumItems)
    {
        // Each value is wrapped in an EnumElementVM; the selection is reset by the base
        // UpdateItems.
        var displayItems = enumItems.Select(x => new EnumElementVM(x)).ToArray();

        //using new methods
        UpdateItems(displayItems);
    }

    /// <summary>
    /// replace the old items
    /// </summary>
    /// <param name="enumItems">new items collection</param>
    public void UpdateItems(IEnumerable<KeyValuePair<Enum, string>> enumItems)
    {
        // Builds each item from an enum value and a display text.
        var values = enumItems.Select(p => new EnumElementVM(p.Key, p.Value)).ToArray();
        UpdateItems(values);
    }
}
