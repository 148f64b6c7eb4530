namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// Statistic that a statistic table collects. The attribute tells whether the statistic reads a source column,
    /// whether it counts the cells that match a condition, and whether it is stored in the database.
    /// None, Empty, Unknown and INVALID are one value: no statistic.
    /// </summary>
    public enum StatisticType
    {
        None = 0,
        [StatisticType(false, false)]
        ACQCount,
        [StatisticType(true, true)]
        ProductionCount,
        [StatisticType(true, true)]
        CT,
        [StatisticType(true, true)]
        OK,
        [StatisticType(true, true)]
        NG,
        [StatisticType(true, true)]
        NG1,
        [StatisticType(true, true)]
        NG2,
        [StatisticType(true, true)]
        NG3,
        [StatisticType(true, true)]
        Reject,
        [StatisticType(true, true)]
        Mismatch,
        [StatisticType(false, false)]
        Online,
        [StatisticType(false, false)]
        CPK,
        [StatisticType(false, false)]
        OkCount,
        [StatisticType(false, false)]
        NgCount,
        [StatisticType(false, false)]
        UncertainCount,
        [StatisticType(false, false)]
        TotalCount,
        [StatisticType(false, false)]
        OkCountInOnce,
        [StatisticType(false, false)]
        NgCountInOnce,
        [StatisticType(false, false)]
        UncertainCountInOnce,
        [StatisticType(false, false)]
        TotalCountInOnce,
        [StatisticType(false, false)]
        Quantity,
        [StatisticType(false, false)]
        IsOk,
        [StatisticType(false, false)]
        Yield,
        [StatisticType(true, false, false)]
        PulseWidth1Source,
        [StatisticType(true, false, false)]
        MultiSource,
        MultiSource_CTQ,
        MultiSource_CPK,
        MultiSource_Trend,
        MultiSource_Pie,
        MultiSource_CTQ_Details,
        MultiSource_CPK_Details,
        MultiSource_Trend_Details,
        MultiSource_Pie_Details,
        RawData,
        IDLE,
        IDLE_Pie,
        Amount,
        Production,
        Downtime,
        YieldRate,
        NG1Rate,
        NG2Rate,
        NG3Rate,
        RejectRate,
        OEE,
        Model,
        工序耗时,
        Empty = None,
        Unknown = None,
        INVALID = None,
    }
}
