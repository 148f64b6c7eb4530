namespace SenseLicenseHelper
{
    /// <summary>
    /// Kind of licence LicenseManager found: none yet, or what byte 0 of region 0 says
    /// (0 trial, 1 official, anything else undefined).
    /// </summary>
    public enum LicenseType
    {
        NoLicense,
        TrialLicense,
        OfficalLicense,
        UnDefined,
    }
}
