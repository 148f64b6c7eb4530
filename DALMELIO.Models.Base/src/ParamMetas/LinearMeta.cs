/*
 * Describes a numeric parameter sampled evenly from Min to Max in Steps points, kept in Values and
 * exposed through IRangeMeta. The constructor goes through Update, which validates the bounds and
 * rebuilds the samples, so Values always has Steps entries. The static GetNearestIndex and
 * GetFloorIndex search any float array, ascending or descending, and ArrayMeta uses them too.
 */
using System;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class LinearMeta : ParameterMeta, IRangeMeta
    {
        float IRangeMeta.Max => Max;

        float IRangeMeta.Min => Min;

        float[] IRangeMeta.Values => this.Values;

        public float Max { get; private set; }

        public float Min { get; private set; }

        public int Steps { get; private set; }

        public float[] Values { get; private set; }

        public LinearMeta(string name, float min, float max, int steps)
            
        {
            Name = name;
            Update(min, max, steps);
        }

        public override string ToString()
        {
            return string.Format("{3} [{0}..{1}] Steps:{2}", Min, Max, Steps, Name);
        }
        
        public override object GetDefault(string defaultValue)
        {
            float item;
            if (float.TryParse(defaultValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out item))
                return item;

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
            return LinearMeta.GetNearestIndex(Values, value);
        }

        /// <summary>
        /// Direction is judged only from the first and last elements. The scan starts at the
        /// smallest end and keeps the first strict minimum, so ties go to the smaller value: {0,
        /// 10, 20} with 15 gives 1. An empty array gives -1.
        /// </summary>
        public static int GetNearestIndex(float[] values, float value)
        {
            if (values.Length == 0)
                return -1;

            var reverse = values[values.Length - 1] < values[0];
            var index = 0;
            if (!reverse)
            {
                var distance = Math.Abs(value - values[0]);
                for (int i = 1; i < values.Length; i++)
                {
                    var tempDistance = Math.Abs(value - values[i]);
                    if (tempDistance < distance)
                    {
                        index = i;
                        distance = tempDistance;
                    }
                }
            }
            else
            {
                index = values.Length - 1;
                var distance = Math.Abs(value - values[index]);
                for (int i = values.Length - 2; i >= 0; i--)
                {
                    var tempDistance = Math.Abs(value - values[i]);
                    if (tempDistance < distance)
                    {
                        index = i;
                        distance = tempDistance;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Gives the index of the largest entry not above value, scanning from the smallest end
        /// until an entry exceeds it. {0, 10, 20} with 15 gives 1, and -5 still gives 0, the
        /// smallest end.
        /// </summary>
        public static int GetFloorIndex(float[] values, float value)
        {
            if (values.Length == 0)
                return -1;

            var reverse = values[values.Length - 1] < values[0];
            var index = 0;
            if (!reverse)
            {
                for (int i = 1; i < values.Length; i++)
                {
                    if (value - values[i] < 0f)
                        break;

                    index = i;
                }
            }
            else
            {
                index = values.Length - 1;

                for (int i = values.Length - 2; i >= 0; i--)
                {
                    if (value - values[i] < 0f)
                        break;

                    index = i;
                }
            }

            return index;
        }
        
        public void Update(float min, float max, int steps)
        {
            // Only float.MinValue is rejected for the bounds; min above max is allowed and
            // produces descending samples.
            if (min == float.MinValue || max == float.MinValue || steps <= 0)
                throw new ArgumentException(string.Format("Invalid argument(Name:{0},min:{1},max:{2},steps:{3}", Name, min, max, steps));

            Min = min;
            Max = max;
            this.Steps = steps;

            Values = new float[steps];
            for (int i = 0; i < steps; i++)
            {
                // Sample i is min + i*(max-min)/(steps-1), so 0, 10 and 5 steps give 0, 2.5, 5,
                // 7.5 and 10. A single step holds only min, which avoids dividing by zero.
                float value = steps == 1 ? min : min + i * (max - min) / (steps - 1);
                Values[i] = value;
            }
        }
    }
}
