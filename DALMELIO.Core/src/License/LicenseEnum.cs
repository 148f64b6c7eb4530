namespace DALMELIO.Core.License
{
    /// <summary>
    /// The kind of licence that the identify service found: none, a Virbox dongle (local, second
    /// generation, online, DC or DORDERIX runtime), a Wibu container, or a DORDERIX licence.
    /// </summary>
    public enum LicenseEnum
    {
        None,
        Virbox,
        Virbox2,
        Wibu,
        VirboxOnline,
        VirboxDC,
        VirboxDORDERIX,
        DORDERIX
    }
}
