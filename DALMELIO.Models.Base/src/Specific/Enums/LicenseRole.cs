namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Role granted by the current licence.
    /// </summary>
    public enum LicenseRole
    {
        UnKnownable = 0,
        Trial,
        DA_EDIT,
    }
}
