namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Rotation applied to grabbed images. Rotate90 and Rotate270 swap width and height.
    /// The camera plugins name the rotations in several ways, so those names share one value.
    /// </summary>
    public enum CameraTransformEnum
    {
        None = 0,
        Rotate90,
        Rotate270,
        NoTransform = None,
        Normal = None,
        CW90 = Rotate90,
        ClockWise90Degree = Rotate90,
        Rotate90Degree = Rotate90,
        Rotate90Right = Rotate90,
        RotateRight90 = Rotate90,
        Right90 = Rotate90,
        R90 = Rotate90,
        Transform90 = Rotate90,
        CW270 = Rotate270,
        ClockWise270Degree = Rotate270,
        Rotate270Degree = Rotate270,
        Rotate90Left = Rotate270,
        RotateLeft90 = Rotate270,
        Left90 = Rotate270,
        R270 = Rotate270,
        Transform270 = Rotate270,
    }
}
