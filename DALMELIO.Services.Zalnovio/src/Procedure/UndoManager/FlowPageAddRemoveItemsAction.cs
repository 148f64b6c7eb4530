/*
 * Undoable adding or removing of flow page design items that runs the base class's undo and redo
 * while holding three locks on the page's connector, atom and note collection-change handling.
 */
using DALMELIO.Models.Base.Specific;
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.UndoManager
{
    public class FlowPageAddRemoveItemsAction : DiagramDesignItemsAddRemoveAction<IDiagramDesignItem>
    {
        private readonly IFlowPage _flowPage;

        /// <summary>
        /// The name passed to the base is the same whether items were added or removed.
        /// </summary>
        public FlowPageAddRemoveItemsAction(IFlowPage flowPage, IEnumerable<IDiagramDesignItem> items, Action<IDiagramDesignItem> undoAction, Action<IDiagramDesignItem> redoAction)
            : base("Flow Page Remove", items, undoAction, redoAction)
        {
            _flowPage = flowPage;
        }

        protected override void OnExecuteRedoCore()
        {
            // The using blocks take the locks in the order connectors, atoms, notes and release
            // them in reverse order when the base call returns or throws.
            using (_flowPage.LockOnConnectorsCollectionChanged())
            using (_flowPage.LockOnAtomsCollectionChanged())
            using (_flowPage.LockOnNotesCollectionChanged())
            {
                base.OnExecuteRedoCore();
            }
        }

        protected override void OnExecuteUndoCore()
        {
            using (_flowPage.LockOnConnectorsCollectionChanged())
            using (_flowPage.LockOnAtomsCollectionChanged())
            using (_flowPage.LockOnNotesCollectionChanged())
            {
                base.OnExecuteUndoCore();
            }
        }
    }
}
