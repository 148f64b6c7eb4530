/*
 * Wraps each blob result filter for editing. The abstract base exposes the filter's on/off switch,
 * its Include flag and a translated description, and Create picks the matching generic subclass by
 * reflection. Numeric filters get min and max thresholds that push each other so the minimum never
 * exceeds the maximum, plus bound values that Create sets per filter type. Enum filters get a
 * single value. Every setter writes straight into the wrapped filter and raises a change
 * notification only when the value actually changes.
 */
using System;
using System.Reflection;
using DALMELIO.Algorithm.Wrapper.Tool.Blob;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.Blob;

public abstract class BlobResultFilterViewModel : ViewModel
{
    public BlobResultFilterViewModel(BlobResultFilter filter)
    {
        Filter = filter;
        // Looks up the enum field named after the FilterType and translates its
        // TranslaterDescriptionAttribute text. Each filter type member therefore needs that
        // attribute, or construction throws.
        Description = Filter.FilterType.GetType().GetField(Filter.FilterType.ToString()).GetCustomAttribute<TranslaterDescriptionAttribute>().TranslaterDescription.Translate();
    }

    public BlobResultFilter Filter { get; private set; }    

    public bool WhetherFilter
    {
        get
        {
            return Filter.WhetherFilter;
        }
        set
        {
            if(Filter.WhetherFilter == value)
            {
                return;
            }

            Filter.WhetherFilter = value;
            RaisePropertyChanged(nameof(WhetherFilter));
        }
    }

    public BlobResultFilterType FilterType => Filter.FilterType;

    public bool Include
    {
        get
        {
            return Filter.Include;
        }
        set
        {
            if(Filter.Include == value)
            {
                return;
            }

            Filter.Include = value;
            RaisePropertyChanged(nameof(Include));
        }
    }

    public static BlobResultFilterViewModel Create(BlobResultFilter filter)
    {
        // A NumericBlobResultFilter<T> becomes a NumbericBlobResultFilterViewModel<T> with the
        // same T. Every other filter type goes to the else branch and is wrapped as an
        // EnumBlobResultFilterViewModel<T>.
        if (filter.GetType().GetGenericTypeDefinition() == typeof(NumericBlobResultFilter<>))
        {
            var filterParameterVM = Activator.CreateInstance(typeof(NumbericBlobResultFilterViewModel<>).MakeGenericType(filter.GetType().GetGenericArguments()), filter) as BlobResultFilterViewModel;

            // Double filters start with the full double range for both thresholds. Area and the
            // width and height filters raise the lower bounds to 0, and Circularity is held to 0
            // through 1.
            if(filterParameterVM is NumbericBlobResultFilterViewModel<double> d)
            {
                d.MinMinThreshold = double.MinValue;
                d.MaxMinThreshold = double.MaxValue;
                d.MinMaxThreshold = double.MinValue;
                d.MaxMaxThreshold = double.MaxValue;

                switch (filter.FilterType)
                {
                    case BlobResultFilterType.Area:
                        d.MinMinThreshold = 0.0;
                        d.MinMaxThreshold = 0.0;
                        break;
                    case BlobResultFilterType.Circularity:
                        d.MinMinThreshold = 0.0;
                        d.MinMaxThreshold = 0.0;
                        d.MaxMinThreshold = 1.0;
                        d.MaxMaxThreshold = 1.0;
                        break;
                    case BlobResultFilterType.ImageBoundingBoxHeight:
                    case BlobResultFilterType.ImageBoundingBoxWidth:
                    case BlobResultFilterType.BoundingBoxHeight:
                    case BlobResultFilterType.BoundingBoxWidth:
                    case BlobResultFilterType.PrincipleBoundingBoxHeight:
                    case BlobResultFilterType.PrincipleBoundingBoxWidth:
                        d.MinMinThreshold = 0.0;
                        d.MinMaxThreshold = 0.0;
                        break;
                    default:
                        break;
                }
            }
            else if(filterParameterVM is NumbericBlobResultFilterViewModel<int> i)
            {
                // Int filters likewise start on the full int range, with Perimeter and ChildNumber
                // limited to non-negative values. Other types keep the full range.
                i.MinMinThreshold = int.MinValue;
                i.MaxMinThreshold = int.MaxValue;
                i.MinMaxThreshold = int.MinValue;
                i.MaxMaxThreshold = int.MaxValue;

                switch (filter.FilterType)
                {
                    case BlobResultFilterType.Perimeter:
                        i.MinMinThreshold = 0;
                        i.MinMaxThreshold = 0;
                        break;
                    case BlobResultFilterType.ChildNumber:
                        i.MinMinThreshold = 0;
                        i.MinMaxThreshold = 0;
                        break;
                    default:
                        break;
                }
            }

            return filterParameterVM;
        }
        else
        {
            var filterParameterVM = Activator.CreateInstance(typeof(EnumBlobResultFilterViewModel<>).MakeGenericType(filter.GetType().GetGenericArguments()), filter) as BlobResultFilterViewModel;
            return filterParameterVM;
        }
    }
}

public class NumbericBlobResultFilterViewModel<T> : BlobResultFilterViewModel where T : struct, IComparable<T>
{
    public NumbericBlobResultFilterViewModel(NumericBlobResultFilter<T> filter): base(filter)
    {
    }

    public NumericBlobResultFilter<T> Filter => (NumericBlobResultFilter<T>)base.Filter;

    /// <summary>
    /// Plain bounds filled in by Create; the MinThreshold and MaxThreshold setters do not consult
    /// them.
    /// </summary>
    public T MinMinThreshold { get; set; }

    public T MaxMinThreshold { get; set; }

    public T MinMaxThreshold { get; set; }

    public T MaxMaxThreshold { get; set; }

    public T MinThreshold
    {
        get
        {
            return Filter.MinThreshold;
        }
        set
        {
            if (Filter.MinThreshold.Equals(value))
            {
                return;
            }

            Filter.MinThreshold = value;
            RaisePropertyChanged(nameof(MinThreshold));

            // Raising the minimum past the maximum drags the maximum along. With Min 2 and Max 5,
            // setting Min to 8 sets Max to 8, and the nested setter stops because 8 is not greater
            // than 8.
            if (Filter.MinThreshold.CompareTo(Filter.MaxThreshold) > 0)
            {
                MaxThreshold = value;
            }
        }
    }
    
    public T MaxThreshold
    {
        get
        {
            return Filter.MaxThreshold;
        }
        set
        {
            if (Filter.MaxThreshold.Equals(value))
            {
                return;
            }

            Filter.MaxThreshold = value;
            RaisePropertyChanged(nameof(MaxThreshold));

            // The mirror rule: lowering the maximum below the minimum pulls the minimum down to
            // the same value, and both properties raise notifications.
            if (Filter.MinThreshold.CompareTo(Filter.MaxThreshold) > 0)
            {
                MinThreshold = value;
            }
        }
    }
}

public class EnumBlobResultFilterViewModel<T> : BlobResultFilterViewModel where T : Enum
{
    public EnumBlobResultFilterViewModel(EnumBlobResultFilter<T> filter) : base(filter)
    {
    }

    public EnumBlobResultFilter<T> Filter => (EnumBlobResultFilter<T>)base.Filter;

    public T FilterValue
    {
        get
        {
            return Filter.FilterValue;
        }
        set
        {
            // Setting the current value again writes nothing and raises nothing.
            if (Filter.FilterValue.Equals(value))
            {
                return;
            }

            Filter.FilterValue = value;
            RaisePropertyChanged(nameof(FilterValue));
        }
    }
}
