/*
 * Wraps one editable value for binding. The abstract base supplies Name and AdditionalDescription
 * and exposes the value untyped through GetValue. The generic class stores a typed Value and, when
 * EqualeValue reports a difference, calls an optional callback with itself before raising
 * PropertyChanged. The string, boolean and enum variants specialize it, and the enum ones also
 * take a translated description. GetItems builds one enum element per value of a given enum type.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public abstract class ElementViewModelBase : ViewModel
    {
        private string _name;
        private string _additionalDescription;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public string AdditionalDescription
        {
            get => _additionalDescription;
            set
            {
                if (value != _additionalDescription)
                {
                    _additionalDescription = value;
                    RaisePropertyChanged(nameof(AdditionalDescription));
                }
            }
        }

        protected ElementViewModelBase()
        {
        }

        public abstract object GetValue();
    }

    public class ElementViewModel<T> : ElementViewModelBase
    {
        private readonly Action<ElementViewModelBase> _valueChangedCallBack;
        private T _value;

        public T Value
        {
            get => _value;
            set
            {
                // Assigning an equal value does nothing: no callback runs and no notification is
                // raised.
                if (!EqualeValue(value, _value))
                {
                    _value = value;
                    // The callback runs before PropertyChanged, so it already sees the new Value
                    // while bound views have not yet been notified.
                    OnValueChanged();
                    RaisePropertyChanged(() => Value);
                }
            }
        }

        public ElementViewModel()
        {
        }

        /// <summary>
        /// The callback may be null, in which case OnValueChanged skips it.
        /// </summary>
        public ElementViewModel(Action<ElementViewModelBase> valueChangedCallBack)
        {
            _valueChangedCallBack = valueChangedCallBack;
        }

        protected void OnValueChanged()
        {
            if (_valueChangedCallBack != null)
            {
                _valueChangedCallBack(this);
            }
        }

        public override object GetValue()
        {
            return Value;
        }

        /// <summary>
        /// Uses the type's default comparer, so string equality here is ordinal. Override this to
        /// change what counts as a change.
        /// </summary>
        protected virtual bool EqualeValue(T left, T right)
        {
            return EqualityComparer<T>.Default.Equals(left, right);
        }
    }

    public class ElementStringVM : ElementViewModel<string>
    {
        public ElementStringVM() : base()
        {
        }

        public ElementStringVM(Action<ElementViewModelBase> valueChangedCallBack) : base(valueChangedCallBack)
        {
        }
    }

    public class EnumElementVM<T> : ElementViewModel<T> where T : Enum
    {
        public EnumElementVM(T enumValue)
        {
            this.Value = enumValue;
            // Built without a callback, so setting Value above only raises PropertyChanged.
            this.Description = Infrastructure.Utilities.EnumDescriptionHelper.GetTranslaterDescription(enumValue);
        }
    }

    public class EnumElementVM : EnumElementVM<Enum>
    {
        public EnumElementVM(Enum enumValue) : base(enumValue)
        {
        }

        /// <summary>
        /// The base constructor already sets Value and the translated description; this overload
        /// then replaces Description with the given text.
        /// </summary>
        public EnumElementVM(Enum enumValue, string description) : base(enumValue)
        {
            Value = enumValue;
            Description = description;
        }

        /// <summary>
        /// Enum.GetValues throws if typeOfEnum is not an enum type.
        /// </summary>
        public static IList<EnumElementVM> GetItems(Type typeOfEnum)
        {
            var values = Enum.GetValues(typeOfEnum);
            EnumElementVM[] array = new EnumElementVM[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                array[i] = new EnumElementVM((Enum)values.GetValue(i));
            }
            return array;
        }
    }

    /// <summary>
    /// Has only the parameterless constructor, so it never runs a value-changed callback.
    /// </summary>
    public class BooleanElementViewModel : ElementViewModel<bool>
    {
    }
}
