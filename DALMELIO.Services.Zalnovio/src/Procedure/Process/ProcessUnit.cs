/*
 * Turns a signal atom's triggers into runs of a chain of atoms on a dedicated worker thread. Each
 * trigger handler takes a snapshot of the signal's result and output item values, optionally marks
 * the images among them as in use, queues the snapshot and wakes the worker through an auto-reset
 * event. The worker drains the queue. For each snapshot it pushes the values into the signal
 * output items service, runs the action start atoms, and records timing and performance. Start and
 * Stop attach and detach the trigger handler, and a generation counter retires older workers.
 * Validate checks every enabled atom's references against the flow page and reports failures to
 * the build result service.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Services.Zalnovio.Procedure.Process
{
    public class ProcessUnit : ProcessUnitBase, ITimeConsuming, IProcessUnit
    {
        /// <summary>
        /// Serializes trigger handling, so building, queuing and releasing snapshots for one
        /// trigger never interleaves with another trigger.
        /// </summary>
        private object _triggerLockObj = new object();
        /// <summary>
        /// A worker holds this lock for its whole loop, so a worker started by a later Start waits
        /// until the previous one has left its loop.
        /// </summary>
        private readonly object _workerLockObj = new object();
        /// <summary>
        /// Incremented by each Start and passed to the new worker; a worker whose value no longer
        /// matches stops dequeuing and exits.
        /// </summary>
        private int _workerGeneration;
        /// <summary>
        /// Pending trigger snapshots, filled by OnTriggered and drained by the worker,
        /// ClearConcurrentQueue, Stop and Dispose.
        /// </summary>
        private readonly ConcurrentQueue<List<SignalDataInfo>> _queueSignal = new ConcurrentQueue<List<SignalDataInfo>>();
        private readonly ISignalOutputItemsService _signalOutputItemsService;
        private ICTAnalysisService _analysisService;
        /// <summary>
        /// Holds the image hash lists of processed snapshots. It is created only when
        /// IsSnapCacheImage is set and is null otherwise, so every use is guarded by that same
        /// flag.
        /// </summary>
        private QueueFixedLength<List<int>> _queueImageHashCodes;
        private IPerformanceService _performanceService;
        /// <summary>
        /// Auto-reset, so each Set releases one wait. It is set by each trigger, by a cycle
        /// finishing and by a worker on exit.
        /// </summary>
        private readonly AutoResetEvent _cacheEvent;
        /// <summary>
        /// True from a trigger until the cycle that handles it ends. While it is true, triggers in
        /// SignalType None mode are dropped instead of queued.
        /// </summary>
        private bool _isCacneNoneModeRunning;
        /// <summary>
        /// Read once in the static constructor and shared by all instances; it decides whether
        /// processed snapshots keep their images in the fixed-length queue.
        /// </summary>
        protected static bool IsSnapCacheImage;
        /// <summary>
        /// Read per instance from the same setting as IsSnapCacheImage; gates adding and removing
        /// images in the image-in-use service.
        /// </summary>
        protected bool _isProcessTriggerCacheImage;
        /// <summary>
        /// Capacity of the image hash queue, read from configuration with a default of 3.
        /// </summary>
        private int _processTriggerMaxCacheImages;

        public IAtomSignal Signal { get; set; }
        public IConnectorSignal ConnectorSignal { get; set; }

        /// <summary>
        /// Writes to the field directly, so the CTAnalysisService property must already have filled
        /// it; the worker reads that property's Valid flag before calling here.
        /// </summary>
        public void SubmitTimeUsed(string name, double timeUsed)
        {
            _analysisService.Add(name, timeUsed);
        }

        /// <summary>
        /// Raised by the signal atom; runs under the trigger lock and returns as soon as the
        /// snapshot is queued, leaving the actual run to the worker thread.
        /// </summary>
        private void OnTriggered(object sender, EventArgs e)
        {
            lock (_triggerLockObj)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ProcessUnit, Signal.DisplayName, "Triggered. ");
                }

                // In None mode, a trigger that arrives while an earlier one is still queued or
                // running is ignored, not buffered.
                if (this.ConnectorSignal.SignalType == SignalTypeEnum.None)
                {
                    if (_isCacneNoneModeRunning)
                        return;
                }

                // In Huaray mode each trigger first removes one pending snapshot and releases its
                // images. Because this path dequeues one before it enqueues one, the queue holds
                // at most one waiting snapshot from it: going 0 to 1, then staying at 1 until the
                // worker takes it.
                if (this.ConnectorSignal.SignalType == SignalTypeEnum.Huaray
                    && QueueSignal.TryDequeue(out var sameSignalToRelease))
                {
                    this.RemoveImageInUse(this.GetImageHashCodes(sameSignalToRelease));
                }

                // Copies ids and current values now, so the worker later works on the values as
                // they stood at trigger time; common result items come first, then output items.
                List<SignalDataInfo> items = new List<SignalDataInfo>();
                foreach (ICommonResultItem item in Signal.CommonResultItems.Items)
                {
                    items.Add(new SignalDataInfo(item.Id, item.Value));
                }

                foreach (IOutputItem item in Signal.OutputItems.Items)
                {
                    items.Add(new SignalDataInfo(item.Id, item.Value));
                }

                // Marks the snapshot's images as in use before queuing, so they stay registered
                // until they are released by RemoveImageInUse.
                AddImageInUse(items);

                QueueSignal.Enqueue(items);
                // Set before the event, so a second None-mode trigger arriving before the worker
                // starts the cycle is still dropped.
                _isCacneNoneModeRunning = true;
                _cacheEvent.Set();
            }
        }


        /// <summary>
        /// Does nothing unless process-trigger image caching is on. Otherwise it registers each
        /// image hash code found among the values, and skips the step if no image-in-use service is
        /// registered.
        /// </summary>
        private void AddImageInUse(List<SignalDataInfo> infos)
        {
            if (!this._isProcessTriggerCacheImage)
                return;

            var imageHashCodes = this.GetImageHashCodes(infos);

            var imageInUseService = ServiceManager.Instance.GetService<IImageInUseService>();
            if (imageInUseService != null)
            {
                foreach (var imageHashCode in imageHashCodes)
                {
                    imageInUseService.Add(imageHashCode);
                }
            }
        }

        /// <summary>
        /// Asks the image-in-use service for a hash code for each non-null value and keeps only
        /// those it resolves. Any exception, including a null service, is swallowed and ends the
        /// loop, returning the codes collected so far, possibly an empty list.
        /// </summary>
        private List<int> GetImageHashCodes(List<SignalDataInfo> infos)
        {
            var list = new List<int>();
            int imageHashCode = 0;
            try
            {
                var imageInUseService = ServiceManager.Instance.GetService<IImageInUseService>();
                var cogService = ServiceManager.Instance.GetService<ICogService>();

                var imageService = ServiceManager.Instance.GetService<IImageService>();
                foreach (SignalDataInfo info in infos)
                {
                    if (info.Value != null)
                    {
                        if (imageInUseService.GetImageHashCode(info.Value, out imageHashCode))
                        {
                            list.Add(imageHashCode);
                        }
                    }
                }
            }
            catch
            {
            }

            return list;
        }

        /// <summary>
        /// Counterpart of AddImageInUse under the same flag. It ignores a null list or a missing
        /// service, and swallows exceptions, so a failure part-way leaves later codes registered.
        /// </summary>
        private void RemoveImageInUse(List<int> imageHashCodes)
        {
            if (!this._isProcessTriggerCacheImage)
                return;

            try
            {
                var imageInUseService = ServiceManager.Instance.GetService<IImageInUseService>();
                if (imageInUseService != null && imageHashCodes != null)
                {
                    foreach (var imageHashCode in imageHashCodes)
                    {
                        imageInUseService.Remove(imageHashCode);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resolved lazily on first read and cached in the field that SubmitTimeUsed uses.
        /// </summary>
        private ICTAnalysisService CTAnalysisService
        {
            get
            {
                if (_analysisService == null)
                {
                    _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
                }
                return _analysisService;
            }
        }

        /// <summary>
        /// Resolved lazily on first read and cached, as CTAnalysisService is.
        /// </summary>
        private IPerformanceService PerformanceService
        {
            get
            {
                if (_performanceService == null)
                {
                    _performanceService = ServiceManager.Instance.GetService<IPerformanceService>();
                }
                return _performanceService;
            }
        }

        /// <summary>
        /// Worker loop for one generation, started by Start with the generation number as its
        /// argument. It keeps running while the unit is running and its generation is current, so a
        /// newer Start or IsRunning turning false ends it within one wait timeout. Returns 0 on
        /// exit.
        /// </summary>
        private uint ExecutionThreadCacheSignal(object args)
        {
            var connectorSignalType = ConnectorSignal.SignalType;
            var generation = (int)args;

            // The lock covers the entire while loop, not each pass, so two workers never process
            // the queue at the same time.
            lock (_workerLockObj)
            while (IsRunning && generation == Volatile.Read(ref _workerGeneration))
            {
                // A timeout just loops back to re-check IsRunning and the generation. The
                // constructor already set the event through IsCycleFinished, so the first wait
                // returns at once, usually with an empty queue.
                if (_cacheEvent.WaitOne(TimeOutMs))
                {
                    // The generation is re-checked before each dequeue, so a retired worker leaves
                    // remaining snapshots to its successor.
                    while (generation == Volatile.Read(ref _workerGeneration) && QueueSignal.TryDequeue(out var items))
                    {
                        try
                        {
                            foreach (var signalInfo in items)
                            {
                                // Pushes each value into the signal output items service, where
                                // UpdateSignalOutputItems registered the same ids.
                                this._signalOutputItemsService.UpdateValue(signalInfo.Id, signalInfo.Value);
                            }

                            // When snapshot caching is on, the images stay registered after the
                            // run by entering the fixed-length queue; empty hash lists are not
                            // queued.
                            if (IsSnapCacheImage)
                            {
                                var imageHashCodes = this.GetImageHashCodes(items);
                                if (imageHashCodes.Count > 0)
                                {
                                    this._queueImageHashCodes.Enqueue(imageHashCodes);
                                }
                            }
                            // Clears only the snapshot list; the hash codes were copied out first.
                            items.Clear();

                            // In PLC serial mode with SignalType None, the PLC signal is paused
                            // for the whole cycle and resumed after timing is recorded, so it
                            // cannot trigger mid-run.
                            if (IsPlcSerial && Signal is IAtomPLC && ConnectorSignal.SignalType == SignalTypeEnum.None)
                            {
                                ((IAtomPLC)Signal).Pause();
                            }

                            PerformanceService.Submit(Name, StartEndType.Start);

                            WriteDebugLog(Name, LogKeyWords.StartRun);
                            {
                                DateTime start = DateTime.Now;

                                // Clearing IsCycleFinished here and setting it again in finally
                                // makes its setter signal the event after every cycle.
                                IsCycleFinished = false;
                                _isCacneNoneModeRunning = true;
                                try
                                {
                                    ResetStatus();
                                    // Two or more start atoms run concurrently; exactly one runs
                                    // inline; none means nothing executes, but timing and logging
                                    // still happen.
                                    if (ActionStartAtoms.Count >= 2)
                                    {
                                        Parallel.ForEach(ActionStartAtoms, x => Execute(x, DicSourceAtom, DicTargetAtom));
                                    }
                                    else if (ActionStartAtoms.Count == 1)
                                    {
                                        Execute(ActionStartAtoms[0], DicSourceAtom, DicTargetAtom);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors from the atoms are logged under the start atom's
                                    // name, and the finally block still runs, so the flags are
                                    // reset.
                                    RunningLog.WriteError(
                                        VPModule.Core,
                                        StartAtom?.Name,
                                        "0x00411230",
                                        $"Runing with exception {ex.Message}");
                                }
                                finally
                                {
                                    _isCacneNoneModeRunning = false;
                                    IsCycleFinished = true;
                                }

                                if (CTAnalysisService.Valid)
                                {
                                    // Elapsed wall-clock ticks converted to milliseconds; for
                                    // example, 25,000 ticks at 10,000 ticks per millisecond give
                                    // 2.5.
                                    double timeuse = (DateTime.Now.Ticks - start.Ticks) / (double)TimeSpan.TicksPerMillisecond;

                                    SubmitTimeUsed(Name, timeuse);
                                }

                                WriteDebugLog(Name, LogKeyWords.EndRun);

                                PerformanceService.Submit(Name, StartEndType.End);

                                if (IsPlcSerial && Signal is IAtomPLC && ConnectorSignal.SignalType == SignalTypeEnum.None)
                                {
                                    ((IAtomPLC)Signal).Resume();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure outside the atom run, such as an item update, clears the
                            // None-mode flag so triggers are accepted again, then moves on to the
                            // next snapshot.
                            _isCacneNoneModeRunning = false;
                            RunningLog.WriteError(VPModule.Core, Name, "0x00000012", ex.Message);
                        }
                    }
                }
            }

            // Passes any pending wake-up on to a worker started after this one.
            _cacheEvent.Set();
            return 0;
        }

        private void WriteDebugLog(string operationInfo, string message)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Core, operationInfo, message);
            }
        }

        /// <summary>
        /// Reads the snapshot-image setting once for the type; a value of exactly "1" enables it,
        /// and any other value, or a missing value (default "0"), disables it.
        /// </summary>
        static ProcessUnit()
        {
            IsSnapCacheImage = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
        }

        public ProcessUnit()
        {
            // Created unsignaled; the IsCycleFinished assignment below signals it once.
            this._cacheEvent = new AutoResetEvent(false);

            // 每个Process初始时可以监发，必须初始为true
            this.IsCycleFinished = true;

            this._signalOutputItemsService = ServiceManager.Instance.GetService<ISignalOutputItemsService>();

            // Same key as the static flag but read per instance, so the add/remove gate is set
            // when the object is created.
            this._isProcessTriggerCacheImage = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
            this._processTriggerMaxCacheImages = ResourceManager.GetValue("FactoryDebug", "ProcessTriggerMaxCacheImages", 3);

            if (IsSnapCacheImage)
            {
                // Capacity comes from ProcessTriggerMaxCacheImages, and the queue is handed
                // RemoveImageInUse, the method that releases a list of hash codes.
                this._queueImageHashCodes = new QueueFixedLength<List<int>>(this.ProcessTriggerMaxCacheImages, RemoveImageInUse);
            }
        }

        protected bool IsProcessTriggerCacheImage => this._isProcessTriggerCacheImage;
        protected int ProcessTriggerMaxCacheImages => this._processTriggerMaxCacheImages;

        private bool _isCycleFinished;
        /// <summary>
        /// Readiness flag shared with the worker. Only a change from false to true signals the
        /// event, waking the worker to look at the queue again.
        /// </summary>
        public bool IsCycleFinished
        {
            get => this._isCycleFinished;
            set
            {
                // Assigning the current value again does nothing, so repeated true assignments
                // never add extra wake-ups.
                if (this._isCycleFinished != value)
                {
                    this._isCycleFinished = value;
                    if (this._isCycleFinished)
                    {
                        this._cacheEvent.Set();
                    }
                }
            }
        }

        protected ConcurrentQueue<List<SignalDataInfo>> QueueSignal => _queueSignal;

        public IAtom StartAtom { get; set; }

        private IList<IConnector> _connectors;
        public override IList<IConnector> Connectors
        {
            get => this._connectors;
            set => this._connectors = value;
        }

        /// <summary>
        /// Checks the start atom by id, then TotalAtoms. StartAtom must be set, since its Id is
        /// read first; Dispose nulls it.
        /// </summary>
        public override bool Contains(IAtom atom)
        {
            return StartAtom.Id == atom.Id || TotalAtoms.Contains(atom);
        }

        /// <summary>
        /// Same as the atom overload, but matches TotalAtoms by id only.
        /// </summary>
        public override bool Contains(string atomId)
        {
            return (StartAtom.Id == atomId) || (TotalAtoms.Any(x => x.Id == atomId));
        }

        protected override IAtom GetSignalAtom()
        {
            return Signal;
        }

        /// <summary>
        /// Registers every signal item id with its current value, common results first. The worker
        /// later only updates these entries by id.
        /// </summary>
        protected override void UpdateSignalOutputItems()
        {
            foreach (var item in Signal.CommonResultItems.Items)
            {
                _signalOutputItemsService.Add(item.Id, item.Value);
            }

            foreach (var item in Signal.OutputItems.Items)
            {
                _signalOutputItemsService.Add(item.Id, item.Value);
            }
        }

        /// <summary>
        /// Adds the signal and start atoms and links them as each other's only neighbour in the
        /// source and target maps.
        /// </summary>
        protected override void BuildSignalAndStartAtom()
        {
            AddAtom(this.Signal);
            AddAtom(StartAtom);

            // The start atom is run directly by the worker only when no connector from a
            // non-signal atom targets it; otherwise other atoms feeding it are expected to reach
            // it through the chain.
            if (Connectors.Where(x => x.TargetAtom?.Id == StartAtom.Id && !(x.SourceAtom is IAtomSignal)).Count() == 0)
            {
                ActionStartAtoms.Add(StartAtom);
            }

            DicSourceAtom.Add(Signal, new List<IAtom>() { StartAtom });
            DicTargetAtom.Add(StartAtom, new List<IAtom>() { Signal });
        }

        /// <summary>
        /// Re-subscribing after an unsubscribe keeps a repeated Start from attaching the handler
        /// twice.
        /// </summary>
        public override bool Start()
        {
            Signal.Triggered -= OnTriggered;
            Signal.Triggered += OnTriggered;

            IsRunning = true;

            // Incrementing the generation makes any older worker stop. The new worker blocks on
            // the worker lock until the old one exits, and then receives the event set that the
            // old worker makes on exit.
            ThreadManager.Create(
                $"Start Process<{Name}> Cache Signal",
                ExecutionThreadCacheSignal,
                Interlocked.Increment(ref _workerGeneration),
                ThreadPriority.Normal);

            return true;
        }

        /// <summary>
        /// Dequeues until the queue is empty and releases the image hashes of each dropped entry.
        /// </summary>
        protected void ClearConcurrentQueue()
        {
            while (this._queueSignal.TryDequeue(out var items))
            {
                this.RemoveImageInUse(this.GetImageHashCodes(items));
                items.Clear();
            }
        }

        /// <summary>
        /// Drops pending snapshots, stops accepting triggers and unblocks the atoms. The worker is
        /// not joined; it leaves its loop once IsRunning is seen as false after its current cycle
        /// or wait.
        /// </summary>
        public override bool Stop()
        {
            DateTime start = DateTime.Now;

            RunningLog.WriteInfo(VPModule.Instance, "ProcessUnit", $"Stop start.");

            // Done before IsRunning is cleared, so queued snapshots release their images instead
            // of being run.
            this.ClearConcurrentQueue();

            IsRunning = false;
            this.Signal.Triggered -= OnTriggered;
            foreach (IAtom item in Atoms)
            {
                // Every atom in Atoms must be an IRunAtom, since this cast throws otherwise; delay
                // atoms are stopped before their wait handle is released.
                var atom = (IRunAtom)item;

                if (atom is IAtomDelay atomDelay)
                {
                    atomDelay.Stop();
                }
                // Setting each atom's manual reset event releases anything blocked waiting on that
                // atom.
                atom.ManualResetEvent.Set();
            }

            if (IsSnapCacheImage)
            {
                // Empties the image hash queue, whose callback is RemoveImageInUse; it exists only
                // under this flag.
                _queueImageHashCodes.DequeueAll();
            }

            DateTime end = DateTime.Now;
            RunningLog.WriteInfo(VPModule.Instance, "ProcessUnit", $"Stop done time used={(end - start).TotalMilliseconds}.");

            return true;
        }

        /// <summary>
        /// Runs the base disposal first, then drops references and pending snapshots. Stop should
        /// precede it, since Dispose does not detach the trigger handler.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.Signal = null;
            this.ConnectorSignal = null;
            Connectors.Clear();
            this.ClearConcurrentQueue();
            this.StartAtom = null;

            if (IsSnapCacheImage)
            {
                this._queueImageHashCodes?.DequeueAll();
            }
        }

        /// <summary>
        /// Returns false if any enabled atom fails a check, but keeps going so every error is
        /// reported. Each atom's status is reset first and set to Error only by the failing checks
        /// below.
        /// </summary>
        public bool Validate()
        {
            #region Log

            var buildResultService = ServiceManager.Instance.GetService<IBuildResultService>();
            DateTime start = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Build, "ProcessUnit", $"Validate start.");
            }

            #endregion

            bool ret = true;

            IReferencedDataService referenceDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            var flowPage = (IFlowPageRetrival)ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage;

            foreach (var atom in this.TotalAtoms)
            {
                atom.Status = AtomStatus.None;

                // Disabled atoms keep the None status and are not checked at all.
                if (!atom.IsEnabled) continue;

                #region Branch

                var branchEnd = atom as IAtomBranchEnd;
                // Applies only to a branch end that has a branch start and is the target of a
                // connector.
                if (branchEnd != null && branchEnd.Start != null)
                {
                    // 分支出口有入口，并且连接
                    bool bConnected = Connectors.Any(x => x.TargetAtom.Id == branchEnd.Id);
                    if (bConnected)
                    {
                        var branchEndSetting = (AtomBranchEndSetting)branchEnd.Setting;
                        // Default branches are ignored on both sides. For example, a start with 3
                        // nodes, 1 of them default, gives 2, and this must equal the non-default
                        // branches in the end's setting.
                        int nodesCount = branchEnd.Start.Nodes.Where(x => x.ConditionInfo.IsDefault == false).Count();
                        // Setting的Branch及DefaultBranch必须与ParallelStart一致
                        int branchsCount = branchEndSetting.Branches.Where(x => x.BranchNode.ConditionInfo.IsDefault == false).Count();
                        if (nodesCount != branchsCount)
                        {
                            var error = string.Format(TranslateHelper.Translate("Message.Connect.BranchEndNotConnectedToAllBranchNode"),
                                atom.DisplayName, "null");
                            buildResultService.Add(atom, InfoType.Error, error);

                            Logger.WriteLineError(error);

                            ret = false;
                            atom.Status = AtomStatus.Error;
                            continue;
                        }
                    }
                }

                #endregion Branch

                // When the atom's own validation fails, no status is set here; the remaining
                // reference checks for that atom are skipped.
                if (!atom.Validate())
                {
                    ret = false;
                    continue;
                }

                // Branch ends and atoms without settings have no references to check.
                if (atom is IAtomBranchEnd) continue;

                if (atom.Setting == null) continue;

                // Only atoms with reference sources, groups and algorithm containers go on to the
                // reference checks.
                if (atom.Setting.RefSources.Count > 0
                    || (atom is IAtomGroup)
                    || (atom is IAtomAlgoCntr))
                {
                    IList<IAtom> preAtoms = GetPreAtoms(atom, flowPage);

                    // For flow atoms the predecessor list is rebuilt from the direct incoming
                    // connectors, skipping branch-node sources and removing duplicates.
                    if (atom is IAtomFlow)
                    {
                        // 分支会插入一个不存在的虚拟 Node
                        preAtoms = flowPage.GetPreConnectors(atom, false)
                           .Where(x => !(x.SourceAtom is IAtomBranchNode))
                           .Select(x => x.SourceAtom).Distinct().ToList();
                    }

                    var groupAtom = atom as IAtomGroup;
                    // A failed group check marks the atom as an error without adding a build
                    // result. The group then still goes through the per-reference checks in the
                    // else branch below, since that branch is taken by any atom that is not an
                    // algorithm container.
                    if (groupAtom != null)
                    {
                        string atomError = "";
                        if (groupAtom.ReferenceDataValidata(preAtoms, out atomError) == false)
                        {
                            atom.Status = AtomStatus.Error;
                            ret = false;
                        }

                    }

                    var algoAtom = atom as IAtomAlgoCntr;
                    if (algoAtom != null)
                    {
                        // PreStart runs before the container's reference validation.
                        algoAtom.PreStart();

                        string atomError = "";
                        if (algoAtom.ReferenceDataValidata(preAtoms, out atomError) == false)
                        {
                            // This error is added to the build results through the main
                            // dispatcher, unlike the other errors here, which are added directly.
                            ServiceManager.MainDispatcher.Invoke(() => buildResultService.Add(atom, InfoType.Error, atomError));

                            Logger.WriteLineError(atomError);

                            atom.Status = AtomStatus.Error;

                            ret = false;
                            continue;
                        }
                    }
                    else
                    {
                        // Checks each reference by the kind of its source id; other id kinds pass
                        // without a check.
                        foreach (var referenceInfo in ((InputSettingBase)atom.Setting).GetRefSources().Values)
                        {
                            IdType type = IDHelper.GetIdType(referenceInfo.SourceId);
                            switch (type)
                            {
                                case IdType.Atom:
                                    {
                                        string atomId;
                                        // An atom reference must name one of the predecessor atoms
                                        // found above, matched by the parent id extracted from the
                                        // source id.
                                        IDHelper.ExtractParentId(referenceInfo.SourceId, out atomId);
                                        var executionAtom = preAtoms.FirstOrDefault(x => (x.Id == atomId));
                                        if (executionAtom == null)
                                        {
                                            string message = "";
                                            // If the translated text cannot be formatted, the
                                            // extra message stays empty and only the base error is
                                            // reported.
                                            try
                                            {
                                                message = String.Format(TranslateHelper.Translate("ProcessUnit.Valid.CannotFindPreAtoms"),
                                                atom.DisplayName, atomId);
                                            }
                                            catch { }
                                            var error = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, (string.IsNullOrEmpty(referenceInfo.Info) ? ("null") : TranslateHelper.Translate(referenceInfo.Info)))}" + message;
                                            buildResultService.Add(atom, InfoType.Error, error);

                                            Logger.WriteLineError(error);
                                            ret = false;
                                            atom.Status = AtomStatus.Error;
                                            // Inside the switch this continues the loop over
                                            // references, not over atoms, so the remaining
                                            // references of the same atom are still checked.
                                            continue;
                                        }

                                        // A predecessor is found but must also expose the
                                        // referenced item among its output items or common
                                        // results; otherwise the reference counts as broken.
                                        if (executionAtom.OutputItems.ContainsById(referenceInfo.SourceId)
                                            || executionAtom.CommonResultItems.ContainsById(referenceInfo.SourceId))
                                        {
                                            continue;
                                        }

                                        var error1 = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, (string.IsNullOrEmpty(referenceInfo.Info) ? ("null") : TranslateHelper.Translate(referenceInfo.Info)))}";
                                        buildResultService.Add(atom, InfoType.Error, error1);

                                        Logger.WriteLineError(error1);

                                        ret = false;
                                        atom.Status = AtomStatus.Error;
                                    }
                                    break;
                                case IdType.ParaInput:
                                case IdType.ParaOutput:
                                    {
                                        // Parameter references only need to exist in the
                                        // referenced data service.
                                        if (!referenceDataService.Contains(referenceInfo.SourceId))
                                        {
                                            var paraLoseError = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, (string.IsNullOrEmpty(referenceInfo.Info) ? ("null") : TranslateHelper.Translate(referenceInfo.Info)))}";
                                            buildResultService.Add(atom, InfoType.Error, paraLoseError);

                                            Logger.WriteLineError(paraLoseError);

                                            ret = false;
                                            atom.Status = AtomStatus.Error;
                                        }
                                    }
                                    break;
                                case IdType.GroupInput:
                                    {
                                        // A group input must exist in the referenced data service,
                                        // and also belong to the atom's own group, as checked
                                        // below.
                                        if (!referenceDataService.Contains(referenceInfo.SourceId))
                                        {
                                            if (!string.IsNullOrEmpty(referenceInfo.Info))
                                            {
                                                TranslateHelper.Translate(referenceInfo.Info);
                                            }

                                            var groupLoseError = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName,
                                                TranslateHelper.Translate("ErrorList.Build.GroupInputLose") + " ID : " + referenceInfo.SourceId + " ; Info : " + referenceInfo.Info)}";
                                            buildResultService.Add(atom, InfoType.Error, groupLoseError);

                                            Logger.WriteLineError(groupLoseError);

                                            ret = false;
                                            atom.Status = AtomStatus.Error;
                                        }

                                        // IF所属的分组必须与当前分组一致
                                        string atomId = atom.Id;
                                        // The atom id must split on '-' into two parts, and the
                                        // source id must split on '_' into four. For example, atom
                                        // "ATOM_G1-5" gives "G1" after removing "ATOM_", and
                                        // source "A_G1_B_C" gives "G1" as its second part, so they
                                        // match.
                                        var strs = atomId.Split('-');
                                        if (strs.Length == 2)
                                        {
                                            var referStrs = referenceInfo.SourceId.Split('_');
                                            if (referStrs.Length == 4)
                                            {
                                                string referAtomId = referStrs[1];
                                                string currentAtomId = strs[0].Replace("ATOM_", "");
                                                // A different group part is reported with both the
                                                // source id and the atom's group part.
                                                if (referAtomId != currentAtomId)
                                                {
                                                    if (!string.IsNullOrEmpty(referenceInfo.Info))
                                                    {
                                                        TranslateHelper.Translate(referenceInfo.Info);
                                                    }

                                                    var groupLoseError = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName,
                                                TranslateHelper.Translate("ErrorList.Build.GroupIdNotMatch") + " Group input : " + referenceInfo.SourceId + " ; Current Group : " + strs[0] + " ")}";
                                                    buildResultService.Add(atom, InfoType.Error, groupLoseError);

                                                    Logger.WriteLineError(groupLoseError);

                                                    ret = false;
                                                    atom.Status = AtomStatus.Error;
                                                }
                                            }
                                            else
                                            {
                                                // A source id that does not split into four parts is
                                                // reported as an unknown group input id.
                                                var groupIdError = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName,
                                                TranslateHelper.Translate("ErrorList.Build.UnknowGroupInputID") + " Group input : " + referenceInfo.SourceId)}";
                                                buildResultService.Add(atom, InfoType.Error, groupIdError);

                                                Logger.WriteLineError(groupIdError);

                                                ret = false;
                                                atom.Status = AtomStatus.Error;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(referenceInfo.Info))
                                            {
                                                TranslateHelper.Translate(referenceInfo.Info);
                                            }

                                            // An atom id without exactly one '-' means the atom is
                                            // not a group member, so it may not reference a group
                                            // input.
                                            var groupLoseError = $"{String.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName,
                                                TranslateHelper.Translate("ErrorList.Build.AtomNotGroupAtom") + " Atom ID : " + atomId + " ; ID : " + referenceInfo.SourceId + " ; Info : " + referenceInfo.Info)}";
                                            buildResultService.Add(atom, InfoType.Error, groupLoseError);

                                            Logger.WriteLineError(groupLoseError);

                                            ret = false;
                                            atom.Status = AtomStatus.Error;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            #region Log

            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime end = DateTime.Now;
                RunningLog.WriteDebug(VPModule.Build, "ProcessUnit", $"Validate done timeused={(end - start).TotalMilliseconds}ms.");
            }

            #endregion

            // True only if no check above cleared the flag.
            return ret;
        }
    }
}
