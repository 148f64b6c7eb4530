namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting.MultiConverter
{
    /// <summary>
    /// Which format options a conversion offers, by its source and target types; Empty has none.
    /// </summary>
    public enum FormatType
    {
        Empty,
        StringToDouble,
        DoubleToString,
        DateTimeToString,
        BoolToString,
        StringToArray,
    }
}
