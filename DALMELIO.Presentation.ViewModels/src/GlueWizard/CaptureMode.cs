namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    /// <summary>
    /// Needle capture modes as stored in INeedleConfig.CaptureMode, which holds the position of
    /// the choice on the CaptureModeViewModel page.
    /// </summary>
    public static class CaptureMode
    {
        /// <summary>
        /// The dual camera module, the first choice: the needle is calibrated with two cameras.
        /// </summary>
        public const int CalibCameraIndexTwo = 0;
    }
}
