/*
 * Pairs a default value's text with the priority level it was set at. Priority is fixed after
 * construction, and Value changes only through the explicit IValueUpdater.UpdateValue, which
 * DefaultValueToken calls.
 */
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ParamPriorityValue : IValueUpdater
    {
        public ParameterMetaPriority Priority { get; private set; }

        public string Value { get; private set; }

        public ParamPriorityValue(ParameterMetaPriority priority, string value)
        {
            Value = value;
            Priority = priority;
        }

        public override string ToString()
        {
            return string.Format("ParamPriorityValue - Value:{0}; Priority:{1}", Value, Priority);
        }

        void IValueUpdater.UpdateValue(string value)
        {
            Value = value;
        }
    }
}
