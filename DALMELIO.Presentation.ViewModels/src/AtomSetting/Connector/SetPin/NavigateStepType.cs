namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// Tags of the pin-setting wizard's steps, in wizard order.
    /// </summary>
    public enum NavigateStepType
    {
        InputImage,
        Calibration,
        Fixture,
        ConfigRow,
        ConfigPin,
    }
}
