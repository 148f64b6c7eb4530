/*
 * Three element choice lists built on ChoiceHeaderViewModel<ElementViewModelBase>; they differ
 * only in the translation flag or the display member path. Each short constructor chains with
 * index -1 and an empty sequence, so the list starts empty with nothing selected. Items can be
 * loaded later with UpdateItems.
 */
using System.Collections.Generic;
using System.Linq;

using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Element choice list that sets IsNeedTranslateItem to false; ElementChoiceHeaderViewModel leaves
/// IsNeedTranslateItem at true unless it is changed.
/// </summary>
public class ElementChoiceHeaderViewModelNoTranslation : ChoiceHeaderViewModel<ElementViewModelBase>
{
    public ElementChoiceHeaderViewModelNoTranslation(string description, int defaultSelectedItem, IEnumerable<ElementViewModelBase>? items) : base(description, defaultSelectedItem, items)
    {
        // This runs after the base constructor has loaded the items and applied the default index.
        // It goes through the property, so a change notification is raised.
        IsNeedTranslateItem = false;
    }
    public ElementChoiceHeaderViewModelNoTranslation(string description) : this(description, -1, Enumerable.Empty<ElementViewModelBase>())
    { }

}

public class ElementChoiceHeaderViewModel : ChoiceHeaderViewModel<ElementViewModelBase>
{
    public ElementChoiceHeaderViewModel(string description, int defaultSelectedItem, IEnumerable<ElementViewModelBase>? items) : base(description, defaultSelectedItem, items)
    {
    }
    public ElementChoiceHeaderViewModel(string description) : this(description, -1,
        Enumerable.Empty<ElementViewModelBase>())
    { }


}

public class SearchableElementChoiceHeaderViewModel : ChoiceHeaderViewModel<ElementViewModelBase>
{
    public string DisplayMemberPath
    {
        get => _displayMemberPath;
        set
        {
            if(value != _displayMemberPath)
            {
                _displayMemberPath = value;
                RaisePropertyChanged(nameof(DisplayMemberPath));
            }
        }
    }
    private string _displayMemberPath = string.Empty;

    public SearchableElementChoiceHeaderViewModel(string description, int defaultSelectedItem, IEnumerable<ElementViewModelBase>? items,string displayMemberPath =  "") : base(description, defaultSelectedItem, items)
    {
        _displayMemberPath = displayMemberPath;
    }
    /// <summary>
    /// The chained call passes an empty path, and then the field is overwritten directly with the
    /// given one, so no DisplayMemberPath notification is raised during construction.
    /// </summary>
    public SearchableElementChoiceHeaderViewModel(string description, string displayMemberPath ="") : this(description, -1, Enumerable.Empty<ElementViewModelBase>(),"")
    {
        _displayMemberPath = displayMemberPath;
    }
}
