namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// Where an account bar is shown.
    /// </summary>
    public enum AccountBarMode
    {
        RunwindowTitleBar,
    }
}
