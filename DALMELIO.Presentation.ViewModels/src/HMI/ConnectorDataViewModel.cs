/*
 * Holds one connector pin's measurement for display. The constructor copies the standard, raw,
 * difference, compensated value, tolerance, result flags and result value from an ISinglePinData
 * snapshot into the backing fields. After that, each property can be changed on its own and raises
 * a PropertyChanged notification. Because the constructor writes fields rather than properties,
 * building the object raises no notifications. A later edit through a setter raises one only when
 * the new value differs from the stored one.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// Connector的category实体类
    /// </summary>
    public class ConnectorDataViewModel : ViewModel
    {
        #region MVVM

        /// <summary>
        /// Not set by the constructor, so it stays null until something assigns it through PinName.
        /// </summary>
        private string _pinName;

        public string PinName
        {
            get { return _pinName; }
            set
            {
                // String inequality compares by value, so assigning a string with the same
                // characters raises no PropertyChanged.
                if (_pinName != value)
                {
                    _pinName = value;
                    RaisePropertyChanged("PinName");
                }
            }
        }

        private string _pinXYName;
        public string PinXYName
        {
            get { return _pinXYName; }
            set
            {
                if (_pinXYName != value)
                {
                    _pinXYName = value;
                    RaisePropertyChanged("PinXYName");
                }
            }
        }

        private double _standard;

        public double Standard
        {
            get { return _standard; }
            set
            {
                // 0.0 and -0.0 compare equal here, so switching between them raises no
                // notification.
                if (_standard != value)
                {
                    _standard = value;
                    RaisePropertyChanged("Standard");
                }
            }
        }

        private double _rawValue;

        public double RawValue
        {
            get { return _rawValue; }
            set
            {
                if (_rawValue != value)
                {
                    _rawValue = value;
                    RaisePropertyChanged("RawValue");
                }
            }
        }

        private double _diff;

        public double Diff
        {
            get { return _diff; }
            set
            {
                if (_diff != value)
                {
                    _diff = value;
                    RaisePropertyChanged("Diff");
                }
            }
        }

        private double _value;
        public double Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }

        private double _tolerance;

        public double Tolerance
        {
            get { return _tolerance; }
            set
            {
                if (_tolerance != value)
                {
                    _tolerance = value;
                    RaisePropertyChanged("Tolerance");
                }
            }
        }

        private bool _xYResult;
        public bool XYResult
        {
            get { return _xYResult; }
            set
            {
                if (_xYResult != value)
                {
                    _xYResult = value;
                    RaisePropertyChanged("XYResult");
                }
            }
        }

        private double _diameter = double.NaN;

        public double Diameter
        {
            get { return _diameter; }
            set
            {
                // NaN != NaN is true, so assigning NaN while Diameter already holds NaN still
                // passes this check and raises PropertyChanged.
                if (_diameter != value)
                {
                    _diameter = value;
                    RaisePropertyChanged("Diameter");
                }
            }
        }

        private bool _pinResult;

        public bool PinResult
        {
            get { return _pinResult; }
            set
            {
                if (_pinResult != value)
                {
                    _pinResult = value;
                    RaisePropertyChanged("PinResult");
                }
            }
        }

        private double _positionValue;

        public double PositionValue
        {
            get { return _positionValue; }
            set
            {
                if (_positionValue != value)
                {
                    _positionValue = value;
                    RaisePropertyChanged("PositionValue");
                }
            }
        }

        /// <summary>
        /// Assigning this public field directly raises no change notification; only the CalcFunc
        /// setter does.
        /// </summary>
        public Models.Base.Specific.Procedure.ConnectorCalcFunc _calcFunc;
        public Models.Base.Specific.Procedure.ConnectorCalcFunc CalcFunc
        {
            get { return _calcFunc; }
            set
            {
                if (_calcFunc != value)
                {
                    _calcFunc = value;
                    RaisePropertyChanged("CalcFunc");
                }
            }
        }
        #endregion MVVM
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pinData"></param>
        /// <param name="xy"></param>
        /// <param name="calcFunc"></param>
        public ConnectorDataViewModel(Models.Base.Specific.Procedure.ISinglePinData pinData, string xy, Models.Base.Specific.Procedure.ConnectorCalcFunc calcFunc)
        {
            // With xy "12" the name becomes "Pin12"; a null xy concatenates as empty and gives
            // just "Pin".
            _pinXYName = "Pin" + xy;
            // pinData must not be null, because this first member read would throw a
            // NullReferenceException.
            _standard = pinData.Standard;
            _rawValue = pinData.RawValue;
            _diff = pinData.Diff;
            // Value takes the compensated reading, while RawValue keeps the uncompensated one from
            // the same snapshot.
            _value = pinData.CompensatedValue;
            _tolerance = pinData.Tolerance;
            _pinResult = pinData.Result;
            _positionValue = pinData.ResultValue;
            _diameter = pinData.Tolerance;
            // The calculation function is stored exactly as passed, with no null check.
            _calcFunc = calcFunc;
            _xYResult = pinData.Result;
        }
    }
}
