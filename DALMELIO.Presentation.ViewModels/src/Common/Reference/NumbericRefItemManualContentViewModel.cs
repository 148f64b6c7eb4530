/*
 * Holds the lower and upper bounds, step and decimal digit count for a numeric editor; each
 * property raises a change notification only when the assigned value differs.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class NumbericRefItemManualContentViewModel : RefItemManualContentViewModelBase
    {
        /// <summary>
        /// double.MinValue and double.MaxValue are the most negative and most positive finite
        /// doubles, so by default the range is open; the step defaults to 1 and the digit count to
        /// 3.
        /// </summary>
        private double _minValue = double.MinValue;
        private double _maxValue = double.MaxValue;
        private double _numericStep = 1;
        private int _decimalDigit = 3;

        public double MinValue
        {
            get => _minValue;
            set
            {
                // This is an exact equality test, so assigning NaN always notifies, since NaN
                // never equals itself.
                if (_minValue == value)
                    return;

                _minValue = value;
                RaisePropertyChanged();
            }
        }

        public double MaxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue == value)
                    return;

                _maxValue = value;
                RaisePropertyChanged();
            }
        }

        public double NumericStep
        {
            get => _numericStep;
            set
            {
                if (value == _numericStep)
                    return;

                _numericStep = value;
                RaisePropertyChanged();
            }
        }

        public int DecimalDigit
        {
            get => _decimalDigit;
            set
            {
                if (value == _decimalDigit)
                    return;

                _decimalDigit = value;
                RaisePropertyChanged();
            }
        }

        public NumbericRefItemManualContentViewModel()
        {
        }
    }
}
