/*
 * Kinds of feature, with FlowPage as the default value.
 */
namespace DALMELIO.Models.Base.Specific
{
    public enum FeatureType
    {
        FlowPage,
        HMI,
        Device,
        Variable,
        Recipe,
        ZalnovioLog,
        DBManager,
    }
}
