namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// The groups of the start page's history, by the project's last use.
    /// </summary>
    public enum HistoryGroupEnum
    {
        Today,
        ThisWeek,
        Earlier,
    }
}
