/*
 * Drives one input control whose value is either typed by hand or linked to a data source. It uses
 * an input setting that stores the link and a reference item that holds the manual value, type and
 * mode. The constructor and Initialize subscribe to the status, variable and recipe services, the
 * item, the setting and the flow page's atom list, while Register and Unregister follow only the
 * source currently linked. Opening the dropdown builds a tree of type-compatible sources filtered
 * by DataSourceFilter. Source events refresh the cached value, raise RefItemChanged, rebuild the
 * tree on renames and mark the link invalid on removal or type change, and OnClean detaches the
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Derived classes provide FlowPage and GetAvailableAtoms and may override IsReferenceMode,
    /// IsRefButtonVisible, OnDropDownOpenedCommandExecuted and OnIsReferenceModeChanged. The base
    /// class owns the subscriptions, the tree building and the validity checks.
    /// </summary>
    public abstract class RefItemControlViewModel : HeaderControlViewModel
    {
        /// <summary>
        /// Shared link store for many items. Every read or write of SourceId and Value passes it
        /// together with _refItem. Its ReferenceChanged event reports changes for any item it
        /// stores, so the handler filters them by this item's id.
        /// </summary>
        private readonly IInputSetting _setting;
        /// <summary>
        /// The edited item. It carries the hand-typed value, the declared type, the compatible-type
        /// list and the mode flag, and its own change event is watched for limitation, mode and
        /// custom-value changes.
        /// </summary>
        protected readonly RefItemBase _refItem;
        /// <summary>
        /// Used for its project folder when the three path commands resolve a relative path on read
        /// or make a chosen path relative on write.
        /// </summary>
        private readonly IZalnovioService _vspService;
        #region === Properties ===

        /// <summary>
        /// Backing flag for IsDropDownOpen. RefItem_RefItemChanged reads it directly to decide
        /// whether a mode switch clears the invalid mark.
        /// </summary>
        private bool _isDropDownOpen;
        /// <summary>
        /// Initialize, the atom registration methods and the group-input and algo-flow lookups all
        /// read this, so a derived constructor sets it before calling Initialize.
        /// </summary>
        public abstract IFlowPage FlowPage { get; protected set; }

        /// <summary>
        /// Until a caller narrows them, the number editor gets the full double range, a step of 1
        /// and three decimal places.
        /// </summary>
        private double _minValue = double.MinValue;
        private double _maxValue = double.MaxValue;
        private double _numericStep = 1;
        private int _decimalDigit = 3;
        /// <summary>
        /// Uses the common-dialog filter syntax of a label and a pattern joined by a bar. The
        /// default matches every file and is passed to the open and save dialogs.
        /// </summary>
        private string _fileFilter = "All files(*.*)|*.*";
        /// <summary>
        /// Holds the link stashed by the mode switch while the item is in manual mode. An empty
        /// string means nothing is stashed.
        /// </summary>
        private string _tempSourceId = string.Empty;
        /// <summary>
        /// Texts for the two bool states, replaceable through TrueDisplay and FalseDisplay.
        /// </summary>
        private string _trueDisplay = "True";
        private string _falseDisplay = "False";
        /// <summary>
        /// Starts valid. Source removal and type-change handlers clear it. Choosing a source,
        /// rebuilding the selected entry, or switching mode while the list is open sets it again.
        /// </summary>
        private bool _isValid = true;
        private IList<ReferenceTreeData> _availableData;
        /// <summary>
        /// The setter has no equality check, so each assignment raises a change even for the same
        /// list. The value is the full tree built on opening, the one-entry tree for the saved
        /// link, or null after the link is cleared.
        /// </summary>
        public IList<ReferenceTreeData> AvailableData
        {
            get { return _availableData; }
            set 
            {
                _availableData = value;
                this.RaisePropertyChanged(nameof(AvailableData));
            }
        }

        public IInputSetting Setting
        {
            get { return _setting; }
        }

        public RefItemBase RefItem
        {
            get { return _refItem; }
        }

        /// <summary>
        /// Getting reads the link from the setting; setting it moves event subscriptions from the
        /// old source to the new one, resets IsValid and raises two RefItemChanged events, first
        /// SourceId and then Value.
        /// </summary>
        public string SourceId
        {
            // An empty or whitespace result means no link. Every caller in this class tests it
            // with IsNullOrWhiteSpace rather than against null.
            get
            {
                return Setting.GetReference(_refItem);
            }
            set
            {
                // There is no equality check. Assigning the current id again still unregisters and
                // re-registers the source, and raises both events with equal old and new ids.
                var oldSrc = Setting.GetReference(_refItem);
                object oldValue = null;
                // The old value is read before the link changes so the Value event can carry it; a
                // failed read leaves it null instead of aborting the change.
                try
                {
                    oldValue = Setting.GetReferencedData(_refItem);
                }
                catch { }
                // Unregister must run before SetReference, because it looks up the source by the
                // id still stored; done afterwards it would detach nothing and the old source
                // would keep raising events here.
                Unregister(oldSrc);
                // Passes this item, the new id and the header's Description in one call.
                Setting.SetReference(_refItem, value, Description);
                // Registering an empty id returns at once, so clearing the link leaves no source
                // subscription behind.
                Register(value);
                // A newly chosen source counts as valid until a removal or type change marks it
                // otherwise.
                IsValid = true;

                this.RaisePropertyChanged(nameof(SourceId));
                // RaiseValue runs before the two events, so Value and LastTriggerValue already
                // reflect the new source when subscribers read them.
                RaiseValue();
                this.RefItemChanged?.Invoke(this, RefChangeMode.SourceId, new ExtendedValueChangedEventArgs<object>(RefItem, oldSrc, value));
                // Value is read live here, so the new value comes from the source just linked. The
                // SourceId event always comes before this one.
                this.RefItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefItem, oldValue, Value));
            }
        }

        /// <summary>
        /// Writing the hand-typed value refreshes Value and LastTriggerValue and reports the old
        /// and new value through RefItemChanged.
        /// </summary>
        public object CustomValue
        {
            get
            {
                return _refItem.CustomValue;
            }
            set
            {
                // No equality check: writing the same value still refreshes the properties and
                // raises a Value event whose old and new values are equal.
                var oldValue = _refItem.CustomValue;
                _refItem.CustomValue = value;
                RaiseValue();
                this.RefItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefItem, oldValue, value));
            }
        }

        public object Value
        {
            get
            {
                // Each access reads through the setting rather than a cache, so it shows the
                // linked source or the manual value as they are now.
                return Setting.GetReferencedData(_refItem);
            }
        }

        /// <summary>
        /// Holds the value read at construction and at each RaiseValue, so LastTriggerValue
        /// reflects the last refresh rather than a live read.
        /// </summary>
        private object _value;
        public object LastTriggerValue
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Stored on the item, not here. When the list is non-empty it replaces the item's own type
        /// in every compatibility check, and the change notification comes from the item's
        /// Limitation event.
        /// </summary>
        public IList<Type> CompatibleTypes
        {
            get
            {
                return RefItem.CompatibleTypes;
            }
            set
            {
                RefItem.CompatibleTypes = value;
            }
        }

        /// <summary>
        /// Only the opening is raised to the view; closing is stored silently, so a dropdown closed
        /// by the view is not reopened by a change notification.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
            set
            {
                // Returning on an equal value keeps a repeated open from raising the notification
                // again.
                if (_isDropDownOpen == value)
                {
                    return;
                }
                _isDropDownOpen = value;

                if (_isDropDownOpen)
                {
                    this.RaisePropertyChanged(nameof(IsDropDownOpen));
                }
            }
        }

        /// <summary>
        /// A filter without manual input forces reference mode and one without any reference source
        /// forces manual mode; otherwise reference mode holds when it is flagged, a link exists, or
        /// the item type is not a base type, which has no manual editor.
        /// </summary>
        public virtual bool IsReferenceMode
        {
            get
            {
                // ReferenceOnly is checked first, so a filter with neither Manual nor any counted
                // reference flag still yields reference mode.
                if (this.ReferenceOnly)
                {
                    return true;
                }
                else if (this.ManualOnly)
                {
                    return false;
                }

                // Example: with every source allowed, an unlinked, unflagged item whose type is a
                // base type is in manual mode. Linking it makes ContainsReference true, so the
                // getter returns true without the flag being set.
                return RefItem.IsReferenceMode || Setting.ContainsReference(RefItem) ||
                   !this.IsBaseType(RefItem.Type);
            }
            set
            {
                // Only the item's flag is written and nothing is raised here. RemoveReference,
                // SetReference and the item's ReferenceMode event raise the notification. The
                // getter may still return true when the filter or the type forces it.
                RefItem.IsReferenceMode = value;
            }
        }

        private DirectoryMode _directoryMode;
        /// <summary>
        /// Like the other settable display properties in this class, an equal value returns early,
        /// so the view is notified only of a real change.
        /// </summary>
        public DirectoryMode DirectoryMode
        {
            get { return _directoryMode; }
            set
            {
                if (_directoryMode == value)
                {
                    return;
                }
                _directoryMode = value;
                this.RaisePropertyChanged(nameof(DirectoryMode));
            }
        }

        /// <summary>
        /// The default turns on all six groups that GetAvailableSystemVariableData has categories
        /// for. Clearing one flag hides that category from the tree.
        /// </summary>
        private SystemVariableItemGroup _systemVariableItemFilter = SystemVariableItemGroup.Datetime | SystemVariableItemGroup.Cpu | SystemVariableItemGroup.Memory | SystemVariableItemGroup.Account | SystemVariableItemGroup.ZalnovioInformation | SystemVariableItemGroup.RunningStatus;
        public SystemVariableItemGroup SystemVariableItemFilter
        {
            get { return _systemVariableItemFilter; }
            set
            {
                if (_systemVariableItemFilter == value)
                {
                    return;
                }
                _systemVariableItemFilter = value;
                this.RaisePropertyChanged(nameof(SystemVariableItemFilter));
            }
        }

        /// <summary>
        /// Starts with every DataSource flag set, so all sources are allowed until a caller narrows
        /// the filter.
        /// </summary>
        private DataSource _dataSourceFilter = GetDataSourceFilterExcept();
        /// <summary>
        /// Example: assigning GetDataSourceFilterExcept with a list holding only Manual clears the
        /// Manual bit. The setter then also forces the item into reference mode, and
        /// IsRefButtonVisible turns false.
        /// </summary>
        public DataSource DataSourceFilter
        {
            get { return _dataSourceFilter; }
            set
            {
                if (_dataSourceFilter == value)
                {
                    return;
                }
                _dataSourceFilter = value;
                this.RaisePropertyChanged(nameof(DataSourceFilter));
                // IsRefButtonVisible depends on this filter, so it is announced along with it.
                this.RaisePropertyChanged(nameof(IsRefButtonVisible));

                // Once manual input is filtered out the item is switched to reference mode, as
                // there is no other way left to give it a value.
                if ((_dataSourceFilter & DataSource.Manual) == 0)
                {
                    RefItem.IsReferenceMode = true;
                }
            }
        }

        private string _waterMark = string.Empty;
        public string WaterMark
        {
            get
            {
                return _waterMark;
            }
            set
            {
                if (_waterMark == value)
                {
                    return;
                }
                _waterMark = value;
                this.RaisePropertyChanged(nameof(WaterMark));
            }
        }

        private bool _isCustomEditorVisible = true;
        public bool IsCustomEditorVisible
        {
            get
            {
                return _isCustomEditorVisible;
            }
            set
            {
                if (_isCustomEditorVisible == value)
                {
                    return;
                }
                _isCustomEditorVisible = value;
                this.RaisePropertyChanged(nameof(IsCustomEditorVisible));
            }
        }

        /// <summary>
        /// Group inputs are not counted here, so a filter of only Manual and GroupInput still
        /// counts as manual-only.
        /// </summary>
        protected bool AllowReference => (this._dataSourceFilter & (DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.SystemVariable)) > 0;
        /// <summary>
        /// Example: a filter of only Manual gives AllowManual true and AllowReference false.
        /// ManualOnly then holds, and IsReferenceMode returns false whatever the item's flag says.
        /// </summary>
        protected bool AllowManual => (this._dataSourceFilter & DataSource.Manual) > 0;

        protected bool ManualOnly => !this.AllowReference;
        protected bool ReferenceOnly => !this.AllowManual;

        /// <summary>
        /// Defaults to true. The constructor overwrites it whenever the status service is present,
        /// and the status handler keeps it current.
        /// </summary>
        private bool _allowEditReference = true;
        public bool AllowEditReference
        {
            get { return _allowEditReference; }
            set
            {
                if (_allowEditReference == value)
                {
                    return;
                }
                _allowEditReference = value;
                this.RaisePropertyChanged(nameof(AllowEditReference));
            }
        }

        #region === For Number Control ===

        public double MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue == value)
                {
                    return;
                }
                _minValue = value;
                this.RaisePropertyChanged(nameof(MinValue));
            }
        }

        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue == value)
                {
                    return;
                }
                _maxValue = value;
                this.RaisePropertyChanged(nameof(MaxValue));
            }
        }

        public double NumericStep
        {
            get { return _numericStep; }
            set
            {
                if (value == _numericStep)
                {
                    return;
                }

                _numericStep = value;
                this.RaisePropertyChanged(nameof(NumericStep));
            }
        }

        public int DecimalDigit
        {
            get { return _decimalDigit; }
            set
            {
                if (value == _decimalDigit)
                {
                    return;
                }
                _decimalDigit = value;
                this.RaisePropertyChanged(nameof(DecimalDigit));
            }
        }

        #endregion

        #region === For String Control ===

        /// <summary>
        /// Read by the open-file and save-file commands; the folder command does not use it.
        /// </summary>
        public string FileFilter
        {
            get { return _fileFilter; }
            set
            {
                if (value == _fileFilter)
                {
                    return;
                }
                _fileFilter = value;
                this.RaisePropertyChanged(nameof(FileFilter));
            }

        }

        #endregion

        #region === Bool ===

        /// <summary>
        /// The switch button only makes sense when both modes are allowed and the type has a manual
        /// editor.
        /// </summary>
        public virtual bool IsRefButtonVisible
        {
            get
            {
                // Example: with all sources allowed and a base-type item, the button shows.
                // Removing Manual from the filter hides it, and so does an item type outside the
                // base types.
                return this.AllowReference && this.AllowManual && IsBaseType(_refItem.Type);
            }
        }

        public string TrueDisplay
        {
            get { return _trueDisplay; }
            set
            {
                if (value == _trueDisplay)
                {
                    return;
                }
                _trueDisplay = value;
                this.RaisePropertyChanged(nameof(TrueDisplay));
            }
        }

        public string FalseDisplay
        {
            get { return _falseDisplay; }
            set
            {
                if (value == _falseDisplay)
                {
                    return;
                }
                _falseDisplay = value;
                this.RaisePropertyChanged(nameof(FalseDisplay));
            }
        }

        /// <summary>
        /// The setter raises only on an actual change, so several handlers marking the same link
        /// invalid in turn produce one notification.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (value == _isValid)
                {
                    return;
                }
                _isValid = value;
                this.RaisePropertyChanged(nameof(IsValid));
            }
        }

        #endregion

        #region === For GroupControl ===

        private IRefItemManualContentViewModel _manualContentViewModel;
        /// <summary>
        /// Setting the manual content also points it back at this view model so it can reach the
        /// item it edits.
        /// </summary>
        public IRefItemManualContentViewModel ManualContent
        {
            get
            {
                return _manualContentViewModel;
            }
            set
            {
                _manualContentViewModel = value;
                if (_manualContentViewModel != null)
                {
                    _manualContentViewModel.TargetRefItemViewModel = this;
                }
                this.RaisePropertyChanged(nameof(ManualContent));
            }
        }

        #endregion
        #endregion

        #region === Command ===

        /// <summary>
        /// Runs when the list opens and replaces AvailableData with a freshly built tree.
        /// </summary>
        public ICommand DropDownOpenedCommand { get; }

        /// <summary>
        /// The three path commands resolve the current hand-typed path to a starting folder and
        /// show a dialog. They write the choice back through CustomValue, which raises a Value
        /// event.
        /// </summary>
        public ICommand OpenFolderCommand { get; }

        public ICommand OpenFileCommand { get; }

        public ICommand SaveFileCommand { get; }

        public ICommand SwtichModeCommand { get; }

        #endregion

        /// <summary>
        /// Raised with RefChangeMode.SourceId when the link changes, and with RefChangeMode.Value
        /// when the resolved value may have changed. The arguments carry RefItem plus the old and
        /// new values, and the old value is null where it is not known.
        /// </summary>
        public event RefChangedEventHandler RefItemChanged;

        /// <summary>
        /// Raised after each full tree is built, with the list passed by reference; in-place
        /// changes to that list reach the returned result.
        /// </summary>
        public event GotAvailableDataEventHandler GotAvailableData;

        #region === Constructor ===

        /// <summary>
        /// Every subscription is removed before it is added, so building a second view model over
        /// the same item or service does not double the handlers; OnClean removes the same set.
        /// </summary>
        public RefItemControlViewModel(IInputSetting setting, RefItemBase refItem)
        {
            // The status service may be absent. AllowEditReference then keeps its default of true
            // and no status handler is attached.
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                // References are editable only while the service is in the Editing status; the
                // status handler keeps this in step.
                AllowEditReference = zalnovioService.Status == RunningStatus.Editing;
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            }

            // Watches this item for limitation, mode and custom-value changes.
            refItem.RefItemChanged -= RefItem_RefItemChanged;
            refItem.RefItemChanged += RefItem_RefItemChanged;

            _setting = setting;
            // The setting's ReferenceChanged event covers every item the setting stores, so its
            // handler filters by this item's id.
            _setting.ReferenceChanged -= Setting_ReferenceChanged;
            _setting.ReferenceChanged += Setting_ReferenceChanged;
            _refItem = refItem;

            _vspService = ServiceManager.Instance.GetService<IZalnovioService>();

            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            // These service-wide events cover every variable and recipe, not only the linked one.
            // Each handler compares against SourceId and returns early while there is no link.
            variableService.VariableChanged -= VariableService_VariableChanged;
            variableService.VariableChanged += VariableService_VariableChanged;

            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            recipeService.RecipeItemChanged -= RecipeService_RecipeItemChanged;
            recipeService.RecipeItemChanged += RecipeService_RecipeItemChanged;
            recipeService.RecipeTemplateChanged -= RecipeService_RecipeTemplateChanged;
            recipeService.RecipeTemplateChanged += RecipeService_RecipeTemplateChanged;

            // Each command takes a name and its handler. The two browse buttons show only the
            // folder icon, and the save button shows no text.
            this.DropDownOpenedCommand = new Command("OpenDropDown", this.OnDropDownOpenedCommandExecuted);

            this.OpenFolderCommand = new ButtonCommand("OpenFolder", this.OnOpenFolderCommandExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Folder,
            };

            this.OpenFileCommand = new ButtonCommand("OpenFile", this.OnOpenFileCommandExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Folder,
            };

            this.SaveFileCommand = new ButtonCommand("SaveFile", this.OnSaveFileCommandExecuted)
            { 
                IsShowText = false
            };
            this.SwtichModeCommand = new ButtonCommand("SwtichMode", this.OnSwtichModeCommandExecuted)
            {
                Description = "SwtichMode"
            };

            // The initial value read may throw, for example when the link points at something that
            // no longer resolves; the cached value then stays null.
            try
            {
                // _value feeds LastTriggerValue until the first RaiseValue call replaces it.
                _value = Setting.GetReferencedData(_refItem);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Must be called by derived classes once FlowPage is set, since the base constructor runs
        /// before it is available.
        /// </summary>
        protected void Initialize()
        {
            // FlowPage may be null here, in which case atom-list removals are not watched.
            if (this.FlowPage != null)
            {
                this.FlowPage.AtomsChanged -= FlowPage_AtomsChanged;
                this.FlowPage.AtomsChanged += FlowPage_AtomsChanged;
            }

            // Reads the saved link only now that FlowPage is known, because resolving atom links
            // and group or algo-flow inputs needs it.
            var sourceId = this.Setting.GetReference(_refItem);
            if (!string.IsNullOrWhiteSpace(sourceId))
            {
                // Shows the saved link as a one-entry tree at once and flags it invalid if the
                // source is gone.
                AvailableData = GenerateSelectedItem(sourceId);
            }

            // Registers the saved link here rather than in the constructor, since atom
            // registration looks the atom up on FlowPage. Every helper removes a handler before
            // adding it, so a second call does not add duplicates.
            this.Register(this.SourceId);
        }
        #endregion

        #region === Public Method ===

        /// <summary>
        /// Clears the link and drops back to manual input; OnIsReferenceModeChanged lets derived
        /// classes react.
        /// </summary>
        public void RemoveReference()
        {
            // Goes through the SourceId setter, so the old source is unregistered and SourceId and
            // Value events are raised before the mode changes.
            this.SourceId = string.Empty;
            // The getter may still report reference mode afterwards, when the filter lacks Manual
            // or the item type is not a base type.
            this.IsReferenceMode = false;
            RaisePropertyChanged(nameof(this.IsReferenceMode));
            OnIsReferenceModeChanged();
        }

        public void SetReference(string sourceID)
        {
            // The link is set before the mode, so when the mode notification is raised the getter
            // already finds the new source.
            this.SourceId = sourceID;
            this.IsReferenceMode = true;
            RaisePropertyChanged(nameof(this.IsReferenceMode));
            OnIsReferenceModeChanged();
        }

        #region == Commands ==
        /// <summary>
        /// The mode flag has already been toggled by the time this runs, so true here means the
        /// user just switched to reference mode. Switching to manual stashes the link in
        /// _tempSourceId and switching back restores it, so a round trip keeps the chosen source.
        /// </summary>
        public void OnSwtichModeCommandExecuted(object obj)
        {
            if (this.RefItem.IsReferenceMode)
            {
                // When no link was stashed, for instance because the item was never linked, the
                // restore is skipped and only the list opens.
                if (!string.IsNullOrWhiteSpace(this._tempSourceId))
                {
                    this.SourceId = this._tempSourceId;
                    this._tempSourceId = string.Empty;
                }
                // Opens the source list right away when entering reference mode.
                this.IsDropDownOpen = true;
            }
            else
            {
                // Clearing the link raises SourceId and Value events with the stashed id as the
                // old id, so subscribers see the switch to manual as an unlink.
                this._tempSourceId = this.SourceId;
                this.SourceId = string.Empty;
            }
            RaisePropertyChanged(nameof(this.IsReferenceMode));
            OnIsReferenceModeChanged();
        }

        public virtual void OnDropDownOpenedCommandExecuted(object obj)
        {
            // The full tree replaces any one-entry tree from GenerateSelectedItem, so the list
            // reflects the current sources and types each time it opens.
            this.AvailableData = GetAvailableData();
        }

        /// <summary>
        /// Relative paths in the value are resolved against the project folder; a chosen folder
        /// inside that folder is stored relative to it, anything else stays absolute.
        /// </summary>
        public void OnOpenFolderCommandExecuted(object obj)
        {
            // The desktop is the starting folder when no path has been typed yet.
            var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The hand-typed value is expected to be a string or null here; any other type makes
            // the cast throw.
            var path = (string)this.CustomValue;
            if (!string.IsNullOrWhiteSpace(path))
            {
                if (!this.IsAbsolutePath(path))
                {
                    // Example: with a project folder of C:\P and a value of data\in, the dialog
                    // starts at C:\P\data\in.
                    initialDirectory = System.IO.Path.Combine(this._vspService.ZalnovioFolder, path);
                }
                else
                {
                    // An absolute value starts the dialog at its parent; for C:\x\y that is C:\x.
                    initialDirectory = System.IO.Path.GetDirectoryName(path);
                }
            }
            if (DialogUtilities.SelectFolder(initialDirectory, out string targetFolder))
            {
                // Example: choosing C:\P\out under the project folder C:\P stores out, while
                // D:\out is stored exactly as chosen.
                CustomValue = GetRelativeOrAbsolutePath(_vspService.ZalnovioFolder, targetFolder);
            }
        }

        public void OnOpenFileCommandExecuted(object obj)
        {
            var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            var path = (string)this.CustomValue;
            if (!string.IsNullOrWhiteSpace(path))
            {
                if (!this.IsAbsolutePath(path))
                {
                    initialDirectory = System.IO.Path.Combine(this._vspService.ZalnovioFolder, path);
                }
                else
                {
                    initialDirectory = System.IO.Path.GetDirectoryName(path);
                }
            }
            if (DialogUtilities.OpenFile(this.FileFilter, initialDirectory, out string targetFile))
            {
                CustomValue = GetRelativeOrAbsolutePath(_vspService.ZalnovioFolder, targetFile);
            }
        }

        public void OnSaveFileCommandExecuted(object obj)
        {
            var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            var path = (string)this.CustomValue;
            if (!string.IsNullOrWhiteSpace(path))
            {
                if (!this.IsAbsolutePath(path))
                {
                    initialDirectory = System.IO.Path.Combine(this._vspService.ZalnovioFolder, path);
                }
                else
                {
                    initialDirectory = System.IO.Path.GetDirectoryName(path);
                }
            }

            // The save dialog receives the resolved location as its starting file name.
            var fileName = initialDirectory;
            // fileName goes in as the starting name and comes back as the chosen path. When the
            // call returns false, CustomValue is left untouched.
            if (DialogUtilities.SaveFile(ref fileName, this.FileFilter, null))
            {
                CustomValue = GetRelativeOrAbsolutePath(_vspService.ZalnovioFolder, fileName);
            }
        }
        #endregion

        #endregion
        #region === Protected Method ===

        /// <summary>
        /// Only these eight numeric types pass; decimal, byte, bool and enums do not.
        /// </summary>
        public bool IsAllowableValueType(Type type)
        {
            // Types are compared exactly, so a nullable int does not pass.
            if (type == typeof(short) ||
                type == typeof(int) ||
                type == typeof(long) ||
                type == typeof(ushort) ||
                type == typeof(uint) ||
                type == typeof(ulong) ||
                type == typeof(double) ||
                type == typeof(float))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When compatible types are given they replace the item's own type in the check. ValueType
        /// matches only the numeric types accepted above, so a bool is rejected for a ValueType
        /// item. An item of type object accepts every candidate.
        /// </summary>
        protected bool CheckIsCompatibleType(Type candidateType, Type refItemType, IList<Type> compatibleTypes = null)
        {
            // Example: with compatible types {ValueType, bool}, a bool candidate matches ValueType
            // first, fails the numeric check and is rejected at once. The loop returns on the
            // first assignable entry instead of trying the rest.
            if (compatibleTypes != null && compatibleTypes.Count > 0)
            {
                foreach (var compatibleType in compatibleTypes)
                {
                    if (compatibleType.IsAssignableFrom(candidateType))
                    {
                        // Fixed special type
                        if (compatibleType == typeof(ValueType))
                        {
                            return IsAllowableValueType(candidateType);
                        }

                        return true;
                    }
                }
                // When a non-empty list matches nothing, the answer is false; the item's own type
                // is not consulted.
                return false;
            }

            // Example: for a double item, an int candidate fails here because int is not
            // assignable to double. It then fails the object test too, so it is not offered.
            if (refItemType.IsAssignableFrom(candidateType))
            {
                // Fixed special type
                if (refItemType == typeof(ValueType))
                {
                    return IsAllowableValueType(candidateType);
                }

                return true;
            }

            //To support all type in AnyRefItem
            if (refItemType.Equals(typeof(object)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the atom branch from the atoms the derived class offers, keeping only outputs and
        /// common results of a fitting type and dropping atoms left with none.
        /// </summary>
        protected ReferenceTreeData GetAvailableAtomData()
        {
            // Each node is built from an id, a shown name, a parent node, a node kind, an icon
            // and, for leaves, the item's type and current value. Branch nodes pass null for the
            // last two.
            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.Atoms"),
                null, ReferenceTreeNode.FlowPage, IconEnum.FlowPageTree, null, null);

            // The derived class decides which atoms are offered here and which are accepted when a
            // saved atom link is checked.
            foreach (var atom in GetAvailableAtoms())
            {
                var atomData = new ReferenceTreeData(atom.Id, atom.DisplayName,
                                root, ReferenceTreeNode.Atom, IconEnum.LogicCircuitIcon, null, null);
                // Outputs are added before common results, and both use the AtomOutput kind. Only
                // the atom list is sorted at the end, so entries within an atom keep this order.
                foreach (var item in atom.OutputItems.Items)
                {
                    if (this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                    {
                        var child = new ReferenceTreeData(item.Id, item.DisplayName,
                        atomData, ReferenceTreeNode.AtomOutput, IconEnum.Finish, item.Type, item.Value);
                        atomData.AddChild(child);
                    }
                }

                foreach (var item in atom.CommonResultItems.Items)
                {
                    if (this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                    {
                        var child = new ReferenceTreeData(item.Id, item.DisplayName,
                        atomData, ReferenceTreeNode.AtomOutput, IconEnum.Finish, item.Type, item.Value);
                        atomData.AddChild(child);
                    }
                }

                if (atomData.Children.Count > 0)
                {
                    root.AddChild(atomData);
                }
            }

            root.SortChildren();
            return root;
        }

        protected ReferenceTreeData GetAvailableVariableData()
        {
            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.Variables"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            // Each group keeps only its compatible items, sorted, and a group left empty is not
            // added.
            foreach (var group in variableService.Groups)
            {
                var groupData = new ReferenceTreeData(group.Id, group.Name,
                    root, ReferenceTreeNode.VariableGroup, IconEnum.VariableIcon, null, null);

                foreach (var item in group.Items)
                {
                    if (this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                    {
                        // Variable entries get the root as parent even though they are added under
                        // their group.
                        var child = new ReferenceTreeData(item.Id, item.Name,
                            root, ReferenceTreeNode.VariableItem, IconEnum.Finish, item.Type, item.Value);
                        groupData.AddChild(child);
                    }
                }

                groupData.SortChildren();
                if (groupData.Children.Count > 0)
                {
                    root.AddChild(groupData);
                }
            }

            root.SortChildren();
            return root;
        }

        protected ReferenceTreeData GetAvailableRecipeData()
        {

            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.Recipes"),
                null, ReferenceTreeNode.RecipeSet, IconEnum.Recipe, null, null);

            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            foreach (var recipeTemplate in recipeService.Templates)
            {
                var templateData = new ReferenceTreeData(recipeTemplate.Id, recipeTemplate.Name,
                    root, ReferenceTreeNode.RecipeTemplate, IconEnum.RecipeTemplate, null, null);

                foreach (var recipeItem in recipeTemplate.Items)
                {
                    if (this.CheckIsCompatibleType(recipeItem.Type, _refItem.Type, CompatibleTypes))
                    {
                        // The shown value comes from the template's activated instance. With no
                        // active instance, or no matching item in it, the value is null.
                        var child = new ReferenceTreeData(recipeItem.Id, recipeItem.Name,
                            templateData, ReferenceTreeNode.RecipeItem, IconEnum.Finish, recipeItem.Type, recipeTemplate.ActivatedInstance?.GetItemById(recipeItem.Id)?.Value);
                        templateData.AddChild(child);
                    }
                }

                if (templateData.Children.Count > 0)
                {
                    root.AddChild(templateData);
                }
            }

            root.SortChildren();
            return root;
        }

        /// <summary>
        /// The caller only calls this when the flow page is a group page or this is a group output
        /// view model; in the latter case the cast may yield null.
        /// </summary>
        private ReferenceTreeData GetGroupInputData()
        {
            // Group inputs are added in the order the page returns them, and this branch is not
            // sorted.
            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.GroupInputs"),
                null, ReferenceTreeNode.GroupInputSet, IconEnum.ArchiveFiles, null, null);

            foreach (IDataItem groupInput in (this.FlowPage as IGroupFlowPage).GetGroupInputItems())
            {
                if (this.CheckIsCompatibleType(groupInput.Type, _refItem.Type, CompatibleTypes))
                {
                    var child = new ReferenceTreeData(groupInput.Id, groupInput.Name,
                        root, ReferenceTreeNode.GroupInput, IconEnum.Finish, groupInput.Type, groupInput.Value);
                    root.AddChild(child);
                }
            }
            return root;
        }

        /// <summary>
        /// The six category nodes are filled in one pass; an item lands in a category only when
        /// that category's flag is in SystemVariableItemFilter, and empty categories are left out
        /// of the tree.
        /// </summary>
        protected ReferenceTreeData GetAvailableSystemVariableData()
        {
            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var datetimeItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables.DateTime"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var cpuItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables.CPU"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var memoryItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables.Memory"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var accountItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables.Account"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var infoItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables.ZALNOVIOInfo"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var statusItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.SystemVariables.RunningStatus"),
                null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);

            var systemVariableService = ServiceManager.Instance.GetService<ISystemVariableService>();
            foreach (var variableItem in systemVariableService.Items)
            {
                // The type check comes first. A compatible item whose group is filtered out, or
                // that matches none of the six groups, is dropped.
                if (this.CheckIsCompatibleType(variableItem.Type, _refItem.Type, CompatibleTypes))
                {
                    var child = new ReferenceTreeData(variableItem.Id, variableItem.Name,
                            root, ReferenceTreeNode.VariableItem, IconEnum.Finish, variableItem.Type, variableItem.Value);

                    if (variableItem.Group == SystemVariableItemGroup.Datetime && (this._systemVariableItemFilter & SystemVariableItemGroup.Datetime) > 0)
                    {
                        datetimeItem.AddChild(child);
                    }
                    else if (variableItem.Group == SystemVariableItemGroup.Cpu && (this._systemVariableItemFilter & SystemVariableItemGroup.Cpu) > 0)
                    {
                        cpuItem.AddChild(child);
                    }
                    else if (variableItem.Group == SystemVariableItemGroup.Memory && (this._systemVariableItemFilter & SystemVariableItemGroup.Memory) > 0)
                    {
                        memoryItem.AddChild(child);
                    }
                    else if (variableItem.Group == SystemVariableItemGroup.Account && (this._systemVariableItemFilter & SystemVariableItemGroup.Account) > 0)
                    {
                        accountItem.AddChild(child);
                    }
                    else if (variableItem.Group == SystemVariableItemGroup.ZalnovioInformation && (this._systemVariableItemFilter & SystemVariableItemGroup.ZalnovioInformation) > 0)
                    {
                        infoItem.AddChild(child);
                    }
                    else if (variableItem.Group == SystemVariableItemGroup.RunningStatus && (this._systemVariableItemFilter & SystemVariableItemGroup.RunningStatus) > 0)
                    {
                        statusItem.AddChild(child);
                    }
                }
            }

            // Categories are added in this fixed order: date and time, CPU, memory, account,
            // information, running status. The root itself is not sorted.
            if (datetimeItem.Children.Count > 0)
            {
                datetimeItem.SortChildren();
                root.AddChild(datetimeItem);
            }

            if (cpuItem.Children.Count > 0)
            {
                cpuItem.SortChildren();
                root.AddChild(cpuItem);
            }

            if (memoryItem.Children.Count > 0)
            {
                memoryItem.SortChildren();
                root.AddChild(memoryItem);
            }

            if (accountItem.Children.Count > 0)
            {
                accountItem.SortChildren();
                root.AddChild(accountItem);
            }

            if (infoItem.Children.Count > 0)
            {
                infoItem.SortChildren();
                root.AddChild(infoItem);
            }

            if (statusItem.Children.Count > 0)
            {
                statusItem.SortChildren();
                root.AddChild(statusItem);
            }

            return root;
        }

        /// <summary>
        /// The clear entry is always first, so the list is never empty; each source branch is added
        /// only when the filter allows it and it has at least one entry.
        /// </summary>
        protected IList<ReferenceTreeData> GetAvailableData()
        {
            // Example: a filter of Manual and Variable with two compatible variables yields two
            // entries, the clear entry and the variable branch. The atom, recipe, group-input and
            // system-variable branches are not built at all.
            var list = new List<ReferenceTreeData>();

            //CleanReferenceList
            var clearRefItem = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.ClearReference"), null, ReferenceTreeNode.Cancel, IconEnum.Undo, null, null);
            list.Add(clearRefItem);

            // Branches follow a fixed order: atoms, variables, recipes, group inputs, system
            // variables.
            if ((this.DataSourceFilter & DataSource.Atom) > 0)
            {
                var atomsData = GetAvailableAtomData();
                // A branch with no compatible entries is left out, so the list holds only sources
                // the item can take.
                if (atomsData.Children.Count > 0)
                {
                    list.Add(atomsData);
                }
            }

            if ((this.DataSourceFilter & DataSource.Variable) > 0)
            {
                var variablesData = GetAvailableVariableData();
                if (variablesData.Children.Count > 0)
                {
                    list.Add(variablesData);
                }
            }

            if ((this.DataSourceFilter & DataSource.Recipe) > 0)
            {
                var recipesData = GetAvailableRecipeData();
                if (recipesData.Children.Count > 0)
                {
                    list.Add(recipesData);
                }
            }

            if ((this.DataSourceFilter & DataSource.GroupInput) > 0)
            {
                // Group inputs are offered only on a group page or to a group output view model,
                // even when the filter allows them.
                if (this is RefGroupOutputItemControlViewModel || (this.FlowPage is IGroupFlowPage))
                {
                    var groupInputData = GetGroupInputData();
                    if (groupInputData.Children.Count > 0)
                    {
                        list.Add(groupInputData);
                    }
                }

            }

            if ((this.DataSourceFilter & DataSource.SystemVariable) > 0)
            {
                var systemVariableData = GetAvailableSystemVariableData();
                if (systemVariableData.Children.Count > 0)
                {
                    list.Add(systemVariableData);
                }
            }

            // The event fires after every branch is built, so subscribers see the final list.
            RaiseGotAvailableDataEvent(list);
            return list;
        }

        /// <summary>
        /// Subscribers may replace the list through the ref parameter, but the caller keeps its own
        /// list, so a replacement does not reach AvailableData. Handler exceptions are swallowed so
        /// a failing subscriber cannot break the dropdown.
        /// </summary>
        protected void RaiseGotAvailableDataEvent(IList<ReferenceTreeData> lst)
        {
            try
            {
                // Handlers take the list by reference, as the delegate's signature requires.
                this.GotAvailableData?.Invoke(ref lst);
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds the one-entry tree shown for an already linked source and re-checks it; IsValid
        /// starts true and is set false only when the source cannot be found or its type no longer
        /// fits. An empty list is returned in both the invalid case and for id kinds with no case
        /// here.
        /// </summary>
        private IList<ReferenceTreeData> GenerateSelectedItem(string sourceId)
        {
            // Reset first, so a link that now resolves clears an earlier invalid mark.
            IsValid = true;
            var flow = FlowPage;
            var result = new List<ReferenceTreeData>();
            // The id kind decides where to look: atom outputs, global variables, recipe items,
            // system variables, group inputs or algo-flow inputs and local variables.
            var sourceType = IDHelper.GetIdType(sourceId);
            switch (sourceType)
            {
                case IdType.Atom:
                    {
                        // Atom and recipe ids carry their parent id; if none can be extracted the
                        // list stays empty but IsValid stays true.
                        if (IDHelper.ExtractParentId(sourceId, out string parentId))
                        {
                            // The parent atom is looked up among the atoms the derived class
                            // offers, so an atom outside that set marks the link invalid.
                            var atom = GetAvailableAtoms().FirstOrDefault((x) => x.Id == parentId);
                            if (atom != null)
                            {
                                // An atom source may be either an output item or a common result
                                // item, so both collections are searched in that order.
                                IDataItem item = atom.OutputItems.GetItemById(sourceId);
                                if (item == null)
                                {
                                    item = atom.CommonResultItems.GetItemById(sourceId);
                                }

                                if (item == null || !this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                                {
                                    IsValid = false;
                                    return result;
                                }

                                // The one-entry tree is a parentless atom node holding the single
                                // linked output.
                                var atomData = new ReferenceTreeData(atom.Id, atom.DisplayName, null, ReferenceTreeNode.Atom, IconEnum.LogicCircuitIcon, null, null);
                                var child = new ReferenceTreeData(item.Id, item.DisplayName, atomData, ReferenceTreeNode.AtomOutput, IconEnum.Finish, item.Type, item.Value);
                                atomData.AddChild(child);
                                result.Add(atomData);
                            }
                            else
                            {
                                IsValid = false;
                                return result;
                            }
                        }
                        break;
                    }

                case IdType.Variable:
                    {
                        // The first group that contains the id supplies the item; no such group
                        // means the link is invalid.
                        var group = ServiceManager.Instance.GetService<IVariableService>().Groups.FirstOrDefault((x) => x.ContainsById(sourceId));
                        var item = group?.GetItemById(sourceId);

                        if (item == null || !this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                        {
                            IsValid = false;
                            return result;
                        }

                        // The leaf is added straight to Children with no parent, unlike the atom
                        // and recipe cases, which go through AddChild.
                        var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.Variables"), null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);
                        var child = new ReferenceTreeData(item.Id, item.Name,
                            null, ReferenceTreeNode.VariableItem, IconEnum.Finish, item.Type, item.Value);
                        root.Children.Add(child);
                        result.Add(root);
                    }
                    break;

                case IdType.Recipe:
                    {
                        if (IDHelper.ExtractParentId(sourceId, out string templateId))
                        {
                            // The template is found through the parent part of the recipe id.
                            var template = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault((x) => x.Id == templateId);
                            if (template == null)
                            {
                                IsValid = false;
                                return result;
                            }

                            // The leaf carries the template item's own value, whereas the full
                            // recipe tree shows the activated instance's value.
                            var item = template.Items.FirstOrDefault((x) => x.Id == sourceId);
                            if (item == null || !this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                            {
                                IsValid = false;
                                return result;
                            }

                            // Unlike the variable cases, the root here is the template node
                            // itself, with its id and name.
                            var root = new ReferenceTreeData(template.Id, template.Name, null, ReferenceTreeNode.RecipeTemplate, IconEnum.RecipeTemplate, null, null);
                            var child = new ReferenceTreeData(item.Id, item.Name,
                            root, ReferenceTreeNode.RecipeItem, IconEnum.Finish, item.Type, item.Value);
                            root.AddChild(child);
                            result.Add(root);
                        }
                    }
                    break;

                case IdType.SystemVariable:
                    {
                        // System variables are looked up directly by id, so no parent id is
                        // needed.
                        var systemVariableItem = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
                        if (systemVariableItem == null || !this.CheckIsCompatibleType(systemVariableItem.Type, _refItem.Type, CompatibleTypes))
                        {
                            IsValid = false;
                            return result;
                        }

                        var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.Variables"), null, ReferenceTreeNode.VariableSet, IconEnum.VariableIcon, null, null);
                        // This entry is built with a null value, unlike the other kinds, which
                        // pass the item's current value.
                        var child = new ReferenceTreeData(systemVariableItem.Id, systemVariableItem.Name, null, ReferenceTreeNode.VariableItem, IconEnum.Finish, systemVariableItem.Type, null);
                        root.Children.Add(child);
                        result.Add(root);
                    }
                    break;

                case IdType.GroupInput:
                    {
                        // Group inputs exist only on a group flow page; on any other page the link
                        // is marked invalid.
                        if (this.FlowPage is IGroupFlowPage groupFlowPage)
                        {
                            var item = groupFlowPage.GetGroupInputItems().FirstOrDefault((x) => x.Id == sourceId);
                            if (item == null || !this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                            {
                                IsValid = false;
                                return result;
                            }

                            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.GroupInputs"), null, ReferenceTreeNode.GroupInputSet, IconEnum.ArchiveFiles, null, null);
                            var child = new ReferenceTreeData(item.Id, item.Name,
                                null, ReferenceTreeNode.GroupInput, IconEnum.Finish, item.Type, item.Value);
                            root.Children.Add(child);
                            result.Add(root);
                        }
                        else
                        {
                            IsValid = false;
                            return result;
                        }
                    }
                    break;
                case IdType.AlgoFlow:
                    {
                        // This cast yields null when the page is not an IAlgoFlow, so the next
                        // line depends on algo-flow ids only appearing on such pages.
                        var algoFlow = this.FlowPage as IAlgoFlow;
                        var item = algoFlow.GetAlgoInputItems().FirstOrDefault((x) => x.Id == sourceId);
                        if (item == null || !this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                        {
                            IsValid = false;
                            return result;
                        }

                        // Algo-flow inputs reuse the group-input label, node kinds and icon.
                        var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.GroupInputs"), null, ReferenceTreeNode.GroupInputSet, IconEnum.ArchiveFiles, null, null);
                        var child = new ReferenceTreeData(item.Id, item.Name,
                            null, ReferenceTreeNode.GroupInput, IconEnum.Finish, item.Type, item.Value);
                        root.Children.Add(child);
                        result.Add(root);
                    }
                    break;
                case IdType.AlgoFlowVar:
                    {
                        var algoFlow = this.FlowPage as IAlgoFlow;
                        var item = algoFlow.GetAlgoLocalVariables().FirstOrDefault((x) => x.Id == sourceId);
                        if (item == null || !this.CheckIsCompatibleType(item.Type, _refItem.Type, CompatibleTypes))
                        {
                            IsValid = false;
                            return result;
                        }

                        // Local variables of the algo flow get their own label and node kinds.
                        var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.AlgoFlowVariable"), null, ReferenceTreeNode.AlgoFlowVariableSet, IconEnum.VariableIcon, null, null);
                        var child = new ReferenceTreeData(item.Id, item.Name,
                            null, ReferenceTreeNode.AlgoFlowVariableItem, IconEnum.Finish, item.Type, item.Value);
                        root.Children.Add(child);
                        result.Add(root);
                    }
                    break;
                // Any other id kind leaves IsValid true and returns an empty list.
                default:
                    {
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Inside the root the result is relative. For a root of C:\P, C:\P\a\b.txt becomes a\b.txt
        /// and D:\x.txt stays as is. The trailing separator stops C:\Pro from matching C:\P, and
        /// the root itself stays absolute.
        /// </summary>
        private string GetRelativeOrAbsolutePath(string root, string fullPath)
        {
            // Both paths are made absolute first; a relative root or path is resolved against the
            // process's current directory.
            root = System.IO.Path.GetFullPath(root);
            // Normalizing also resolves dot segments, so C:\P\..\Q\f.txt becomes C:\Q\f.txt and
            // stays absolute for a root of C:\P.
            fullPath = System.IO.Path.GetFullPath(fullPath);
            var rootWithSeparator = root.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (!root.Equals(fullPath) && fullPath.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
            {
                // Example: a root of C:\P and a path of C:\p\a.txt match, because the prefix test
                // ignores case, giving a.txt.
                return fullPath.Substring(rootWithSeparator.Length).TrimStart(System.IO.Path.DirectorySeparatorChar);
            }

            return fullPath;
        }

        private bool IsAbsolutePath(string path)
        {
            // Any path containing a colon, as after a drive letter, counts as absolute; a UNC path
            // without a colon counts as relative.
            return path.Contains(":");
        }

        /// <summary>
        /// Membership is exact, so a type derived from a listed type is not treated as a base type.
        /// </summary>
        protected bool IsBaseType(Type type)
        {
            return RefItemBase.BaseTypes.Contains(type);
        }

        /// <summary>
        /// Runs after RemoveReference, SetReference and the mode switch command, once the
        /// IsReferenceMode notification has been raised.
        /// </summary>
        protected virtual void OnIsReferenceModeChanged()
        {
        }
        /// <summary>
        /// Supplies the atoms for the tree and for checking a saved atom link.
        /// </summary>
        protected abstract IList<IAtom> GetAvailableAtoms();

        #region == Clean ==

        /// <summary>
        /// Removes every handler added in the constructor, Initialize and Register so that the
        /// services and sources do not keep calling a discarded view model.
        /// </summary>
        protected override void OnClean()
        {
            _value = null;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            }

            this.RefItem.RefItemChanged -= RefItem_RefItemChanged;
            base.OnClean();

            this._setting.ReferenceChanged -= Setting_ReferenceChanged;
            // The link is still stored, so Unregister can find the source it points at; for an
            // atom link this also needs FlowPage.
            this.Unregister(this.SourceId);

            if (FlowPage != null)
            {
                this.FlowPage.AtomsChanged -= FlowPage_AtomsChanged;
            }

            // The cache and the tree are cleared through their fields, so no change notifications
            // are raised during cleanup.
            _availableData = null;

            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            variableService.VariableChanged -= VariableService_VariableChanged;

            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            recipeService.RecipeItemChanged -= RecipeService_RecipeItemChanged;
            recipeService.RecipeTemplateChanged -= RecipeService_RecipeTemplateChanged;
        }
        #endregion

        #region == Register & Unregister ==

        /// <summary>
        /// Group inputs and algo-flow ids are not subscribed to, so they fall through here and in
        /// Register.
        /// </summary>
        private void Unregister(string sourceId)
        {
            // An empty id means there is no source to detach.
            if (string.IsNullOrWhiteSpace(sourceId))
            {
                return;
            }
            var sourceType = IDHelper.GetIdType(sourceId);
            switch (sourceType)
            {
                case IdType.Atom:
                    {
                        UnregisterAtom(sourceId);
                        break;
                    }
                case IdType.Variable:
                    {
                        UnregisterVariable(sourceId);
                        break;
                    }
                case IdType.Recipe:
                    {
                        UnregisterRecipe(sourceId);
                        break;
                    }
                case IdType.SystemVariable:
                    {
                        UnregisterSystemVariable(sourceId);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }



        /// <summary>
        /// Only atom, variable, recipe and system-variable links get source handlers. Each helper
        /// removes a handler before adding it, so repeated registration does not add duplicates.
        /// </summary>
        private void Register(string sourceId)
        {
            if (string.IsNullOrWhiteSpace(sourceId))
            {
                return;
            }
            var sourceType = IDHelper.GetIdType(sourceId);
            switch (sourceType)
            {
                case IdType.Atom:
                    {
                        RegisterAtom(sourceId);
                        break;
                    }
                case IdType.Variable:
                    {
                        RegisterVariable(sourceId);
                        break;
                    }
                case IdType.Recipe:
                    {
                        RegisterRecipe(sourceId);
                        break;
                    }
                case IdType.SystemVariable:
                    {
                        RegisterSystemVariable(sourceId);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Watches the source atom's status, data items and name, so the value refreshes after a
        /// run and the tree and validity follow edits.
        /// </summary>
        private void RegisterAtom(string sourceId)
        {
            // Atom ids carry their parent atom's id, which selects the atom whose events are
            // watched; an id without one registers nothing.
            if (IDHelper.ExtractParentId(sourceId, out string parentId))
            {
                // Looks the atom up on FlowPage, so FlowPage must be set before an atom link is
                // registered.
                var atom = this.FlowPage.Atoms.FirstOrDefault((x) => x.Id == parentId);
                // An atom that is no longer on the page is skipped without error, and the link
                // keeps its id.
                if (atom != null)
                {
                    atom.StatusChanged -= Atom_StatusChanged;
                    atom.StatusChanged += Atom_StatusChanged;
                    atom.DataItemChanged -= Atom_DataItemChanged;
                    atom.DataItemChanged += Atom_DataItemChanged;

                    atom.DisplayNameChanged -= Atom_Renamed;
                    atom.DisplayNameChanged += Atom_Renamed;
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterAtom. It must run while the link still points at this atom, since the
        /// atom is found through the id.
        /// </summary>
        private void UnregisterAtom(string sourceId)
        {
            if (IDHelper.ExtractParentId(sourceId, out string parentId))
            {
                var atom = this.FlowPage.Atoms.FirstOrDefault((x) => x.Id == parentId);
                if (atom != null)
                {
                    atom.StatusChanged -= Atom_StatusChanged;
                    atom.DataItemChanged -= Atom_DataItemChanged;

                    atom.DisplayNameChanged -= Atom_Renamed;
                }
            }
        }

        private void RegisterVariable(string sourceId)
        {
            // The variable is found through the first group containing the id, the same lookup
            // GenerateSelectedItem uses.
            var item = ServiceManager.Instance.GetService<IVariableService>().Groups.FirstOrDefault((x) => x.ContainsById(sourceId))?.GetItemById(sourceId);
            if (item != null)
            {
                item.DataItemChanged -= Variable_DataItemChanged;
                item.DataItemChanged += Variable_DataItemChanged;
            }
        }

        private void UnregisterVariable(string sourceId)
        {
            var item = ServiceManager.Instance.GetService<IVariableService>().Groups.FirstOrDefault((x) => x.ContainsById(sourceId))?.GetItemById(sourceId);
            if (item != null)
            {
                item.DataItemChanged -= Variable_DataItemChanged;
            }
        }

        private void RegisterSystemVariable(string sourceId)
        {
            // System variables share the variable handler, which treats their value changes and
            // renames the same way.
            var item = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
            if (item != null)
            {
                item.DataItemChanged -= Variable_DataItemChanged;
                item.DataItemChanged += Variable_DataItemChanged;
            }
        }

        private void UnregisterSystemVariable(string sourceId)
        {
            var item = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
            if (item != null)
            {
                item.DataItemChanged -= Variable_DataItemChanged;
            }
        }

        /// <summary>
        /// A recipe link watches its template for item value changes and renames, for template
        /// renames and for instance activation.
        /// </summary>
        private void RegisterRecipe(string sourceId)
        {
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            if (IDHelper.ExtractParentId(sourceId, out string templateId))
            {
                var template = recipeService.Templates.FirstOrDefault((x) => x.Id == templateId);
                if (template != null)
                {
                    template.DataItemChanged -= RecipeTemplate_DataItemChanged;
                    template.DataItemChanged += RecipeTemplate_DataItemChanged;

                    template.RecipeTemplateChanged -= Template_RecipeTemplateChanged;
                    template.RecipeTemplateChanged += Template_RecipeTemplateChanged;

                    template.RecipeInstanceChanged -= Template_RecipeInstanceChanged;
                    template.RecipeInstanceChanged += Template_RecipeInstanceChanged;
                }
            }
        }

        /// <summary>
        /// Detaches the three template handlers that RegisterRecipe attached.
        /// </summary>
        private void UnregisterRecipe(string sourceId)
        {
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            if (IDHelper.ExtractParentId(sourceId, out string templateId))
            {
                var template = recipeService.Templates.FirstOrDefault((x) => x.Id == templateId);
                if (template != null)
                {
                    template.DataItemChanged -= RecipeTemplate_DataItemChanged;
                    template.RecipeTemplateChanged -= Template_RecipeTemplateChanged;
                    template.RecipeInstanceChanged -= Template_RecipeInstanceChanged;
                }
            }
        }
        #endregion
        #endregion

        #region === Event Handler ===
        /// <summary>
        /// The setting serves many items; only changes to this item's id rebuild the tree, and a
        /// cleared link empties it.
        /// </summary>
        private void Setting_ReferenceChanged(object sender, ExtendedValueChangedEventArgs<string> e)
        {
            // The event's source holds the id of the item whose link changed.
            if (e.Source as string == RefItem.Id)
            {
                var sourceId = Setting.GetReference(_refItem);
                if (!string.IsNullOrWhiteSpace(sourceId))
                {
                    AvailableData = GenerateSelectedItem(sourceId);
                }
                else
                {
                    // With no link the list becomes null, not a list holding the clear entry.
                    AvailableData = null;
                }
                // SourceId is raised on every matching event, whatever the change.
                RaisePropertyChanged(nameof(SourceId));
            }
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // The service is looked up again rather than taken from the sender.
            this.AllowEditReference = zalnovioService.Status == RunningStatus.Editing;
        }

        private void Atom_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // Without a link there is nothing to compare against, so these events are ignored.
            if (string.IsNullOrWhiteSpace(this.SourceId))
            {
                return;
            }

            // Removing the linked output invalidates the link, and this view model stops listening
            // to that atom.
            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                // Only the removal of the very item linked by SourceId counts; other outputs of
                // the same atom may come and go.
                if (e.OldValue is IDataItem removedItem && removedItem.Id == this.SourceId)
                {
                    var sourceId = this.SourceId;
                    if (IDHelper.ExtractParentId(sourceId, out string parentId))
                    {
                        var atom = this.FlowPage.Atoms.FirstOrDefault((x) => x.Id == parentId);
                        if (atom != null)
                        {
                            atom.StatusChanged -= Atom_StatusChanged;
                            atom.DataItemChanged -= Atom_DataItemChanged;
                        }
                    }
                    // SourceId still holds the removed id, so the link stays visible but is marked
                    // invalid.
                    this.IsValid = false;
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.Renamed)
            {
                var item = e.Source;
                if (item != null && item.Id == this.SourceId)
                {
                    // A rename of the linked output rebuilds the full tree so the new name
                    // appears.
                    this.AvailableData = GetAvailableData();
                }
            }
        }

        private void Atom_Renamed(object sender, ValueChangedEventArgs<string> e)
        {
            // Any display-name change of the linked atom rebuilds the full tree, since the atom
            // name appears as a branch.
            this.AvailableData = GetAvailableData();
        }

        private void RecipeService_RecipeItemChanged(object sender, DataItemEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.SourceId))
            {
                return;
            }

            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                // The service reports items of every template, so the removed item is matched
                // against SourceId.
                if (e.OldValue is IRecipeItem removedItem && removedItem.Id == this.SourceId)
                {
                    string templateId;
                    var sourceId = this.SourceId;
                    var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
                    if (IDHelper.ExtractParentId(sourceId, out templateId))
                    {
                        var template = recipeService.Templates.FirstOrDefault((x) => x.Id == templateId);
                        if (template != null)
                        {
                            template.DataItemChanged -= RecipeTemplate_DataItemChanged;
                        }
                    }
                    this.IsValid = false;
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.TypeChanged)
            {
                var newRefType = e.NewValue as Type;
                if (newRefType != null && e.Source.Id == this.SourceId)
                {
                    // Example: for an item whose compatible types are {ValueType}, a linked recipe
                    // item changing from int to string makes the link invalid. A change back to
                    // int makes it valid again.
                    this.IsValid = this.CheckIsCompatibleType(newRefType, this.RefItem.Type, CompatibleTypes);
                }
            }
        }

        private void RecipeService_RecipeTemplateChanged(object sender, RecipeTemplateEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.SourceId))
            {
                return;
            }

            if (e.ChangeMode == RecipeTemplateChangeMode.Remove)
            {
                // A template removal invalidates the link only if the removed template contained
                // the linked item.
                if (e.OldValue is IRecipeTemplate removeTemplate && removeTemplate.Items.Any(x => x.Id == this.SourceId))
                {
                    removeTemplate.DataItemChanged -= RecipeTemplate_DataItemChanged;
                    removeTemplate.RecipeTemplateChanged -= Template_RecipeTemplateChanged;
                    this.IsValid = false;
                }
            }
        }

        private void VariableService_VariableChanged(object sender, DataItemEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.SourceId))
            {
                return;
            }

            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                if (e.OldValue is IVariableItem removedItem && removedItem.Id == this.SourceId)
                {
                    // The handler is detached from the removed item taken from the event, not from
                    // an item looked up by id.
                    removedItem.DataItemChanged -= Variable_DataItemChanged;
                    this.IsValid = false;
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.TypeChanged)
            {
                var newRefType = e.NewValue as Type;
                if (newRefType != null && e.Source.Id == this.SourceId)
                {
                    // The same compatibility rule used when the link was made decides validity
                    // after a type change.
                    this.IsValid = this.CheckIsCompatibleType(newRefType, this.RefItem.Type, CompatibleTypes);
                }
            }

        }

        protected void FlowPage_AtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            if (string.IsNullOrWhiteSpace(this.SourceId))
            {
                return;
            }

            // The atom id is taken from the link; removal of any other atom is ignored.
            if (IDHelper.ExtractParentId(this.SourceId, out string parentId))
            {
                var removedAtom = e.RemovedItems.FirstOrDefault((x) => x.Id == parentId);
                if (removedAtom != null)
                {
                    removedAtom.StatusChanged -= Atom_StatusChanged;
                    // Marking the link invalid here does not clear the stored link.
                    this.IsValid = false;
                }
            }
        }

        private void Template_RecipeInstanceChanged(object sender, RecipeInstanceEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.SourceId))
            {
                return;
            }

            // Activating another recipe instance changes which value a recipe link yields, so the
            // value is refreshed and old and new values are reported.
            if (e.ChangeMode == RecipeInstanceChangeMode.Activation && IDHelper.GetIdType(SourceId) == IdType.Recipe)
            {
                // If the newly active instance has no such item, nothing is refreshed or raised.
                var item = ((e.NewValue as IRecipeInstance)?.GetItemById(SourceId));
                if (item != null)
                {
                    object oldValue = null;
                    var oldItem = (e.OldValue as IRecipeInstance)?.GetItemById(SourceId);
                    if (oldItem != null)
                    {
                        // The old value is taken from the previously active instance, or stays
                        // null when there was none.
                        oldValue = oldItem.GetValue();
                    }
                    RaiseValue();
                    this.RefItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefItem, oldValue, item.GetValue()));
                }
            }
        }

        private void RecipeTemplate_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // Only value changes and renames of the linked item matter; other items of the
            // template are ignored.
            if (e.ChangeMode == DataItemChangeMode.ValueChanged && e.Source.Id == this.SourceId)
            {
                RaiseValue();
                // The old and new values come from the event, not from the cache.
                this.RefItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefItem, e.OldValue, e.NewValue));
            }
            else if (e.ChangeMode == DataItemChangeMode.Renamed && e.Source.Id == this.SourceId)
            {
                this.AvailableData = GetAvailableData();
            }
        }

        private void Template_RecipeTemplateChanged(object sender, RecipeTemplateEventArgs e)
        {
            // A template rename rebuilds the tree only when the template contains the linked item.
            if (e.ChangeMode == RecipeTemplateChangeMode.Rename && e.Source.Items.Any(x => x.Id == this.SourceId))
            {
                this.AvailableData = GetAvailableData();
            }
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            var atom = sender as IAtom;
            if (atom == null)
            {
                return;
            }
            // Only an OK or NG status counts as a finished run worth refreshing; the old value is
            // not known here and is sent as null.
            if (atom.Status == AtomStatus.OK || atom.Status == AtomStatus.NG)
            {
                RaiseValue();
                this.RefItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefItem, null, this.Value));
            }
        }

        private void Variable_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // Attached only through RegisterVariable and RegisterSystemVariable for the linked id,
            // so the event is not filtered by id here.
            if (e.ChangeMode == DataItemChangeMode.ValueChanged)
            {
                RaiseValue();
                this.RefItemChanged?.Invoke(this, RefChangeMode.Value, new ExtendedValueChangedEventArgs<object>(RefItem, e.OldValue, e.NewValue));
            }
            else if (e.ChangeMode == DataItemChangeMode.Renamed)
            {
                this.AvailableData = GetAvailableData();
            }
        }

        private void RefItem_RefItemChanged(object sender, RefItemEventArgs e)
        {
            if (e.ChangeMode == RefItemChangeMode.Limitation)
            {
                // Example: narrowing the compatible types to {ValueType} while linked to a string
                // variable rebuilds an empty list and sets IsValid to false.
                this.RaisePropertyChanged(nameof(this.CompatibleTypes));

                var sourceId = Setting.GetReference(_refItem);
                if (!string.IsNullOrWhiteSpace(sourceId))
                {
                    AvailableData = GenerateSelectedItem(sourceId);
                }
            }
            else if (e.ChangeMode == RefItemChangeMode.ReferenceMode)
            {
                // The mode notification goes out even when the filter or the type forces
                // IsReferenceMode.
                this.RaisePropertyChanged(nameof(this.IsReferenceMode));
                // Switching mode while the list is open clears the invalid mark.
                if (this._isDropDownOpen)
                {
                    this.IsValid = true;
                }
            }
            else if (e.ChangeMode == RefItemChangeMode.CustomValue)
            {
                // Pushes the item's own custom-value change to the view; no RefItemChanged event
                // is raised here.
                RaisePropertyChanged(nameof(CustomValue));
                RaisePropertyChanged(nameof(Value));
            }
        }
        #endregion

        /// <summary>
        /// Re-reads the linked value into the cache and notifies every value-shaped property, as a
        /// manual or referenced change can affect any of them.
        /// </summary>
        public void RaiseValue()
        {
            // Each source handler calls this before raising RefItemChanged, so subscribers see the
            // refreshed cache.
            _value = Setting.GetReferencedData(_refItem);
            RaisePropertyChanged(nameof(CustomValue));
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(LastTriggerValue));
        }

        /// <summary>
        /// Combines every DataSource value except those listed. With no list all flags are set;
        /// excepting Manual gives a reference-only filter.
        /// </summary>
        public static DataSource GetDataSourceFilterExcept(List<DataSource> excepts = null)
        {
            // Example: passing a list with only Manual ORs every other value together, giving a
            // reference-only filter, which the DataSourceFilter setter answers by forcing
            // reference mode.
            DataSource dataSource = 0;
            foreach (var source in Enum.GetValues(typeof(DataSource)))
            {
                // Enum.GetValues lists each declared member, so every declared value that is not
                // excepted is ORed in.
                if (excepts == null || !excepts.Contains((DataSource)source))
                {
                    dataSource = dataSource | (DataSource)source;
                }
            }

            return dataSource;
        }
    }
}
