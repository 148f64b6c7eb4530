/*
 * Base for parameter descriptions, holding the shared name, section, priority, tag and raw or
 * user-defined values. Each subclass supplies how default text is parsed and which ParameterBase
 * it creates.
 */
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public abstract class ParameterMeta : IParameterMeta
    {
        public string Name { get; internal set; }

        public ParameterMeta OriginalMeta { get; set; }

        public ParameterMetaPriority Priority { get; internal set; }

        ParameterMetaPriority IParameterMeta.Priority
        {
            get { return Priority; }
            set { Priority = value; }
        }
        
        public string Section { get; set; }

        public object Tag { get; set; }

        public string RawValue { get; set; }

        public string UserDefinedValue { get; set; }

        public abstract object GetDefault(string defaultValue);

        public abstract ParameterBase CreateParameter();

        /// <summary>
        /// -1 means no step count; subclasses with a finite set of values return its size.
        /// </summary>
        public virtual int GetSteps()
        {
            return -1;
        }
    }
}
