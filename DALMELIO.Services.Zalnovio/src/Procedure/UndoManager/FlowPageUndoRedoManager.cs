/*
 * Undo/redo manager for flow pages that adds no behaviour of its own; both constructors forward to
 * the base, the second passing on maxNumOfRecords.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Services.Zalnovio.Procedure.UndoManager
{
    public class FlowPageUndoRedoManager : UndoRedoManager, IFlowPageUndoRedoManager
    {
        public FlowPageUndoRedoManager()
            : base()
        {
        }

        public FlowPageUndoRedoManager(int maxNumOfRecords)
            : base(maxNumOfRecords)
        {
        }
    }
}
