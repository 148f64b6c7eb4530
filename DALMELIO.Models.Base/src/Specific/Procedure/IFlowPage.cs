using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// One page of the flow diagram: its steps, the connectors between them and its notes, edited
    /// with undo.
    /// </summary>
    public interface IFlowPage : IFlowPageRetrival, IFlowPageTransaction, ISerialize
    {
        string Name { get; }

        IReadableList<IAtom> Atoms { get; }

        IReadableList<IConnector> Connectors { get; }

        IReadableList<INote> Notes { get; }

        IList<IAtomSignal> Signals { get; }

        event CollectionChangedEventHandler<IAtom> AtomsChanged;

        event CollectionChangedEventHandler<IConnector> ConnectorsChanged;

        event CollectionChangedEventHandler<INote> NotesChanged;

        IFlowPageUndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// Creates the step of the tool and places it at the given position.
        /// </summary>
        void AddAtom(ToolInfo tool, double top, double left);

        /// <summary>
        /// Connects two steps; needValid checks the connection first, isUndoRedo records it.
        /// Returns null when the connection is refused.
        /// </summary>
        IConnector AddConnector(IAtom src, IAtom target, SignalTypeEnum signalType, bool needValid = true, bool isUndoRedo = true);

        void AddNote(double top, double left);

        void PasteDesignItems(IList<IDiagramDesignItem> items, DPoint anchor);

        void RemoveDesignItems(IList<IDiagramDesignItem> items);

        /// <summary>
        /// Copies items to XML that another flow page, also of another process, can import.
        /// </summary>
        XElement CrossProcessExport(IList<IDiagramDesignItem> items);

        void CrossProcessImport(XElement xml, DPoint startPoint);

        void ClearAction();
    }

    /// <summary>
    /// Walks the connectors of a flow page to find the steps before, after or inside a block.
    /// </summary>
    public interface IFlowPageRetrival
    {
        IList<IConnector> GetPreConnectors(IAtom atom, bool needSkip = true);

        IList<IConnector> GetPostConnectors(IAtom atom);

        IList<IConnector> GetRelevantConnectors(IAtom atom);

        IList<IAtom> GetRelevantAtomsInSameLayer(IAtom atom, bool needWhileHierarchicalAtoms = false);

        IList<IAtomBranchNode> GetBranchNodes(IAtomBranchEnd atom);

        /// <summary>
        /// The branch node the atom lies behind, with the connector leaving that node.
        /// </summary>
        (IAtomBranchNode node, IConnector connector) GetBranchNode(IAtom atom);

        IList<IAtom> GetBranchAtoms(IAtomBranchNode atom, bool needBranchHierarchicalAtoms = false, bool includeNextConnect = false);

        IList<IAtom> GetBranchAtoms(IAtomBranchStart branchStart, bool needBranchHierarchicalAtoms = false, bool needWhileHierarchicalAtoms = false);

        IList<IAtom> GetWhileAtoms(IAtomWhileStart start, IAtomWhileEnd end, bool needBranchHierarchicalAtoms = false, bool needWhileHierarchicalAtoms = false);

        IList<IAtomFlowPairInfo> GetFlowNodes(IAtomFlow atom);

        /// <summary>
        /// The steps whose outputs the target step may reference.
        /// </summary>
        IList<IAtom> GetFlowpageAvailableAtoms(IAtom targetAtom);

        IAtom GetStartAtom(IAtom atom);

        IAtomSignal GetPreSignal(IAtom atom);
    }

    /// <summary>
    /// Holds back the collection change events of a page while a batch of edits runs; the events
    /// follow when the returned handle is disposed.
    /// </summary>
    public interface IFlowPageTransaction
    {
        IDisposable LockOnAtomsCollectionChanged();

        IDisposable LockOnConnectorsCollectionChanged();

        IDisposable LockOnNotesCollectionChanged();
    }

    /// <summary>
    /// An object with an undo history that can be cleared.
    /// </summary>
    public interface IUndoRedo
    {
        void UndoRedoClear();
    }

    /// <summary>
    /// The undo history of a flow page.
    /// </summary>
    public interface IFlowPageUndoRedoManager : IUndoRedoManager
    {
    }
}
