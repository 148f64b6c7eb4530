using System;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.ParamMetas;

namespace DALMELIO.Models.Base.Parameters
{
    /// <summary>
    /// One named setting built from its meta. The value is read and written as text or as an
    /// object; ParamValueDirty tells whether it was changed after its default was applied.
    /// </summary>
    [Serializable]
    public abstract class ParameterBase : INamedObject<string>
    {
        protected ParameterBase(ParameterMeta meta)
        {
            Meta = meta;
            Name = meta?.Name;
        }

        public string Name { get; set; }

        public ParameterMeta Meta { get; private set; }

        /// <summary>
        /// The default that was applied last, or null when none was given.
        /// </summary>
        public ParameterDefault Default { get; private set; }

        /// <summary>
        /// True once the value was changed after the last default was applied.
        /// </summary>
        public bool ParamValueDirty { get; protected set; }

        /// <summary>
        /// The section the parameter is listed under.
        /// </summary>
        public string DefaultValueSections => Default?.Token.Section ?? Meta?.Section;

        public abstract int Index { get; set; }

        public abstract string GetAsString();

        public abstract void SetFromString(string textValue);

        public abstract void SetFromObject(object value);

        public abstract object GetAsObject();

        /// <summary>
        /// Takes the token's value as the new default and as the current value.
        /// </summary>
        public void SetDefaultInformation(DefaultValueToken token)
        {
            Default = new ParameterDefault(token, Meta?.GetDefault(token.Value));
            SetFromString(token.Value);
            ParamValueDirty = false;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A default as read (Token) and converted by the meta (DefaultValue).
    /// </summary>
    public class ParameterDefault
    {
        public ParameterDefault(DefaultValueToken token, object defaultValue)
        {
            Token = token;
            DefaultValue = defaultValue;
        }

        public DefaultValueToken Token { get; }

        public object DefaultValue { get; }
    }
}
