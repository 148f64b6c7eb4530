/*
 * Turns a flow page's connectors into a graph of atoms and runs it from a given atom. PreBuild
 * clears all state and lets the subclass set up its signal and start atoms. It then groups every
 * branch and while region into a block with its own forward and backward maps. Connectors no block
 * consumed go into the unit-level maps, and atoms with no incoming connector become
 * ActionStartAtoms. Execute dispatches an atom, waits on its ManualResetEvent, then follows the
 * forward map, running several successors in parallel, while InnerExecuteAtom holds a join atom
 * until its predecessors' events are set. A static lock guards rebuilding, disposal, status resets
 * and the CurrentTask/Owner properties across every instance.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.UtilityService;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using System.Threading;
using System.Threading.Tasks;

namespace DALMELIO.Services.Zalnovio.Procedure.Process
{
    /// <summary>
    /// ProcessUnit基类，提供公共处理
    /// </summary>
    public abstract class ProcessUnitBase
    {
        /// <summary>
        /// A branch or while region. It holds the region's Start and End atoms, the atoms inside it
        /// (Atoms) and its own forward and backward maps. PreBuild fills those maps and records in
        /// the shared list each connector it consumed, so the unit-level build leaves those
        /// connectors out of the top-level maps.
        /// </summary>
        protected abstract class InnerBlock<TS, TE>
            where TS : IAtom
            where TE : IAtom
        {
            #region 方法

            /// <summary>
            /// Called for an internal connector whose source has no incoming connector anywhere in
            /// the page, so the subclass can hang that chain head off the region's entry atom.
            /// </summary>
            protected abstract void SetActionStartAtomDependencyToStart(IFlowPage flowPage, IConnector connector);

            /// <summary>
            /// 从开始开始创建连接
            /// </summary>
            /// <param name="connectors"></param>
            protected abstract void BuildConnectorsFromStart(IList<IConnector> connectors, IList<IConnector> buildedConnectors);
            #endregion

            #region 属性
            /// <summary>
            /// 开始
            /// </summary>
            public TS Start { get; set; }
            /// <summary>
            /// 结束
            /// </summary>
            public TE End { get; set; }
            #endregion

            /// <summary>
            /// Fills this block's maps from the connectors inside the region, lets the subclass
            /// wire the edges leaving Start, and appends every connector it handled to
            /// buildedConnectors.
            /// </summary>
            public void PreBuild(IFlowPage flowPage, IList<IConnector> connectors, IList<IConnector> buildedConnectors)
            {
                // A connector is internal only when both of its ends are in Atoms. A branch block
                // also puts its branch nodes in Atoms, so connectors that leave a node count as
                // internal.
                List<IConnector> startConnectors = connectors.Where(x => Atoms.Any(y => y.Id == x.SourceAtom.Id) && Atoms.Any(y => y.Id == x.TargetAtom.Id)).ToList();

                // buildedConnectors is shared by all blocks and then read by the unit's PreBuild,
                // which skips these connectors when it fills the top-level maps.
                buildedConnectors.AddRange(startConnectors);

                //根据开始节点和结束节点，进行链接节点规划
                foreach (IConnector startConnector in startConnectors)
                {
                    // A source with no incoming connector in the whole list is the head of a chain
                    // inside the region. Branch-node sources are skipped here because they are
                    // reached from the branch start instead.
                    if (!CheckHasPreConnector(startConnector.SourceAtom, connectors) && !(startConnector.SourceAtom is IAtomBranchNode))
                    {
                        SetActionStartAtomDependencyToStart(flowPage, startConnector);
                    }

                    // A target with no outgoing connector is a tail of the region. Branch starts
                    // and while starts are excluded, and CheckHasPostConnector counts a branch
                    // start's outgoing edges through its nodes.
                    if (!CheckHasPostConnector(startConnector.TargetAtom, connectors) && !(startConnector.TargetAtom is IAtomBranchStart) && !(startConnector.TargetAtom is IAtomWhileStart))
                    {
                        if (End != null)
                        {
                            if (startConnector.TargetAtom.Id != End.Id)
                            {
                                // Records the tail as a predecessor of End in the backward map,
                                // unless the tail is End itself.
                                ProcessUnitBase.AddToTargetDictionary(End as IAtom, startConnector.TargetAtom, DicTargetAtom);
                            }
                        }
                    }
                    // A connector that ends at End adds nothing to either map, so the forward walk
                    // inside the block stops before End. RunBranch and RunWhile run End
                    // themselves.
                    if (End != null)
                    {
                        if (End.Id == startConnector.TargetAtom.Id)
                        {
                            continue;
                        }
                    }

                    // Forward edge source to target, with its mirror in the backward map below.
                    // Both helpers ignore duplicates.
                    ProcessUnitBase.AddToSourceDictionary(startConnector.SourceAtom, startConnector.TargetAtom, DicSourceAtom);
                    ProcessUnitBase.AddToTargetDictionary(startConnector.TargetAtom, startConnector.SourceAtom, DicTargetAtom);
                }
                // Connectors that are not internal go to the subclass, which wires only those
                // leaving the region's start side: the while start, or each branch node.
                BuildConnectorsFromStart(connectors.Except(startConnectors).ToList(), buildedConnectors);
                // Connectors from the rest of the list that point at End are marked as consumed as
                // well, without adding any map entries.
                var toEndConnectors = GetConnectorsToEnd(connectors.Except(startConnectors).ToList());
                buildedConnectors.AddRange(toEndConnectors);
            }

            /// <summary>
            /// Returns an empty list when the region has no End.
            /// </summary>
            protected IList<IConnector> GetConnectorsToEnd(IList<IConnector> connectors)
            {
                if (End == null)
                {
                    return new List<IConnector>();
                }
                return connectors.Where(x => x.TargetAtom.Id == End.Id).ToList();
            }

            /// <summary>
            /// For a branch start, its outgoing connectors leave from its nodes rather than from
            /// the start itself, so the check looks at each node's Id.
            /// </summary>
            protected bool CheckHasPostConnector(IAtom atom, IList<IConnector> connectors)
            {
                if (atom is IAtomBranchStart branchStart)
                {
                    return branchStart.Nodes.Any(node => connectors.Any(x => x.SourceAtom?.Id == node?.Id));
                }
                return connectors.Any(x => x.SourceAtom?.Id == atom?.Id);
            }
            /// <summary>
            /// A branch node has no connector of its own coming in; its predecessor is whatever
            /// connects into its owning branch start.
            /// </summary>
            protected bool CheckHasPreConnector(IAtom atom, IList<IConnector> connectors)
            {
                if (atom is IAtomBranchNode branchNode)
                {
                    return connectors.Any(x => x.TargetAtom?.Id == branchNode.Owner?.Id);
                }
                return connectors.Any(x => x.TargetAtom?.Id == atom?.Id);
            }
            /// <summary>
            /// 正向连接
            /// </summary>
            public Dictionary<IAtom, IList<IAtom>> DicSourceAtom = new Dictionary<IAtom, IList<IAtom>>();
            /// <summary>
            /// 反向连接
            /// </summary>
            public Dictionary<IAtom, IList<IAtom>> DicTargetAtom = new Dictionary<IAtom, IList<IAtom>>();
            /// <summary>
            /// 不包含开始和结束的原子链接集合
            /// </summary>
            public IList<IAtom> Atoms = new List<IAtom>();
        }

        /// <summary>
        /// A loop region: the heads of its inner chains are linked directly to the while start.
        /// </summary>
        protected class WhileBlock : InnerBlock<IAtomWhileStart, IAtomWhileEnd>
        {
            /// <summary>
            /// Makes the chain head a successor of Start and Start its predecessor. RunWhile looks
            /// up block.DicSourceAtom[whileStart], and this is how it reaches that head.
            /// </summary>
            protected override void SetActionStartAtomDependencyToStart(IFlowPage flowPage, IConnector connector)
            {
                ProcessUnitBase.AddToSourceDictionary(Start as IAtom, connector.SourceAtom, DicSourceAtom);
                ProcessUnitBase.AddToTargetDictionary(connector.SourceAtom, Start as IAtom, DicTargetAtom);
            }

            protected override void BuildConnectorsFromStart(IList<IConnector> connectors, IList<IConnector> buildedConnectors)
            {
                // Takes only the connectors that leave the while start directly.
                var whileConnectors = connectors.Where(x => x.SourceAtom.Id == Start.Id);

                buildedConnectors.AddRange(whileConnectors);

                foreach (var connector in whileConnectors)
                {
                    AddToSourceDictionary(Start, connector.TargetAtom, DicSourceAtom);
                    AddToTargetDictionary(connector.TargetAtom, Start, DicTargetAtom);
                }
            }
        }

        /// <summary>
        /// A branch region: its inner chains hang off the individual branch nodes, so each choice
        /// only reaches its own path.
        /// </summary>
        protected class BranchBlock : InnerBlock<IAtomBranchStart, IAtomBranchEnd>
        {
            /// <summary>
            /// Links a chain head to the branch node that flowPage.GetBranchNode reports as the
            /// first item of its result. If that item is null, nothing is linked.
            /// </summary>
            protected override void SetActionStartAtomDependencyToStart(IFlowPage flowPage, IConnector connector)
            {
                if (!(connector.SourceAtom is IAtomBranchNode))
                {
                    var branchNode = flowPage.GetBranchNode(connector.SourceAtom).Item1;
                    if (branchNode != null)
                    {
                        ProcessUnitBase.AddToSourceDictionary(branchNode, connector.SourceAtom, DicSourceAtom);
                        ProcessUnitBase.AddToTargetDictionary(connector.SourceAtom, branchNode, DicTargetAtom);
                    }
                }
            }

            /// <summary>
            /// Wires each node's outgoing connectors under that node. RunBranch looks up
            /// block.DicSourceAtom[branchStart.CurrentBranch], so only the chosen node's successors
            /// run.
            /// </summary>
            protected override void BuildConnectorsFromStart(IList<IConnector> connectors, IList<IConnector> buildedConnectors)
            {
                foreach (var node in Start.Nodes)
                {
                    var branchConnectors = connectors.Where(x => x.SourceAtom.Id == node.Id);
                    buildedConnectors.AddRange(branchConnectors);
                    foreach (var connector in branchConnectors)
                    {
                        AddToSourceDictionary(node, connector.TargetAtom, DicSourceAtom);
                        AddToTargetDictionary(connector.TargetAtom, node, DicTargetAtom);
                    }
                }
            }
        }
        /// <summary>
        /// 锁对象
        /// </summary>
        static Object LockObj = new Object();

        #region 字段
        /// <summary>
        /// 是否正在运行
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// 当前的任务
        /// </summary>
        private ITaskManager _currentTask;
        /// <summary>
        /// 关联的流程图
        /// </summary>
        private IProcessUnit _processUnit;

        /// <summary>
        /// Top-level forward map, atom to successors. It is filled by PreBuild from the connectors
        /// that no block consumed.
        /// </summary>
        private readonly Dictionary<IAtom, IList<IAtom>> _dicSourceAtom;
        /// <summary>
        /// Top-level backward map, atom to predecessors. InnerExecuteAtom uses it to decide which
        /// atoms must wait for several predecessors.
        /// </summary>
        private readonly Dictionary<IAtom, IList<IAtom>> _dicTargetAtom;
        /// <summary>
        /// Atoms handled at top level. Atoms found inside a branch or while block are kept out when
        /// they come from the remaining connectors.
        /// </summary>
        private readonly IList<IAtom> _atoms;

        /// <summary>
        /// Every atom that appears on some connector, with branch-node sources replaced by their
        /// owning branch start.
        /// </summary>
        private readonly IList<IAtom> _totalAtoms;



        /// <summary>
        /// 每个动作块的块结束时间
        /// </summary>
        private int _timeOutMs = 1000;

        /// <summary>
        /// Blocks keyed by their start atom. PreBuild clears and rebuilds them; Execute,
        /// ResetStatus, RunBranch and RunWhile look them up.
        /// </summary>
        private readonly Dictionary<IAtomBranchStart, BranchBlock> _dicBranchBlocks = new Dictionary<IAtomBranchStart, BranchBlock>();
        private readonly Dictionary<IAtomWhileStart, WhileBlock> _dicWhileBlocks = new Dictionary<IAtomWhileStart, WhileBlock>();

        /// <summary>
        /// Read once in the constructor and never changed afterwards.
        /// </summary>
        private bool _isPlcSerial;
        #endregion

        #region 属性
        #region 基础属性

        /// <summary>
        /// The constructor assigns a new list through this abstract property, so the subclass
        /// setter runs during base construction.
        /// </summary>
        public abstract IList<IConnector> Connectors { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否正在运行
        /// </summary>
        protected bool IsRunning
        {
            // A plain field read with no lock.
            get
            {
                return _isRunning;
            }
            set
            {
                _isRunning = value;
            }
        }

        /// <summary>
        /// 流程图中单个动作块的超时时间，默认1000ms
        /// </summary>
        protected int TimeOutMs
        {
            // Defaults to 1000.
            get { return _timeOutMs; }
            // Values of zero or less are ignored. For example, setting -5 leaves the previous
            // value, 1000 by default, unchanged.
            set
            {
                if (value > 0)
                {
                    _timeOutMs = value;
                }
            }
        }

        /// <summary>
        /// 构建完成后的DicSourceAtom（正向连接）
        /// </summary>
        protected Dictionary<IAtom, IList<IAtom>> DicSourceAtom
        {
            // The same dictionary instance for the object's whole life. PreBuild and Dispose clear
            // it in place.
            get { return _dicSourceAtom; }
        }

        /// <summary>
        /// 构建完成后的DicTargetAtom (反向向连接)
        /// </summary>
        protected Dictionary<IAtom, IList<IAtom>> DicTargetAtom
        {
            // Like DicSourceAtom, this is one instance that is cleared in place and never
            // replaced.
            get { return _dicTargetAtom; }
        }

        /// <summary>
        /// True only when the setting read in the constructor equals 1.
        /// </summary>
        protected bool IsPlcSerial
        {
            get { return _isPlcSerial; }
        }

        /// <summary>
        /// 本次执行的动作块集合
        /// </summary>
        public IList<IAtom> Atoms
        {
            // Filled by PreBuild through AddAtom; each atom appears at most once.
            get { return _atoms; }
        }

        /// <summary>
        /// 全部原子
        /// </summary>
        public IList<IAtom> TotalAtoms
        {
            // Rebuilt by every PreBuild.
            get { return _totalAtoms; }
        }

        /// <summary>
        /// 当前的任务
        /// </summary>
        public ITaskManager CurrentTask
        {
            // Read under the static LockObj, the same lock that guards every instance of this
            // class.
            get
            {
                lock (LockObj)
                {
                    return _currentTask;
                }
            }
            // Written under the same static lock.
            private set
            {
                lock (LockObj)
                {
                    _currentTask = value;
                }
            }
        }


        /// <summary>
        /// 存在上下游的动作块
        /// </summary>
        public IProcessUnit Owner
        {
            // Unrelated to IAtom.Owner, which SetRunningLog sets to a display name.
            get
            {
                lock (LockObj)
                {
                    return _processUnit;
                }
            }
            // Written under the same static lock.
            private set
            {
                lock (LockObj)
                {
                    _processUnit = value;
                }
            }
        }


        /// <summary>
        /// 需要执行的起始原子
        /// </summary>
        public IList<IAtom> ActionStartAtoms { get; set; } = new List<IAtom>();
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Creates empty maps and lists, then reads the PLC serial flag.
        /// </summary>
        public ProcessUnitBase()
        {
            _dicSourceAtom = new Dictionary<IAtom, IList<IAtom>>();
            _dicTargetAtom = new Dictionary<IAtom, IList<IAtom>>();
            _atoms = new List<IAtom>();
            _totalAtoms = new List<IAtom>();
            // Runs the subclass's Connectors setter before the subclass constructor body has run.
            Connectors = new List<IConnector>();

            // The default of 0 means a missing setting leaves IsPlcSerial false.
            _isPlcSerial = ResourceManager.GetValue("FactoryDebug", "IsPLCSerial", 0) == 1;

            RunAtom(null);
            RunWhile(null);
            RunBranch(null);
            Execute(null, null, null);
            InnerExecuteAtom(null, null, null);
        }

        #endregion

        #region 方法

        /// <summary>
        /// Subclass test of whether this unit includes the given atom.
        /// </summary>
        public abstract bool Contains(IAtom atom);

        /// <summary>
        /// Same test as the previous method, using the atom's Id string.
        /// </summary>
        public abstract bool Contains(string atomId);

        /// <summary>
        /// Adds an atom once. Its Owner is set to its display name first; RunAtom uses atom.Owner
        /// as the log source.
        /// </summary>
        protected void AddAtom(IAtom atom)
        {
            if (!_atoms.Contains(atom))
            {
                SetRunningLog(atom);
                _atoms.Add(atom);
            }
        }

        /// <summary>
        /// Appends valueAtom to keyAtom's list of successors, creating the list on first use.
        /// Adding A to B twice still leaves [B].
        /// </summary>
        protected static void AddToSourceDictionary(IAtom keyAtom, IAtom valueAtom, Dictionary<IAtom, IList<IAtom>> dicSourceAtom)
        {
            if (dicSourceAtom.ContainsKey(keyAtom))
            {
                IList<IAtom> list = dicSourceAtom[keyAtom];
                if (!list.Contains(valueAtom))
                {
                    list.Add(valueAtom);
                }
            }
            else
            {
                var list = new List<IAtom> { valueAtom };
                dicSourceAtom.Add(keyAtom, list);
            }
        }

        /// <summary>
        /// Mirror of AddToSourceDictionary for predecessor lists. Keys are matched using the
        /// dictionary's default equality for IAtom.
        /// </summary>
        protected static void AddToTargetDictionary(IAtom keyAtom, IAtom valueAtom, Dictionary<IAtom, IList<IAtom>> dicTargetAtom)
        {
            if (dicTargetAtom.ContainsKey(keyAtom))
            {
                var list = dicTargetAtom[keyAtom];
                if (!list.Contains(valueAtom))
                {
                    list.Add(valueAtom);
                }
            }
            else
            {
                var list = new List<IAtom> { valueAtom };
                dicTargetAtom.Add(keyAtom, list);
            }
        }

        /// <summary>
        /// 检测是否为Branch和While中的动作块
        /// </summary>
        /// <param name="atom"></param>
        /// <returns></returns>
        protected bool ContainedInBranchOrWhile(IAtom atom)
        {
            // True when the atom is listed in any branch or while block's Atoms.
            return _dicBranchBlocks.Any(x => x.Value.Atoms.Contains(atom)) || _dicWhileBlocks.Any(x => x.Value.Atoms.Contains(atom));
        }

        /// <summary>
        /// 创建分支和循环链接节点
        /// </summary>
        /// <param name="flowPage"></param>
        protected void BuildBranchOrWhileAtoms(IFlowPage flowPage)
        {
            // Block membership comes from the page's retrieval interface.
            var retrival = flowPage as IFlowPageRetrival;
            foreach (var connector in Connectors)
            {
                // A connector leaving a branch node reveals its branch start through the node's
                // Owner. The block is keyed by that owner, so all its nodes share one block.
                if (connector.SourceAtom is IAtomBranchNode branchNode)
                {
                    if (!_dicBranchBlocks.ContainsKey(branchNode.Owner))
                    {
                        var branchBlock = new BranchBlock
                        {
                            Start = branchNode.Owner,
                            End = branchNode.Owner.End,
                        };
                        branchBlock.Atoms = retrival.GetBranchAtoms(branchNode.Owner);
                        // Nodes are added so that connectors leaving them count as internal in
                        // InnerBlock.PreBuild, and so that ResetStatus resets them.
                        branchBlock.Atoms.AddRange(branchNode.Owner.Nodes);//分支结束动作块
                        _dicBranchBlocks.Add(branchNode.Owner, branchBlock);
                    }
                }
                else if (connector.SourceAtom is IAtomWhileStart whileStart)
                {
                    // A while start with no End gets no block. RunWhile then logs the not-found
                    // error for it.
                    if (whileStart.End != null && !_dicWhileBlocks.ContainsKey(whileStart))
                    {
                        var whileBlock = new WhileBlock
                        {
                            Start = whileStart,
                            End = whileStart.End,
                        };
                        whileBlock.Atoms = retrival.GetWhileAtoms(whileStart, whileStart.End);
                        _dicWhileBlocks.Add(whileStart, whileBlock);
                    }
                }

                // Regions are also discovered from the target side, so a branch or while start
                // that is only ever a connector target still gets a block.
                if (connector.TargetAtom is IAtomBranchStart branchStart)
                {
                    if (!_dicBranchBlocks.ContainsKey(branchStart))
                    {
                        var branchBlock = new BranchBlock
                        {
                            Start = branchStart,
                            End = branchStart.End
                        };
                        branchBlock.Atoms = retrival.GetBranchAtoms(branchStart);
                        branchBlock.Atoms.AddRange(branchStart.Nodes);
                        _dicBranchBlocks.Add(branchStart, branchBlock);
                    }
                }
                else if (connector.TargetAtom is IAtomWhileStart whileStart)
                {
                    if (whileStart.End != null && !_dicWhileBlocks.ContainsKey(whileStart))
                    {
                        var whileBlock = new WhileBlock
                        {
                            Start = whileStart,
                            End = whileStart.End,
                        };
                        whileBlock.Atoms = retrival.GetWhileAtoms(whileStart, whileStart.End);
                        _dicWhileBlocks.Add(whileStart, whileBlock);
                    }
                }
            }
        }

        /// <summary>
        /// 根据flowpage的属性构造ProcessUnit
        /// </summary>
        /// <param name="flowPage"></param>
        public void PreBuild(IFlowPage flowPage)
        {
            // Used only for the debug timing line at the end.
            DateTime prebuildStartTime = DateTime.Now; // prebuild时间统计
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "ProcessUnit", "Prebuild start.");
            }

            // The whole rebuild holds the static lock, so it cannot interleave with Dispose,
            // ResetStatus or another instance's PreBuild.
            lock (LockObj)
            {
                // Every collection is cleared first, so calling PreBuild again rebuilds from
                // scratch rather than merging.
                DicSourceAtom.Clear();
                DicTargetAtom.Clear();
                _atoms.Clear();
                ActionStartAtoms.Clear();
                _dicBranchBlocks.Clear();
                _dicWhileBlocks.Clear();
                TotalAtoms.Clear();

                // Must run before GetSignalAtom is used further down.
                BuildSignalAndStartAtom();
                // Blocks must exist before their PreBuild runs and before ContainedInBranchOrWhile
                // is checked.
                BuildBranchOrWhileAtoms(flowPage);

                // Collects both ends of every connector, using the owner for a branch-node source,
                // then removes duplicates. Connectors S->A and N1->C, with N1 owned by B, give S,
                // A, B and C.
                TotalAtoms.AddRange(Connectors.SelectMany(x =>
                {
                    IAtom atom = x.SourceAtom;
                    if (x.SourceAtom is IAtomBranchNode branchNode)
                    {
                        atom = branchNode.Owner;
                    }
                    return new IAtom[] { atom, x.TargetAtom };
                }).Distinct());

                // Connectors consumed by any block go in this list and are skipped at top level.
                IList<IConnector> buildedConnectors = new List<IConnector>();
                foreach (var item in _dicBranchBlocks.Values)
                {
                    // Branch blocks go first, then while blocks; both append to the same consumed
                    // list.
                    item.PreBuild(flowPage, Connectors, buildedConnectors);
                }

                foreach (var item in _dicWhileBlocks.Values)
                {
                    item.PreBuild(flowPage, Connectors, buildedConnectors);
                }
                //要从signal的后继动作节点开始遍历
                var firstAtom = Connectors.FirstOrDefault(x => x.SourceAtom.Id == GetSignalAtom().Id)?.TargetAtom;
                // Keeps atoms in that layer that are not signals, appear on at least one
                // connector, and have no incoming connector. With connectors A->B and B->C, only A
                // qualifies.
                foreach (var atom in flowPage.GetRelevantAtomsInSameLayer(firstAtom).Where(x => !(x is IAtomSignal)).
                    Where(x => Connectors.Any(y =>
                    {
                        IAtom sourceAtom = y.SourceAtom;
                        if (y.SourceAtom is IAtomBranchNode branchNode)
                        {
                            sourceAtom = branchNode.Owner;
                        }
                        return sourceAtom.Id == x.Id || y.TargetAtom.Id == x.Id;
                    })).
                    Where(x => !Connectors.Any(y => y.TargetAtom?.Id == x.Id)))
                {
                    if (!ActionStartAtoms.Contains(atom))
                    {
                        ActionStartAtoms.Add(atom);
                    }

                    // Unlike the loop below, this call does not check block membership.
                    AddAtom(atom);
                }

                // Only connectors no block consumed are added to the top-level maps.
                foreach (var connector in Connectors)
                {
                    if (!buildedConnectors.Contains(connector))
                    {
                        AddToSourceDictionary(connector.SourceAtom, connector.TargetAtom, DicSourceAtom);
                        AddToTargetDictionary(connector.TargetAtom, connector.SourceAtom, DicTargetAtom);

                        // Atoms inside a block stay out of _atoms, because ResetStatus on their
                        // branch or while start resets them through the block.
                        if (!ContainedInBranchOrWhile(connector.SourceAtom))
                        {
                            AddAtom(connector.SourceAtom);
                        }
                        if (!ContainedInBranchOrWhile(connector.TargetAtom))
                        {
                            AddAtom(connector.TargetAtom);
                        }
                    }
                }
                // Subclass hook, run once every map is final.
                UpdateSignalOutputItems();
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime prebuildEndTime = DateTime.Now;
                RunningLog.WriteDebug(VPModule.None, "ProcessUnit", string.Format("Prebuild start done time used={0}.", (prebuildEndTime - prebuildStartTime).TotalMilliseconds));
            }
        }

        /// <summary>
        /// Does nothing by default; PreBuild calls it last, still under the lock.
        /// </summary>
        protected virtual void UpdateSignalOutputItems()
        {
        }

        /// <summary>
        /// 构建ITriggerManager属性
        /// </summary>
        protected abstract void BuildSignalAndStartAtom();

        /// <summary>
        /// 运行ProcessUnit
        /// </summary>
        /// <returns></returns>
        public abstract bool Start();

        /// <summary>
        /// 停止运行
        /// </summary>
        /// <returns></returns>
        public abstract bool Stop();

        /// <summary>
        /// 释放方法
        /// </summary>
        public virtual void Dispose()
        {
            // Used for the timing value in the closing log line.
            DateTime ts = DateTime.Now;

            RunningLog.WriteInfo(VPModule.None, "ProcessUnit", "Dispose start.");

            // Each list is emptied before its dictionary is cleared, so any caller still holding
            // one of those lists sees it empty. Blocks and ActionStartAtoms are left untouched.
            lock (LockObj)
            {
                foreach (var item in DicSourceAtom)
                {
                    item.Value.Clear();
                }

                foreach (var item in DicTargetAtom)
                {
                    item.Value.Clear();
                }

                DicSourceAtom.Clear();
                DicTargetAtom.Clear();
                _atoms.Clear();
            }

            DateTime te = DateTime.Now;

            RunningLog.WriteInfo(VPModule.None, "ProcessUnit", string.Format("Dispose start done time used={0}.", (te - ts).TotalMilliseconds));
        }

        /// <summary>
        /// Sets the atom's Owner to its display name. Branch nodes are skipped because their Owner
        /// is read elsewhere as their branch start.
        /// </summary>
        protected void SetRunningLog(IAtom atom)
        {
            if (!(atom is IAtomBranchNode))
            {
                atom.Owner = atom.DisplayName;
            }
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        protected void ResetStatus()
        {
            // Resets every top-level atom. Branch and while starts also reset the contents of
            // their blocks.
            lock (LockObj)
            {
                foreach (var atom in _atoms)
                {
                    ResetStatus(atom);
                }
            }
        }

        /// <summary>
        /// The lock is re-entrant on the same thread, so the recursion into nested blocks does not
        /// deadlock.
        /// </summary>
        protected void ResetStatus(IAtom atom)
        {
            lock (LockObj)
            {
                atom.ResetStatus();
                // Nested regions reset recursively: a branch inside a while is reached through the
                // while block's Atoms.
                if (atom is IAtomBranchStart branchStart)
                {
                    if (_dicBranchBlocks.TryGetValue(branchStart, out var branchBlock))
                    {
                        foreach (var atom1 in branchBlock.Atoms)
                        {
                            ResetStatus(atom1);
                        }
                    }
                }
                else if (atom is IAtomWhileStart whileStart)
                {
                    if (_dicWhileBlocks.TryGetValue(whileStart, out var whileBlock))
                    {
                        foreach (var atom1 in whileBlock.Atoms)
                        {
                            ResetStatus(atom1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取外部Signal动作块，供后续连接
        /// </summary>
        /// <returns></returns>
        protected abstract IAtom GetSignalAtom();

        /// <summary>
        /// 执行动作块
        /// </summary>
        /// <param name="atom"></param>
        /// <param name="dicSourceAtoms"></param>
        /// <param name="dicTargetAtoms"></param>
        protected void Execute(IAtom atom, Dictionary<IAtom, IList<IAtom>> dicSourceAtoms, Dictionary<IAtom, IList<IAtom>> dicTargetAtoms)
        {
            // Stops at once when the atom is null, either map is null, or the unit is not running.
            if (atom == null && dicSourceAtoms == null) return;
            if (dicTargetAtoms == null) return;
            if (atom == null || !IsRunning) return;

            //执行该项动作
            DispatchAtomToRun(atom);

            //执行分支开始之后或者循环开始之后的节点，因为在动作执行完之后，不需要继续往下执行，
            if (atom is IAtomBranchStart branchStart)
            {
                // Whatever is inside the region has already run inside RunBranch or RunWhile, so
                // the walk continues from the region's End.
                atom = branchStart.End;
            }
            else if (atom is IAtomWhileStart whileStart)
            {
                atom = whileStart.End;
            }

            // A branch or while start with no End stops the walk here.
            if (atom == null)
            {
                return;
            }

            DateTime waitSignalStartTime = DateTime.Now; // waitSignal时间统计
            /*循环结束不等待while开始*/
            if (atom is IAtomWhileEnd)
            {
                // RunWhile sets the end's CanSetEvent to !IsMatched. The wait is skipped in
                // exactly the case where that flag was set false.
                if (!(atom as IAtomWhileEnd).Start.IsMatched)
                {
                    //等待执行结束
                    WaitSignal(atom);
                }
            }
            else
            {
                //等待执行结束
                WaitSignal(atom);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime waitSignalEndTime = DateTime.Now;
                RunningLog.WriteDebug(VPModule.None, "ProcessUnit", string.Format("Execute Atom ({0}), WaitSignal time used={1}.", atom.DisplayName, (waitSignalEndTime - waitSignalStartTime).TotalMilliseconds));
            }

            //失败中断
            if (atom.Status != AtomStatus.Success && atom.IsInteruptIfFailed) return;

            // An atom with no entry in the forward map ends the path.
            if (dicSourceAtoms.ContainsKey(atom))
            {
                IList<IAtom> atoms = dicSourceAtoms[atom];

                if (atoms.Count == 1)
                {
                    IAtom curAtom = atoms[0];
                    // A single successor goes through InnerExecuteAtom, which handles join atoms.
                    InnerExecuteAtom(curAtom, dicSourceAtoms, dicTargetAtoms);
                }
                else if (atoms.Count > 1)
                {
                    // Successors already marked Failed are skipped unless they have exactly one
                    // predecessor. For B (Failed, two predecessors) and C (not failed), only C
                    // runs.
                    var runableAtoms = atoms.Where(x => x.Status != AtomStatus.Failed || dicTargetAtoms[x].Count == 1).ToList();
                    if (runableAtoms.Count >= 2)
                    {
                        // Parallel.ForEach returns only when every branch has finished, so Execute
                        // returns after the whole downstream graph has finished.
                        Parallel.ForEach(runableAtoms, x =>
                        {
                            InnerExecuteAtom(x, dicSourceAtoms, dicTargetAtoms);
                        });
                    }
                    else if (runableAtoms.Count == 1)
                    {
                        InnerExecuteAtom(runableAtoms[0], dicSourceAtoms, dicTargetAtoms);
                    }
                }
            }
        }

        /// <summary>
        /// Waits on the atom's event in one-second slices, checking the exit condition between
        /// slices.
        /// </summary>
        protected void WaitSignal(IAtom atom)
        {
            do
            {
            }
            while (!CheckExitCondition(atom) && !atom.ManualResetEvent.WaitOne(1000));
        }

        protected bool CheckExitCondition(IAtom atom)
        {
            // Stops waiting when the unit stops or the atom is disabled. Branch nodes never wait.
            return !IsRunning || !atom.IsEnabled || atom is IAtomBranchNode;
        }

        /// <summary>
        /// Branch and while starts run their whole region; any other atom runs alone.
        /// </summary>
        protected void DispatchAtomToRun(IAtom atom)
        {
            if (atom is IAtomBranchStart branchStart)
            {
                RunBranch(branchStart);
            }
            else if (atom is IAtomWhileStart whileStart)
            {
                RunWhile(whileStart);
            }
            else
            {
                RunAtom(atom);
            }
        }

        /// <summary>
        /// 执行动作块
        /// </summary>
        protected void RunAtom(IAtom atom)
        {
            // The start log line is written before the IsEnabled check, so disabled atoms still
            // log a start but never an end.
            if (atom == null) return;

            // Used only to add the signal's TriggerNo to the debug log lines.
            IAtom signalAtom = GetSignalAtom();
            var beginTime = DateTime.Now;

            if (InstanceLogBase.IsDebugEnable)
            {
                if (signalAtom is SignalAtomBase triggerAtom)
                    RunningLog.WriteDebug(VPModule.ProcessUnit, atom.Owner, LogKeyWords.StartRun + ", TriggerNo=" + triggerAtom.TriggerNo);
            }

            if (!atom.IsEnabled)
            {
                return;
            }
            // Runs the atom itself; the end log below follows only for an enabled atom.
            atom.Run(false, false);
            if (InstanceLogBase.IsDebugEnable && signalAtom is SignalAtomBase)
            {
                var endTime = DateTime.Now;
                var triggerNoStr = signalAtom is SignalAtomBase ? "TriggerNo=" + (signalAtom as SignalAtomBase).TriggerNo : string.Empty;
                RunningLog.WriteDebug(VPModule.ProcessUnit, atom.Owner, string.Format("{0}, {1}, timeused={2}ms", LogKeyWords.EndRun, triggerNoStr, (endTime - beginTime).TotalMilliseconds));
            }
        }

        /// <summary>
        /// 处理分支
        /// </summary>
        /// <param name="branchStart"></param>
        protected void RunBranch(IAtomBranchStart branchStart)
        {
            // The block must have been built by PreBuild; otherwise an error is logged and nothing
            // runs.
            if (branchStart == null) return;
            if (_dicBranchBlocks.TryGetValue(branchStart, out BranchBlock block))
            {
                //先执行分支判断
                RunAtom(branchStart);

                //执行分支
                if (block.DicSourceAtom.TryGetValue(branchStart.CurrentBranch, out var branchNextAtoms))
                {
                    // Uses the same rule as Execute: a failed successor runs only if it has a
                    // single predecessor.
                    var runableAtoms = branchNextAtoms.Where(x => x.Status != AtomStatus.Failed || block.DicTargetAtom[x].Count == 1).ToList();
                    if (runableAtoms.Count >= 2)
                    {
                        Parallel.ForEach(runableAtoms, x =>
                        {
                            InnerExecuteAtom(x, block.DicSourceAtom, block.DicTargetAtom);
                        });
                    }
                    else if (runableAtoms.Count == 1)
                    {
                        InnerExecuteAtom(runableAtoms[0], block.DicSourceAtom, block.DicTargetAtom);
                    }
                }
                //执行分支结束块
                if (branchStart.End != null)
                {
                    // The End's own Start is locked, so concurrent runs that share it do not
                    // interleave the CurrentBranch update.
                    var endStart = branchStart.End.Start;
                    if (endStart != null)
                    {
                        lock (endStart)
                        {
                            var branhEnd = branchStart.End.Setting as AtomBranchEndSetting;
                            if (endStart.CurrentBranch != null)
                            {
                                // A non-default branch always passes its choice on to the End.
                                if (endStart.CurrentBranch.ConditionInfo.IsDefault == false)
                                {
                                    //如果本次执行的不是默认结束路线，则设定连接分支，在branchEnd的execute中执行分支
                                    branchStart.End.CurrentBranch = endStart.CurrentBranch;
                                }
                                else
                                {
                                    // The default branch is passed on only if the End's settings
                                    // list a default branch; otherwise End.CurrentBranch becomes
                                    // null.
                                    if (branhEnd.Branches.Any(x => x.BranchNode.ConditionInfo.IsDefault))
                                    {
                                        branchStart.End.CurrentBranch = endStart.CurrentBranch;
                                    }
                                    else
                                    {
                                        branchStart.End.CurrentBranch = null;
                                    }
                                }
                            }
                            else
                            {
                                branchStart.End.CurrentBranch = null;
                            }
                        }
                        // Runs after the lock is released.
                        RunAtom(branchStart.End);
                    }
                }
            }
            else
            {
                // Logged when PreBuild made no block for this start, for example a while start
                // without an End.
                RunningLog.WriteError(VPModule.ProcessUnit, "ProcessUnit", "RunBranch", "0x00000007", "BranchStart " + branchStart.DisplayName + " not found in BranchBlocks.");
            }
        }

        private bool CanBranchEndRun(IAtomBranchStart branchStart)
        {
            if (branchStart.End == null)
                return false;
            var branchEnd = (branchStart.End.Setting as AtomBranchEndSetting).Branches;
            return branchEnd.Any(x => x.BranchNode.Id == branchStart.CurrentBranch.Id);
        }

        /// <summary>
        /// 执行循环
        /// </summary>
        /// <param name="whileStart"></param>
        protected void RunWhile(IAtomWhileStart whileStart)
        {
            // A missing block logs an error instead.
            if (whileStart == null) return;
            if (_dicWhileBlocks.TryGetValue(whileStart, out WhileBlock block))
            {
                // IsMatched here is the value left by the last evaluation, before this call runs
                // the condition again.
                if (whileStart.IsMatched && IsRunning)
                {
                    while (IsRunning)
                    {
                        //重置循环执行项
                        foreach (var atom in block.Atoms)
                        {
                            // Each pass resets the body so every atom runs again from a clean
                            // status.
                            this.ResetStatus(atom);
                        }

                        //执行循环判断
                        RunAtom(whileStart);

                        //按照分支模式执行循环
                        if (block.DicSourceAtom.TryGetValue(whileStart, out var whileNextAtoms))
                        {
                            // Successors of the while start are filtered and run in parallel the
                            // same way as in Execute.
                            var runableAtoms = whileNextAtoms.Where(x => x.Status != AtomStatus.Failed || block.DicTargetAtom[x].Count == 1).ToList();
                            if (runableAtoms.Count >= 2)
                            {
                                Parallel.ForEach(runableAtoms, x =>
                                {
                                    InnerExecuteAtom(x, block.DicSourceAtom, block.DicTargetAtom);
                                });
                            }
                            else if (runableAtoms.Count == 1)
                            {
                                InnerExecuteAtom(runableAtoms[0], block.DicSourceAtom, block.DicTargetAtom);
                            }
                        }

                        //执行循环结束块
                        if (whileStart.End != null)
                        {
                            // The end may signal its event only once the condition no longer
                            // matches.
                            whileStart.End.CanSetEvent = !whileStart.IsMatched;
                            RunAtom(whileStart.End);
                        }

                        // Leaves the loop after the pass in which the condition stopped matching;
                        // Stop also ends it through IsRunning.
                        if (!whileStart.IsMatched)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    //重置循环执行项
                    foreach (var atom in block.Atoms)
                    {
                        // When the condition did not match, the body is reset and the condition
                        // evaluated once, but the body is not executed.
                        this.ResetStatus(atom);
                    }

                    //执行循环判断
                    RunAtom(whileStart);

                    //执行循环结束块
                    if (whileStart.End != null)
                    {
                        // Same event rule as inside the loop.
                        whileStart.End.CanSetEvent = !whileStart.IsMatched;
                        RunAtom(whileStart.End);
                    }
                }
            }
            else
            {
                RunningLog.WriteError(VPModule.ProcessUnit, "ProcessUnit", "RunWhile", "0x00000007", "WhileStart " + whileStart.DisplayName + " not found in WhileBlocks.");
            }
        }

        /// <summary>
        /// The atom must be a key in dicTargetAtoms; the guard returns only when all three
        /// arguments are null.
        /// </summary>
        protected void InnerExecuteAtom(IAtom atom, Dictionary<IAtom, IList<IAtom>> dicSourceAtoms, Dictionary<IAtom, IList<IAtom>> dicTargetAtoms)
        {
            if (atom == null && dicSourceAtoms == null && dicTargetAtoms == null) return;
            var targetAtoms = dicTargetAtoms[atom];
            // An atom with more than one predecessor is a join, except a branch end, which has a
            // single chosen path.
            if (!(atom is IAtomBranchEnd) && targetAtoms.Count > 1)
            {
                // Collects the events of the predecessors that must finish first.
                var events = GetNeedWaitSignals(atom, dicTargetAtoms);
                WaitHandle[] handles;
                do
                {
                    // Stops waiting when the unit stops or there is nothing to wait for.
                    if (!IsRunning || events.Count <= 0) break;
                    // WaitAll is retried every second until all events are set together.
                    handles = events.ToArray();
                } while (!WaitHandle.WaitAll(handles, 1000));

                // Execute runs only if atom.TryLock() returns true.
                if (IsRunning && atom.TryLock())
                {
                    Execute(atom, dicSourceAtoms, dicTargetAtoms);
                }
            }
            else
            {
                // A single predecessor or a branch end runs directly.
                Execute(atom, dicSourceAtoms, dicTargetAtoms);
            }
        }

        /// <summary>
        /// Returns a list of distinct events to wait on; the list is empty when nothing needs
        /// waiting.
        /// </summary>
        protected List<ManualResetEvent> GetNeedWaitSignals(IAtom atom, Dictionary<IAtom, IList<IAtom>> dicTargetAtoms)
        {
            List<ManualResetEvent> events = new List<ManualResetEvent>();

            GetNeedWaitSignals(atom, dicTargetAtoms, events);
            return events;
        }

        /// <summary>
        /// Signal predecessors are skipped, and a branch node stands in for its owner's event. A
        /// disabled predecessor is replaced by its own predecessors. If C has enabled A and
        /// disabled B, and B's predecessor is X, the result is A's and X's events.
        /// </summary>
        protected void GetNeedWaitSignals(IAtom atom, Dictionary<IAtom, IList<IAtom>> dicTargetAtoms, List<ManualResetEvent> events)
        {
            if (dicTargetAtoms.TryGetValue(atom, out var targetAtoms))
            {
                foreach (var item in targetAtoms)
                {
                    if (item.IsEnabled)
                    {
                        if (item is IAtomSignal)
                        {
                            continue;
                        }

                        if (item is IAtomBranchNode branchNode)
                        {
                            if (!events.Contains(branchNode.Owner.ManualResetEvent))
                            {
                                events.Add(branchNode.Owner.ManualResetEvent);
                            }
                        }
                        else
                        {
                            if (!events.Contains(item.ManualResetEvent))
                            {
                                events.Add(item.ManualResetEvent);
                            }
                        }
                    }
                    else
                    {
                        GetNeedWaitSignals(item, dicTargetAtoms, events);
                    }
                }
            }
        }

        /// <summary>
        /// 获取原子的前置连接原子，包含组合原子
        /// </summary>
        /// <param name="atom"></param>
        /// <returns></returns>
        protected IList<IAtom> GetPreAtoms(IAtom atom, IFlowPageRetrival flowPage)
        {
            // Asks FlowPage.GetAvailableAtoms for the atom's atoms, passing true. For a group
            // atom, its active atoms are appended.
            IList<IAtom> atoms = FlowPage.GetAvailableAtoms((IFlowPage)flowPage, atom, true);
            if (atom is IAtomGroup groupItem)
            {
                atoms.AddRange(groupItem.GetActiveAtoms());
            }
            return atoms;
        }

        /// <summary>
        /// 获取原子的前置连接原子
        /// </summary>
        /// <param name="atom"></param>
        /// <returns></returns>
        private void GetPreAtoms(IAtom atom, List<IAtom> atoms)
        {
            if (this.DicTargetAtom.ContainsKey(atom))
            {
                foreach (IAtom item in this.DicTargetAtom[atom])
                {
                    if (item is IAtomBranchNode branchNode)
                    {
                        var branchStart = branchNode.Owner;
                        atoms.Add(branchStart);
                        GetPreAtoms(branchStart, atoms);
                    }
                    else
                    {
                        atoms.Add(item);
                        GetPreAtoms(item, atoms);
                    }
                }
            }
        }

        #endregion

    }
}
