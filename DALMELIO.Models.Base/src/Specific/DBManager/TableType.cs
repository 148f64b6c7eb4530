namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// Kind of a database table kept by the DB manager.
    /// </summary>
    public enum TableType
    {
        RawData = 0,
        Statistic,
        DataAcquisition,
        Result,
        Acquisition = DataAcquisition,
    }
}
