/*
 * Bindable chart data point holding a name, a numeric value, a floor time, a text form of that
 * time and a color string. Every setter compares against the stored value and raises
 * PropertyChanged only on a change, so assigning the same value again notifies nobody.
 */
using DALMELIO.Infrastructure.ViewModels;
using System;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public class DBChartPointViewModel : ViewModel
    {
        public DBChartPointViewModel() { }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        private double _value;
        public double Value
        {
            get { return _value; }
            set
            {
                // For doubles, NaN != NaN is true, so assigning NaN raises PropertyChanged every
                // time, even when NaN is already stored.
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        private DateTime _floorTime;
        public DateTime FloorTime
        {
            get { return _floorTime; }
            set
            {
                if (_floorTime != value)
                {
                    _floorTime = value;
                    RaisePropertyChanged(nameof(FloorTime));
                }
            }
        }

        private string _dateTime;
        /// <summary>
        /// Stored on its own and not computed from FloorTime, so callers must set both for them to
        /// agree.
        /// </summary>
        public string FloorTimeFormat
        {
            get { return _dateTime; }
            set
            {
                if (_dateTime != value)
                {
                    _dateTime = value;
                    RaisePropertyChanged(nameof(FloorTimeFormat));
                }
            }
        }

        /// <summary>
        /// Default color string used until a caller assigns one.
        /// </summary>
        private string _color = "#FF112233";
        public string Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    RaisePropertyChanged(nameof(Color));
                }
            }
        }
    }
}
