namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// How an image fills its box; the values follow the WPF Stretch values.
    /// </summary>
    public enum VPStretch
    {
        None = 0,
        Fill,
        Uniform,
        UniformToFill,
    }
}
