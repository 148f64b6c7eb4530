namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// 内部搜索
    /// </summary>
    public interface IInwardSearch
    {
        /// <summary>
        /// 搜索
        /// </summary>
        bool Search(string condition);
    }
}
