namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// Kind of a response model.
    /// </summary>
    public enum ModelType
    {
        Normal = 0,
        Teach,
    }
}
