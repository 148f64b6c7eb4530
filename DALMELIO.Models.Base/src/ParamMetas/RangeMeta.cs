/*
 * Describes a float range walked in whole-number steps from Min toward Max, in either direction.
 * Update sets both bounds, derives Steps and empties Values, and the constructor relies on it.
 * GetValue maps a step index to a value, NearIndexOf maps a value back to an index, and
 * CreateParameter wraps this meta in a FloatParameter.
 */
using System;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    /// <summary>
    /// Integer-stepped range. Steps = |max - min| + 1, so min 2 and max 5 give 4 steps: 2, 3, 4, 5.
    /// </summary>
    public class RangeMeta : ParameterMeta, IRangeMeta
    {
        public RangeMeta(string name, float min, float max)
        {
            // Name is set before Update so that Update's exception message can include it.
            Name = name;
            Update(min, max);
        }

        float IRangeMeta.Max => this.Max;

        float IRangeMeta.Min => this.Min;

        float[] IRangeMeta.Values => this.Values;

        public float Max { get; private set; }
        public float Min { get; private set; }
        public int Steps { get; private set; }

        public float[] Values { get; private set; }

        public override string ToString()
        {
            return $"{Name} [{Min}..{Max}] Steps:{Steps}";
        }

        public override object GetDefault(string defaultValue)
        {
            float value = 0;
            // Uses the invariant culture and allows thousands separators, so "1,000.5" gives
            // 1000.5; text that does not parse returns null instead of throwing.
            if(float.TryParse(defaultValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }
        public override ParameterBase CreateParameter()
        {
            return new FloatParameter(this);
        }

        public override int GetSteps()
        {
            return Steps;
        }

        public int NearIndexOf(float value)
        {
            // The result is not clamped: for Min 0 and Max 10, a value of 12.3 gives 13, which is
            // past the last index 10 until GetValue clamps it.
            return GetNearestIndex(new[] {Min, Max}, value);
        }

        public static int GetNearestIndex(float[] values, float value)
        {
            if (values.Length != 2)
            {
                return -1;
            }

            // Returns the distance from the first value, rounded up, and ignores direction. For
            // Min 10 and Max 5, a value of 7 gives index 3, and GetValue(3) returns 7.
            return (int) Math.Ceiling(Math.Abs(value - values[0]));
        }

        public float GetValue(int index)
        {
            if (index >= Steps
                || index < 0)
            {
                // The index is clamped into 0..Steps-1.
                index = Math.Min(Steps - 1, Math.Max(0, index));
            }

            // When Min equals Max, Steps is 1, the index clamps to 0 and Min is returned.
            if (Min < Max)
            {
                return Min + index;
            }
            else
            {
                return Min - index;
            }
        }

        public void Update(float min, float max)
        {
            // float.MinValue is rejected as either bound.
            if (min == float.MinValue
                || max == float.MinValue)
            {
                throw new ArgumentException(string.Format("Invalid argument(Name:{0},min:{1},max:{2}", Name, min, max));
            }

            this.Min = min;
            this.Max = max;
            // The cast truncates, so min 0 and max 2.5 give 3 steps (0, 1, 2), and Max itself is
            // never returned.
            Steps = (int) Math.Abs(max - min) + 1;
            this.Values = new float[0];
        }
    }
}
