/*
 * Holds a slider value kept within MinValue and MaxValue. It raises ValueChanged when the value
 * changes, unless delayed upload is on and a drag is in progress. Drag start and end come from
 * SlideDragViewModel, and the end of a drag raises ValueChanged once.
 */
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using System;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class RangeViewModel<T> : SlideDragViewModel where T : IComparable<T>
    {
        private T _minValue;
        private T _maxValue;
        private T _value;

        public event EventHandler ValueChanged;

        public T MinValue
        {
            get
            {
                return _minValue;
            }
            // Changing a bound does not move the current value into the new range; clamping
            // happens only in the Value setter.
            set
            {
                _minValue = value;
                RaisePropertyChanged("MinValue");
            }
        }

        public T MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
                RaisePropertyChanged("MaxValue");
            }
        }

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value.CompareTo(value) == 0)
                {
                    return;
                }
                // Clamps the requested value: with bounds 0 and 10, 15 becomes 10 and -3 becomes
                // 0. The equality check above compares the unclamped request, so setting 15 when
                // the value is already 10 still raises the events.
                var minVal = value;
                if (minVal.CompareTo(_minValue) < 0)
                {
                    minVal = _minValue;
                }
                else if (minVal.CompareTo(_maxValue) > 0)
                {
                    minVal = _maxValue;
                }

                _value = minVal;
                OnValueChanged();
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// 拖拽完成参数
        /// </summary>
        /// <param name="obj"></param>
        protected override void OnDragCompleteExecuted(object obj)
        {
            base.OnDragCompleteExecuted(obj);
            OnValueChanged();
        }

        protected virtual void OnValueChanged()
        {
            if (!IsDelayUploadValue || !IsDragging)
            {
                RaiseValueChanged();
            }
        }

        protected void RaiseValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the value without clamping and without raising ValueChanged; only the binding is
        /// notified.
        /// </summary>
        public void UpdateValue(T value)
        {
            _value = value;
            RaisePropertyChanged("Value");
        }
    }
}
