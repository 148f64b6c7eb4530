namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>Which axis of the fixture the fitted base line becomes.</summary>
    public enum BaseLineMode
    {
        AsAxisX,
        AsAxisY
    }
}
