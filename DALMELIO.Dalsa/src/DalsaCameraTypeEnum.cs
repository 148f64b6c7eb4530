namespace DALMELIO.Dalsa
{
    /// <summary>
    /// Connection type of a DALSA camera; UnKnown is the value of a camera info that does not set it.
    /// </summary>
    public enum DalsaCameraTypeEnum
    {
        UnKnown,

        GigE,

        CameraLink
    }
}
