namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// How a save prompt ended: saved (Yes), discarded (No), or aborted (Cancel).
    /// </summary>
    public enum SaveResultEnum
    {
        Yes,
        No,
        Cancel,
    }
}
