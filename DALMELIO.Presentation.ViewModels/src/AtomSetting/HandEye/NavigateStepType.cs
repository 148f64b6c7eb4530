namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    /// <summary>
    /// Tags of the hand-eye calibration wizard's steps, in wizard order. Steps from
    /// PositionControl on show the image preview beside them.
    /// </summary>
    public enum NavigateStepType
    {
        Start,
        CameraMode,
        MotionDeviceMode,
        CameraAssemblyMode,
        IsManual,
        CalibTargetMode,
        CommandSourceMode,
        GeneralConfig,
        Command,
        PositionControl,
        AcquireCheckerboardImages,
        NStep,
        Feature,
        Executing,
        Result,
    }
}
