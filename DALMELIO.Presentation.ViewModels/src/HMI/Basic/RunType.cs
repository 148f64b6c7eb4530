namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    /// <summary>How an HMI button is drawn: as text, as a screw-shaped text button, as an image, or as
    /// an image that stays highlighted while toggled.</summary>
    public enum RunType
    {
        Text,
        XScrew,
        Img,
        SwitchImg,
    }
}
