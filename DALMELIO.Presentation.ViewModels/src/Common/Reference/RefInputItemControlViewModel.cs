/*
 * Wraps one RefInputItem for display and editing. It exposes the item's name, type and compatible
 * types, owns an inner RefItemControlViewModel for the referenced source, and reports changes
 * through RefInputItemChanged with the item as subject. Derived classes create the inner control
 * and must call Initialize. Source-id and value changes from the inner control are forwarded. When
 * a source is picked for an input typed object, the input takes on the source's type, and
 * ChangeType rebuilds the inner control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public abstract class RefInputItemControlViewModel : ViewModel
    {
        /// <summary>
        /// Raised for Type, SourceId and Value changes, always with RefInputItem as the event's
        /// subject.
        /// </summary>
        public event RefChangedEventHandler RefInputItemChanged;

        public ICommand ChangeTypeCommand { get; }
        public IInputSetting Setting { get; }

        protected RefInputItem _refInputItem;
        public RefInputItem RefInputItem => _refInputItem;

        /// <summary>
        /// Renaming updates the model, the inner control's description and the name that Setting
        /// stores under the item's Id. The inner control is used without a null check, so
        /// Initialize must have run first.
        /// </summary>
        public string Name
        {
            get => _refInputItem.Name;
            set
            {
                if (_refInputItem.Name == value)
                {
                    return;
                }
                _refInputItem.Name = value;
                RefItemControlViewModel.Description = value;
                Setting.UpdateRefItemInfo(_refInputItem.Item.Id, value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Taken from the model once in the constructor; after that only the setter changes it, and
        /// ChangeType does not update it.
        /// </summary>
        private Type _type;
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

        private RefItemControlViewModel _refItemControlViewModel;
        /// <summary>
        /// Moves the RefItemChanged subscription from the old control to the new one, so a replaced
        /// control stops sending events here.
        /// </summary>
        public RefItemControlViewModel RefItemControlViewModel
        {
            get => _refItemControlViewModel;
            set
            {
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

        private bool _isNameEditable = true;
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

        private bool _showSelectType = true;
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
        private bool _showHeader = true;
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

        private bool _canSelectType = true;
        public bool CanSelectType
        {
            get => _canSelectType;
            set
            {
                if (_canSelectType == value)
                {
                    return;
                }

                _canSelectType = value;
                RaisePropertyChanged(nameof(CanSelectType));
            }
        }

        /// <summary>
        /// There is no backing field: reads and writes go straight to the model item.
        /// </summary>
        public IList<Type> CompatibleTypes
        {
            get { return RefInputItem.CompatibleTypes; }
            set { RefInputItem.CompatibleTypes = value; }
        }

        public bool IsRuntime
        {
            get
            {
                var service = ServiceManager.Instance.GetService<IZalnovioService>();
                return service.Status != RunningStatus.MANUAL;
            }
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps a single handler attached.
        /// </summary>
        public RefInputItemControlViewModel(IInputSetting setting, RefInputItem refInputItem)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            }
            Setting = setting;
            _type = refInputItem.Type;
            _refInputItem = refInputItem;
            ChangeTypeCommand = new Command("ChangeType", OnChangeTypeExecuted);
        }

        abstract protected RefItemControlViewModel CreateRefItemControlViewModel();

        /// <summary>
        /// Derived classes call this to create the inner control, which the Name setter then uses.
        /// </summary>
        protected void Initialize()
        {
            RefItemControlViewModel = CreateRefItemControlViewModel();
        }

        /// <summary>
        /// Only an input currently typed object takes on the type of its new source, and only when
        /// that source type is not object as well. For example, if Type is object and the service
        /// reports int for the id, Type becomes int, ChangeType rebuilds the item for int, and the
        /// pair holds the model's type before and after. Blank ids and every other case return
        /// (null, null).
        /// </summary>
        public (Type oldType, Type NewType) UpdateSourceTypeToInputItem(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return (null, null);
            }
            if (Type == typeof(object))
            {
                var referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
                var sourceType = referencedDataService.GetSourceType(id);
                if (sourceType != typeof(object))
                {
                    var oldType = _refInputItem.Type;
                    Type = sourceType;
                    ChangeType(sourceType, id);
                    var newType = _refInputItem.Type;
                    return (oldType, newType);
                }
            }
            return (null, null);
        }


        /// <summary>
        /// Replaces the model's reference item with a new one of the given type and links it to
        /// sourceId, which is null when called from the type command, under the current Name. It
        /// then cleans and rebuilds the inner control and raises Type with the old model type and
        /// the requested type.
        /// </summary>
        public void ChangeType(Type type, string sourceId = null)
        {
            var oldType = _refInputItem.Type;
            var refItem = CreateRefItem(type);
            refItem.CompatibleTypes = CompatibleTypes;
            _refInputItem.SetRefItem(refItem);
            Setting.SetReference(refItem, sourceId, Name);
            RefItemControlViewModel?.Clean();
            RefItemControlViewModel = CreateRefItemControlViewModel();
            RefInputItemChanged?.Invoke(this, RefChangeMode.Type, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldType, type));
        }

        /// <summary>
        /// Acts only when both the old and new types are present; the parameter must be a
        /// ValueChangedEventArgs of Type.
        /// </summary>
        private void OnChangeTypeExecuted(object obj)
        {
            if (obj is ValueChangedEventArgs<Type> e)
            {
                if (e.OldValue != null && e.NewValue != null)
                {
                    ChangeType(e.NewValue);
                }
            }
        }

        /// <summary>
        /// The new reference item is created under the input's own Id.
        /// </summary>
        private RefItemBase CreateRefItem(Type type)
        {
            return Setting.CreateRefItem(_refInputItem.Id, type);
        }

        protected void NotifyRefItemChanged(RefChangeMode mode, object oldValue, object newValue)
        {
            RefInputItemChanged?.Invoke(this, mode, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldValue, newValue));
        }

        public abstract bool Rename(string newName);

        /// <summary>
        /// Announces Name again without changing it, so bound views read the model's name again and
        /// drop the edited text.
        /// </summary>
        public void CancelRename()
        {
            RaisePropertyChanged(nameof(Name));
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsRuntime));
        }

        /// <summary>
        /// Only SourceId and Value changes are forwarded, and other modes are dropped. A SourceId
        /// change whose new value is not a string is also dropped.
        /// </summary>
        private void RefItemControlViewModel_RefItemChanged(object sender, RefChangeMode mode, ValueChangedEventArgs<object> e)
        {
            switch (mode)
            {
                case RefChangeMode.SourceId:
                    {
                        //Try to update type
                        if (e.NewValue is string id)
                        {
                            var oldNewType = UpdateSourceTypeToInputItem(id);
                            // A skipped update returns (null, null), and its two halves compare
                            // equal, so no Type event is raised then.
                            if (oldNewType.oldType != oldNewType.NewType)
                            {
                                RefInputItemChanged?.Invoke(this, RefChangeMode.Type, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldNewType.oldType, oldNewType.NewType)); ;
                            }
                            var oldValue = e.OldValue as string;
                            RefInputItemChanged?.Invoke(this, RefChangeMode.SourceId, new ExtendedValueChangedEventArgs<object>(RefInputItem, oldValue, id));
                        }
                        break;
                    }
                case RefChangeMode.Value:
                    {
                        RefInputItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefInputItem, e.OldValue, e.NewValue));
                        break;
                    }
            }
        }

        /// <summary>
        /// Detaches from the service, then cleans the inner control and removes its handler.
        /// </summary>
        protected override void OnClean()
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            }

            base.OnClean();
            if (_refItemControlViewModel != null)
            {
                _refItemControlViewModel.Clean();
                _refItemControlViewModel.RefItemChanged -= RefItemControlViewModel_RefItemChanged;
            }
        }
    }
}
