/*
 * Keeps the range, step, input mode and digit count for a numeric text box of type T. The explicit
 * interface members expose these values and the inherited Value as doubles, converting through the
 * two virtual methods. Derived constructors run after the base one, so they replace the defaults
 * set here.
 */
using System;
using DALMELIO.Infrastructure.Enums;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class NumbericInputTextBoxHeaderViewModel<T> : InputTextBoxHeaderViewModel<T>, INumbericInputTextBoxViewModel
    {
        private NumbericInputControlEnum _inputControl;
        private int _numberOfDigits;

        private T _increasement;
        private T _minValue;
        private T _maxValue;

        /// <summary>
        /// The MinValue, MaxValue, Increasement and InputControl setters notify on every
        /// assignment. NumberOfDigits notifies only when the value actually changes.
        /// </summary>
        public T MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                RaisePropertyChanged(nameof(MinValue));
            }
        }

        public T MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                RaisePropertyChanged(nameof(MaxValue));
            }
        }

        public T Increasement
        {
            get => _increasement;
            set
            {
                _increasement = value;
                RaisePropertyChanged(nameof(Increasement));
            }
        }

        public NumbericInputControlEnum InputControl
        {
            get => _inputControl;
            set
            {
                _inputControl = value;
                RaisePropertyChanged(nameof(InputControl));
            }
        }

        #region INumbericInputTextBoxViewModel Member

        double INumbericInputTextBoxViewModel.MinValue { get => ConvertTToDouble(MinValue); set => MinValue = ConvertDoubleToT(value); }

        double INumbericInputTextBoxViewModel.MaxValue { get => ConvertTToDouble(MaxValue); set => MaxValue = ConvertDoubleToT(value); }

        /// <summary>
        /// Value is inherited, so reads and writes here go through the setter and getter delegates
        /// given to the base constructor.
        /// </summary>
        double INumbericInputTextBoxViewModel.Value { get => ConvertTToDouble(Value); set => Value = ConvertDoubleToT(value); }

        double INumbericInputTextBoxViewModel.Increasement { get => ConvertTToDouble(Increasement); set => Increasement = ConvertDoubleToT(value); }

        #endregion 

        public int NumberOfDigits
        {
            get => _numberOfDigits;

            set
            {
                if(_numberOfDigits != value)
                {
                    _numberOfDigits = value;
                    RaisePropertyChanged(nameof(NumberOfDigits));
                }
            }
        }

        public NumbericInputTextBoxHeaderViewModel(string description, Action<T> setAction, Func<T> getAction) :
            base(description, setAction, getAction)
        {
            InputControl = NumbericInputControlEnum.NumbericInput;
        }

        protected virtual double ConvertTToDouble(T value)
        {
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// ChangeType rounds to the nearest whole number for integer types, with ties going to
        /// even, so 2.5 becomes 2. It throws OverflowException when the value is out of range, for
        /// example 300.0 for a byte.
        /// </summary>
        protected virtual T ConvertDoubleToT(double value)
        {
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }


}
