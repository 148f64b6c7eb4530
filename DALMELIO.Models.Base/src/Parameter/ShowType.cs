namespace DALMELIO.Models.Parameter
{
    /// <summary>How a parameter is shown; the property views hide those shown only in advanced mode.</summary>
    public enum ShowType
    {
        Advance,
    }
}
