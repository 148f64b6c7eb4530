/*
 * Float parameter whose Index maps between the value and a position in the discrete set its meta
 * describes: listed values for ArrayMeta and LinearMeta, steps for RangeMeta. Other metas have no
 * index, so the getter returns -1 and the setter changes nothing. Text is read and written with
 * the invariant culture, and equality allows a tolerance of Epsilon.
 */
using System;
using System.Globalization;
using DALMELIO.Models.Base.ParamMetas;

namespace DALMELIO.Models.Base.Parameters
{
    [Serializable]
    public class FloatParameter : Parameter<float>
    {
        /// <summary>
        /// Values closer than this count as equal in Equals.
        /// </summary>
        public const float Epsilon = 1e-20f;
        public override int Index
        {
            get
            {
                // NearIndexOf's result is clamped into the valid positions: with five values, 7
                // becomes 4 and -1 becomes 0.
                if (this.Meta is ArrayMeta)
                {
                    var meta = this.Meta as ArrayMeta;
                    var index = meta.NearIndexOf(this.Value);
                    if (index >= meta.Values.Length
                        || index < 0)
                    {
                        index = Math.Min(meta.Values.Length - 1, Math.Max(0, index));
                    }
                    return index;
                }
                else if (this.Meta is LinearMeta)
                {
                    var meta = this.Meta as LinearMeta;
                    var index = meta.NearIndexOf(this.Value);
                    if (index >= meta.Values.Length
                        || index < 0)
                    {
                        index = Math.Min(meta.Values.Length - 1, Math.Max(0, index));
                    }
                    return index;
                }
                else if (this.Meta is RangeMeta)
                {
                    var meta = this.Meta as RangeMeta;
                    var index = meta.NearIndexOf(this.Value);
                    if (index >= meta.Steps
                        || index < 0)
                    {
                        index = Math.Min(meta.Steps - 1, Math.Max(0, index));
                    }
                    return index;
                }
                else
                {
                    return -1;
                }
            }
            // GetValue returns NaN only when the meta has no index, and the value is then left as
            // it was.
            set
            {
                var v = GetValue(value);
                if (float.IsNaN(v) == false)
                {
                    Value = v;
                }
            }
        }

        /// <summary>
        /// Clamps the index the same way as the Index getter and returns the value at it, so index
        /// 5 on values 1, 2, 4 gives 4. Returns NaN for other metas.
        /// </summary>
        public float GetValue(int index)
        {
            float output = float.NaN;

            if (this.Meta is ArrayMeta)
            {
                var meta = this.Meta as ArrayMeta;
                if (index >= meta.Values.Length
                    || index < 0)
                {
                    index = Math.Min(meta.Values.Length - 1, Math.Max(0, index));
                }

                output = meta.Values[index];
            }
            else if (this.Meta is LinearMeta)
            {
                var meta = this.Meta as LinearMeta;
                if (index >= meta.Values.Length
                    || index < 0)
                {
                    index = Math.Min(meta.Values.Length - 1, Math.Max(0, index));
                }
                output = meta.Values[index];
            }
            else if (this.Meta is RangeMeta)
            {
                var meta = this.Meta as RangeMeta;
                if (index >= meta.Steps
                    || index < 0)
                {
                    index = Math.Min(meta.Steps - 1, Math.Max(0, index));
                }
                // For a range, the value at a step comes from RangeMeta.GetValue rather than from
                // a Values array.
                output = meta.GetValue(index);
            }

            return output;
        }
        
        public FloatParameter(ParameterMeta meta)
            : base(meta)
        {

        }

        public override string GetAsString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null or empty text leaves the value unchanged; text that is not a number throws
        /// FormatException.
        /// </summary>
        public override void SetFromString(string textValue)
        {
            if (string.IsNullOrEmpty(textValue))
            {
                return;
            }

            // Parses with the invariant culture, the same culture GetAsString writes with.
            Value = float.Parse(textValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Unlike SetFromString, a string passed here is converted with the current culture.
        /// </summary>
        public override void SetFromObject(object value)
        {
            Value = Convert.ToSingle(value);
        }

        public override object GetAsObject()
        {
            return Value;
        }

        protected override bool Equals(float value)
        {
            return Math.Abs(Value - value) < Epsilon;
        }
    }
}
