/*
 * Backs one output entry of a reference group: it wraps a RefInputItem for an IAtomGroup and owns
 * a child RefGroupOutputItemControlViewModel. Renames and type changes are pushed into the atom's
 * Setting, cast to IReferencable, so Setting must implement that interface. A type change can come
 * from ChangeTypeCommand or from a source-id change reported by the child. Both paths end in
 * ChangeType, which builds a new ref item, registers it, swaps the child view model and raises
 * RefInputItemChanged. OnClean cleans the child and unsubscribes from it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Collections;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class RefGroupOutputlItemViewModel: ViewModel
    {
        #region Fields

        private IAtomGroup _atom;
        private RefInputItem _refInputItem;
        private RefGroupOutputItemControlViewModel _refItemControlViewModel;
        /// <summary>
        /// Starts as the item's type but is stored separately; setting Type alone does not rebuild
        /// the ref item, only ChangeType does that.
        /// </summary>
        private Type _type;
        private bool _isNameEditable = true;
        private bool _showSelectType = true;
        private bool _showHeader = true;

        #endregion

        #region Constructors

        #endregion
        /// <summary>
        /// Parent may be null; Rename then skips the check for duplicate sibling names.
        /// </summary>
        public RefGroupOutputlItemViewModel(IAtomGroup atom, RefInputItem refInputItem, RefGroupOutputCollectionViewModel parent = null)
        {
            _atom = atom;
            _type = refInputItem.Type;
            // Must be assigned before the child view model below, because its Description reads
            // Name from this item.
            _refInputItem = refInputItem;
            Parent = parent;

            // Assigning through the property rather than the field subscribes this view model to
            // the child's RefItemChanged.
            RefItemControlViewModel = new RefGroupOutputItemControlViewModel(atom, atom.Setting, refInputItem.Item)
            {
                Description = Name,
            };

            ChangeTypeCommand = new Command("ChangeType", OnChangeTypeExecuted);
        }

        #region Properties


        public ICommand ChangeTypeCommand { get; }

        public IAtom Atom => _atom;

        public RefInputItem RefInputItem => _refInputItem;

        public RefGroupOutputCollectionViewModel Parent { get; }

        public string Name
        {
            get => _refInputItem.Name;
            set
            {
                // Unchanged names return early, so no Setting update and no notification happen.
                if (_refInputItem.Name == value)
                {
                    return;
                }
                _refInputItem.Name = value;
                RefItemControlViewModel.Description = value;
                // Keeps Setting in step with the new name, keyed by the wrapped item's Id.
                var model2 = (IReferencable)Atom.Setting;
                model2.UpdateRefItemInfo(_refInputItem.Item.Id, value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Only stores the value and notifies; the RefInputItem keeps its old type unless
        /// ChangeType is also called.
        /// </summary>
        public Type Type
        {
            get => _type;
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        public RefGroupOutputItemControlViewModel RefItemControlViewModel
        {
            get => _refItemControlViewModel;
            set
            {
                // Detaches from the old child so a replaced child no longer triggers source-id
                // handling here.
                if (_refItemControlViewModel != null)
                {
                    _refItemControlViewModel.RefItemChanged -= RefItemControlViewModel_RefItemChanged;
                }
                _refItemControlViewModel = value;
                if (_refItemControlViewModel != null)
                {
                    _refItemControlViewModel.RefItemChanged += RefItemControlViewModel_RefItemChanged;
                }
                RaisePropertyChanged(nameof(RefItemControlViewModel));
            }
        }

        public bool IsNameEditable
        {
            get => _isNameEditable;
            set
            {
                if (_isNameEditable == value)
                {
                    return;
                }
                _isNameEditable = value;
                RaisePropertyChanged(nameof(IsNameEditable));
            }
        }

        public bool ShowSelectType
        {
            get => _showSelectType;
            set
            {
                if (_showSelectType == value)
                {
                    return;
                }
                _showSelectType = value;
                RaisePropertyChanged(nameof(ShowSelectType));
            }
        }

        public bool ShowHeader
        {
            get => _showHeader;
            set
            {
                if (_showHeader == value)
                {
                    return;
                }
                _showHeader = value;
                RaisePropertyChanged(nameof(ShowHeader));
            }
        }

        /// <summary>
        /// Read from the service on each access and not cached, so UpdateRuntimeStatus only needs
        /// to raise a notification for bindings to re-read it.
        /// </summary>
        public bool IsRuntime { get { return ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Stopped; } }
        public void UpdateRuntimeStatus()
        {
            RaisePropertyChanged(nameof(IsRuntime));
        }

        #endregion

        #region Events

        public event RefChangedEventHandler RefInputItemChanged;

        #endregion

        #region Public Methods
        /// <summary>
        /// Acts only while Type is still object and the id is not blank. Returns the item's type
        /// before and after the change, or (null, null) when nothing was changed. ChangeType also
        /// raises its own Type event.
        /// </summary>
        public (Type OldType, Type NewType) UpdateSourceTypeToInputItem(string id)
        {
            if (!string.IsNullOrWhiteSpace(id) && Type == typeof(object))
            {
                var viewType = ServiceManager.Instance.GetService<IReferencedDataService>().GetSourceType(id);
                // A source that also reports object gives no better type, so the item is left as
                // it is.
                if (viewType != typeof(object))
                {
                    var oldType = _refInputItem.Type;
                    Type = viewType;
                    ChangeType(viewType, id);
                    var newType = _refInputItem.Type;
                    return (oldType, newType);
                }
            }
            return (null, null);
        }
        /// <summary>
        /// Replaces the wrapped ref item with a new one of the given type and registers it with
        /// sourceId and the current Name. It then swaps the child view model; the property setter
        /// moves the event subscription. Event args carry the item with its old and new type.
        /// </summary>
        public void ChangeType(Type type, string sourceId = null)
        {
            var oldType = _refInputItem.Type;
            var refItem = CreateRefItem(type);
            _refInputItem.SetRefItem(refItem);

            var model = (IReferencable)Atom.Setting;
            model.SetReference(refItem, sourceId, Name);

            RefItemControlViewModel = CreateRefItemControlViewModel(_atom, refItem);

            RefInputItemChanged?.Invoke(this, RefChangeMode.Type, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldType, type));
        }

        /// <summary>
        /// Rename can be cancelled
        /// </summary>
        public bool Rename(string newName)
        {
            // Checks run in order: an equal name succeeds with no event; an empty old or new name
            // fails; the atom may refuse the name; with no parent the name is applied. Otherwise
            // the name must be unused by every entry in Parent.OutputViewModels, which includes
            // this one, but equal names have already returned true.
            var oldName = Name;
            if (oldName == newName)
            {
                return true; //no need to apply changes into code
            }
            if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
            {
                // Each failed case raises a Name notification so the edited cell shows the old
                // name again.
                CancelRename();
                return false;
            }

            if (Atom is IAtomDataItem atomDataItem && !atomDataItem.CanRename(newName))
            {
                CancelRename();
                return false;
            }

            if (Parent == null)
            {
                Name = newName;
                RefInputItemChanged?.Invoke(this, RefChangeMode.Renamed, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldName, newName));
                return true;
            }
            if (Parent.OutputViewModels.Any(x => x.RefInputItem.Name == newName))
            {
                CancelRename();
                return false;
            }
            Name = newName;
            RefInputItemChanged?.Invoke(this, RefChangeMode.Renamed, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldName, newName));
            return true;
        }

        public void CancelRename()
        {
            //just raise a name change to trigger recover in textcell
            RaisePropertyChanged(nameof(Name));
        }


        #endregion

        #region Event Handlers

        private void OnChangeTypeExecuted(object obj)
        {
            // Ignores parameters that are not ValueChangedEventArgs<Type> or that lack an old or
            // new type; the change is made with no source id.
            if (!(obj is ValueChangedEventArgs<Type> e) || e.OldValue == null || e.NewValue == null)
            {
                return;
            }
            ChangeType(e.NewValue);
        }

        #endregion

        #region Create RefItemContorlViewModel
        private RefItemBase CreateRefItem(Type type)
        {
            var model = (IReferencable)Atom.Setting;
            // Reuses the current item's Id so the rebuilt item keeps the same reference identity.
            var refId = _refInputItem.Id;
            var refItem = model.CreateRefItem(
                                    refId,
                                    type,
                                    null);
            return refItem;
        }

        private RefGroupOutputItemControlViewModel CreateRefItemControlViewModel(IAtomGroup atom, RefItemBase refItem)
        {
            return new RefGroupOutputItemControlViewModel(atom, atom.Setting, refItem);
        }

        private void RefItemControlViewModel_RefItemChanged(object sender, RefChangeMode mode, ValueChangedEventArgs<object> e)
        {
            // Only source-id changes are handled; other modes from the child are ignored.
            if (mode == RefChangeMode.SourceId)
            {
                if (e.NewValue is string viewId)
                {
                    // Choosing a source may give an untyped entry a concrete type; the Type event
                    // is forwarded only when the type really changed.
                    var (oldType, newType) = UpdateSourceTypeToInputItem(viewId);
                    if (oldType != newType)
                    {
                        RefInputItemChanged?.Invoke(this, RefChangeMode.Type, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldType, newType));
                    }
                    // The previous id is null when the old value was not a string.
                    var preViewId = e.OldValue as string;
                    RefInputItemChanged?.Invoke(this, RefChangeMode.SourceId, new ExtendedValueChangedEventArgs<object>(RefInputItem, preViewId, viewId));
                }
            }
        }



        #endregion  

        protected override void OnClean()
        {
            base.OnClean();
            // Unsubscribes after cleaning so the child raises no more events into this view model.
            if (_refItemControlViewModel != null)
            {
                _refItemControlViewModel.Clean();
                _refItemControlViewModel.RefItemChanged -= RefItemControlViewModel_RefItemChanged;
            }
        }
    }
}
