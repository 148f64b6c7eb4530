/*
 * Undo/redo action for adding or removing one HMI tool. The constructor passes the fixed name HMI
 * Add Remove, the tool and both callbacks to the diagram base action.
 */
using System;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;

namespace DALMELIO.Services.Zalnovio.HMI.UndoManager
{
    public class HMIAddRemoveAction : DiagramDesignItemAddRemoveAction<IHMITool>
    {
        public HMIAddRemoveAction(IHMITool instance, Action<IHMITool> undoAction, Action<IHMITool> redoAction)
        : base("HMI Add Remove", instance, undoAction, redoAction)
        {
        }
    }
}
