namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// The camera parameters an MPA item sets on one camera.
    /// </summary>
    public interface IMPACameraSetting : ISerialize
    {
        /// <summary>The id of the camera.</summary>
        string Id { get; set; }

        string DisplayName { get; set; }

        double Exposure { get; set; }

        double Gain { get; set; }

        double Gamma { get; set; }

        double Brightness { get; set; }
    }
}
