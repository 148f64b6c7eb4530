namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    /// <summary>
    /// What a DeviceComponentItem on the layout page stands for.
    /// </summary>
    public enum DeviceComponentType
    {
        Camera,
        Needle,
    }
}
