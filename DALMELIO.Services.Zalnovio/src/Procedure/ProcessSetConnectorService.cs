/*
 * Groups the flows on the main page into process units, one for each start atom, which is the
 * target of a connector that leaves a signal atom. Each unit gets an index that is written into
 * BackgroundEnum on its atoms as a colour, and -1 clears that colour. Initialize must run before
 * Prebuild or the connector handler, because both use the services that it fetches. Prebuild
 * rebuilds every unit from scratch. When the EnableColorSwatch setting is on, the handler keeps
 * units and colours in step with connector edits. Validate checks every unit that has been
 * registered.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Process;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    internal class ProcessSetConnectorService
    {
        private static ProcessSetConnectorService _instance;

        /// <summary>
        /// Pairs a unit with the index that marks all of its atoms.
        /// </summary>
        internal class ProcessUnitInfo
        {
            public int Index { get; set; }
            public ProcessUnit ProcessUnit { get; set; }

            public ProcessUnitInfo(int index, ProcessUnit processUnit)
            {
                Index = index;
                ProcessUnit = processUnit;
            }
        }

        public static ProcessSetConnectorService Instance => _instance ?? (_instance = new ProcessSetConnectorService());

        private readonly Dictionary<IAtom, ProcessUnitInfo> _dicProcessUnits = new Dictionary<IAtom, ProcessUnitInfo>();
        private IFlowPageService _flowPageService;
        private ISignalOutputItemsService _signalOutputItemsService;

        private bool _enableColorSwatch;
        /// <summary>
        /// This is the next index to hand out. It only grows and returns to 0 only in Reset, so the
        /// indices of removed units are not reused.
        /// </summary>
        private int _index;

        private void Reset()
        {
            _signalOutputItemsService.Clear();
            _dicProcessUnits.Clear();
            _index = 0;
        }
        public void Initialize()
        {
            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            _signalOutputItemsService = ServiceManager.Instance.GetService<ISignalOutputItemsService>();
            // Only the exact value "1" turns the swatch on; any other value leaves the handler
            // unattached.
            _enableColorSwatch = ResourceManager.AppSettings("FactoryDebug", "EnableColorSwatch", "0") == "1";
            if (_enableColorSwatch)
            {
                _flowPageService.FlowPageSet.MainPage.ConnectorsChanged += MainPage_ConnectorsChanged;
            }
        }

        private void MainPage_ConnectorsChanged(object sender, CollectionChangedArgs<IConnector> e)
        {
            // A clear resets all state before the added and removed items of the same event are
            // handled.
            if (e.Mode == CollectionChangedMode.Clear)
            {
                Reset();
            }

            foreach (IConnector conn in e.AddedItems)
            {
                IFlowPageRetrival fpr = _flowPageService.FlowPageSet.MainPage;
                IAtom targetAtom = conn.TargetAtom;
                IAtomSignal atomSignal = conn.SourceAtom as IAtomSignal;
                // A connector from a signal may start a new unit, and any other connector may
                // extend a unit that exists.
                if (atomSignal != null)
                {
                    if (!_dicProcessUnits.ContainsKey(targetAtom))
                    {
                        ProcessUnit processUnit = new ProcessUnit
                        {
                            Name = string.Format("{0}_{1}", conn.SourceAtom.DisplayName, 0),
                            Signal = atomSignal,
                            StartAtom = targetAtom,
                            ConnectorSignal = (IConnectorSignal)conn
                        };
                        IList<IConnector> list = fpr.GetRelevantConnectors(conn.TargetAtom);
                        list = list.Distinct().ToList();
                        processUnit.Connectors = list;
                        // Signal atoms are skipped so they keep their own background, and every
                        // other atom on the unit's connectors takes the unit's index.
                        processUnit.PreBuild((IFlowPage)fpr);
                        _dicProcessUnits.Add(targetAtom, new ProcessUnitInfo(_index, processUnit));
                        conn.TargetAtom.BackgroundEnum = _index;
                        foreach (IConnector item in processUnit.Connectors)
                        {
                            if (!(item.SourceAtom is IAtomSignal))
                                item.SourceAtom.BackgroundEnum = _index;
                            item.TargetAtom.BackgroundEnum = _index;
                        }
                        _index++;
                    }
                }
                else
                {// 流程中有新增加的连接
                    // The start atom is looked up from the source end first and then from the
                    // target end. A registered unit is rebuilt with a fresh connector list and
                    // keeps its index.
                    IAtom atom = fpr.GetStartAtom(conn.SourceAtom);
                    if (atom == null)
                    {
                        atom = fpr.GetStartAtom(conn.TargetAtom);
                    }
                    if ((atom != null)
                         && _dicProcessUnits.ContainsKey(atom))
                    {
                        ProcessUnitInfo info = _dicProcessUnits[atom];
                        IList<IConnector> list = fpr.GetRelevantConnectors(atom);
                        list = list.Distinct().ToList();
                        info.ProcessUnit.Connectors = list;
                        info.ProcessUnit.PreBuild((IFlowPage)fpr);
                        foreach (IConnector item in info.ProcessUnit.Connectors)
                        {
                            if (!(item.SourceAtom is IAtomSignal))
                                item.SourceAtom.BackgroundEnum = info.Index;
                            item.TargetAtom.BackgroundEnum = info.Index;
                        }
                        conn.TargetAtom.BackgroundEnum = info.Index;
                    }
                }
            }

            foreach (IConnector conn in e.RemovedItems)
            {
                // Removals whose target is an IAtomFlow are ignored entirely.
                if(!(conn.TargetAtom is IAtomFlow))
                {
                    // Removing a unit's signal connector drops the unit from the map.
                    if ((conn.SourceAtom is IAtomSignal)
                        && _dicProcessUnits.ContainsKey(conn.TargetAtom))
                    {
                        _dicProcessUnits.Remove(conn.TargetAtom);
                    }

                    IFlowPageRetrival fpr = _flowPageService.FlowPageSet.MainPage;
                    // Either end that no longer has a preceding signal loses its colour.
                    IAtomSignal aSignal = fpr.GetPreSignal(conn.TargetAtom);
                    if (aSignal == null)
                    {
                        conn.TargetAtom.BackgroundEnum = -1;
                    }
                    aSignal = fpr.GetPreSignal(conn.SourceAtom);
                    if (aSignal == null)
                    {
                        conn.SourceAtom.BackgroundEnum = -1;
                    }

                    // This covers the connectors around both ends. Each one whose target has no
                    // preceding signal is cleared; its source is cleared too unless the source is
                    // a signal.
                    var list = fpr.GetRelevantConnectors(conn.TargetAtom);
                    list.AddRange(fpr.GetRelevantConnectors(conn.SourceAtom));
                    foreach (IConnector item in list)
                    {
                        aSignal = fpr.GetPreSignal(item.TargetAtom);
                        if (aSignal == null)
                        {
                            if (!(item.SourceAtom is IAtomSignal))
                                item.SourceAtom.BackgroundEnum = -1;
                            item.TargetAtom.BackgroundEnum = -1;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Resets the map, the index and every atom's status, then registers units from each
        /// signal's outgoing connectors. The local index counts skipped connectors as well. For
        /// example, if signal S has connectors to A, A and B, then A becomes S_0, the second A is
        /// skipped, and B becomes S_2.
        /// </summary>
        public void Prebuild()
        {
            Reset();
            foreach (IAtom atom in _flowPageService.FlowPageSet.MainPage.Atoms)
            {
                atom.ResetStatus();
            }
            IFlowPage fpr = _flowPageService.FlowPageSet.MainPage;
            foreach (IAtomSignal atom in fpr.Signals)
            {
                // Connectors are matched to the signal by Id, not by reference.
                IEnumerable<IConnector> connectors = fpr.Connectors.Where(x => atom.Id == x.SourceAtom.Id);
                int index = 0;
                foreach (IConnector conn in connectors)
                {
                    IAtom avibleAtom = conn.TargetAtom;
                    // A second signal connector into an already registered start atom adds no new unit.
                    if (_dicProcessUnits.ContainsKey(avibleAtom))
                    {
                        index++;
                        continue;
                    }
                    ProcessUnit processUnit = new ProcessUnit
                    {
                        Name = string.Format("{0}_{1}", atom.DisplayName, index),
                        Signal = atom,
                        StartAtom = avibleAtom,
                        ConnectorSignal = (IConnectorSignal)conn
                    };
                    processUnit.Connectors = fpr.GetRelevantConnectors(conn.TargetAtom);
                    processUnit.PreBuild(fpr);
                    index++;
                    // Start atoms already keyed were skipped above, so Add sees each atom once.
                    _dicProcessUnits.Add(avibleAtom,new ProcessUnitInfo(_index, processUnit));
                    conn.TargetAtom.BackgroundEnum = _index;
                    foreach (IConnector item in processUnit.Connectors)
                    {
                        if (!(item.SourceAtom is IAtomSignal))
                            item.SourceAtom.BackgroundEnum = _index;
                        item.TargetAtom.BackgroundEnum = _index;
                    }
                    _index++;
                }
            }
        }

        /// <summary>
        /// Every unit is validated even after one fails, and an empty map gives true.
        /// </summary>
        public bool Validate()
        {
            bool result = true;
            foreach (ProcessUnitInfo item in _dicProcessUnits.Values)
            {
                if (!item.ProcessUnit.Validate())
                {
                    result = false;
                }
            }
            return result;
        }
    }
}
