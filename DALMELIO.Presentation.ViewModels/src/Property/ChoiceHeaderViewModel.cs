using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Utilities;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Choice list that keeps a selected index into a read-only view of its items; -1 means nothing is
/// selected.
/// </summary>
public class ChoiceHeaderViewModel<T> : HeaderControlViewModel , IRaiseValue
{
    #region Public Properties
    /// <summary>
    /// raised when selected item changed
    /// </summary>
    public event EventHandler? SelectItemChanged;
    /// <summary>
    /// all item list
    /// </summary>
    public ReadOnlyObservableCollection<T> Items { get; private set; }
    /// <summary>
    /// get or set select item
    /// </summary>
    public virtual T? SelectedItem 
    {
        get
        {
            //if selected index is valid, return relative item
            if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                return Items[SelectedIndex];
            else return default;
        }
        set
        {
            // A value missing from Items gets index -1 from IndexOf, which is a valid index, so
            // the selection is cleared.
            if(value != null)
            {
                //if valid item,find index and set
                var index = Items.IndexOf(value);
                SelectedIndex = index;
            }
            else SelectedIndex = -1;
        }
    }
    /// <summary>
    /// get or set selectIndex
    /// </summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            // OnIndexChanging rejects the change while items are being updated, so the index is
            // then left as it was.
            if (OnIndexChanging(value))
            {
                _selectedIndex = value;
                OnIndexChanged();
            }
        }
    }
    /// <summary>
    /// if  items on updating add will not change selected index. if false will lost old selectIndex record
    /// </summary>
    public bool IsUpdatingItems => _updateBreaker.Paused;
    /// <summary>
    /// is value need to translate set true,also can used
    /// </summary>
    public bool IsNeedTranslateItem
    {
        get => _isNeedTranslateItem;
        set
        {
            if (_isNeedTranslateItem != value)
            {
                _isNeedTranslateItem = value;
                RaisePropertyChanged(nameof(IsNeedTranslateItem));
            }
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// construct use description and default selected
    /// </summary>
    /// <param name="description">the title description will display at the left</param>
    /// <param name="defaultSelectedItem">index of the items default selected at default</param>
    /// <param name="items">items collection</param>
    public ChoiceHeaderViewModel(string description, int defaultSelectedItem, IEnumerable<T> items)
        : this(description)
    {
        // Items must be filled first, because an index is rejected when it is not below
        // Items.Count.
        UpdateItems(items);
        //need set after updating,or selected value will restore
        SelectedIndex = defaultSelectedItem;
    }
    #endregion
    #region Private Fields

    /// <summary>
    /// While paused, every SelectedIndex assignment is ignored.
    /// </summary>
    private readonly ProcessingBreaker _updateBreaker;
    private int _selectedIndex = -1;
    private ObservableCollection<T> _items = new ObservableCollection<T>();
    private bool _isNeedTranslateItem = true;


    #endregion
    #region Construcors

    /// <summary>
    /// construct use description
    /// </summary>
    /// <param name="description">the title description will display at the left</param>
    public ChoiceHeaderViewModel(string description)
    {
        Description = description;
        _updateBreaker = new ProcessingBreaker();
        Items = _items.AsReadOnly();
    }

    #endregion

    #region Public Methods
    
    /// <summary>
    /// replace the old items
    /// </summary>
    /// <param name="displayValues">new items collection</param>
    public void UpdateItems(IEnumerable<T> displayValues)
    {
        // The lock stops bindings from pushing a new index while the list is being emptied and
        // refilled.
        using (LockOnUpdatingItems())
        {
            //clear valid index
            _selectedIndex = -1;
            _items.Clear();
            _items.AddRange(displayValues);
        }
    }
    
    /// <summary>
    /// replace the old items
    /// </summary>
    /// <param name="displayValues">new items collection</param>
    public void UpdateItems(params T[] displayValues)
    {
        using (LockOnUpdatingItems())
        {
            //clear valid index
            _selectedIndex = -1;
            _items.Clear();
            _items.AddRange(displayValues);
        }
    }

    /// <summary>
    /// add new item to the end
    /// </summary>
    /// <param name="item">the new item</param>
    public void AddItem(T item)
    {
        // Add, AddRang and RemoveItem keep _selectedIndex as it is, so after a removal it can
        // point to a different item or past the end; SelectedItem then returns default.
        using (LockOnUpdatingItems())
        {
            _items.Add(item);
        }
    }

    public void AddRang(IEnumerable<T> items)
    {
        using (LockOnUpdatingItems())
        {
            _items.AddRange(items);
        }
    }

    /// <summary>
    /// remove specific item
    /// </summary>
    /// <param name="item">item to be removed</param>
    public void RemoveItem(T item)
    {
        using (LockOnUpdatingItems())
        {
            _items.Remove(item);
        }
    }

    /// <summary>
    /// clear all items and keep ui state is normal
    /// </summary>
    /// <param name="raiseEvent">if true raised event when modify</param>
    public void Clear(bool raiseEvent = false)
    {
        // With raiseEvent false, index changes coming back from the view while the list is emptied
        // are ignored; the index field is not reset here.
        IDisposable? key = null;
        if (!raiseEvent)
            key = LockOnUpdatingItems();
        _items.Clear();
        key?.Dispose();
    }

    /// <summary>
    /// lock the DropDownButton temporary to avoid select item changed when modify items
    /// </summary>
    /// <returns>when dispose unlock it</returns>
    public IDisposable LockOnUpdatingItems()
    {
        return _updateBreaker.PauseProcessing();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// An out of range or unchanged index is rejected but both properties are raised again, so the
    /// view is put back to the stored value.
    /// </summary>
    private bool OnIndexChanging(int index)
    {
        //if updating items directly reject changing
        if (IsUpdatingItems
           )
            return false;
        //if value limited,reject changing
        if (_selectedIndex == index || index < -1 || index >= Items.Count)
        {
            RaisePropertyChanged(() => SelectedIndex);
            RaisePropertyChanged(() => SelectedItem);
            return false;
        }
        return true;
    }

    private void OnIndexChanged()
    {
       // The event fires before the property notifications, so handlers see the new index before
       // bindings refresh.
       OnSelectItemChanged();
        RaisePropertyChanged(() => SelectedIndex);
        RaisePropertyChanged(() => SelectedItem);
    }

    protected virtual void OnSelectItemChanged()
    {
        SelectItemChanged?.Invoke(this,EventArgs.Empty);
    }

    public  void RaiseValue()
    {
        RaisePropertyChanged(() => SelectedIndex);
        RaisePropertyChanged(() => SelectedItem);
    }

    protected override void OnClean()
    {
        // Items are emptied under the lock so the view cannot change the index while the list is
        // being cleared.
        using (LockOnUpdatingItems())
        {
            _items.Clear();
        }

        base.OnClean();
    }

    #endregion
}
