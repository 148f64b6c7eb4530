namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Marks an item that is placed on a designer canvas and can be copied, pasted, added and
    /// removed there with undo.
    /// </summary>
    public interface IDiagramDesignItem
    {
    }
}
