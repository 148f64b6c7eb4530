/*
 * Describes an on/off parameter with two steps that creates BoolParameter instances and turns
 * default text into a bool.
 */
using System;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class BoolMeta : ParameterMeta
    {
        public BoolMeta(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Only "false" in any letter case or "0" give false; any other text, including an empty
        /// string, gives true, and a null string throws on the Equals call.
        /// </summary>
        public override object GetDefault(string defaultValue)
        {
            if (defaultValue.Equals("false", StringComparison.OrdinalIgnoreCase)
                || defaultValue == "0")
                return false;

            return true;
        }

        public override ParameterBase CreateParameter()
        {
            return new BoolParameter(this);
        }

        public override int GetSteps()
        {
            return 2;
        }

    }

}
