/*
 * Carries the FeatureCode of a piece of license data.
 */
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base
{
    public interface ILicenseData
    {
        FeatureCodeType FeatureCode { get; }
    }
}
