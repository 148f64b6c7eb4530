/*
 * Keeps an observable list of label item view models in step with an InnerLabelDisplayManager and
 * offers add, remove and reorder commands. Add and remove go through the manager, and the list
 * changes only when its ItemsChanged event reports them; up and down move the model through the
 * manager, then move the view model directly. Commands and the manager's Selected notifications
 * drive CurrentVM, whose setter marks the chosen interactive label as selected. Rename checks from
 * every item are answered here, refusing any title already used in the manager.
 */
namespace DALMELIO.CognexExt.ViewModels.InnerAtoms;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;

public class InnerLabelDisplayManager_ViewModel : ViewModel
{
    #region Fields

    private InnerLabelDisplayItemViewModel _currentVM;
    /// <summary>
    /// True only while AddCommand is running Manager.AddItem, so an addition reported during that
    /// call can be told apart from one started elsewhere.
    /// </summary>
    private bool _isManualAdded;
    #endregion

    #region Ctors

    public InnerLabelDisplayManager_ViewModel(InnerLabelDisplayManager manager)
    {
        Manager = manager;
        ItemVMs = new ObservableCollection<InnerLabelDisplayItemViewModel>(manager.Items.Select(x => new InnerLabelDisplayItemViewModel(x, manager.ParentAtom)));
        foreach (var item in ItemVMs)
        {
            item.CheckAllowRename += Item_CheckAllowRename;
        }
        this.AddCommand = new ButtonCommand("Add", this.OnAddCommandExecuted);
        this.RemoveCommand = new ButtonCommand("Remove", this.OnRemoveCommandExecuted) { Icon = IconEnum.Delete };
        this.UpCommand = new ButtonCommand("Up", this.OnUpCommandExecuted);
        this.DownCommand = new ButtonCommand("Down", this.OnDownCommandExecuted);
        manager.ItemsChanged += Manager_ItemsChanged;
    }
    #endregion

    #region Commands

    public ButtonCommand AddCommand { get; private set; }

    public ButtonCommand RemoveCommand { get; private set; }

    public ButtonCommand UpCommand { get; private set; }

    public ButtonCommand DownCommand { get; private set; }
    #endregion

    #region Properties
    public InnerLabelDisplayManager Manager { get; private set; }

    public ObservableCollection<InnerLabelDisplayItemViewModel> ItemVMs { get; private set; }

    public InnerLabelDisplayItemViewModel CurrentVM
    {
        get => _currentVM;
        set
        {
            _currentVM = value;
            // Only the newly chosen label is marked selected; setting null leaves the interactive
            // labels untouched.
            if(_currentVM != null)
            {
                _currentVM.Item.CogInteractiveLabel.Selected = true;
            }
            RaisePropertyChanged(nameof(CurrentVM));
        }
    }

    public event EventHandler LabelDisplayItemChanged;
    public bool ForceRedWhenNG
    {
        // True for an empty list, since All holds vacuously; setting it pushes the value into each
        // item, and each item redraws its own label.
        get => ItemVMs.All(x => x.ForceRedWhenNG);
        set 
        {
            foreach (var item in ItemVMs)
            {
                item.ForceRedWhenNG = value;
            }
            RaisePropertyChanged(nameof(ForceRedWhenNG));
        }
    }
    #endregion

    #region Events

    private void OnAddCommandExecuted(object obj)
    {
        // For the flag to take effect, the manager must raise ItemsChanged during AddItem, since
        // it is cleared as soon as the call returns.
        _isManualAdded = true;
        Manager.AddItem();
        _isManualAdded=false;
    }

    private void OnRemoveCommandExecuted(object obj)
    {
        if (obj is InnerLabelDisplayItemViewModel itemVM)
        {
            Manager.RemoveItem(itemVM.Item);
        }
    }

