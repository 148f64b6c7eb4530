namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    /// <summary>
    /// Which point of a blob is taken as the pin position.
    /// </summary>
    public enum BlobResult
    {
        CenterOfMass = 0,
        Centroid,
    }
}
