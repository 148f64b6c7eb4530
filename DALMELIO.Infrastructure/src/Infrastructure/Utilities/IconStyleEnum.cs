namespace DALMELIO.Infrastructure.Utilities
{
    /// <summary>
    /// Chooses which icon set to use.
    /// </summary>
    public enum IconStyleEnum
    {
        /// <summary>
        ///  모던 스타일 의 아이콘 사용
        /// </summary>
        Modern,

        /// <summary>
        /// 클래시컬 스타일의 아이콘 사용
        /// </summary>
        Classic
    }
}
