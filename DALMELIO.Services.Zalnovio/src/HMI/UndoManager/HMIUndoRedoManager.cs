/*
 * Undo/redo manager for HMI editing with no members of its own. It takes all behavior from
 * UndoRedoManager and satisfies IHMIUndoRedoManager for HMIWindowSet.
 */
namespace DALMELIO.Services.Zalnovio.HMI.UndoManager
{
    using DALMELIO.Models.Base;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.HMI;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Models.Base.UndoMananger;
    using DALMELIO.Services.Zalnovio.Procedure.UndoManager;

    public class HMIUndoRedoManager : UndoRedoManager, IHMIUndoRedoManager
    {
    }
}
