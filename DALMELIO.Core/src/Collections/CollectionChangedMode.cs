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
        Paste,

        // Other names callers use for the same kinds: a plain add or remove, and a reset.
        Add = None,
        Update = None,
        Clear = Reset,
        Replace = Reset
    }
}
