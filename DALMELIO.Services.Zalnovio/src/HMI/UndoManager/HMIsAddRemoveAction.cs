/*
 * Undo/redo action for adding or removing several HMI tools together. The constructor passes the
 * fixed name HMIs Add Remove, the items and both callbacks to the diagram base action.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;

namespace DALMELIO.Services.Zalnovio.HMI.UndoManager
{
    public class HMIsAddRemoveAction : DiagramDesignItemsAddRemoveAction<IHMITool>
    {
        public HMIsAddRemoveAction(IEnumerable<IHMITool> items, Action<IHMITool> undoAction, Action<IHMITool> redoAction)
        : base("HMIs Add Remove", items, undoAction, redoAction)
        {
        }
    }
}
