/*
 * Lets the view edit one result logic item, an A and B input pair combined by a mode, and run it
 * on demand. Changing either input or the mode marks the item as not executed, refreshes the
 * dependent configured and executed flags and asks the owning atom to update its setting status.
 * Running is skipped until the item reports itself configured, after which the result flags are
 * raised again through Notify.
 */
namespace DALMELIO.CognexExt.ViewModels.InnerAtoms;

using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.CognexExt.Models;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;

public class ResultLogicItemViewModel : ViewModel
{
    public ResultLogicItemViewModel(ResultLogicManager manager, ResultLogicItem item)
    {
        Manager = manager;
        Item = item;
        RunCommand = new ButtonCommand("Run", this.OnRunCommandExecuted)
        { Icon = IconEnum.Run_2 };
    }

    public ButtonCommand RunCommand { get; }

    public ResultLogicManager Manager { get; }

    public ResultLogicItem Item { get; }

    public string Id => Item.Id;

    public string InputAId
    {
        get => Item.InputAId;
        set
        {
            if (Item.InputAId != value)
            {
                Item.InputAId = value;
                Item.IsExecuted = false;
                RaisePropertyChanged(nameof(InputAId));
                RaisePropertyChanged(nameof(IsConfiged));
                RaisePropertyChanged(nameof(IsExecuted));
                Manager.Atom.UpdateSettingStatus();
            }
        }
    }

    public string InputBId
    {
        get => Item.InputBId;
        set
        {
            if (Item.InputBId != value)
            {
                Item.InputBId = value;
                Item.IsExecuted = false;
                RaisePropertyChanged(nameof(InputBId));
                RaisePropertyChanged(nameof(IsConfiged));
                RaisePropertyChanged(nameof(IsExecuted));
                Manager.Atom.UpdateSettingStatus();
            }
        }
    }

    public ResultLogicMode Mode
    {
        get => Item.Mode;
        set
        {
            if (Item.Mode != value)
            {
                Item.Mode = value;
                Item.IsExecuted = false;
                RaisePropertyChanged(nameof(Mode));
                RaisePropertyChanged(nameof(IsConfiged));
                RaisePropertyChanged(nameof(IsExecuted));
                // The available data source is built from the item, so its list is read again
                // after the mode changes.
                RaisePropertyChanged(nameof(ItemsSource));
                Manager.Atom.UpdateSettingStatus();
            }
        }
    }

    public bool IsExecuted
    {
        get => Item.IsExecuted;
        set
        {
            if (Item.IsExecuted != value)
            {
                Item.IsExecuted = value;
                RaisePropertyChanged(nameof(IsExecuted));
                Manager.Atom.UpdateSettingStatus();
            }
        }
    }

    public bool Result => Item.Result;

    public bool IsConfiged => Item.IsConfiged;

    /// <summary>
    /// Recomputed on every read through the item's own manager rather than cached.
    /// </summary>
    public List<NameIdPair> ItemsSource => Item.Manager.GetAvailableDataSource(Item);

    /// <summary>
    /// Every value of ResultLogicMode, sorted by underlying value as Enum.GetValues returns them.
    /// </summary>
    public List<ResultLogicMode> ModeItemsSource => ((ResultLogicMode[])Enum.GetValues(typeof(ResultLogicMode))).ToList();

    public void Run()
    {
        // An unconfigured item is not run and raises no notifications, so its previous IsExecuted
        // and Result stay shown.
        if (!this.IsConfiged)
        {
            return;
        }
        this.Item.Run();
        this.Notify();
    }
    private void OnRunCommandExecuted(object obj)
    {
        Run();
    }

    protected override void OnClean()
    {
        base.OnClean();
        RunCommand?.Clean();
    }

    /// <summary>
    /// Raises the flags a run can change; Run calls it after Item.Run, and it can also be called
    /// after the item changes by other means.
    /// </summary>
    public void Notify()
    {
        RaisePropertyChanged(nameof(IsExecuted));
        RaisePropertyChanged(nameof(Result));
        RaisePropertyChanged(nameof(IsConfiged));
    }
}
