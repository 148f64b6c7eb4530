/*
 * Exposes one variable's name, type, values, definition and flags to an editing view, with each
 * property setter writing through to the wrapped variable and raising change notifications for the
 * view. Text or loosely typed input passes through InternalSetValue, which converts it to the
 * variable's current type; comma-separated text is parsed into arrays of primitive or string
 * elements. Validity flags are recomputed only when the definition changes. Events from the
 * variable, the monitor service and the ZALNOVIO service refresh the bound properties. The watch
 * command adds the variable to the monitor service or removes it from it.
 */
namespace DALMELIO.Presentation.ViewModels.Variable
{
    using Infrastructure.ViewModels;
    using System;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Infrastructure.Enums;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Log;
    using DALMELIO.Models.Base.Specific.Variable;
    using System.Windows.Input;
    using DALMELIO.Core.Enums;

    /// <summary>
    /// View model wrapping one IVariableItem for editing. It subscribes to the variable, the
    /// monitor service and the ZALNOVIO service, so OnClean must run to detach those handlers.
    /// </summary>
    public class VariableItemViewModel : ViewModel
    {
        /// <summary>
        /// Held for the view model's whole life; every wrapped property reads and writes through
        /// it.
        /// </summary>
        private IVariableItem _variable;
        /// <summary>
        /// Resolved once in the constructor and reused, so the handler removed in OnClean is
        /// detached from the same service instance it was attached to.
        /// </summary>
        private IMonitorService _monitorService;
        /// <summary>
        /// Kept only in the view model and never written to the variable.
        /// </summary>
        private IVariableGroup _parent;
        private int _index;
        /// <summary>
        /// The three validity flags start true, so the view shows them as valid until UpdateStatus
        /// runs after the first definition change.
        /// </summary>
        private bool _isValueOK = true;
        private bool _isDefaultOK = true;
        private bool _isDefinitionOK = true;

        /// <summary>
        /// Takes the view model to watch as its command parameter rather than acting on this
        /// instance.
        /// </summary>
        public ICommand WatchVariableCommand { get; }

        /// <summary>
        /// Attaches handlers to the variable and the monitor service; OnClean must detach them.
        /// </summary>
        public VariableItemViewModel(IVariableItem variable)
        {
            this._variable = variable;
            _variable.DataItemChanged += Variable_VariableChanged;

            _monitorService = ServiceManager.Instance.GetService<IMonitorService>();
            _monitorService.MonitoredItemChanged += MonitorService_MonitoredItemChanged;

            WatchVariableCommand = new ButtonCommand("WatchVariable", OnWatchVariableCommandExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Watch,
                Description = Translate("AddToWatch"),
            };

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing before adding keeps at most one subscription of this instance's handler to
            // the ZALNOVIO service.
            zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
        }
        /// <summary>
        /// Position held only by the view model; the variable is not told of it.
        /// </summary>
        public int Index
        {
            get { return this._index; }
            set
            {
                if (this._index == value)
                    return;
                this._index = value;
                RaisePropertyChanged(nameof(this.Index));
            }
        }
        public string Name
        {
            get => this._variable.Name;
            set
            {
                if (this._variable.Name == value)
                    return;
                // Renaming goes through the variable's Rename method instead of a property
                // assignment.
                this._variable.Rename(value);
                RaisePropertyChanged(nameof(this.Name));
            }
        }
        public Type Type
        {
            get => this._variable.Type;
            set
            {
                if (this._variable.Type == value)
                    return;
                // Changing the type can change how the value, default value and definition are
                // read, so every dependent property is raised after it.
                this._variable.ChangeType(value);
                RaisePropertyChanged(nameof(this.Type));
                RaisePropertyChanged(nameof(this.Value));
                RaisePropertyChanged(nameof(this.DefaultValue));
                RaisePropertyChanged(nameof(this.Definition));
                RaisePropertyChanged(nameof(this.RevertToDefaultValue));
                RaisePropertyChanged(nameof(VariableDescription));
                RaisePropertyChanged(nameof(this.EditMode));
            }
        }
        public object Value
        {
            get => this._variable.Value;
            set
            {
                if (this._variable.Value == value)
                    return;
                // The true argument is passed on to the variable's SetValue; SetValue and
                // SetDefaultValue on this class land here through InternalSetValue.
                this._variable.SetValue(value, true);
                RaisePropertyChanged(nameof(this.Value));
            }
        }
        public object DefaultValue
        {
            get => this._variable.DefaultValue;
            set
            {
                if (this._variable.DefaultValue == value)
                    return;
                this._variable.SetDefaultValue(value);
                RaisePropertyChanged(nameof(this.DefaultValue));
            }
        }
        public string Definition
        {
            get => this._variable.Definition;
            set
            {
                if (this._variable.Definition == value)
                    return;
                this._variable.Definition = value;
                RaisePropertyChanged(nameof(this.Definition));
                // The definition is the only setter that triggers revalidation, so the value and
                // default flags are refreshed here as well.
                UpdateStatus();
            }
        }
        public bool RevertToDefaultValue
        {
            get => this._variable.RevertToDefaultValue;
            set
            {
                if (this._variable.RevertToDefaultValue == value)
                    return;
                // The old value is captured before assignment so the operation log can record both
                // the old and the new value.
                var tempOldValue = this._variable.RevertToDefaultValue;
                this._variable.RevertToDefaultValue = value;
                RaisePropertyChanged(nameof(this.RevertToDefaultValue));
                // Each change of this flag is written to the user operation log with translated
                // module and action names.
                WriteUserOperationLog(
                    TranslateHelper.Translate("Variable", true, false),
                    TranslateHelper.Translate("Variable.SetRevertToDefaultValue", true, false),
                    this.Name, tempOldValue, value);
            }
        }
        public DataItemEditMode EditMode
        {
            get => this._variable.EditMode;
            set
            {
                if (this._variable.EditMode == value)
                    return;
                this._variable.EditMode = value;
                RaisePropertyChanged(nameof(this.EditMode));
            }
        }
        public string VariableDescription
        {
            get => this._variable.Description;
            set
            {
                if (this._variable.Description == value)
                    return;
                this._variable.Description = value;
                RaisePropertyChanged(nameof(this.VariableDescription));
            }
        }
        public bool IsValueOK
        {
            get { return this._isValueOK; }
            set
            {
                if (this._isValueOK == value)
                    return;
                this._isValueOK = value;
                RaisePropertyChanged(nameof(this.IsValueOK));
            }
        }
        public bool IsDefaultOK
        {
            get { return this._isDefaultOK; }
            set
            {
                if (this._isDefaultOK == value)
                    return;
                this._isDefaultOK = value;
                RaisePropertyChanged(nameof(this.IsDefaultOK));
            }
        }
        public bool IsDefinitionOK
        {
            get { return this._isDefinitionOK; }
            set
            {
                if (this._isDefinitionOK == value)
                    return;
                this._isDefinitionOK = value;
                RaisePropertyChanged(nameof(this.IsDefinitionOK));
            }
        }
        /// <summary>
        /// Assigning the same reference is ignored, so NotifyParent is the way to refresh bindings
        /// when the parent object changes in place.
        /// </summary>
        public IVariableGroup Parent
        {
            get => this._parent;
            set
            {
                if (this._parent == value)
                    return;
                this._parent = value;
                RaisePropertyChanged(nameof(this.Parent));
            }
        }
        public IVariableItem Variable => this._variable;