    private void OnUpCommandExecuted(object obj)
    {
        if (_currentVM != null)
        {
            var index = ItemVMs.IndexOf(_currentVM);
            // The first item cannot move up; otherwise the model is moved first and the same view
            // model is then taken out and reinserted one place earlier, staying selected.
            if (index > 0)
            {
                Manager.Foreward(_currentVM.Item);
                var newVM = ItemVMs[index];
                ItemVMs.RemoveAt(index);
                ItemVMs.Insert(index - 1, newVM);
                CurrentVM=newVM;
            }
        }
    }

    private void OnDownCommandExecuted(object obj)
    {
        if (_currentVM != null)
        {
            var index = ItemVMs.IndexOf(_currentVM);
            if (index < ItemVMs.Count -1)
            {
                Manager.Backward(_currentVM.Item);
                var newVM = ItemVMs[index];
                ItemVMs.RemoveAt(index);
                ItemVMs.Insert(index + 1, newVM);
                CurrentVM = newVM;
            }
        }
    }

    protected override void OnClean()
    {
        // Unsubscribes from the manager first so no item change arrives while the commands and
        // item view models are torn down.
        Manager.ItemsChanged -= Manager_ItemsChanged;
        AddCommand?.Clean();
        AddCommand = null;
        RemoveCommand?.Clean();
        RemoveCommand = null;
        UpCommand?.Clean();
        UpCommand = null;
        DownCommand?.Clean();
        DownCommand = null;
        foreach (var item in ItemVMs)
        {
            item.CheckAllowRename -= Item_CheckAllowRename;
            item.Clean();
        }
        CurrentVM = null;
        ItemVMs.Clear();
        ItemVMs = null;
        Manager = null;
        base.OnClean();
    }

    private void Manager_ItemsChanged(object sender, LabelDisplayChangedEventArgs e)
    {
        if(e.Mode== LabelDisplayItemChangeMode.Add && e.OldValue == null && e.NewValue != null)
        {
            var newVM = new InnerLabelDisplayItemViewModel(e.NewValue, Manager.ParentAtom);
            // Removing before adding ensures the handler is attached exactly once.
            newVM.CheckAllowRename -= Item_CheckAllowRename;
            newVM.CheckAllowRename += Item_CheckAllowRename;
            ItemVMs.Add(newVM);
            CurrentVM = newVM;
            // Items added other than by AddCommand are still listed and selected but do not raise
            // LabelDisplayItemChanged.
            if(!_isManualAdded)
            {
                return;
            }
            LabelDisplayItemChanged?.Invoke(this, EventArgs.Empty);
        }else if(e.Mode == LabelDisplayItemChangeMode.Remove && e.OldValue != null && e.NewValue == null)
        {
            var itemVM = ItemVMs.FirstOrDefault(x=>x.Item == e.OldValue);
            if(itemVM == null)
            {
                return;
            }
            itemVM.CheckAllowRename -= Item_CheckAllowRename;
            var index=ItemVMs.IndexOf(itemVM);
            ItemVMs.Remove(itemVM);
            // Selects the item that took the removed one's place, else the new last one: removing
            // index 1 of three selects the former third item, removing index 2 of three selects
            // index 1, removing the only item gives null.
            if(ItemVMs.Count > index)
            {
                CurrentVM=ItemVMs[index];
            }
            else
            {
                CurrentVM=ItemVMs.LastOrDefault();
            }
            LabelDisplayItemChanged?.Invoke(this, EventArgs.Empty);
        }
        else if(e.Mode== LabelDisplayItemChangeMode.Selected && e.OldValue==null && e.NewValue!=null)
        {
            var vm = ItemVMs.FirstOrDefault(x => x.Item == e.NewValue);
            CurrentVM = vm;
        }
    }
    private bool Item_CheckAllowRename(InnerLabelDisplayItemViewModel sender, string oldName, string newName)
    {
       // The title is compared against every item, the renamed one included, but the Title setter
       // has already returned when the name is unchanged.
       return !Manager.Items.Any(x => x.Title == newName);
    }
    #endregion
    
}
