/*
 * Wraps one string operation step for the screen: its properties read from and write to the
 * wrapped IStringOperationItem, and a setter raises a change notification only when the value
 * differs. The Name setter checks the new name through the parent's StringToolAtomSetting before
 * storing it, then tells listeners through NameChanged with the old and new names. Derived classes
 * such as the find operation add their parameter view models to Parameters and override UpdateRef,
 * Ondeleted and OnOtherOutputNameChanged. TryExecute runs the operation and refreshes the
 * result-related properties.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Carries a rename from one operation to the others; receivers compare their stored values
    /// with OldName for an exact match.
    /// </summary>
    public class NameChangeArgs
    {
        public string NewName { get; set; }
        public string OldName { get; set; }
    }
    /// <summary>
    /// Shared view model for one string operation, wrapping an IStringOperationItem and its
    /// parameter view models.
    /// </summary>
    public abstract class StringOperationItemViewModel : SelectableViewModel
    {
        /// <summary>
        /// Raised from the Name setter only after a valid, non-null name has been stored.
        /// </summary>
        public event EventHandler<NameChangeArgs> NameChanged;
        /// <summary>
        /// Execution position of this operation; UpdateRef overrides compare positions so that no
        /// step reads a result from the same or a later position.
        /// </summary>
        public int Sequence
        {
            get
            {
                return StringOperationItem.Sequence;
            }
            set
            {
                if (value != StringOperationItem.Sequence)
                {
                    StringOperationItem.Sequence = value;
                    RaisePropertyChanged(nameof(Sequence));
                }
            }
        }
        public string Name
        {
            get
            {
                return StringOperationItem.Name;
            }
            // An invalid name is reported and not stored; NameChanged fires only for a stored name,
            // while the property change still fires so the view shows the current name.
            set
            {
                if (value != StringOperationItem.Name)
                {
                    string oldName = StringOperationItem.Name;
                    // The check runs before anything is stored, so a rejected name leaves
                    // StringOperationItem.Name unchanged.
                    NameValidResultEnum nameValidResult = this.Parent.StringToolAtomSetting.CheckOperationItemNameValid(value);
                    if (nameValidResult != NameValidResultEnum.Ok)
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", nameValidResult.GetTranslaterDescription());
                    }
                    else
                    {
                        StringOperationItem.Name = value;
                    }
                    // A null name that passes validation is stored but never announced through
                    // NameChanged.
                    if(value != null && nameValidResult == NameValidResultEnum.Ok)
                    {
                        this.NameChanged?.Invoke(this, new NameChangeArgs { NewName = value, OldName = oldName });
                    }
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// Read-only, so the view learns of a new result only when TryExecute raises this property.
        /// </summary>
        public string ResultValue
        {
            get
            {
                return StringOperationItem.OutputStringValue;
            }
        }
        public bool IsOutput
        {
            get
            {
                return StringOperationItem.IsOutput;
            }
            set
            {
                if (value != StringOperationItem.IsOutput)
                {
                    StringOperationItem.IsOutput = value;
                    RaisePropertyChanged(nameof(IsOutput));
                }
            }
        }

        /// <summary>
        /// Any result other than OK counts as an error.
        /// </summary>
        public bool IsError
        {
            get
            {
                return StringOperationItem.Result != StringOperationResultEnum.OK;
            }
        }
        public string ErrorTips
        {
            get
            {
                return StringOperationItem.Result.GetTranslaterDescription().Translate();
            }
        }

        /// <summary>
        /// Exposes the wrapped item's method without change notification.
        /// </summary>
        public StringOperationMethodEnums Method
        {
            get
            {
                return StringOperationItem.Method;
            }
        }
        /// <summary>
        /// Gives access to StringToolAtomSetting, which is used for name checks here and for
        /// reference lookups in derived classes.
        /// </summary>
        public AtomSettingStringToolViewModel Parent { get; }
        public IStringOperationItem StringOperationItem { get; }
        public CollectionViewModel<IParameterItemViewModel> Parameters { get; }
        public StringOperationItemViewModel(AtomSettingStringToolViewModel parent, IStringOperationItem stringOperationItem)
        {
            this.Parent = parent;
            this.StringOperationItem = stringOperationItem;

            // Starts empty; derived constructors add their own parameter view models.
            this.Parameters = new CollectionViewModel<IParameterItemViewModel>("StringOperationParameters");
        }

        /// <summary>
        /// Passes the refresh down to each parameter view model; overrides call this first and then
        /// run their own checks.
        /// </summary>
        public virtual void UpdateRef()
        {
            foreach (IParameterItemViewModel param in Parameters.Items)
            {
                param.UpdateRef();
            }
        }

        /// <summary>
        /// Use this to refresh the view when the wrapped item's Sequence changes without going
        /// through the setter.
        /// </summary>
        public void RaiseSequence()
        {
            RaisePropertyChanged(nameof(Sequence));
        }

        /// <summary>
        /// Execution errors are logged and swallowed; the result, error flag and tip are raised in
        /// every case so the screen reflects the latest state.
        /// </summary>
        public void TryExecute()
        {
            try
            {
                this.StringOperationItem.Execute();
            }
            catch (Exception ex)
            {
                // The log line holds the operation's name and the full exception text.
                Logger.ForceWriteLine(String.Format("Execute {0} Failed. Ex:{1}", this.Name, ex));
            }
            finally
            {
                RaisePropertyChanged(nameof(ResultValue));
                RaisePropertyChanged(nameof(IsError));
                RaisePropertyChanged(nameof(ErrorTips));
            }
        }

        /// <summary>
        /// Parameters are cleaned, then the collection is emptied; each item must derive from
        /// ViewModel or the cast throws.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var param in this.Parameters.Items)
            {
                ((ViewModel)param).Clean();
            }
            this.Parameters.Clear();
        }
        /// <summary>
        /// Each operation releases its own resources here; the combine operation, for example,
        /// drops every parameter reference before removing the parameter.
        /// </summary>
        public abstract void Ondeleted();
        /// <summary>
        /// No-op by default; overrides call it first and then rewrite the values that equal
        /// OldName.
        /// </summary>
        public virtual void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            
        }
    }
}
