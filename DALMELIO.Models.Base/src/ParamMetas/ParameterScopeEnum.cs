/*
 * Scope of a parameter, with None as the default value.
 */
namespace DALMELIO.Models.Base.ParamMetas
{
    public enum ParameterScopeEnum
    {
        None,
        Acq,
        PostProcess,
        Sample,
        Local
    }
}
