using System;
using DALMELIO.CSharpScript.Models.Atoms;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.CSharpScript.ViewModels
{
    /// <summary>
    /// Represents the view model for a single script output variable, providing properties for UI binding.
    /// It acts as an adapter, wrapping the `ScriptOutputItem` model and providing additional UI-specific logic
    /// and validation, such as name checking.
    /// </summary>
    public class CSOutputViewModel : ViewModel
    {
        public CSOutputViewModel(ScriptOutputItem item,CheckNameExistDel checkNameExist)
        {
            SOutputItem = item;
            _checkNameExist = checkNameExist;
            // The initial name is set directly, bypassing the duplicate check, which would
            // otherwise find this item's own name.
            _name = item.Name;
        }

        protected override void OnClean()
        {
            base.OnClean();
            _checkNameExist = null;
        }

        /// <summary>
        /// The underlying model instance for the output item.
        /// </summary>
        public ScriptOutputItem SOutputItem { get; set; }

        /// <summary>
        /// Gets or sets the name of the output variable, with validation for null or duplicate names.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // A name equal to the current one is not treated as a duplicate, because the
                // checker would find this item's own entry.
                bool nameExisted = _checkNameExist(value)&&_name!=value;
                bool nameEmpty = value == string.Empty;
                // A rejected value leaves both _name and the model unchanged. A null value is
                // rejected without setting a message.
                if (!nameExisted&& !nameEmpty && value!=null)
                {
                    _name = value;
                    SOutputItem.Name = value;
                    RaisePropertyChanged(nameof(Name));
                    NameInvalid = false;
                    NameInvalidMessage = string.Empty;
                }
                else
                {
                    NameInvalid = true;
                    if (nameExisted)
                        NameInvalidMessage = string.Format(TranslateHelper.Translate("Atom.CSScript.NameInvalidMessage.NameExisted"),value);
                    else if (nameEmpty)
                        NameInvalidMessage = string.Format(TranslateHelper.Translate("Atom.CSScript.NameInvalidMessage.NameEmpty"));
                }
            }
        }
        private CheckNameExistDel _checkNameExist;
        private string _name;

        /// <summary>
        /// Gets or sets whether the name is currently invalid.
        /// </summary>
        public bool NameInvalid
        {
            get { return nameInvalid; }
            set
            {
                nameInvalid = value;
                RaisePropertyChanged(nameof(NameInvalid));
            }
        }
        private bool nameInvalid;

        /// <summary>
        /// Gets or sets the message describing why the name is invalid.
        /// </summary>
        public string NameInvalidMessage
        {
            get { return nameInvalidMessage; }
            set
            {
                nameInvalidMessage = value;
                RaisePropertyChanged(nameof(NameInvalidMessage));
            }
        }
        private string nameInvalidMessage;

        /// <summary>
        /// Gets or sets the default value for this output variable.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    SOutputItem.DefaultValue = value;
                    RaisePropertyChanged(nameof(DefaultValue));
                }
            }
        }
        /// <summary>
        /// Starts as "" to match the initial string type.
        /// </summary>
        object _defaultValue = "";
       
        /// <summary>
        /// Gets or sets the .NET type of the output variable (e.g., string, double, int, bool).
        /// </summary>
        public Type OutputValueType
        {
            get { return _outputValueType; }
            set
            {
                if (_outputValueType != value)
                {
                    _outputValueType = value;
                    SOutputItem.ValuType = value;
                    // A type change overwrites the default with that type's zero value. Other
                    // types keep the previous default, which may not match the new type.
                    if (value == typeof(string))
                    {
                        DefaultValue = string.Empty;
                    }
                    else if (value == typeof(double))
                    {
                        DefaultValue = 0.0;
                    }
                    else if (value == typeof(int))
                    {
                        DefaultValue = 0;
                    }
                    else if (value == typeof(bool))
                    {
                        DefaultValue = false;
                    }
                    RaisePropertyChanged(nameof(OutputValueType));
                }
            }
        }
        /// <summary>
        /// Because the type starts as string, setting string on a new instance changes nothing, so
        /// the default value is not reset.
        /// </summary>
        Type _outputValueType = typeof(string);

    }
}
