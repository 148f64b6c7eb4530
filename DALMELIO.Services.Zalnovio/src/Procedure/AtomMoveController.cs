/*
 * Move controller that adds nothing to DisplayElementMoveController; it only passes the undo/redo
 * manager to the base constructor.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    class AtomMoveController : DisplayElementMoveController
    {
        public AtomMoveController(IUndoRedoManager undoRedoManager) : base(undoRedoManager){}
    }
}
