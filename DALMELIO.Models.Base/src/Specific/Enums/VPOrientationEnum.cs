namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Direction of an alignment line in the HMI designer.
    /// </summary>
    public enum VPOrientationEnum
    {
        Horizontal = 0,
        Vertical,
    }
}
