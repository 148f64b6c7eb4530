namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// Event that a response answers.
    /// </summary>
    public enum ResponseMode
    {
        Online = 0,
        Offline,
        Heartbeat,
        SwitchRecipe,
        PopupWindow,
        HeartBeat = Heartbeat,
        ShowWindow = PopupWindow,
    }
}
