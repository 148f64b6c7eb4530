using System.Collections.Generic;
using System.Collections.ObjectModel;

using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// this is special control only to display more headerControl at the same time
/// </summary>
public class HeaderPanelViewModel : HeaderControlViewModel
{
    #region Public Properties

    /// <summary>
    /// Child controls shown together, in the order they were added.
    /// </summary>
    public ObservableCollection<HeaderControlViewModel> Items { get; }

    public VPOrientationEnum Orientation
    {
        get => _orientation;
        set
        {
            _orientation = value;
            RaisePropertyChanged(nameof(Orientation));
        }
    }
    private VPOrientationEnum _orientation;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HeaderPanelViewModel"/>
    /// </summary>
    /// <param name="description">label to display left</param>
    public HeaderPanelViewModel(string description)
    {
        Items = new ObservableCollection<HeaderControlViewModel>();
        Description = description;
    }

    #endregion
    /// <summary>
    /// add item to the end
    /// </summary>
    /// <param name="item">item to add</param>
    public void Add(HeaderControlViewModel item)
    {
        Items.Add(item);
    }
    /// <summary>
    /// remove specific item
    /// </summary>
    /// <param name="item">item to be removed</param>
    public void Remove(HeaderControlViewModel item)
    {
        // The removed item is cleaned even if it was not in the list.
        item.Clean();
        Items.Remove(item);
    }

    public void AddRange(IEnumerable<HeaderControlViewModel> items)
    {
        Items.AddRange(items); 
    }   
    /// <summary>
    /// clear items
    /// </summary>
    public void Clear()
    {
        // Runs the full clean of this panel, cleaning every child, before the list is emptied.
        base.Clean();
        Items.Clear();
    }

    protected override void OnClean()
    {
        // Children are cleaned before this panel's own clean runs.
        foreach(var item in  Items)
        {
            item.Clean();
        }
        base.OnClean();
    }
}
