/*
 * Undoable paste of design items onto a flow page; the base class's undo and redo run while locks
 * on the page's connector, atom and note collection-change handling are held.
 */
using System;
using DALMELIO.Models.Base.Specific;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.UndoManager
{
    public class FlowPagePasteAction : DiagramDesignItemsAddRemoveAction<IDiagramDesignItem>
    {
        private readonly IFlowPage _flowPage;

        public FlowPagePasteAction(IFlowPage flowPage, IEnumerable<IDiagramDesignItem> items, Action<IDiagramDesignItem> undoAction, Action<IDiagramDesignItem> redoAction)
            : base("Flow Page Paste", items, undoAction, redoAction)
        {
            _flowPage = flowPage;
        }

        protected override void OnExecuteRedoCore()
        {
            using (_flowPage.LockOnConnectorsCollectionChanged())
            using (_flowPage.LockOnAtomsCollectionChanged())
            using (_flowPage.LockOnNotesCollectionChanged())
            {
                base.OnExecuteRedoCore();
            }
        }

        protected override void OnExecuteUndoCore()
        {
            // Undo takes the atom lock before the connector lock, the reverse of redo; each using
            // block releases its lock in reverse order of taking, even if the base call throws.
            using (_flowPage.LockOnAtomsCollectionChanged())
            using (_flowPage.LockOnConnectorsCollectionChanged())
            using (_flowPage.LockOnNotesCollectionChanged())
            {
                base.OnExecuteUndoCore();
            }
        }
    }
}
