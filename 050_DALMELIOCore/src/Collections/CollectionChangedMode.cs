namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// Describes the collection operation behind a change, such as Paste, beyond plain adds and
    /// removes.
    /// </summary>
    public enum CollectionChangedMode
    {
        None,
        Move,
        Reset,
        Paste
    }
}
