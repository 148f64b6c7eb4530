/*
 * Copies and removes diagram items on a flow page. Pasting runs in a fixed order: filter the
 * selected items, work out one shared offset, clone atoms while recording original-to-clone pairs,
 * rebuild connectors between the clones from those pairs, and clone notes. Removing pulls in
 * connectors attached to removed atoms and deletes everything under collection-change locks. Both
 * operations refresh branch and loop end atoms and record a single undo action. The add and remove
 * dispatchers at the end serve as the delegates those undo actions call.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;
using System.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {
        public void PasteDesignItems(IList<IDiagramDesignItem> items, DPoint anchor) {
            if (!items.Any()) {
                return;
            }

            IFlowPageSet flowPageSet = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet;

            GroupFlowPage groupPage = this as GroupFlowPage;
            var existedAtoms = new List<IAtom>();
            var existedConnectors = new List<IConnector>();
            var existedNotes = new List<INote>();
            var existedDisplayElements = new List<IDisplayElement>();

            List<IConnector> relatedConnectors;
            Dictionary<IAtom, IAtom> atomPairs;
            DPoint startPoint;
            double leftOffset;
            double topOffset;
            List<IAtom> pastedAtoms;
            List<IConnector> pastedConnectors;
            List<INote> pastedNotes;
            List<IDiagramDesignItem> pastedItems;

            // Only items that some page in the set owns are kept. A group page accepts just the
            // atoms whose tool it can contain; any other page rejects group-start atoms.
            // Connectors are not added to existedDisplayElements, so they play no part in the
            // bounds or offsets.
            foreach (var item in items) {
                if (item is IAtom atom &&
                    flowPageSet.GetOwnerPage(atom) != null) {
                    if (groupPage != null) {
                        if (groupPage.CanContainsAtom(atom.Tool)) {
                            existedAtoms.Add(atom);
                            existedDisplayElements.Add(atom);
                        }
                    } else if (!(atom is IAtomGroupStart)) {
                        existedAtoms.Add(atom);
                        existedDisplayElements.Add(atom);
                    }
                } else if (item is IConnector connector &&
                    flowPageSet.GetOwnerPage(connector) != null) {
                    existedConnectors.Add(connector);
                } else if (item is INote note &&
                    flowPageSet.GetOwnerPage(note) != null) {
                    existedNotes.Add(note);
                    existedDisplayElements.Add(note);
                }
            }

            // The whole paste is refused if any initialize or uninitialize atom was selected,
            // because the clones would add another such atom to the page.
            if (existedAtoms.Any(x => x is IAtomInitialize)) {
            _messageBoxService.ShowMessageBox("Paste.ErrorTitle", "AddAtom.MoreInitialAtoms", MessageBoxButtonEnum.OK, true, null);
                return;
            }

            if (existedAtoms.Any(x => x is IAtomUnInitialize)) {
            _messageBoxService.ShowMessageBox("Paste.ErrorTitle", "AddAtom.MoreUnInitialAtoms", MessageBoxButtonEnum.OK, true, null);
                return;
            }

            // Nothing is pasted when only connectors survived, since connectors alone give no
            // bounds to place.
            if (!existedDisplayElements.Any()) {
                return;
            }

            relatedConnectors = new List<IConnector>();
            atomPairs = new Dictionary<IAtom, IAtom>();
            // Every clone moves by the same offset, which keeps the selection's layout intact.
            // Example: anchor (100, 50) with the leftmost cell at 400 and the topmost at 300 gives
            // offsets -300 and -250, so an atom at (450, 320) lands at (150, 70).
            startPoint = CalculateBoundary(existedDisplayElements.Select(x => x.DisplayCell).ToList(), anchor);
            leftOffset = startPoint.X - existedDisplayElements.Min(a => a.DisplayCell.Left.Value);
            topOffset = startPoint.Y - existedDisplayElements.Min(b => b.DisplayCell.Top.Value);

            // paste atoms
            pastedAtoms = PasteAtoms(existedAtoms, existedConnectors, relatedConnectors, atomPairs, leftOffset, topOffset);
            // Atoms must be pasted first, because PasteConnectors can only link clones that
            // PasteAtoms has already put into atomPairs.
            _atoms.AddRange(pastedAtoms);

            // paste connectors
            pastedConnectors = PasteConnectors(relatedConnectors, atomPairs);
            _connectors.AddRange(pastedConnectors);

            // paste notes
            pastedNotes = PasteNotes(existedNotes, leftOffset, topOffset);
            _notes.AddRange(pastedNotes);

            // The atoms, connectors and notes are gathered into one list so a single undo step
            // covers the whole paste.
            pastedItems = new List<IDiagramDesignItem>();
            pastedItems.AddRange(pastedAtoms);
            pastedItems.AddRange(pastedConnectors);
            pastedItems.AddRange(pastedNotes);

            // to refresh range infomation
            foreach (var atom in Atoms.Where(x => x is IAtomBranchEnd)) {
                ((IAtomBranchEnd)atom).Refresh();
            }

            // This runs after all clones are added, so the end atoms see the pasted start atoms
            // and their connectors.
            foreach (var atom in Atoms.Where(x => x is IAtomWhileEnd)) {
                ((IAtomWhileEnd)atom).Refresh();
            }

            // The remove delegate is passed before the add delegate here, which is the reverse of
            // the order used by the removal action in RemoveDesignItems.
            if (CanRecordUndoRedoAction()) {
                RecordUndoRedoAction(new FlowPagePasteAction(this, pastedItems, InnerRemoveIDiagramDesignItem,
                    InnerAddIDiagramDesignItem));
            }
        }

        /// <summary>
        /// Clones each atom and fills two outputs that PasteConnectors reads: relatedConnectors,
        /// holding original connectors whose ends are both inside the selection, and atomPairs,
        /// mapping each original to its clone.
        /// </summary>
        protected virtual List<IAtom> PasteAtoms(List<IAtom> exsitedAtoms, List<IConnector> exsitedConnectors,
            List<IConnector> relatedConnectors, Dictionary<IAtom, IAtom> atomPairs, double leftOffset,
            double topOffset) {
            var returnValue = new List<IAtom>();
            foreach (var atom in exsitedAtoms) {
                // These are the atom's outgoing connectors among the selected ones.
                var cons = exsitedConnectors.Where(c => c.SourceAtom.Equals(atom));
                var newAtom = atom.Clone();
                // The clone's BackgroundEnum is reset to -1.
                newAtom.BackgroundEnum = -1;

                if (newAtom.Setting != null) {
                    // The clone's setting is given its own new Id in place of the original's.
                    newAtom.Setting.UpdateSoureAtomId(atom.Id, newAtom.Id);
                }

                var relationCons = new List<IConnector>();
                var sourceAtoms = new List<IAtom>();

                // Connectors from a branch start leave from its nodes, not from the atom itself,
                // so the connectors of each node are collected separately.
                if (atom is IAtomBranchStart branchStart) {
                    foreach (var node in branchStart.Nodes) {
                        var relateCons = exsitedConnectors.Where(c => c.SourceAtom.Equals(node));
                        if (relateCons != null && relateCons.Any()) {
                            relationCons.AddRange(relateCons);
                        }
                    }
                }

                foreach (var ConnectorAsInput in cons) {
                    if (exsitedAtoms.Any(a => a.Equals(ConnectorAsInput.TargetAtom))) {
                        relatedConnectors.Add(ConnectorAsInput);
                    }
                }

                foreach (var ConnectorRelateAsInput in relationCons) {
                    if (exsitedAtoms.Any(a => a.Equals(ConnectorRelateAsInput.TargetAtom))) {
                        relatedConnectors.Add(ConnectorRelateAsInput);
                        // The distinct node atoms that are sources of kept connectors are
                        // remembered so they can be mapped to the clone's nodes further down.
                        if (!sourceAtoms.Contains(ConnectorRelateAsInput.SourceAtom)) {
                            sourceAtoms.Add(ConnectorRelateAsInput.SourceAtom);
                        }
                    }
                }

                // The clone is added before its position is shifted, so the offset is applied to
                // the clone only after it is on the page.
                AddAtomExecute(newAtom);
                returnValue.Add(newAtom);

                atomPairs.Add(atom, newAtom);

                if (sourceAtoms.Any()) {
                    if (newAtom is IAtomBranchStart newBranchStart) {
                        foreach (IAtomBranchNode node in sourceAtoms) {
                            // The clone's nodes are matched to the original nodes by
                            // ConditionInfo.Id. Without this pairing, connectors that leave a node
                            // would fail the atomPairs check in PasteConnectors and would be
                            // dropped.
                            var exsitedNode = newBranchStart.Nodes.FirstOrDefault(n => n.ConditionInfo.Id.Equals(node.ConditionInfo.Id));
                            if (exsitedNode != null) {
                                atomPairs.Add(node, exsitedNode);
                            }
                        }
                    }
                }

                // 相对排版
                newAtom.DisplayCell.Left.Value += leftOffset;
                newAtom.DisplayCell.Top.Value += topOffset;
            }

            return returnValue;
        }

        /// <summary>
        /// Recreates each collected connector between the cloned endpoints. A connector is skipped
        /// unless both its source and its target have an entry in atomPairs.
        /// </summary>
        private List<IConnector> PasteConnectors(List<IConnector> relatedConnectors, Dictionary<IAtom, IAtom> atomPairs) {
            var returnValue = new List<IConnector>();
            foreach (var connector in relatedConnectors) {
                if (atomPairs.ContainsKey(connector.SourceAtom) && atomPairs.ContainsKey(connector.TargetAtom)) {
                    // The target clone's setting may still point at original atoms. Every pair in
                    // atomPairs is applied to it, not just this connector's source, so any
                    // references to pasted atoms are moved over to their clones.
                    var setting = atomPairs[connector.TargetAtom].Setting;

                    if (setting != null) {
                        foreach (var preAtom in atomPairs) {
                            setting.UpdateSoureAtomId(preAtom.Key.Id, preAtom.Value.Id);
                        }

                        if (setting is AtomQueueSetting queueSetting) {
                            foreach (var preAtom in atomPairs) {
                                // Queue settings are updated only for pairs whose original is a
                                // signal atom.
                                if (preAtom.Key is IAtomSignal) {
                                    queueSetting.UpdateFlowInfo(preAtom.Key, preAtom.Value);
                                }
                            }
                        }

                        if (setting is AtomBranchEndSetting branchEndSetting) {
                            foreach (var preAtom in atomPairs) {
                                // Branch-end settings are updated only for pairs whose original is
                                // a branch start.
                                if (preAtom.Key is IAtomBranchStart) {
                                    branchEndSetting.UpdateBranchInfo(preAtom.Key, preAtom.Value);
                                }
                            }
                        }
                    }

                    // Connectors that are not IConnectorSignal are recreated with the Interaction
                    // signal type.
                    var signalType = SignalTypeEnum.Interaction;
                    if (connector is IConnectorSignal signal) {
                        signalType = signal.SignalType;
                    }

                    var newConnector = CreateConnector(atomPairs[connector.SourceAtom],
                        atomPairs[connector.TargetAtom], signalType);
                    returnValue.Add(newConnector);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Only notes that belong to this page's own collection are cloned. Notes owned by another
        /// page still count toward the bounds in PasteDesignItems but are not pasted.
        /// </summary>
        private List<INote> PasteNotes(IList<INote> exsitedNotes, double leftOffset, double topOffset) {
            var returnValue = new List<INote>();

            // Change notifications on _notes are locked for the duration of this loop.
            using (_notes.LockOnCollectionChanged()) {
                foreach (var note in exsitedNotes) {
                    if (_notes.Contains(note)) {
                        var newNote = note.Clone();

                        // 相对排版
                        newNote.DisplayCell.Top.Value += topOffset;
                        newNote.DisplayCell.Left.Value += leftOffset;

                        returnValue.Add(newNote);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Pulls the paste point back so the selection's bounding box stays inside the canvas. The
        /// canvas size is read from resources, with 30000 as the default. Example: a box 500 wide
        /// anchored at X 29800 overshoots by 300, so X becomes 29500. A box that already fits is
        /// left where it is.
        /// </summary>
        private DPoint CalculateBoundary(List<IDisplayCell> displayCells, DPoint startPoint) {
            if (displayCells.Any()) {
                var width = displayCells.Max(a => a.Left.Value + a.Width.Value) -
                            displayCells.Min(a => a.Left.Value);

                var height = displayCells.Max(a => a.Top.Value + a.Height.Value) -
                             displayCells.Min(a => a.Top.Value);

                var translateX = startPoint.X + width -
                                 ResourceManager.GetValue("DiagramDesigner", "CanvasWidth", 30000);
                var translateY = startPoint.Y + height -
                                 ResourceManager.GetValue("DiagramDesigner", "CanvasHeight", 30000);

                if (translateX > 0) {
                    startPoint.X = startPoint.X - translateX;
                }

                if (translateY > 0) {
                    startPoint.Y = startPoint.Y - translateY;
                }
            }

            return startPoint;
        }

        public void RemoveDesignItems(IList<IDiagramDesignItem> items) {
            if (!items.Any()) {
                return;
            }

            // If any group-start atom is selected, the removal is refused as a whole.
            var atoms = items.Where(x => x is IAtom).ToList();

            if (atoms.Any()) {
                if (atoms.Any(x => x is IAtomGroupStart)) {
                    IMessageBoxService messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    messageBoxService.ShowMessageBox("Atom.Designer.MenuItem.Remove.Title", "Atom.GroupModule.InnerRemoveAtom.NotAvaliable", MessageBoxButtonEnum.OK, true, null);
                    return;
                }

                // Connectors attached to the removed atoms are added to items, so they are deleted
                // together with the atoms and are also restored by undo.
                IList<IConnector> relatedConnectors = GetConnectorsFromAtoms(atoms, items);
                if (relatedConnectors.Any()) {
                    items.AddRange(relatedConnectors);
                }
            }

            List<IConnector> removedMark = new List<IConnector>();
            // All three collections stay locked while items are removed one at a time.
            using (_connectors.LockOnCollectionChanged()) {
                using (_atoms.LockOnCollectionChanged()) {
                    using (_notes.LockOnCollectionChanged()) {
                        foreach (var item in items) {
                            // removedMark is filled through the ref overload of the remove method.
                            // Its contents are then appended to items, so the undo record also
                            // covers those connectors.
                            InnerRemoveIDiagramDesignItem(item, ref removedMark);
                        }
                    }
                }
            }

            items.AddRange(removedMark);
            // Branch-end and while atoms are refreshed only after the locks are released, so they
            // see the page as it is after the removal.
            foreach (var atom in _atoms) {
                if (atom is IAtomBranchEnd branchEnd) {
                    branchEnd.Refresh();
                } else if (atom is IAtomWhile whileQueue) {
                    whileQueue.Refresh();
                }
            }

            if (CanRecordUndoRedoAction()) {
                RecordUndoRedoAction(new FlowPageAddRemoveItemsAction(this, items,
                    InnerAddIDiagramDesignItem, InnerRemoveIDiagramDesignItem));
            }
        }

        /// <summary>
        /// Adds an item by its runtime type. Anything that is not an atom, connector or note is
        /// ignored. The undo actions use it as a callback.
        /// </summary>
        protected void InnerAddIDiagramDesignItem(IDiagramDesignItem item) {
            switch (item) {
                case IAtom atom:
                    InnerAddAtom(atom);
                    break;
                case IConnector connector:
                    InnerAddConnectorUndoRedo(connector);
                    break;
                case INote note:
                    InnerAddNote(note);
                    break;
            }
        }

        /// <summary>
        /// The mirror of InnerAddIDiagramDesignItem: it removes an item by its type and ignores any
        /// other kind of item.
        /// </summary>
        protected void InnerRemoveIDiagramDesignItem(IDiagramDesignItem item) {
            switch (item) {
                case IAtom atom:
                    InnerRemoveAtom(atom);
                    break;
                case IConnector connector:
                    InnerRemoveConnector(connector);
                    break;
                case INote note:
                    InnerRemoveNote(note);
                    break;
            }
        }
    }
}
