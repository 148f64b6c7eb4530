namespace DALMELIO.Algorithm.ViewModels
{
    /// <summary>
    /// The kind of a page of an algorithm atom's settings dialog; result-data pages refresh with
    /// each run.
    /// </summary>
    public enum AlgoPageViewModelType
    {
        Base,
        BaseSetting,
        AlgoSetting,
        AlgoParam,
        Result,
        ResultData,
        ResultShow,
        RelultParam,
        Other,
    }
}
