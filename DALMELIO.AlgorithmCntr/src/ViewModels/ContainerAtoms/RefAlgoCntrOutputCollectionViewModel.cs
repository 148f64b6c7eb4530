using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
  /// <summary>
  /// Algorithm container output item view models collection
  /// </summary>
  public class RefAlgoCntrOutputCollectionViewModel : ViewModel
  {
    private bool isRuntime;
    /// <summary>
    /// Default name for new added output item
    /// </summary>
    public string DefaultName { get; set; } = "Item";

    /// <summary>
    /// If output can be remvoed
    /// </summary>
    public bool CanRemoveInput { get; set; } = true;


    /// <summary>
    /// Can add output item
    /// </summary>
    public bool CanAddInput { get; set; } = true;

    /// <summary>
    /// Parent flow page this item is on
    /// </summary>
    IFlowPage _flowPage;
    /// <summary>
    /// parent atom that outut item belongs to
    /// </summary>
    IAtom _atom;

    /// <summary>
    /// Output view model collection
    /// </summary>
    private ObservableCollection<RefAlgoCntrOutputlItemViewModel> _outputViewModels;
    /// <summary>
    /// Output items
    /// </summary>
    private IList<RefInputItem> _outputItems;

    /// <summary>
    /// Selected outputItem
    /// </summary>
    private RefAlgoCntrOutputlItemViewModel _selectedItem;

    /// <summary>
    /// If items could be moved freely
    /// </summary>
    private bool _movable;

    /// <summary>
    /// Input Default exaple type
    /// </summary>
    private Type _defaultType = typeof( string );

    /// <summary>
    /// If show Type selection coresponding with each reference's name property
    /// </summary>
    private bool _showSelectType = true;

    /// <summary>
    /// If show headers coresponding with each reference's name property, if false, all references' name and selType would not be shown
    /// </summary>
    private bool _showHeader = true;

    /// <summary>
    /// If name of references of this viewmodel can be edited
    /// </summary>
    private bool _isNameEditable = true;

    /// <summary>
    /// Output title
    /// </summary>
    private string _title = TranslateHelper.Translate( "CommonControl.Output" );


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="atom">Atom owns the item view</param>
    /// <param name="inputItems">Input reference data collection</param>
    /// <param name="flowpage">FlowPage owns the item</param>
    public RefAlgoCntrOutputCollectionViewModel( IAtom atom, IList<RefInputItem> inputItems, IFlowPage flowpage )
    {
      // The caller's list is kept, not copied, so adds, removes and moves here also change the
      // atom's own collection.
      _flowPage = flowpage;
      _atom = atom;
      _outputItems = inputItems;
      // Item view models take the collection's current display flags; all three start true at this
      // point.
      _outputViewModels = new ObservableCollection<RefAlgoCntrOutputlItemViewModel>( inputItems.Select( x => new
        RefAlgoCntrOutputlItemViewModel( atom, x, flowpage, this )
      { ShowSelectType = _showSelectType, ShowHeader = _showHeader, IsNameEditable = _isNameEditable } ) );

      foreach( var ovm in _outputViewModels )
      {
        ovm.RefInputItemChanged += OnRefOutputItemChanged;
      }

      AddCommand = new ButtonCommand( "Add", OnAddExecuted ) { IsShowText = false, Icon = IconEnum.PlusAdd, Description = Translate( "Add" ) };
      RemoveCommand = new ButtonCommand( "Remove", OnRemoveExecuted ) { IsShowText = false, Icon = IconEnum.Minus, Description = Translate( "Remove" ) };
      MoveForewardCommand = new ButtonCommand( "MoveForeward", OnMoveForewardExecuted ) { IsShowText = false, Icon = IconEnum.TriangleUp, Description = Translate( "Foreward" ) };
      MoveBackwardCommand = new ButtonCommand( "MoveBackward", OnMoveBackwardExecuted ) { IsShowText = false, Icon = IconEnum.TriangleDown, Description = Translate( "Backward" ) };
      AddMultiOutputExCommand = new ButtonCommand( "AlgoCntr.AddMulitOutput", AddMultiOutputEX ) { Icon = IconEnum.Reference1, IsShowText = false };

      // Reading the status once after subscribing sets IsRuntime right away instead of waiting for
      // the first status change.
      ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += AtomSettingConstantViewModel_StatusChanged;
      AtomSettingConstantViewModel_StatusChanged( null, null );
    }

    private void AtomSettingConstantViewModel_StatusChanged( object sender, EventArgs e )
    {
      // Any status other than Offline counts as runtime.
      IsRuntime = ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Offline;
    }

    private void AddMultiOutputEX( object obj )
    {
      if( obj is IList<SelectableReferenceTreeData> selectedItems )
      {
        foreach( var treeData in selectedItems )
        {
          // Each selected tree entry becomes a new output item using the entry's type, and is then
          // bound to the entry's id.
          var refHolder = AddOutputItem( treeData.Type );
          ( _atom as AtomAlgoCntr )?.MySetting.SetReference( refHolder.Item, treeData.Id, "" );
          // Added is raised by AddOutputItem; IdChanged follows so listeners also learn the
          // binding.
          RefInputItemChanged?.Invoke( this, RefChangeMode.SourceId, new ExtendedValueChangedEventArgs<object>( refHolder, null, treeData.Id ) );
        }
      }
    }

    /// <summary>
    /// Atoms on the parent flow page
    /// </summary>
    public IEnumerable<IAtom> ContainerAtoms => FlowPage.Atoms;

    /// <summary>
    /// Parent flow page this item is on
    /// </summary>
    public IFlowPage FlowPage => _flowPage;

    /// <summary>
    /// Add new output item command
    /// </summary>
    public ICommand AddCommand { get; }

    /// <summary>
    /// Remove output item command
    /// </summary>
    public ICommand RemoveCommand { get; }

    /// <summary>
    /// Move output item forward command
    /// </summary>
    public ICommand MoveForewardCommand { get; }

    /// <summary>
    /// Move output item backward command
    /// </summary>
    public ICommand MoveBackwardCommand { get; }

    /// <summary>
    /// Parent atom contains element contained in a specific module
    /// </summary>
    public IAtom Atom => _atom;
    /// <summary>
    /// Multi output port value export method command
    /// </summary>
    public ButtonCommand AddMultiOutputExCommand { get; set; }

    /// <summary>
    /// Output view model collection
    /// </summary>
    public ObservableCollection<RefAlgoCntrOutputlItemViewModel> OutputViewModels
    {
      get => _outputViewModels;
      set
      {
        _outputViewModels = value;
        RaisePropertyChanged( nameof( OutputViewModels ) );
      }
    }

    /// <summary>
    /// Alias for OutputViewModels
    /// </summary>
    public ObservableCollection<RefAlgoCntrOutputlItemViewModel> InputViewModels
    {
      // Shares its backing field with OutputViewModels; setting either changes both, but only the
      // name that was set is notified.
      get => _outputViewModels;
      set
      {
        _outputViewModels = value;
        RaisePropertyChanged( nameof( InputViewModels ) );
      }
    }

    /// <summary>
    /// Default type
    /// </summary>
    public Type DefaultType
    {
      get => _defaultType;
      set
      {
        if( _defaultType == value )
          return;
        _defaultType = value;
        RaisePropertyChanged( nameof( DefaultType ) );
      }
    }

    /// <summary>
    /// If Name and type selector are enabled
    /// </summary>
    public bool IsNameEditable
    {
      get => _isNameEditable;
      set
      {
        if( _isNameEditable == value )
          return;

        _isNameEditable = value;
        RaisePropertyChanged( nameof( IsNameEditable ) );

        // The new flag is pushed to every existing item; items added later get it from
        // InsertOutputItem.
        foreach( var ovm in _outputViewModels )
        {
          ovm.IsNameEditable = IsNameEditable;
        }
      }
    }

    /// <summary>
    /// If show Type selection coresponding with each reference's name property
    /// </summary>
    public bool ShowSelectType
    {
      get => _showSelectType;
      set
      {
        if( _showSelectType == value )
          return;
        _showSelectType = value;
        RaisePropertyChanged( nameof( ShowSelectType ) );

        foreach( var ovm in _outputViewModels )
        {
          ovm.ShowSelectType = ShowSelectType;
        }
      }
    }

    /// <summary>
    /// If show headers coresponding with each reference's name property, if false, all references' name and selType would not be shown
    /// </summary>
    public bool ShowHeader
    {
      get => _showHeader;
      set
      {
        if( _showHeader == value )
          return;
        _showHeader = value;
        RaisePropertyChanged( nameof( ShowHeader ) );

        foreach( var ovm in _outputViewModels )
        {
          ovm.ShowHeader = ShowHeader;
        }
      }
    }

    /// <summary>
    /// Output title
    /// </summary>
    public string Title
    {
      get => _title;
      set
      {
        if( _title == value )
          return;
        _title = value;
        RaisePropertyChanged( nameof( Title ) );
      }
    }

    /// <summary>
    /// Selected outputItem
    /// </summary>
    public RefAlgoCntrOutputlItemViewModel SelectedItem
    {
      get => _selectedItem;
      set
      {
        if( _selectedItem == value )
          return;

        _selectedItem = value;
        RaisePropertyChanged( nameof( SelectedItem ) );
      }
    }

    /// <summary>
    /// If items could be moved freely
    /// </summary>
    public bool Movable
    {
      get => _movable;
      set
      {
        if( _movable == value ) return;

        _movable = value;
        RaisePropertyChanged( nameof( Movable ) );

      }
    }

    public bool IsRuntime
    {
      get => isRuntime;
      set
      {
        // No equality check, so every status change raises a notification even when the value
        // stays the same.
        isRuntime = value;
        RaisePropertyChanged( nameof( IsRuntime ) );
      }
    }

    /// <summary>
    /// Add output item
    /// </summary>
    /// <param name="t">Data reference type, default type if null</param>
    /// <returns>Added output item</returns>
    public RefInputItem AddOutputItem( Type t = null )
    {
      // Appends at the end with the first free generated name; a null type falls back to
      // DefaultType.
      return InsertOutputItem( OutputViewModels.Count, GenerateNewName(), t == null ? _defaultType : t );
    }

    /// <summary>
    /// Add output item
    /// </summary>
    /// <param name="name">Item name</param>
    /// <param name="type">Data reference type</param>
    /// <returns>Added output item</returns>
    public RefInputItem AddOutputItem( string name, Type type )
    {
      return InsertOutputItem( OutputViewModels.Count, name, type );
    }

    /// <summary>
    /// Insert output item
    /// </summary>
    /// <param name="index">Index to insert</param>
    /// <param name="name">Item name</param>
    /// <param name="type">Data reference type</param>
    /// <returns>added output item</returns>
    public RefInputItem InsertOutputItem( int index, string name, Type type )
    {
      var refInputItem = Atom.Setting.CreateRefInputItem( name, type );

      var ovm = new RefAlgoCntrOutputlItemViewModel( _atom, refInputItem, FlowPage, this )
      { ShowSelectType = _showSelectType, ShowHeader = _showHeader, IsNameEditable = _isNameEditable };
      // The view model is inserted at the same index as the model item, keeping both lists in the
      // same order.
      OutputViewModels.Insert( index, ovm );
      ovm.RefInputItemChanged += OnRefOutputItemChanged;

      // The setting may already have put the new item into the shared list, and the check stops it
      // from being added twice.
      if( !_outputItems.Contains( refInputItem ) )
      {
        _outputItems.Insert( index, refInputItem );
      }

      RefInputItemChanged?.Invoke( this, RefChangeMode.Added, new ExtendedValueChangedEventArgs<object>( refInputItem, null, refInputItem ) );

      return refInputItem;
    }

    /// <summary>
    /// Remove output item
    /// </summary>
    /// <param name="refInputItem">Item to remove</param>
    public void RemoveOutputItem( RefInputItem refInputItem )
    {
      // Items are matched by name, not by reference, so this relies on names being unique.
      var refInputItemvm = OutputViewModels.FirstOrDefault( x => x.RefInputItem.Name == refInputItem.Name );
      if( refInputItemvm != null )
      {
        OutputViewModels.Remove( refInputItemvm );
        refInputItemvm.RefInputItemChanged -= OnRefOutputItemChanged;
        // The reference is removed from the setting only when the item is in the model list.
        if( _outputItems.Contains( refInputItem ) )
        {
          Atom.Setting.RemoveReference( refInputItem.Item );
          _outputItems.Remove( refInputItem );
        }

        RefInputItemChanged?.Invoke( this, RefChangeMode.Removed, new ExtendedValueChangedEventArgs<object>( refInputItem, refInputItem, null ) );
      }
    }

    /// <summary>
    /// Move output item forward
    /// </summary>
    /// <param name="refInputItem">Item to move</param>
    /// <returns>Old index and new index</returns>
    public (int oldIndex, int newIndex) MoveForeword( RefInputItem refInputItem )
    {
      var outputItem = OutputViewModels.FirstOrDefault( x => x.RefInputItem.Name == refInputItem.Name );
      if( outputItem != null )
      {
        int index = OutputViewModels.IndexOf( outputItem );
        // The first item cannot move forward; (-1, -1) means nothing moved, and also comes back
        // when no item has the name.
        if( index > 0 )
        {
          MoveOutputItem( index, index - 1 );
          RefInputItemChanged?.Invoke( this, RefChangeMode.Moved, new ExtendedValueChangedEventArgs<object>( refInputItem, index, index - 1 ) );

          return (index, index - 1);
        }
      }

      return (-1, -1);
    }

    /// <summary>
    /// Move output item backward
    /// </summary>
    /// <param name="refInputItem">Item to move </param>
    /// <returns>Old index and new index</returns>
    public (int oldIndex, int newIndex) MoveBackword( RefInputItem refInputItem )
    {
      var outputItem = OutputViewModels.FirstOrDefault( x => x.RefInputItem.Name == refInputItem.Name );
      if( outputItem != null )
      {
        int index = OutputViewModels.IndexOf( outputItem );
        // The last item cannot move backward.
        if( index < OutputViewModels.Count - 1 )
        {
          MoveOutputItem( index, index + 1 );
          RefInputItemChanged?.Invoke( this, RefChangeMode.Moved, new ExtendedValueChangedEventArgs<object>( refInputItem, index, index + 1 ) );

          return (index, index + 1);
        }
      }

      return (-1, -1);
    }

    /// <summary>
    /// Move output item
    /// </summary>
    /// <param name="oldIndex">Origional index</param>
    /// <param name="newIndex">New index</param>
    public void MoveOutputItem( int oldIndex, int newIndex )
    {
      // Moving by remove and insert keeps both lists in the same order; for example with A,B,C,
      // moving index 2 to 0 gives C,A,B.
      var item = OutputViewModels[oldIndex];
      OutputViewModels.Remove( item );
      OutputViewModels.Insert( newIndex, item );

      _outputItems.Remove( item.RefInputItem );
      _outputItems.Insert( newIndex, item.RefInputItem );
    }

    /// <summary>
    /// Rename output item
    /// </summary>
    /// <param name="refInputItem">Item to rename</param>
    /// <param name="oldName">Origional name</param>
    /// <param name="newName">New name</param>
    /// <returns>If rename succeed</returns>
    public bool RenameOutputItem( RefInputItem refInputItem, string oldName, string newName )
    {
      var outputItem = OutputViewModels.FirstOrDefault( x => x.RefInputItem.Name == oldName );
      // No item with the old name counts as success, so a caller treats a missing item as already
      // renamed.
      return outputItem == null ? true : outputItem.Rename( newName );
    }

    /// <summary>
    /// Add empty output item
    /// </summary>
    /// <param name="obj">Not used</param>
    void OnAddExecuted( object obj )
    {
      AddOutputItem();
    }

    /// <summary>
    /// Remove output item
    /// </summary>
    /// <param name="obj">the object would be removed</param>
    void OnRemoveExecuted( object obj )
    {
      if( obj is RefAlgoCntrOutputlItemViewModel ovm )
      {
        RemoveOutputItem( ovm.RefInputItem );
      }
    }

    /// <summary>
    /// Move outputItem forward handler
    /// </summary>
    /// <param name="obj">Not used</param>
    void OnMoveForewardExecuted( object obj )
    {
      // The selection is saved and restored, because removing and reinserting the item can clear
      // it in a bound list control.
      RefAlgoCntrOutputlItemViewModel visSelected = SelectedItem;
      var selected = SelectedItem;
      if( selected != null )
      {
        MoveForeword( selected.RefInputItem );
        SelectedItem = visSelected;
      }
    }

    /// <summary>
    /// Move outputItem backward handler
    /// </summary>
    /// <param name="obj">Not used</param>
    void OnMoveBackwardExecuted( object obj )
    {
      RefAlgoCntrOutputlItemViewModel visSelected = SelectedItem;
      var selected = SelectedItem;
      if( selected != null )
      {
        MoveBackword( selected.RefInputItem );
        SelectedItem = visSelected;
      }
    }

    /// <summary>
    /// Gererate a item name
    /// </summary>
    /// <returns>New item name</returns>
    private string GenerateNewName()
    {
      int index = 1;
      // Finds the smallest free suffix; for example with Item1 and Item3 present, Item2 is chosen.
      while( _outputItems.Any( x => x.Name == DefaultName + index.ToString() ) )
      {
        index++;
      }

      return DefaultName + index.ToString();
    }

    private void OnRefOutputItemChanged( object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e )
    {
      // Item events are forwarded with the item as sender, so listeners see both item and
      // collection changes through one event.
      RefInputItemChanged?.Invoke( sender, mode, e );
    }

    /// <summary>
    /// Clean up personal resources
    /// </summary>
    protected override void OnClean()
    {
      base.OnClean();
      // The service outlives this view model, so it must unsubscribe to stop the service from
      // holding it and calling it later.
      ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= AtomSettingConstantViewModel_StatusChanged;
      foreach( var ovm in _outputViewModels )
      {
        ovm.RefInputItemChanged -= OnRefOutputItemChanged;
        ovm.Clean();
      }
    }
    #region Translate

    /// <summary>
    /// Translate key to display value
    /// </summary>
    /// <param name="key">key</param>
    /// <returns>display value</returns>
    private string Translate( string key )
    {
      return TranslateHelper.Translate( "CommonControl." + key );
    }

    #endregion

    /// <summary>
    /// Output item changed event
    /// </summary>
    public event RefChangedEventHandler RefInputItemChanged;


  }
}
