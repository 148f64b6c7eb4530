/*
 * Metadata for free-text parameters: the default text is returned unchanged, and CreateParameter
 * builds a StringParameter bound to this meta.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class StringMeta : ParameterMeta
    {
        public StringMeta(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }

        public override object GetDefault(string defaultValue)
        {
            return defaultValue;
        }
        public override ParameterBase CreateParameter()
        {
            return new StringParameter(this);
        }
    }
}
