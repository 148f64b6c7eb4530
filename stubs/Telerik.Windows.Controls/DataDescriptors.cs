// Stand-in for the Telerik UI controls for WPF: the data layer's filter and sort descriptors and
// their collections, which a grid applies to its items. A filter descriptor decides for one item
// whether it passes; a collection can hold back its change notices while it is filled.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsContainedIn,
        IsNotContainedIn,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public interface IFilterDescriptor : INotifyPropertyChanged
    {
        /// <summary>Whether the item passes the filter.</summary>
        bool SatisfiesFilter(object item);
    }

    public interface ISortDescriptor : INotifyPropertyChanged
    {
        ListSortDirection SortDirection { get; set; }
    }

    /// <summary>One condition on a value: an operator and the value it compares with.</summary>
    public class OperatorValueFilterDescriptor : INotifyPropertyChanged
    {
        public static readonly object UnsetValue = new object();

        private FilterOperator mOperator = FilterOperator.IsEqualTo;
        private object mValue = UnsetValue;
        private bool mIsCaseSensitive;

        public event PropertyChangedEventHandler PropertyChanged;

        public FilterOperator Operator
        {
            get { return mOperator; }
            set { mOperator = value; OnPropertyChanged(nameof(Operator)); }
        }

        public object Value
        {
            get { return mValue; }
            set { mValue = value; OnPropertyChanged(nameof(Value)); }
        }

        public bool IsCaseSensitive
        {
            get { return mIsCaseSensitive; }
            set { mIsCaseSensitive = value; OnPropertyChanged(nameof(IsCaseSensitive)); }
        }

        /// <summary>A condition takes part once it has a value, or needs none.</summary>
        public bool IsActive => mValue != UnsetValue || NeedsNoValue(mOperator);

        public bool Matches(object value)
        {
            string text = Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
            string operand = Convert.ToString(mValue == UnsetValue ? null : mValue, CultureInfo.CurrentCulture) ?? string.Empty;
            var comparison = mIsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            switch (mOperator)
            {
                case FilterOperator.IsNull: return value == null;
                case FilterOperator.IsNotNull: return value != null;
                case FilterOperator.IsEmpty: return text.Length == 0;
                case FilterOperator.IsNotEmpty: return text.Length != 0;
                case FilterOperator.StartsWith: return text.StartsWith(operand, comparison);
                case FilterOperator.EndsWith: return text.EndsWith(operand, comparison);
                case FilterOperator.Contains: return text.IndexOf(operand, comparison) >= 0;
                case FilterOperator.DoesNotContain: return text.IndexOf(operand, comparison) < 0;
                case FilterOperator.IsContainedIn: return operand.IndexOf(text, comparison) >= 0;
                case FilterOperator.IsNotContainedIn: return operand.IndexOf(text, comparison) < 0;
            }
            int order = Compare(value, mValue == UnsetValue ? null : mValue, comparison);
            switch (mOperator)
            {
                case FilterOperator.IsLessThan: return order < 0;
                case FilterOperator.IsLessThanOrEqualTo: return order <= 0;
                case FilterOperator.IsGreaterThan: return order > 0;
                case FilterOperator.IsGreaterThanOrEqualTo: return order >= 0;
                case FilterOperator.IsNotEqualTo: return order != 0;
                default: return order == 0;
            }
        }

        private static bool NeedsNoValue(FilterOperator op)
        {
            return op == FilterOperator.IsNull || op == FilterOperator.IsNotNull || op == FilterOperator.IsEmpty || op == FilterOperator.IsNotEmpty;
        }

        /// <summary>Numbers compare as numbers, everything else as text.</summary>
        private static int Compare(object left, object right, StringComparison comparison)
        {
            if (left == null || right == null)
            {
                return left == null ? (right == null ? 0 : -1) : 1;
            }
            if (double.TryParse(Convert.ToString(left, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var l)
                && double.TryParse(Convert.ToString(right, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var r))
            {
                return l.CompareTo(r);
            }
            return string.Compare(Convert.ToString(left, CultureInfo.CurrentCulture), Convert.ToString(right, CultureInfo.CurrentCulture), comparison);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A descriptor collection that can hold back its change notices while it is filled.</summary>
    public class SuspendableDescriptorCollection<T> : ObservableCollection<T>
    {
        private int mSuspendCount;
        private bool mChangedWhileSuspended;

        public void SuspendNotifications()
        {
            mSuspendCount++;
        }

        public void ResumeNotifications()
        {
            if (mSuspendCount > 0 && --mSuspendCount == 0 && mChangedWhileSuspended)
            {
                mChangedWhileSuspended = false;
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public bool IsSuspended => mSuspendCount > 0;

        /// <summary>Tells the collection's listeners that one of its descriptors changed.</summary>
        public void Refresh()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (mSuspendCount > 0)
            {
                mChangedWhileSuspended = true;
                return;
            }
            base.OnCollectionChanged(e);
        }
    }

    public class FilterDescriptorCollection : SuspendableDescriptorCollection<IFilterDescriptor>
    {
    }

    public class SortDescriptorCollection : SuspendableDescriptorCollection<ISortDescriptor>
    {
    }
}
