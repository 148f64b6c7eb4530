namespace DALMELIO.Core
{
    /// <summary>
    /// The order in which a dispatcher runs queued work. The values equal those of the WPF
    /// DispatcherPriority, so a cast between the two keeps the meaning.
    /// </summary>
    public enum VDispatcherPriority
    {
        Invalid = -1,
        Inactive = 0,
        SystemIdle = 1,
        ApplicationIdle = 2,
        ContextIdle = 3,
        Background = 4,
        Input = 5,
        Loaded = 6,
        Render = 7,
        DataBind = 8,
        Normal = 9,
        Send = 10
    }
}
