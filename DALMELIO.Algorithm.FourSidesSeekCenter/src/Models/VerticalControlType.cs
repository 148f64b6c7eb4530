namespace DALMELIO.Algorithm.FourSidesSeekCenter.Models
{
    /// <summary>
    /// Whether the step checks that the four sides meet at right angles (RefVertical, within the
    /// setting's angle limits) or only finds the centre (Horizontal).
    /// </summary>
    public enum VerticalControlType
    {
        Horizontal,
        RefVertical,
    }
}
