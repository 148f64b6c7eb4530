namespace DALMELIO.Core
{
    /// <summary>
    /// Each call must return an ID not returned before.
    /// </summary>
    public interface IUniqueIDService
    {
        /// <summary>
        /// Return a not repeatable id.
        /// </summary>
        /// <returns></returns>
        string GetUniqueID();
    }
}
