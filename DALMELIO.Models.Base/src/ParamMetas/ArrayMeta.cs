/*
 * Describes a parameter whose allowed values are a fixed list of floats. Through IRangeMeta it
 * exposes that list as a range whose bounds are its first and last entries. Default text parses as
 * an invariant-culture float, and the parameters it creates are FloatParameter instances.
 * Nearest-value lookup delegates to LinearMeta.GetNearestIndex, so Values may be ascending or
 * descending.
 */
using System.Text;
using System.Linq;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ArrayMeta : ParameterMeta, IRangeMeta
    {
        /// <summary>
        /// Max reads the last element, not the largest, so for a descending list such as {5, 3, 1}
        /// it returns 1; an empty list gives float.MaxValue.
        /// </summary>
        float IRangeMeta.Max
        {
            get
            {
                if (Values.Length == 0)
                    return float.MaxValue;
                return Values[Values.Length - 1];
            }
        }

        /// <summary>
        /// Min is the first element, so it is 5 for {5, 3, 1}; an empty list gives float.MinValue.
        /// </summary>
        float IRangeMeta.Min
        {
            get
            {
                if (Values.Length == 0)
                    return float.MinValue;
                return Values[0];
            }
        }

        float[] IRangeMeta.Values => Values;

        public float[] Values { get; private set; }

        public ArrayMeta(string name, float[] values)
            
        {
            Values = values;
            Name = name;
        }

        public override string ToString()
        {
            StringBuilder body = new StringBuilder();
            body.Append(Name + " [");
            foreach (float item in Values)
            {
                body.AppendFormat("{0} ", item);
            }
            body.Append("]");
            return body.ToString();
        }

        public override object GetDefault(string defaultValue)
        {
            float item;
            // Parsing uses the invariant culture. Text that does not parse, including null,
            // yields null instead of a float.
            if (float.TryParse(defaultValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out item))
                return item;

            return null;
        }

        public override ParameterBase CreateParameter()
        {
            return new FloatParameter(this);
        }

        public int NearIndexOf(float value)
        {
            return LinearMeta.GetNearestIndex(Values, value);
        }

        public override int GetSteps()
        {
            return Values.Length;
        }

        /// <summary>
        /// Replaces the array reference, so Min, Max, NearIndexOf and GetSteps all follow the new
        /// list on their next call.
        /// </summary>
        public void Update(float[] values)
        {
            Values = values;
        }
    }
}
