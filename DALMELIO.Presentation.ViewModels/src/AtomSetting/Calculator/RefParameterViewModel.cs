/*
 * Holds one calculator parameter row: its name, its value source and the type name shown for it.
 * Renaming goes through a validation step, writes the new name to the RefParameter and then asks
 * the parent view model to rewrite the old name in the expression. Assigning a source subscribes
 * to its change event so the type name is refreshed whenever the referenced item changes. OnClean
 * detaches from that source and cleans it.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    using System;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Core.CustomEventArgs;
    using DALMELIO.Core.Enums;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Presentation.ViewModels.Common.Reference;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

    /// <summary>
    /// One named calculator parameter row, tied to its RefParameter and the parent view model that
    /// renames it in the expression.
    /// </summary>
    public class RefParameterViewModel : ViewModel
    {
        private string _name;

        private RefItemControlViewModel _source;

        private string _typeName;

        private RefParameter _refParameter;

        private CalculatorSettingViewModel _settingVM;

        public RefParameterViewModel(RefParameter refParameter, CalculatorSettingViewModel settingVM)
        {
            this._settingVM = settingVM;
            this._refParameter = refParameter;
            // Each instance gets a fresh Guid, so CheckName can exclude this row from the
            // duplicate test even while it is in the parent's list.
            ID = Guid.NewGuid();

        }

        public Guid ID { get; private set; }

        public string Name
        {
            get
            {
                return this._name;
            }
            // An invalid name is rejected and the old name is kept. PropertyChanged is still
            // raised so the binding reverts to the stored name.
            set
            {
                if (this._name != value)
                {
                    if (value == null)
                        value = string.Empty;
                    string oldName = this._name;
                    // Trimming happens before validation and storage, so " @x " is checked and
                    // stored as "@x".
                    string newName = value.Trim();
                    NameValidResultEnum correct = CheckName(newName);
                    if (correct == NameValidResultEnum.Ok)
                    {
                        // The model is updated before the field, so the RefParameter and this row
                        // agree whenever the check passes.
                        this._refParameter.Name = newName;
                        this._name = newName;
                    }

                    //发送变化的消息
                    if (!string.IsNullOrEmpty(oldName) && this._name != oldName)
                    {
                        // The parent rewrites every whole occurrence of oldName in the expression
                        // and recalculates the preview.
                        this._settingVM.OnParameterNameChanged(oldName, this._name);
                    }
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        public RefItemControlViewModel Source
        {
            get
            {
                return this._source;
            }
            set
            {
                if (this._source != value)
                {
                    this._source = value;
                    this.RaisePropertyChanged("Source");
                    if (this._source != null)
                    {
                        // Removing the handler before adding it keeps it from being attached twice
                        // to the same source.
                        this._source.RefItemChanged -=  Source_OnRefItemChanged;
                        this._source.RefItemChanged +=  Source_OnRefItemChanged;
                    }
                }
            }
        }

        public string TypeName
        {
            get
            {
                return this._typeName;
            }
            set
            {
                if (this._typeName != value)
                {
                    this._typeName = value;
                    this.RaisePropertyChanged("TypeName");
                }
            }
        }
        
        private void Source_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // The type name is read back from the RefParameter rather than from the event
            // arguments.
            this.TypeName = this._refParameter.GetParameterTypeName();
        }

        /// <summary>
        /// A valid name is not blank, is not "@" alone, starts with "@" and is not used by another
        /// row (compared by ID). The first failing rule is the one reported.
        /// </summary>
        private NameValidResultEnum CheckName(string newName)
        {
            string prifix = "@";
            NameValidResultEnum correct = NameValidResultEnum.Ok;
            if (string.IsNullOrWhiteSpace(newName))
                correct = NameValidResultEnum.NotEmpty;
            if (correct == NameValidResultEnum.Ok && newName.Equals(prifix))
                correct = NameValidResultEnum.NotOnlyPrefix;
            if (correct == NameValidResultEnum.Ok && !newName.StartsWith(prifix))
                correct = NameValidResultEnum.NotStartWithPrefix;
            // When the parent creates a row, Name is set before the row is added to RefParameters,
            // so a new name is compared against all existing rows.
            if (correct == NameValidResultEnum.Ok && this._settingVM.RefParameters.Any(p => p.ID != this.ID && p.Name.Equals(newName)))
                correct = NameValidResultEnum.NotDuplicate;
            if (correct != NameValidResultEnum.Ok)
            {
                // The message key is built from the enum name; for example, a duplicate produces
                // "Atom.Calculator.CheckParamName.NotDuplicate".
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", $"Atom.Calculator.CheckParamName.{correct}");
            }
            return correct;
        }

        protected override void OnClean()
        {
            if (Source != null)
            {
                // The handler is removed before the source is cleaned, so this row no longer
                // receives its change events.
                Source.RefItemChanged -= Source_OnRefItemChanged;
                Source.Clean();
            }
            base.OnClean();
        }

    }
}
