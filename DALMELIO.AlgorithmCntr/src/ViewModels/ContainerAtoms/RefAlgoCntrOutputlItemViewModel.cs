using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Windows.Input;
using DALMELIO.Infrastructure.Enums;
using System.Runtime.CompilerServices;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
  /// <summary>
  /// Algorithm container output item view model
  /// </summary>
  public class RefAlgoCntrOutputlItemViewModel : ViewModel, IRefAlgoCntrOutputlItemViewModel
  {
    /// <summary>
    /// Parent flow page this item is on
    /// </summary>
    IFlowPage _flowPage;
    /// <summary>
    /// parent atom that outut item belongs to
    /// </summary>
    IAtom _atom;

    /// <summary>
    /// Input item
    /// </summary>
    RefInputItem _refInputItem;
    
    /// <summary>
    /// Input item reference control view model
    /// </summary>
    private RefAlgoCntrOutputItemControlViewModel _refItemControlViewModel;

    /// <summary>
    /// Data type for non-constant reference
    /// </summary>
    Type _type;

    #region Dependency properties

    /// <summary>
    ///  Parent flow page this item is on.
    /// </summary>
    public IFlowPage FlowPage => _flowPage;

    /// <summary>
    /// If Name of property can be edited 
    /// </summary>
    bool _isNameEditable = true;
    /// <summary>
    /// If show Type selection coresponding with the name property
    /// </summary>
    private bool _showSelectType = true;
    /// <summary>
    /// If name and selType should be displayed in head area
    /// </summary>
    private bool _showHeader = true;

    #endregion

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="atom">Parent atom that output item belongs to</param>
    /// <param name="refInputItem">refInputItem</param>
    /// <param name="flowpage">Parent flow page this item is on</param>
    /// <param name="parent">Output collection view model this item belongs to</param>
    public RefAlgoCntrOutputlItemViewModel( 
      IAtom atom,
      RefInputItem refInputItem,
      IFlowPage flowpage,
      RefAlgoCntrOutputCollectionViewModel parent = null )
    {
      _flowPage = flowpage;
      _atom = atom;
      _type = refInputItem.Type;
      _refInputItem = refInputItem;
      Parent = parent;

      // The control view model is assigned through the property so its RefItemChanged handler gets
      // attached; the description starts as the current name.
      RefItemControlViewModel = new RefAlgoCntrOutputItemControlViewModel( atom, atom.Setting, refInputItem.Item, flowpage ) { Description = Name };

      ChangeTypeCommand = new Command( "ChangeType", OnChangeTypeExecuted );
    }

    /// <summary>
    /// Command to Change the type of reference
    /// </summary>
    public ICommand ChangeTypeCommand { get; }

    /// <summary>
    /// Parent atom that output item belongs to
    /// </summary>
    public IAtom Atom => _atom;

    /// <summary>
    /// Input item
    /// </summary>
    public RefInputItem RefInputItem => _refInputItem;

    /// <summary>
    /// Algo container output view model
    /// </summary>
    public RefAlgoCntrOutputCollectionViewModel Parent { get; }

    /// <summary>
    /// Input item name
    /// </summary>
    public string Name
    {
      get => _refInputItem.Name;
      set
      {
        // Equal names return early, so no setting update and no change notification happen for a
        // no-op assignment.
        if( _refInputItem.Name == value ) return;

        _refInputItem.Name = value;
        // Reference name
        RefItemControlViewModel.Description = value;

        // The atom setting keeps its own copy of the reference name, keyed by the item id, and
        // must be kept in step with the view model.
        Atom.Setting.UpdateRefItemInfo( _refInputItem.Item.Id, value );

        RaisePropertyChanged( nameof( Name ) );
      }
    }

    /// <summary>
    /// Input item type
    /// </summary>
    public Type Type
    {
      get => _type;
      set
      {
        if( _type == value ) return;
        _type = value;
        RaisePropertyChanged( nameof( Type ) );
      }
    }

    /// <summary>
    /// Input item reference control view model
    /// </summary>
    public RefAlgoCntrOutputItemControlViewModel RefItemControlViewModel
    {
      get => _refItemControlViewModel;
      set
      {
        // Detaching from the previous control view model keeps a replaced control from still
        // raising changes through this item.
        if( _refItemControlViewModel is not null )
          _refItemControlViewModel.RefItemChanged -= RefItemControlViewModel_RefItemChanged;

        _refItemControlViewModel = value;

        if( _refItemControlViewModel is not null )
          _refItemControlViewModel.RefItemChanged += RefItemControlViewModel_RefItemChanged;

        RaisePropertyChanged( nameof( RefItemControlViewModel ) );
      }
    }

    /// <summary>
    /// If Name of property can be edited
    /// </summary>
    public bool IsNameEditable
    {
      get => _isNameEditable;
      set
      {
        if( _isNameEditable == value ) return;
        _isNameEditable = value;
        RaisePropertyChanged( nameof( IsNameEditable ) );
      }
    }

    /// <summary>
    /// If show Type selection coresponding with the name property
    /// </summary>
    public bool ShowSelectType
    {
      get => _showSelectType;
      set
      {
        if( _showSelectType == value ) return;
        _showSelectType = value;
        RaisePropertyChanged( nameof( ShowSelectType ) );
      }
    }

    /// <summary>
    /// If name and selType should be displayed in head area
    /// </summary>
    public bool ShowHeader
    {
      get => _showHeader;
      set
      {
        if( _showHeader == value ) return;
        _showHeader = value;
        RaisePropertyChanged( nameof( ShowHeader ) );
      }
    }

    /// <summary>
    /// Update source type to input item.
    /// </summary>
    public (Type oldType, Type newtype) UpdateSourceTypeToInputItem( string id )
    {
      // Only an item still typed as object and given a non-blank id is narrowed; an item that
      // already has a concrete type keeps it.
      if( !string.IsNullOrWhiteSpace( id ) && Type == typeof( object ) )
      {
        Type sourceType = ServiceManager.Instance.GetService<IReferencedDataService>().GetSourceType( id );
        // A source that reports object gives no better type, so nothing changes and (null, null)
        // is returned.
        if( sourceType != typeof( object ) )
        {
          Type oldType = _refInputItem.Type;
          Type = sourceType;
          ChangeType( sourceType, id );
          // The new type is read back from the input item after ChangeType, so the result reflects
          // what the setting actually created.
          Type newType = _refInputItem.Type;

          return (oldType, newType);
        }
      }


      return (null, null);
    }

    /// <summary>
    /// Change reference type
    /// </summary>
    /// <param name="type">New reference type</param>
    /// <param name="sourceId">Referenced data Id</param>
    public void ChangeType( Type type, string sourceId = null )
    {
      // The old type is captured before SetRefItem replaces the underlying item, so the event can
      // report the change.
      Type oldType = _refInputItem.Type;
      var refItem = CreateRefItem( type );
      _refInputItem.SetRefItem( refItem );

      Atom.Setting.SetReference( refItem, sourceId, Name );

      // A new ref item needs a new control view model; assigning through the property rewires the
      // RefItemChanged handler.
      RefItemControlViewModel = CreateRefItemControlViewModel( _atom, refItem, FlowPage );

      RefInputItemChanged?.Invoke( this, RefChangeMode.TypeChanged, new ExtendedValueChangedEventArgs<object>( RefInputItem, oldType, type ) );
    }

    /// <summary>
    /// Rename reference
    /// </summary>
    /// <param name="newName">New reference name</param>
    /// <returns>If rename succeed</returns>
    public bool Rename( string newName )
    {
      string name = Name;
      if( name == newName )
        return true;

      // An empty current or new name is refused, and CancelRename re-raises Name so a bound editor
      // falls back to the stored name.
      if( string.IsNullOrEmpty( name ) || string.IsNullOrEmpty( newName ) )
      {
        CancelRename();
        return false;
      }

      if( Atom is IAtomDataItem atom && !atom.CanRename( newName ) )
      {
        CancelRename();
        return false;
      }

      // With no parent collection there is nothing to check for duplicates, so only the atom's own
      // rule applies.
      if( Parent is null )
      {
        Name = newName;
        RefInputItemChanged?.Invoke( this, RefChangeMode.Renamed, new ExtendedValueChangedEventArgs<object>( RefInputItem, name, newName ) );
        return true;
      }

      // Names must be unique within the parent collection, because the collection finds items by
      // name when removing, moving and renaming.
      if( Parent.OutputViewModels.Any( x => x.RefInputItem.Name == newName ) )
      {
        CancelRename();
        return false;
      }
      else
      {
        Name = newName;
        RefInputItemChanged?.Invoke( this, RefChangeMode.Renamed, new ExtendedValueChangedEventArgs<object>( RefInputItem, name, newName ) );
        return true;
      }

    }

    /// <summary>
    /// Cancel Rename this reference 
    /// </summary>
    public void CancelRename()
    {
      // The stored name is unchanged; raising the notification makes bindings reread it and drop
      // the rejected edit.
      RaisePropertyChanged( nameof( Name ) );
    }

    void OnChangeTypeExecuted( object obj )
    {
      if( obj is ValueChangedEventArgs<Type> eventArg )
      {
        // Both old and new values must be set, so a change that starts from or ends at null is
        // ignored.
        if( eventArg.OldValue != null && eventArg.NewValue != null )
          ChangeType( eventArg.NewValue );
      }
    }

    private RefItemBase CreateRefItem( Type type )
    {
      // The new ref item keeps the input item's id, so only its type changes.
      return Atom.Setting.CreateRefItem( _refInputItem.Id, type, null );
    }

    private RefAlgoCntrOutputItemControlViewModel CreateRefItemControlViewModel( IAtom atom, RefItemBase refItem, IFlowPage flowPage )
    {
      return new RefAlgoCntrOutputItemControlViewModel( atom, atom.Setting, refItem, flowPage );
    }

    private void RefItemControlViewModel_RefItemChanged( object sender, RefChangeMode mode, ValueChangedEventArgs<object> e )
    {
      if( mode == RefChangeMode.SourceId )
      {
        if( e.NewValue is string newId )
        {
          // A new id can narrow an object-typed item to the source type; that type change is
          // reported before the id change.
          var (oldType, newType) = UpdateSourceTypeToInputItem( newId );

          if( oldType != newType )
          {
            RefInputItemChanged?.Invoke( this, RefChangeMode.TypeChanged, new ExtendedValueChangedEventArgs<object>( RefInputItem, oldType, newType ) );
          }

          string oldId = ( e.OldValue as string );

          RefInputItemChanged?.Invoke( this, RefChangeMode.SourceId, new ExtendedValueChangedEventArgs<object>( RefInputItem, oldId, newId ) );
        }
      }
    }


    /// <summary>
    /// Clean up personal resources
    /// </summary>
    protected override void OnClean()
    {
      base.OnClean();

      // The handler is detached after the control is cleaned, so no change from it reaches this
      // item afterwards.
      if( _refItemControlViewModel is not null )
      {
        _refItemControlViewModel.Clean();
        _refItemControlViewModel.RefItemChanged -= RefItemControlViewModel_RefItemChanged;
      }
    }


    /// <summary>
    /// Reference input item type changed event
    /// </summary>
    public event RefChangedEventHandler RefInputItemChanged;

  }
}
