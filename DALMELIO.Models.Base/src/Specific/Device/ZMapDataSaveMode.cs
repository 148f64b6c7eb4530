namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Planes of a height map to save. The values are bits; All saves every plane, and each saved plane is tagged in the file with its value.
    /// </summary>
    public enum ZMapDataSaveMode
    {
        Z = 1,
        Intensity = 2,
        LaserLineThickness = 4,
        BitmapFormat = 8,
        All = 7,
        Data = Z,
    }
}
