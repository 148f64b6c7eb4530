using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BradadexCore
{
    /// <summary>
    /// The values a BradadexTuple holds: each element is an int, a long, a double or a string, and
    /// the mix of element kinds gives the tuple's BradadexTupleType.
    /// </summary>
    public class BradadexTupleImplementation
    {
        internal readonly List<object> values = new List<object>();

        internal BradadexTupleType Type
        {
            get
            {
                if (values.Count == 0) return BradadexTupleType.EMPTY;
                Type first = values[0].GetType();
                if (values.Any(v => v.GetType() != first)) return BradadexTupleType.MIXED;
                if (first == typeof(int)) return BradadexTupleType.INTEGER;
                if (first == typeof(long)) return BradadexTupleType.LONG;
                if (first == typeof(double)) return BradadexTupleType.DOUBLE;
                return BradadexTupleType.STRING;
            }
        }

        /// <summary>
        /// The values in brackets, strings quoted, numbers in invariant form: [1, 2.5, "a"].
        /// </summary>
        public override string ToString()
        {
            return "[" + string.Join(", ", values.Select(v => v is string s ? "\"" + s + "\"" : Convert.ToString(v, CultureInfo.InvariantCulture))) + "]";
        }
    }

    /// <summary>
    /// One element read out of a BradadexTuple by index, or a single value to store into one.
    /// </summary>
    public class BradadexTupleElements
    {
        internal readonly object value;

        internal BradadexTupleElements(object value)
        {
            this.value = value;
        }

        public static implicit operator BradadexTupleElements(int value) { return new BradadexTupleElements(value); }
        public static implicit operator BradadexTupleElements(long value) { return new BradadexTupleElements(value); }
        public static implicit operator BradadexTupleElements(double value) { return new BradadexTupleElements(value); }
        public static implicit operator BradadexTupleElements(string value) { return new BradadexTupleElements(value); }

        public static explicit operator int(BradadexTupleElements e) { return (int)BradadexTuple.ToLong(e.value, null); }
        public static explicit operator long(BradadexTupleElements e) { return BradadexTuple.ToLong(e.value, null); }
        public static explicit operator double(BradadexTupleElements e) { return BradadexTuple.ToDouble(e.value, null); }
        public static explicit operator string(BradadexTupleElements e) { return BradadexTuple.ToText(e.value, null); }

        public override string ToString()
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Operator argument of any length and kind, as the BradadexOperatorSet operators take it: single
    /// values and arrays of int, long, double and string convert to and from it. Reading a single
    /// value needs exactly one element; numbers convert among themselves (a double read as an int is
    /// truncated), and a string is never read as a number nor a number as a string.
    /// </summary>
    public class BradadexTuple
    {
        internal readonly BradadexTupleImplementation data = new BradadexTupleImplementation();

        public BradadexTuple()
        {
        }

        public BradadexTuple(string value)
        {
            data.values.Add(value);
        }

        private BradadexTuple(System.Collections.IEnumerable values)
        {
            foreach (object v in values)
            {
                data.values.Add(v);
            }
        }

        /// <summary>
        /// Kind of the elements; EMPTY for no element, MIXED when kinds differ.
        /// </summary>
        public BradadexTupleType Type
        {
            get { return data.Type; }
        }

        public int Length
        {
            get { return data.values.Count; }
        }

        public int[] IArr
        {
            get { return data.values.Select(v => (int)ToLong(v, data)).ToArray(); }
        }

        public long[] LArr
        {
            get { return data.values.Select(v => ToLong(v, data)).ToArray(); }
        }

        public double[] DArr
        {
            get { return data.values.Select(v => ToDouble(v, data)).ToArray(); }
        }

        public string[] SArr
        {
            get { return data.values.Select(v => ToText(v, data)).ToArray(); }
        }

        /// <summary>
        /// Reads or replaces one element; setting index Length appends.
        /// </summary>
        public BradadexTupleElements this[int index]
        {
            get
            {
                if (index < 0 || index >= data.values.Count)
                {
                    throw new BradadexTupleAccessException(data, "Index out of range");
                }
                return new BradadexTupleElements(data.values[index]);
            }
            set
            {
                if (index < 0 || index > data.values.Count)
                {
                    throw new BradadexTupleAccessException(data, "Index out of range");
                }
                if (index == data.values.Count)
                {
                    data.values.Add(value.value);
                }
                else
                {
                    data.values[index] = value.value;
                }
            }
        }

        public override string ToString()
        {
            return data.ToString();
        }

        internal static long ToLong(object v, BradadexTupleImplementation owner)
        {
            if (v is int i) return i;
            if (v is long l) return l;
            if (v is double d) return (long)d;
            throw new BradadexTupleAccessException(owner, "Not a number");
        }

        internal static double ToDouble(object v, BradadexTupleImplementation owner)
        {
            if (v is int i) return i;
            if (v is long l) return l;
            if (v is double d) return d;
            throw new BradadexTupleAccessException(owner, "Not a number");
        }

        internal static string ToText(object v, BradadexTupleImplementation owner)
        {
            if (v is string s) return s;
            throw new BradadexTupleAccessException(owner, "Not a string");
        }

        private object Single()
        {
            if (data.values.Count != 1)
            {
                throw new BradadexTupleAccessException(data, "Tuple does not hold exactly one value");
            }
            return data.values[0];
        }

        public static implicit operator BradadexTuple(int value) { return new BradadexTuple(new object[] { value }); }
        public static implicit operator BradadexTuple(long value) { return new BradadexTuple(new object[] { value }); }
        public static implicit operator BradadexTuple(double value) { return new BradadexTuple(new object[] { value }); }
        public static implicit operator BradadexTuple(string value) { return new BradadexTuple(value); }
        /// <summary>
        /// A pointer travels as its 64-bit address.
        /// </summary>
        public static implicit operator BradadexTuple(IntPtr value) { return new BradadexTuple(new object[] { value.ToInt64() }); }
        public static implicit operator BradadexTuple(int[] values) { return new BradadexTuple(values); }
        public static implicit operator BradadexTuple(long[] values) { return new BradadexTuple(values); }
        public static implicit operator BradadexTuple(double[] values) { return new BradadexTuple(values); }
        public static implicit operator BradadexTuple(string[] values) { return new BradadexTuple(values); }

        public static explicit operator int(BradadexTuple t) { return (int)ToLong(t.Single(), t.data); }
        public static explicit operator long(BradadexTuple t) { return ToLong(t.Single(), t.data); }
        public static implicit operator double(BradadexTuple t) { return ToDouble(t.Single(), t.data); }
        public static explicit operator string(BradadexTuple t) { return ToText(t.Single(), t.data); }
        public static explicit operator int[](BradadexTuple t) { return t.IArr; }
        public static explicit operator long[](BradadexTuple t) { return t.LArr; }
        public static explicit operator double[](BradadexTuple t) { return t.DArr; }
        public static explicit operator string[](BradadexTuple t) { return t.SArr; }
    }
}
