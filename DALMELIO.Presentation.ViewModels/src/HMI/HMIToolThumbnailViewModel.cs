/*
 * Turns one HMI tool's display cell into bindable properties for the designer canvas. The
 * constructor fetches the HMI service, runs the virtual setting hook, builds role selectors from
 * the tool's input setting, and then subscribes to the cell's property data, so that changes made
 * anywhere come back as PropertyChanged. Geometry, angle, z-order and lock are written to the cell
 * directly. Most style properties go through SetIPropertyDataValue, which records an undo action
 * on the service's window set before it assigns the value. OnClean notifies listeners, cleans the
 * items, unsubscribes and releases the role selectors, and HasIntersection gives a centre-point
 * test for rectangle selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Presentation.ViewModels.AccountAuthority;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// Wraps one HMI tool for the designer canvas. Geometry and style read straight from the tool's
    /// display cell, and cell changes raise PropertyChanged under the cell property's name.
    /// </summary>
    public class HMIToolThumbnailViewModel : StandardSelectableViewModel, ISet, IHMIToolViewModel
    {
        /// <summary>
        /// Comes from the global service locator at construction and is shared with every other
        /// user of that service; the undo helpers check it for null before use.
        /// </summary>
        private IHMIService _hMIService;

        /// <summary>
        /// Set once in the constructor; every geometry and style property reads and writes through
        /// this tool's DisplayCell rather than keeping its own copy.
        /// </summary>
        private IHMITool _hMITool;

        /// <summary>
        /// Held only on this view model; nothing in this class ties it to the tool or to the role
        /// selectors.
        /// </summary>
        private bool _canEdit;

        /// <summary>
        /// Held only on this view model and exposed through IsResizeCombined; it is not stored on
        /// the tool's cell.
        /// </summary>
        private bool _isResizeCombined;


        /// <summary>
        /// Raised at clean-up with the tool's input setting, before the base clean and before
        /// events are detached.
        /// </summary>
        public event EventHandler<HMIInputSettingBase> CleanEventHandler;



        /// <summary>
        /// Built from the tool's minimum enable role by InitializeAuthotViewModel, and set to null
        /// again at the end of OnClean.
        /// </summary>
        public RoleSelectDetailViewModel MyEnableRoleSelectViewModel { get; set; }

        /// <summary>
        /// Built from the tool's minimum visible role; it stays null when the input setting is not
        /// an HMIInputSettingBase.
        /// </summary>
        public RoleSelectDetailViewModel MyVisibleRoleSelectViewModel { get; set; }
        /// <summary>
        /// OnClean cleans each entry, but this class never adds to the list or empties it.
        /// </summary>
        public List<HeaderControlViewModel> Items { get; } = new List<HeaderControlViewModel>();


        /// <summary>
        /// Role selectors are built before the events are hooked, so derived InitializeSettingItems
        /// overrides run inside this constructor before subclass constructors.
        /// </summary>
        public HMIToolThumbnailViewModel(IHMITool tool)
        {
            // Nothing here checks the returned service, so IsRuntime and the undo calls depend on
            // it being registered before any tool view model is created.
            _hMIService = DALMELIO.Core.ServiceManager.Instance.GetService<IHMIService>();
            _hMITool = tool;
            InitializeSettingItems();
            InitializeAuthotViewModel();
            // Events are hooked last, so values written to the cell during the two initialisation
            // steps raise no PropertyChanged through OnPropertyDataValueChanged.
            RegisterToolEvents(tool);
        }

        public string DisplayName
        {
            // Translated again on each read from the tool's key, and no change notification is
            // ever raised for it.
            get { return TranslateHelper.Translate(_hMITool.ToolInfo.Key); }
        }


        public double Top
        {
            get { return _hMITool.DisplayCell.Top.Value; }
            set
            {
                // Geometry setters write the cell directly with no undo record; a locked tool
                // silently ignores the write, so callers cannot tell it was refused.
                if(_hMITool.DisplayCell.Top.Value != value)
                {
                    if(!IsLocked)
                    {
                        _hMITool.DisplayCell.Top.Value = value;
                        // The cell's ValueChanged also raises "Top" through
                        // OnPropertyDataValueChanged, so listeners may be notified twice.
                        RaisePropertyChanged("Top");
                    }
                    
                }
            }
        }

        /// <summary>
        /// Follows the same rule as Top: a direct cell write, ignored while locked and not recorded
        /// for undo.
        /// </summary>
        public double Left
        {
            get { return _hMITool.DisplayCell.Left.Value; }
            set
            {
                if(_hMITool.DisplayCell.Left.Value != value)
                {
                    if(!IsLocked)
                    {
                        _hMITool.DisplayCell.Left.Value = value;
                        RaisePropertyChanged("Left");
                    }
                }
            }
        }

        public double Width
        {
            get { return _hMITool.DisplayCell.Width.Value; }
            set
            {
                if(_hMITool.DisplayCell.Width.Value != value)
                {
                    if(!IsLocked)
                    {
                        _hMITool.DisplayCell.Width.Value = value;
                        RaisePropertyChanged("Width");
                    }
                    
                }
            }
        }

        public double Height
        {
            get { return _hMITool.DisplayCell.Height.Value; }
            set
            {
                if(_hMITool.DisplayCell.Height.Value != value)
                {
                    if(!IsLocked)
                    {
                        _hMITool.DisplayCell.Height.Value = value;
                        RaisePropertyChanged("Height");
                    }
                    
                }
            }
        }

        /// <summary>
        /// The flag lives on the shared service, so setting it through one view model changes it
        /// for all of them, but only this instance raises the notification.
        /// </summary>
        public bool IsRuntime
        {
            get { return _hMIService.IsRuntime; }
            set
            {
                if(_hMIService.IsRuntime != value)
                {
                    _hMIService.IsRuntime = value;
                    RaisePropertyChanged("IsRuntime");
                }
            }
        }

        /// <summary>
        /// A plain local flag; changing it neither reads nor writes the role settings on the tool.
        /// </summary>
        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                if(_canEdit != value)
                {
                    _canEdit = value;
                    RaisePropertyChanged("CanEdit");
                }
            }
        }

        /// <summary>
        /// Null when the cell is not an HMIDisplayCell, and then every style property below throws.
        /// </summary>
        public HMIDisplayCell HMIDisplayCell
        {
            get { return _hMITool.DisplayCell as HMIDisplayCell; }
        }

        /// <summary>
        /// Style setters go through SetIPropertyDataValue, so they are recorded for undo and are
        /// not blocked by IsLocked; only GlobalPropertyViewModel checks the lock for them.
        /// </summary>
        public string Background
        {
            get { return HMIDisplayCell.Background.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.Background, value); }
        }

        public string BorderBrush
        {
            get { return HMIDisplayCell.BorderBrush.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.BorderBrush, value); }
        }

        public int BorderThickness
        {
            get { return HMIDisplayCell.BorderThickness.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.BorderThickness, value); }
        }

        public string FontFamily
        {
            get { return HMIDisplayCell.FontFamily.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.FontFamily, value); }
        }

        public int FontSize
        {
            get { return HMIDisplayCell.FontSize.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.FontSize, value); }
        }

        public string FontStyle
        {
            get { return HMIDisplayCell.FontStyle.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.FontStyle, value); }
        }

        public string FontWeight
        {
            get { return HMIDisplayCell.FontWeight.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.FontWeight, value); }
        }

        public string Foreground
        {
            get { return HMIDisplayCell.Foreground.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.Foreground, value); }
        }

        public string TextDecoration
        {
            get { return HMIDisplayCell.TextDecoration.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.TextDecoration, value); }
        }

        public int CornerRadius
        {
            get { return HMIDisplayCell.CornerRadius.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.CornerRadius, value); }
        }

        /// <summary>
        /// Unlike the other style properties, Angle follows the geometry rule: it is blocked by
        /// IsLocked and not recorded for undo. Its ValueChanged is not subscribed, so only this
        /// setter raises "Angle".
        /// </summary>
        public int Angle
        {
            get { return HMIDisplayCell.Angle.Value; }
            set
            {
                if(HMIDisplayCell.Angle.Value != value)
                {
                    if(!IsLocked)
                    {
                        HMIDisplayCell.Angle.Value = value;
                        RaisePropertyChanged("Angle");
                    }
                }
            }
        }

        /// <summary>
        /// Enum-typed properties go through the same undo-recording path as the string and int
        /// styles.
        /// </summary>
        public VPHorizontalAlignment HorizontalAlignment
        {
            get { return HMIDisplayCell.HorizontalAlignment.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.HorizontalAlignment, value); }
        }


        public VPVerticalAlignment VerticalAlignment
        {
            get { return HMIDisplayCell.VerticalAlignment.Value; }
            set { SetIPropertyDataValue(HMIDisplayCell.VerticalAlignment, value); }
        }

        /// <summary>
        /// Z order and the lock itself are never blocked by IsLocked and are not recorded for undo.
        /// </summary>
        public int ZIndex
        {
            // ZIndex and IsLocked are not in RegisterToolEvents, so a change made straight on the
            // cell reaches bindings only if it is made through these setters.
            get { return (_hMITool.DisplayCell as HMIDisplayCell).ZIndex.Value; }
            set
            {
                var displayCell = _hMITool.DisplayCell as HMIDisplayCell;
                if(displayCell.ZIndex.Value != value)
                {
                    displayCell.ZIndex.Value = value;
                    RaisePropertyChanged("ZIndex");
                }
            }
        }

        public bool IsLocked
        {
            get { return (_hMITool.DisplayCell as HMIDisplayCell).IsLocked.Value; }
            set
            {
                var displayCell = _hMITool.DisplayCell as HMIDisplayCell;
                if(displayCell.IsLocked.Value != value)
                {
                    displayCell.IsLocked.Value = value;
                    RaisePropertyChanged("IsLocked");
                }
            }
        }

        /// <summary>
        /// Only stored and notified here; the geometry setters do not read it.
        /// </summary>
        public bool IsResizeCombined
        {
            get { return _isResizeCombined; }
            set
            {
                if(_isResizeCombined != value)
                {
                    _isResizeCombined = value;

                    RaisePropertyChanged("IsResizeCombined");
                }
            }
        }

        /// <summary>
        /// The base tool always reports valid; derived view models override this to judge their own
        /// settings.
        /// </summary>
        public virtual bool SettingValid
        {
            get { return true; }
        }

        /// <summary>
        /// Always true here; an override decides whether the current CornerRadius is acceptable for
        /// its tool.
        /// </summary>
        public virtual bool CornerRadiusValid
        {
            get { return true; }
        }



        public IHMITool HMITool
        {
            get { return _hMITool; }
        }

        /// <summary>
        /// Re-runs the hook the constructor already called; nothing is reset first, so an override
        /// must tolerate running twice.
        /// </summary>
        public void InitializeSettings()
        {
            InitializeSettingItems();
        }
        /// <summary>
        /// Treats a control as inside the rectangle when its centre lies strictly inside it.
        /// Example: Left 10, Width 20 gives centre 20, which is inside a rect with X 0 and Width 40
        /// but not one with X 20.
        /// </summary>
        public bool HasIntersection(DRect rect)
        {
            // Goes through the view-model getters, so it uses the cell's current values. Example:
            // Top 5 and Height 10 give centreTop 10.
            double centerTop = Top + Height / 2;
            double centerLeft = Left + Width / 2;

            // The comparisons are strict, so a centre exactly on an edge counts as outside.
            // Example: centreTop 10 against rect Y 10 fails because 10 > 10 is false.
            return centerTop > rect.Y &&
                    centerTop < rect.Y + rect.Height &&
                    centerLeft > rect.X &&
                    centerLeft < rect.X + rect.Width;
        }

        /// <summary>
        /// An overridable hook that returns null here; this class never calls it or Update itself.
        /// </summary>
        protected virtual IAtom SelecteIAtom(IList<IAtom> atoms)
        {
            return null;
        }

        /// <summary>
        /// Empty in the base class; derived view models override it to react to an atom.
        /// </summary>
        protected virtual void Update(IAtom atom)
        {
        }

        /// <summary>
        /// Handlers are notified first, while HMITool is still intact; one failing item is logged
        /// and the remaining items are still cleaned.
        /// </summary>
        protected override void OnClean()
        {
            // The input setting is cast with as, so handlers receive null when the tool's setting
            // is not an HMIInputSettingBase.
            CleanEventHandler?.Invoke(this,HMITool.InputSetting as HMIInputSettingBase);
            base.OnClean();
            foreach(var item in Items)
            {
                try
                {
                    item.Clean();
                }
                catch(Exception ex)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.HMI, "Clean", "0x00800012", ex.ToString());
                }
            }
            // Unsubscribing after the items are cleaned means cell changes made during their
            // clean-up can still raise PropertyChanged here.
            UnRegisterToolEvents(_hMITool);

            // The null-conditional calls cover tools that never got selectors, and nulling the
            // properties afterwards keeps a second OnClean from cleaning them again.
            MyEnableRoleSelectViewModel?.Clean();
            MyVisibleRoleSelectViewModel?.Clean();

            MyEnableRoleSelectViewModel = null;
            MyVisibleRoleSelectViewModel = null;
        }

        protected virtual void InitializeSettingItems()
        {
        }

        /// <summary>
        /// Tools whose input setting is not an HMIInputSettingBase get no role selectors, so both
        /// properties stay null and callers must allow for that.
        /// </summary>
        private void InitializeAuthotViewModel()
        {
            try
            {
                // A plain cast would throw for other setting types; as plus the null check turns
                // that case into an early return.
                var hmiInputSetting = HMITool.InputSetting as HMIInputSettingBase;
                if(hmiInputSetting == null)
                {
                    return;
                }
                // The tool is labelled as key[id] for both selectors.
                MyEnableRoleSelectViewModel =
                       new RoleSelectDetailViewModel(TranslateHelper.Translate("HMI.CanEdit"),
                                                     hmiInputSetting.HMIEnableMinimumRole,
                                                     ModeOfRoleSelectViewModel.Edit, HMITool.Key + "[" + HMITool.Id + "]",
                                                     this);

                MyVisibleRoleSelectViewModel =
                  new RoleSelectDetailViewModel(TranslateHelper.Translate("HMI.CanDisplay"),
                                                hmiInputSetting.HMIVisibleMinimumRole,
                                                ModeOfRoleSelectViewModel.CanDisplay, HMITool.Key + "[" + HMITool.Id + "]",
                                                this);
            }
            catch(Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.HMI, "InitializeAuthotViewModel", "0x00800011", ex.ToString());
            }
        }


        /// <summary>
        /// Every subscription here must have its counterpart in UnRegisterToolEvents, or the tool's
        /// property data keeps this view model alive after clean-up.
        /// </summary>
        protected virtual void RegisterToolEvents(IHMITool hmiTool)
        {
            // A null tool or a null cell means nothing is subscribed; UnRegisterToolEvents returns
            // early in the same cases, so the pair stays balanced.
            var displayCell = hmiTool?.DisplayCell;
            if(displayCell == null)
            {
                return;
            }
            displayCell.Left.ValueChanged += OnPropertyDataValueChanged;
            displayCell.Top.ValueChanged += OnPropertyDataValueChanged;
            displayCell.Width.ValueChanged += OnPropertyDataValueChanged;
            displayCell.Height.ValueChanged += OnPropertyDataValueChanged;
            // Only an HMIDisplayCell carries style data; any other cell type gets just the four
            // geometry subscriptions.
            var hmiDisplayCell = displayCell as HMIDisplayCell;
            if(hmiDisplayCell != null)
            {
                hmiDisplayCell.Background.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.BorderBrush.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.BorderThickness.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.FontFamily.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.FontSize.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.FontStyle.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.FontWeight.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.Foreground.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.HorizontalAlignment.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.VerticalAlignment.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.TextDecoration.ValueChanged += OnPropertyDataValueChanged;
                hmiDisplayCell.CornerRadius.ValueChanged += OnPropertyDataValueChanged;
            }
        }

        protected virtual void UnRegisterToolEvents(IHMITool hmiTool)
        {
            var displayCell = hmiTool?.DisplayCell;
            if(displayCell == null)
            {
                return;
            }
            displayCell.Left.ValueChanged -= OnPropertyDataValueChanged;
            displayCell.Top.ValueChanged -= OnPropertyDataValueChanged;
            displayCell.Width.ValueChanged -= OnPropertyDataValueChanged;
            displayCell.Height.ValueChanged -= OnPropertyDataValueChanged;
            var hmiDisplayCell = displayCell as HMIDisplayCell;
            if(hmiDisplayCell != null)
            {
                hmiDisplayCell.Background.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.BorderBrush.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.BorderThickness.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.FontFamily.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.FontSize.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.FontStyle.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.FontWeight.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.Foreground.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.HorizontalAlignment.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.VerticalAlignment.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.TextDecoration.ValueChanged -= OnPropertyDataValueChanged;
                hmiDisplayCell.CornerRadius.ValueChanged -= OnPropertyDataValueChanged;
            }
        }

        /// <summary>
        /// Every subscribed property data shares this one handler, so each cell property's
        /// PropertyName must match a view-model property name for its binding to refresh.
        /// </summary>
        protected virtual void OnPropertyDataValueChanged(object sender, EventArgs e)
        {
            // A sender that is not IPropertyData is ignored, and no event is raised for it.
            if(sender is IPropertyData property)
            {
                RaisePropertyChanged(property.PropertyName);
            }
        }

        /// <summary>
        /// Records undo with the new value before assigning it, so the recorder can still read the
        /// old value. Inside an undo/redo transaction nothing is recorded, which stops replaying
        /// from adding new entries.
        /// </summary>
        public void SetIPropertyDataValue<T>(IPropertyData<T> propertyData, T value)
        {
            // object.Equals compares boxed values, so equal ints or enums count as unchanged, and
            // two nulls count as equal too, so neither records undo.
            if(!Equals(propertyData.Value, value))
            {
                var newValue = value;

                // True only when the service exists and its undo manager is outside a transaction;
                // replaying undo or redo writes the value without recording a new entry.
                if(CanRecordUndoRedoAction())
                {
                    RecordIPropertyDataUndoRedoAction(propertyData, newValue);
                }

                // This assignment fires the property data's ValueChanged, which
                // OnPropertyDataValueChanged turns into PropertyChanged. The style setters rely on
                // that and raise nothing themselves.
                propertyData.Value = newValue;
            }
        }

        /// <summary>
        /// Assumes HMIWindowSet and its manager exist whenever the service does.
        /// </summary>
        public bool CanRecordUndoRedoAction()
        {
            // Short-circuits on a null service, so callers get false rather than an exception in
            // that case.
            return _hMIService != null && !_hMIService.HMIWindowSet.UndoRedoManager.IsInTransation;
        }

        public void RecordUndoRedoAction(IUndoRedoAction undoRedoAction)
        {
            // A general entry point for callers that build their own undo action; it does nothing
            // when the service is null.
            _hMIService?.HMIWindowSet.UndoRedoManager.Record(undoRedoAction);
        }

        public void RecordIPropertyDataUndoRedoAction<T>(IPropertyData<T> propertyData, T newValue)
        {
            // The manager is given the property data and the new value while the data still holds
            // the old one, which is why SetIPropertyDataValue records before assigning.
            _hMIService?.HMIWindowSet.UndoRedoManager.Record(propertyData, newValue);
        }
    }
}
