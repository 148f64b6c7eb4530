namespace DALMELIO.LeadShine.IOCard
{

    #region(Enum)
    /// <summary>
    /// Values 0 and 1 are the access modes returned in the supported mode lists.
    /// </summary>
    public enum AccessModeEnum
    {
        /// <summary>
        /// 입력 모드
        /// </summary>
        ModeRead = 0,
        /// <summary>
        /// 출력 모드
        /// </summary>
        ModeWrite = 1,
    }
    #endregion
}
