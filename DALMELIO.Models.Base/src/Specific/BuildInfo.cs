namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// One build message about a source, such as an atom that failed its checks.
    /// </summary>
    public class BuildInfo<T>
    {
        public BuildInfo(T source, InfoType infoType, string info)
        {
            Source = source;
            InfoType = infoType;
            Info = info;
        }

        public T Source { get; }

        public InfoType InfoType { get; }

        public string Info { get; }
    }
}
