using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// The undo history of the operator windows, kept apart from that of the flow pages.
    /// </summary>
    public interface IHMIUndoRedoManager : IUndoRedoManager
    {
    }
}
