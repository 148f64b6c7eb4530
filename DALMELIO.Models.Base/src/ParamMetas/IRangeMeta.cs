/*
 * Float range metadata with Max, Min and a Values array.
 */
namespace DALMELIO.Models.Base.ParamMetas
{
    public interface IRangeMeta
    {
        float Max { get; }
        float Min { get; }
        float[] Values { get; }
    }
}