        public bool IsMonitored
        {
            get
            {
                // Scans the monitored items on every read and matches by Id, not by reference.
                return _monitorService.MonitoredItems.Any(x => x.Id == Variable.Id);
            }
        }
        public bool IsRuntime
        {
            get
            {
                // The service is looked up on each read, and a missing service reads as not
                // running rather than throwing.
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                if (zalnovioService == null)
                    return false;
                return zalnovioService.Status == RunningStatus.Runtime;
            }
        }
        /// <summary>
        /// Raises the Parent notification even though the reference is unchanged.
        /// </summary>
        public void NotifyParent()
        {
            RaisePropertyChanged(nameof(Parent));
        }
        /// <summary>
        /// Goes through the Name setter, so an unchanged name does nothing and a new one raises the
        /// change.
        /// </summary>
        public void Rename(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Returns false when the value cannot be converted to the variable's type; the error has
        /// already been logged.
        /// </summary>
        public bool SetValue(object value)
        {
            return InternalSetValue(value, false);
        }
        public bool SetDefaultValue(object value)
        {
            return InternalSetValue(value, true);
        }
        protected override void OnClean()
        {
            // The ZALNOVIO service is looked up again here, so it must still be registered when the
            // view model is cleaned.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZalnovioService_StatusChanged;
            base.OnClean();
            this._variable.DataItemChanged -= Variable_VariableChanged;
            _monitorService.MonitoredItemChanged -= MonitorService_MonitoredItemChanged;
        }
        /// <summary>
        /// Tries the branches in order: arrays of primitive or string elements are parsed from
        /// text; a value already of the exact type passes through; any other non-null value goes
        /// through Convert.ChangeType; null is accepted only for reference types. For example, with
        /// type int the string "42" becomes 42 and is assigned. A null for a value type is logged
        /// and returns false, as is any exception thrown while converting or assigning.
        /// </summary>
        private bool InternalSetValue(object value, bool isDefaultValue)
        {
            try
            {
                object convertValue = null;
                // Checked first, so even a value that is already an array is turned into text and
                // parsed again.
                if (this._variable.Type.IsArray
                    && (this._variable.Type.GetElementType().IsPrimitive || this._variable.Type.GetElementType() == typeof(string)))
                {
                    convertValue = StringToArray(value.ToString());
                }
                else if (value != null && value.GetType() == this._variable.Type)
                {
                    convertValue = value;
                }
                else if (value != null && value.GetType() != this._variable.Type)
                {
                    convertValue = Convert.ChangeType(value, this._variable.Type);
                }
                else if (value == null && !this._variable.Type.IsValueType)
                {
                    convertValue = value;
                }
                else
                {
                    RunningLog.WriteError(VPModule.Variable,
                        this.Name, "0x00500002", null);
                    return false;
                }
                // Assigning through the properties rather than the variable raises the change
                // notifications.
                if(isDefaultValue)
                {
                    DefaultValue = convertValue;
                }
                else
                {
                    Value = convertValue;
                }
                return true;
            }
            catch (Exception exception)
            {
                RunningLog.WriteError(VPModule.Variable,
                        this.Name, "0x00500003", exception.ToString());
                return false;
            }
        }
        /// <summary>
        /// Splits the text on commas and creates an array of the variable's type with one slot per
        /// piece, converting each piece to the element type. For int[] the text "1,,3" gives three
        /// slots, and the empty middle piece is skipped, so that slot keeps its default of 0.
        /// </summary>
        private object StringToArray(string value)
        {
            // Empty or null text gives a zero-length array.
            if (string.IsNullOrEmpty(value) && _variable.Type != typeof(string))
                return Activator.CreateInstance(_variable.Type, 0);
            var indexValues = value.Split(',');
            var arrayType = _variable.Type;
            var elementType = arrayType.GetElementType();
            var finalResult = Activator.CreateInstance(arrayType, indexValues.Length) as Array;
            // Array's SetValue(object, int) is used because the element type is known only at run
            // time.
            var setMethod = arrayType.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
            for (int i = 0; i < finalResult.Length; i++)
            {
                if (!string.IsNullOrEmpty(indexValues[i]))
                {
                    setMethod.Invoke(finalResult, new object[] { Convert.ChangeType(indexValues[i], elementType), i });
                }
            }
            return finalResult;
        }
        private void UpdateStatus()
        {
            // Each flag is set through its property, so a view is notified only when the result
            // changes.
            IsValueOK = this._variable.CheckValue(this._variable.GetValue());
            IsDefaultOK = this._variable.CheckValue(this._variable.DefaultValue);
            IsDefinitionOK = this._variable.CheckDefinitionFormat(this._variable.Definition, Type);
        }
        private void OnWatchVariableCommandExecuted(object obj)
        {
            VariableItemViewModel model = obj as VariableItemViewModel;
            // A parameter that is not a VariableItemViewModel is ignored.
            if (model != null)
            {
                // Toggles: a monitored variable is removed by Id, and an unmonitored one is added
                // as the whole item.
                if (model.IsMonitored)
                {
                    _monitorService.UnmonitorItem(model.Variable.Id);
                }
                else
                {
                    _monitorService.MonitorItem(model.Variable);
                }
            }
        }
        /// <summary>
        /// Any change to the variable refreshes every property read from it and the validity flags;
        /// Index, Parent, IsMonitored and IsRuntime are not raised here.
        /// </summary>
        private void Variable_VariableChanged(object sender, DataItemEventArgs e)
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Type));
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(DefaultValue));
            RaisePropertyChanged(nameof(RevertToDefaultValue));
            RaisePropertyChanged(nameof(VariableDescription));
            RaisePropertyChanged(nameof(Definition));
            RaisePropertyChanged(nameof(IsDefaultOK));
            RaisePropertyChanged(nameof(IsValueOK));
            RaisePropertyChanged(nameof(EditMode));
            RaisePropertyChanged(nameof(IsDefinitionOK));
        }
        /// <summary>
        /// Only changes whose added or removed items include this variable's Id raise IsMonitored;
        /// null item lists are tolerated.
        /// </summary>
        private void MonitorService_MonitoredItemChanged(object sender, CollectionChangedArgs<IMonitorItem> e)
        {
            if (e.RemovedItems != null && e.RemovedItems.Any(x => x.Id == Variable.Id))
            {
                RaisePropertyChanged(nameof(IsMonitored));
            }
            if (e.AddedItems != null && e.AddedItems.Any(x => x.Id == Variable.Id))
            {
                RaisePropertyChanged(nameof(IsMonitored));
            }
        }

        /// <summary>
        /// Prefixes keys with "Variable.", so "AddToWatch" is looked up as "Variable.AddToWatch".
        /// </summary>
        private string Translate(string key)
        {
            return TranslateHelper.Translate("Variable." + key, true, false);
        }
        /// <summary>
        /// Only IsRuntime depends on the service's status, so it is the only property raised.
        /// </summary>
        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsRuntime));
        }

        /// <summary>
        /// The logger service is looked up on each call.
        /// </summary>
        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue, object newValue)
        {
            var service = ServiceManager.Instance.GetService<ILoggerService>();
            service.OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }
    }
}
