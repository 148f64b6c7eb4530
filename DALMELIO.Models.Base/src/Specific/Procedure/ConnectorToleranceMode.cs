namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// How a connector tolerance is given: as absolute limits or relative to the nominal.
    /// </summary>
    public enum ConnectorToleranceMode
    {
        Absolute = 0,
        Relative,
        Absolutism = Absolute,
    }
}
