/*
 * Updates a value, given as a string, at a given ParameterMetaPriority.
 */
namespace DALMELIO.Models.Base.ParamMetas
{
    public interface IParamPriorityValueUpdater
    {
        void UpdateValue(ParameterMetaPriority priority, string value);
    }
}
