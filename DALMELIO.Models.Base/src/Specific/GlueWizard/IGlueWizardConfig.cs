namespace DALMELIO.Models.Base.Specific.GlueWizard
{
    /// <summary>
    /// The choices made in the glue wizard, from which a template project is prepared.
    /// </summary>
    public interface IGlueWizardConfig
    {
        INeedleConfig NeedleConfig { get; set; }

        IDeviceDescriptionConfig DeviceDescriptionConfig { get; set; }
    }

    /// <summary>
    /// The machine the glue project runs on, each choice as its index.
    /// </summary>
    public interface IDeviceDescriptionConfig
    {
        int CameraCount { get; set; }

        int LightControlMode { get; set; }

        int NeedleCount { get; set; }

        int MechanismType { get; set; }

        int MotionMode { get; set; }
    }

    /// <summary>
    /// How the needle is captured and lit, each choice as its index.
    /// </summary>
    public interface INeedleConfig
    {
        int CaptureMode { get; set; }

        int LightControlMode { get; set; }
    }

    /// <summary>
    /// Applies a wizard configuration; returns whether it was applied.
    /// </summary>
    public interface IApplyConfig
    {
        bool DoApplyConfig(IGlueWizardConfig config);
    }
}
