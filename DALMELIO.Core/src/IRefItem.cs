namespace DALMELIO.Core
{
    /// <summary>
    /// A setting value that holds either a fixed value or a reference to data produced elsewhere;
    /// the setting that owns it resolves it.
    /// </summary>
    public interface IRefItem
    {
    }
}
