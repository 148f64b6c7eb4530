/*
 * Gives parameter metadata a settable ParameterMetaPriority.
 */
namespace DALMELIO.Models.Base.ParamMetas
{
    public interface IParameterMeta
    {
        ParameterMetaPriority Priority { get; set; }
    }
}
