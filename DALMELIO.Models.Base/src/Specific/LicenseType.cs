namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Kind of the licence in use.
    /// </summary>
    public enum LicenseType
    {
        Temporary = 0,
        Official,
        Dev,
    }
}
