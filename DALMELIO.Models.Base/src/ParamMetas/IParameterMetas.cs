using System.Collections.Generic;

namespace DALMELIO.Models.Base.ParamMetas
{
    /// <summary>
    /// The parameter metas and defaults of one mode.
    /// </summary>
    public interface IParameterMetas
    {
        ParamMetaSection GetUpdatedParameters(string sectionName);

        void GetUpdatedDefaults(Dictionary<string, DefaultValueToken> defaultValues, string sectionName);

        void Reload(MetaModeEnum metaMode);
    }
}
