namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// Raised with the window and its new title.
    /// </summary>
    public delegate void HMIWindowRenamedEventHandler(IHMIWindow sender, string newName);
}
