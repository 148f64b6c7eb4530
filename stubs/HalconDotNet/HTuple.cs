// Stand-in for the Halcon library's .NET layer (HalconDotNet): control tuples. A tuple holds a
// list of integers, reals, strings and handles, converts them, and computes the tuple operators
// that its callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HalconDotNet
{
    public enum HTupleType
    {
        INTEGER = 1,
        DOUBLE = 2,
        STRING = 4,
        MIXED = 8,
        EMPTY = 15,
        HANDLE = 16
    }

    /// <summary>A handle held in a tuple, such as a window's.</summary>
    internal sealed class HHandleValue
    {
    }

    public class HTupleAccessException : Exception
    {
        public HTupleAccessException(string message) : base(message)
        {
        }
    }

    public class HTuple : IDisposable
    {
        private readonly List<object> mValues = new List<object>();

        public HTuple()
        {
        }

        /// <summary>
        /// The values in order: numbers, strings, handles; tuples, elements and arrays among them
        /// are spread into their values.
        /// </summary>
        public HTuple(params object[] values)
        {
            foreach (var value in values ?? new object[] { null })
                Add(value);
        }

        private void Add(object value)
        {
            switch (value)
            {
                case null:
                    break;
                case HTuple tuple:
                    mValues.AddRange(tuple.mValues);
                    break;
                case HTupleElement element:
                    mValues.Add(element.Value);
                    break;
                case string text:
                    mValues.Add(text);
                    break;
                case bool flag:
                    mValues.Add(flag ? 1L : 0L);
                    break;
                case float _:
                case double _:
                case decimal _:
                    mValues.Add(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case HHandleValue handle:
                    mValues.Add(handle);
                    break;
                case IEnumerable items:
                    foreach (var item in items)
                        Add(item);
                    break;
                default:
                    mValues.Add(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        public int Length => mValues.Count;

        public HTupleElement this[int index] => new HTupleElement(mValues[index]);

        public HTupleType Type
        {
            get
            {
                if (mValues.Count == 0)
                    return HTupleType.EMPTY;
                var types = mValues.Select(TypeOf).Distinct().ToList();
                return types.Count == 1 ? types[0] : HTupleType.MIXED;
            }
        }

        public string S => this[0].S;

        public long[] LArr => mValues.Select(v => new HTupleElement(v).L).ToArray();

        internal static HTupleType TypeOf(object value) =>
            value is long ? HTupleType.INTEGER : value is double ? HTupleType.DOUBLE : value is string ? HTupleType.STRING : HTupleType.HANDLE;

        /// <summary>The type of each element, as a tuple of type codes.</summary>
        public HTuple TupleTypeElem() => new HTuple(mValues.Select(v => (long)TypeOf(v)).Cast<object>().ToArray());

        public HTuple TupleLength() => new HTuple(Length);

        /// <summary>1 when both tuples hold the same values in the same order, else 0.</summary>
        public HTuple TupleEqual(HTuple other) => new HTuple(SameValues(other) ? 1 : 0);

        public HTuple TupleNotEqual(HTuple other) => new HTuple(SameValues(other) ? 0 : 1);

        /// <summary>Logical or of two integer tuples of one element each.</summary>
        public HTuple TupleOr(HTuple other) => new HTuple(this[0].L != 0 || other[0].L != 0 ? 1 : 0);

        /// <summary>1 when the single value of this tuple is greater than the other's, else 0.</summary>
        public HTuple TupleGreater(HTuple other) => new HTuple(Compare(mValues[0], other.mValues[0]) > 0 ? 1 : 0);

        /// <summary>The elements at the given indices.</summary>
        public HTuple TupleSelect(HTuple index)
        {
            var result = new HTuple();
            foreach (var i in index.mValues)
            {
                int at = (int)new HTupleElement(i).L;
                if (at < 0 || at >= Length)
                    throw new HOperatorException($"tuple_select: index {at} is out of range of a tuple of {Length}");
                result.mValues.Add(mValues[at]);
            }
            return result;
        }

        public HTuple TupleConcat(HTuple other) => new HTuple(this, other);

        public void Append(HTuple other) => Add(other);

        private bool SameValues(HTuple other) =>
            other != null && Length == other.Length && mValues.Zip(other.mValues, (a, b) => Compare(a, b) == 0).All(x => x);

        private static int Compare(object a, object b)
        {
            if (a is string || b is string || a is HHandleValue || b is HHandleValue)
                return a is string sa && b is string sb ? string.CompareOrdinal(sa, sb) : (ReferenceEquals(a, b) ? 0 : 1);
            return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
        }

        public static implicit operator HTuple(int value) => new HTuple(value);
        public static implicit operator HTuple(long value) => new HTuple(value);
        public static implicit operator HTuple(double value) => new HTuple(value);
        public static implicit operator HTuple(string value) => new HTuple(value);

        public static explicit operator int(HTuple tuple) => tuple[0].I;

        public static bool operator ==(HTuple a, HTuple b) =>
            a is null || b is null ? a is null && b is null : a.SameValues(b);

        public static bool operator !=(HTuple a, HTuple b) => !(a == b);

        public override bool Equals(object obj) => obj is HTuple tuple && SameValues(tuple);

        public override int GetHashCode() => mValues.Count;

        public override string ToString() =>
            Length == 1 ? new HTupleElement(mValues[0]).ToString() : "[" + string.Join(",", mValues.Select(v => new HTupleElement(v).ToString())) + "]";

        /// <summary>The tuple holds no unmanaged resource.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>One element of a tuple, read as the type its caller asks for.</summary>
    public class HTupleElement
    {
        internal HTupleElement(object value)
        {
            Value = value;
        }

        internal object Value { get; }

        public int I => checked((int)L);

        public long L => Value is long l ? l : throw new HTupleAccessException($"Element {this} is not an integer");

        public double D => Value is long l ? l : Value is double d ? d : throw new HTupleAccessException($"Element {this} is not a number");

        public string S => Value as string ?? throw new HTupleAccessException($"Element {this} is not a string");

        public object O => Value;

        public static explicit operator int(HTupleElement e) => e.I;
        public static explicit operator long(HTupleElement e) => e.L;
        public static explicit operator double(HTupleElement e) => e.D;
        public static explicit operator string(HTupleElement e) => e.S;

        public override string ToString() =>
            Value is double d ? d.ToString(CultureInfo.InvariantCulture) : Value is HHandleValue ? "<handle>" : Value?.ToString();
    }
}
