/*
 * Adds atoms and connectors to a flow page and keeps the page consistent while doing so. Atom
 * creation goes through a factory and allows at most one initialize and one uninitialize atom.
 * Each added atom is registered with the referenced-data service, and an undo action can be
 * recorded. Adding a connector can validate it, inserts it, then runs a transitive-reduction pass
 * that removes other connectors judged redundant, and records the added and removed connectors in
 * one undo action. Collection change events are re-raised through the main dispatcher, and
 * backward walks over connectors support loop checks and queue atom lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {
        #region static methods
        /// <summary>
        /// Builds the atoms a queue may draw from: a flow atom plus the distinct source atoms of
        /// its pre-connectors, leaving out branch nodes. With isForAllNode every flow in the
        /// setting contributes; otherwise only the selected flow does. A null setting or selection
        /// gives an empty list, as does a null page. Distinct applies per flow, so an atom upstream
        /// of two flows appears twice.
        /// </summary>
        private static IList<IAtom> GetQueueAvailableAtoms(IFlowPage flowPage, IAtomFlowQueue queue, bool isForAllNode = false)
        {
            List<IAtom> availableAtoms = new List<IAtom>();
            if (flowPage != null)
            {
                // A direct cast, so a setting of another type throws InvalidCastException; a null
                // setting casts to null and is checked in the selected-flow branch below.
                AtomQueueSetting setting = (AtomQueueSetting)queue.Setting;
                if (isForAllNode)
                {
                    foreach (FlowInfo flowInfo in setting.Flows)
                    {
                        availableAtoms.Add(flowInfo.Atom);
                        availableAtoms.AddRange(flowPage.GetPreConnectors(flowInfo.Atom, true).Where(x => x.SourceAtom is IAtomBranchNode == false).Select(x => x.SourceAtom).Distinct());
                    }
                }
                else if (setting != null && setting.SelectedFlow != null)
                {
                    availableAtoms.Add(setting.SelectedFlow.Atom);
                    availableAtoms.AddRange(flowPage.GetPreConnectors(setting.SelectedFlow.Atom, true).Where(x => x.SourceAtom is IAtomBranchNode == false).Select(x => x.SourceAtom).Distinct());
                }
            }

            return availableAtoms;
        }

        /// <summary>
        /// Same list for one given atom: the atom first, then the distinct non-branch-node sources
        /// of its pre-connectors; only a null page gives an empty list.
        /// </summary>
        public static IList<IAtom> GetQueueAvailableAtoms(IFlowPage flowPage, IAtom selectedFlowAtom)
        {
            List<IAtom> availableAtoms = new List<IAtom>();
            if (flowPage != null)
            {
                availableAtoms.Add(selectedFlowAtom);
                availableAtoms.AddRange(flowPage.GetPreConnectors(selectedFlowAtom, true).Where(x => x.SourceAtom is IAtomBranchNode == false).Select(x => x.SourceAtom).Distinct());
            }

            return availableAtoms;
        }
        #endregion

        #region utility

        private void OnAtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            // Re-raises the page-level event through the main dispatcher so its handlers run on
            // that dispatcher's thread.
            ServiceManager.MainDispatcher.Invoke(() => AtomsChanged?.Invoke(this, e));
        }

        /// <summary>
        /// Mirrors output-item changes of any subscribed atom into the referenced-data service:
        /// added items are registered, removed ones unregistered by Id, and other change modes are
        /// ignored. A value that is not an IOutputItem arrives as null.
        /// </summary>
        private void OnAtomOutputItemChanged(object sender, DataItemEventArgs e)
        {
            IReferencedDataService referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            if (e.ChangeMode == DataItemChangeMode.Added)
            {
                referencedDataService.AddItem(
                e.NewValue as IOutputItem);
            }
            else if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                referencedDataService.RemoveItem((e.OldValue as IOutputItem)?.Id);
            }
        }

        private void OnConnectorsChanged(object sender, CollectionChangedArgs<IConnector> e)
        {
            ServiceManager.MainDispatcher.Invoke(() => ConnectorsChanged?.Invoke(this, e));
        }

        private void OnNotesChanged(object sender, CollectionChangedArgs<INote> e)
        {
            ServiceManager.MainDispatcher.Invoke(() => NotesChanged?.Invoke(this, e));
        }
        #endregion

        #region Atom methods
        /// <summary>
        /// Resolved from the service manager on every access, not cached.
        /// </summary>
        protected IAtomFactory AtomFactory => ServiceManager.Instance.GetService<IAtomFactoryManager>();
        /// <summary>
        /// Creates an atom from a toolbox entry at the given position and adds it with undo
        /// recording. A second initialize or uninitialize atom is refused with a message and never
        /// added. A null factory result is shown to the user and logged with the tool's group and
        /// name.
        /// </summary>
        public virtual void AddAtom(ToolInfo tool, double top, double left)
        {
            IAtom atom = AtomFactory.Create(tool, top, left, null);
            if (atom != null)
            {
                if (atom is IAtomInitialize)
                {
                    if (Atoms.Any(x => x is IAtomInitialize))
                    {
                        _messageBoxService.ShowMessageBox("AddAtom.ErrorTitle", "AddAtom.MoreInitialAtoms", MessageBoxButtonEnum.OK, true);
                        return;
                    }
                }

                if (atom is IAtomUnInitialize)
                {
                    if (Atoms.Any(x => x is IAtomUnInitialize))
                    {
                        _messageBoxService.ShowMessageBox("AddAtom.ErrorTitle", "AddAtom.MoreUnInitialAtoms", MessageBoxButtonEnum.OK, true);
                        return;
                    }
                }

                AddAtom(atom);
            }
            else
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox($"{"Error".Translate()}", $"{"AtomIsNull".Translate()}", MessageBoxButtonEnum.OK, true);
                Logger.WriteLineError("{0}_{1} Atom is null", tool.GroupName, tool.Name);
            }
        }

        /// <summary>
        /// Inserts the atom, then records an action whose delegates are the inner add and remove,
        /// so undo and redo do not record again. Group-start atoms and calls with isUndoRedo false
        /// are not recorded.
        /// </summary>
        protected void AddAtom(IAtom atom, bool isUndoRedo = true)
        {
            InnerAddAtom(atom);

            if (isUndoRedo && atom is not IAtomGroupStart && CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new AtomAddRemoveAction(atom, InnerRemoveAtom, InnerAddAtom));
            }
        }

        /// <summary>
        /// Adds to the collection, notifies the atom, then runs the overridable registration step;
        /// undo and redo call this directly.
        /// </summary>
        protected void InnerAddAtom(IAtom atom)
        {
            _atoms.Add(atom);
            atom.OnAdded();
            AddAtomExecute(atom);
        }

        protected virtual void AddAtomExecute(IAtom atom)
        {
            if (atom is IAtomSignal signalAtom)
            {
                Signals.Add(signalAtom);
            }
        
            // Unsubscribing first keeps a single subscription when the same atom is added again,
            // as a redo after an undo does.
            atom.DataItemChanged -= OnAtomOutputItemChanged;
            atom.DataItemChanged += OnAtomOutputItemChanged;

            ServiceManager.Instance.GetService<IReferencedDataService>().AddAtom(atom);
        }
        #endregion

        #region Connector methods
        /// <summary>
        /// Creates a connector and adds it when needValid is false or validation passes. Connectors
        /// listed by validation and those removed by the cleanup pass are recorded together with
        /// the new one in one undo action. The connector is returned even when validation rejects
        /// it, in which case it was never added.
        /// </summary>
        public IConnector AddConnector(IAtom src, IAtom target, SignalTypeEnum signalType, bool needValid = true, bool isUndoRedo = true)
        {
            IConnector connector = CreateConnector(src, target, signalType);
            List<IConnector> toBeRemovedConnectors = new List<IConnector>();
            // With needValid false the empty list above stands; otherwise ValidConnect supplies
            // the list through out.
            if (!needValid || ValidConnect(connector, out toBeRemovedConnectors))
            {
                InnerAddConnector(connector);
                // Every connector the pass reports, other than the new one, is removed and added
                // to the undo list once.
                AddConnectorWithCleanup(connector.SourceAtom, connector.TargetAtom, out var tmplstToBeRemovedConnectors);
                foreach (var removedConneror in tmplstToBeRemovedConnectors)
                {
                    if (removedConneror == connector)
                        continue;
                    if (!toBeRemovedConnectors.Contains(removedConneror))
                        toBeRemovedConnectors.Add(removedConneror);
                    InnerRemoveConnector(removedConneror);
                }

                // Refreshes happen only with validation on: the branch end and while end found
                // from the target, and the target itself when it is a flow atom.
                if (needValid)
                {
                    GetBranchEnd(connector.TargetAtom, false).Item1?.Refresh();
                    ((IAtomWhile)GetWhileEnd(connector.TargetAtom, false).Item1)?.Refresh();
                    if (target is IAtomFlow flowAtom)
                    {
                        flowAtom.Refresh();
                    }
                }

                if (isUndoRedo && CanRecordUndoRedoAction())
                {
                    ConnectorsAddRemoveAction connectorAction = new ConnectorsAddRemoveAction(
                                new AddRemoveConnectors()
                                {
                                    AddedConnectors = new List<IConnector> { connector },
                                    RemovedConnectors = toBeRemovedConnectors
                                },
                                UndoConnector, RedoConnector);

                    RecordUndoRedoAction(connectorAction);
                }
            }

            return connector;
        }
        /// <summary>
        /// Transitive reduction: a connector is redundant when its target stays reachable from its
        /// source without it. With A→B, B→C, A→C in that order, A→B and B→C have no other path and
        /// are restored, while A→C is found through A→B→C and listed. Of two connectors between the
        /// same pair, the first is listed, because the second still joins them, and the second is
        /// then kept. A connector whose source equals its target is always listed, since HasPath
        /// returns true at once.
        /// </summary>
        private void AddConnectorWithCleanup(IAtom source, IAtom target, out IList<IConnector> toBeRemovedConnectors)
        {
            // The graph is built once before the loop. Each connector judged redundant is left out
            // of it, so later checks see the page without that connector.
            var graph = BuildGraph();
            toBeRemovedConnectors = new List<IConnector>();

            foreach (var existingConnector in Connectors)
            {
                var existingFrom = existingConnector.SourceAtom;
                var existingTo = existingConnector.TargetAtom;

                // The edge is taken out of the graph for this check and put back below only when no
                // other path covers it, so two connectors cannot each be judged redundant because
                // of the other.
                graph[existingFrom].Remove(existingTo);
                // A fresh visited set per connector keeps each check independent of the previous
                // ones.
                if (HasPath(graph, existingFrom, existingTo, new HashSet<IAtom>()))
                {
                    if (!toBeRemovedConnectors.Contains(existingConnector))
                        toBeRemovedConnectors.Add(existingConnector);
                }
                else
                    graph[existingFrom].Add(existingTo);

            }

        }
        /// <summary>
        /// Adjacency list keyed by source atom; atoms without outgoing connectors get no key, and
        /// parallel connectors give repeated entries.
        /// </summary>
        private Dictionary<IAtom, List<IAtom>> BuildGraph()
        {
            var graph = new Dictionary<IAtom, List<IAtom>>();
            foreach (var existingConnection in Connectors)
            {
                if (!graph.ContainsKey(existingConnection.SourceAtom))
                {
                    graph[existingConnection.SourceAtom] = new List<IAtom>();
                }
                graph[existingConnection.SourceAtom].Add(existingConnection.TargetAtom);
            }
            return graph;
        }

        /// <summary>
        /// Depth-first search. Equal endpoints are checked first, so a zero-length path counts. The
        /// visited set is shared by the whole search, so each atom is expanded at most once and
        /// cycles end. An atom with no key has no outgoing edges.
        /// </summary>
        private bool HasPath(Dictionary<IAtom, List<IAtom>> graph, IAtom from, IAtom to, HashSet<IAtom> visited)
        {
            if (from == to) return true;
            if (!graph.ContainsKey(from)) return false;

            visited.Add(from);

            foreach (var neighbor in graph[from])
            {
                if (!visited.Contains(neighbor) && HasPath(graph, neighbor, to, visited))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reverses an add: takes the added connectors out, then puts back those the add removed.
        /// </summary>
        private void UndoConnector(AddRemoveConnectors connectors)
        {
            foreach (var item in connectors.AddedConnectors)
                InnerRemoveConnector(item);

            foreach (var item in connectors.RemovedConnectors)
                InnerAddConnector(item);
        }

        /// <summary>
        /// Replays the add in its original order: add first, then remove.
        /// </summary>
        private void RedoConnector(AddRemoveConnectors connectors)
        {
            foreach (var item in connectors.AddedConnectors)
                InnerAddConnector(item);

            foreach (var item in connectors.RemovedConnectors)
                InnerRemoveConnector(item);
        }

        [Obsolete]
        private bool CheckIsConnectorExist(IConnector connector)
        {
            // Matches on atom Ids rather than references, so distinct atom objects with the same
            // Id count as the same endpoint.
            return _connectors.Any(x => x.SourceAtom.Id == connector.SourceAtom.Id && x.TargetAtom.Id == connector.TargetAtom.Id);
        }

        /// <summary>
        /// True when the target is already upstream of the source, so the connector would close a
        /// cycle. With T→X and X→S, walking back from S collects X, T and S, so S→T is reported as
        /// a loop.
        /// </summary>
        private bool CheckIsLoop(IConnector connector)
        {
            HashSet<IAtom> addedAtoms = new HashSet<IAtom>();
            GetAllPreAtoms(connector.SourceAtom, addedAtoms);
            return addedAtoms.Contains(connector.TargetAtom);
        }

        /// <summary>
        /// If target has previous path that goes to source, then allow connecting (self loop)
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        private bool CheckSourceToTargetHasAnotherPath(IConnector connector)
        {
            // The walk starts at the target, so true means the source already reaches the target
            // through existing connectors.
            HashSet<IAtom> addedAtoms = new HashSet<IAtom>();
            GetAllPreAtoms(connector.TargetAtom, addedAtoms);
            return addedAtoms.Contains(connector.SourceAtom);
        }

        /// <summary>
        /// Collects every atom reached by following connectors backwards. Each inbound connector
        /// also adds its own target, the start atom or branch start, so the set holds the start
        /// once it has any input. The Contains checks stop recursion on cycles and on atoms already
        /// seen.
        /// </summary>
        private void GetAllPreAtoms(IAtom atom, HashSet<IAtom> preAtoms)
        {
            if (atom == null)
                return;

            // Connectors pointing at the branch end itself are therefore not followed; the walk
            // continues from the start's inputs.
            if (atom is IAtomBranchEnd branch && branch.Start != null) //In case connecting the the end atom directly but the start atom has the different name
                atom = ((IAtomBranchEnd)atom).Start;

            foreach (IConnector connector in Connectors.Where(x => x.TargetAtom == atom))
            {
                if (!preAtoms.Contains(connector.SourceAtom))
                {
                    preAtoms.Add(connector.SourceAtom);
                    GetAllPreAtoms(connector.SourceAtom, preAtoms);
                }

                if (!preAtoms.Contains(connector.TargetAtom))
                {
                    preAtoms.Add(connector.TargetAtom);
                    GetAllPreAtoms(connector.TargetAtom, preAtoms);
                }
            }
        }

        #endregion
        
    }
}
