using System;
using DALMELIO.Models.Base.ParamMetas;

namespace DALMELIO.Models.Base.Parameters
{
    [Serializable]
    public class StringParameter : Parameter<string>
    {
        public StringParameter(ParameterMeta meta) : base(meta)
        {
        }

        /// <summary>
        /// The position of the value in an EnumMeta's list, or -1.
        /// </summary>
        public override int Index
        {
            get
            {
                var meta = Meta as EnumMeta;
                return meta == null ? -1 : Array.IndexOf(meta.Values, Value);
            }
            set
            {
                var meta = Meta as EnumMeta;
                if (meta != null && value >= 0 && value < meta.Values.Length)
                    Value = meta.Values[value];
            }
        }

        public override string GetAsString()
        {
            return Value;
        }

        public override void SetFromString(string textValue)
        {
            Value = textValue;
        }

        public override void SetFromObject(object value)
        {
            Value = value?.ToString();
        }

        public override object GetAsObject()
        {
            return Value;
        }

        protected override bool Equals(string value)
        {
            return string.Equals(Value, value, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Marks a parameter that lives only while the program runs and is never saved.
    /// </summary>
    public interface IRuntimeParameter
    {
    }
}
