/*
 * Builds runnable processes from the main flow page and starts and stops them in a fixed order.
 * Prebuild turns each enabled signal into one process unit per outgoing connector. Start then
 * validates and starts, in order: initialize signals, flow queue and summary signals, main-page
 * atoms, flow processes, initialize processes (waited on through a dedicated task manager), and
 * then the remaining processes and signals. Stop stops signals, groups and processes, runs
 * uninitialize processes on background tasks, and then resets the service. Start, Stop and the
 * deferred reset all take the same run lock, and _startCount lets a deferred reset skip itself if
 * Start ran again in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Process;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public class ProcessSetService
    {
        private IFlowPageService _flowPageService;
        private ISignalOutputItemsService _signalOutputItemsService;

        /// <summary>
        /// Created lazily by Instance and held for the life of the process.
        /// </summary>
        private static ProcessSetService instance = null;
        private static readonly object _lockObj = new object();
        /// <summary>
        /// Serializes Start, Stop and the deferred reset task that Stop queues, so a build and a
        /// teardown never overlap.
        /// </summary>
        private static readonly object _runLockObj = new object();

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check keeps two racing threads from both constructing one.
        /// </summary>
        public static ProcessSetService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(_lockObj)
                    {
                        if (instance == null)
                            instance = new ProcessSetService();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Reset
        /// </summary>
        private void Reset()
        {
            // Clears the signals collected by the last Prebuild and the signal output items,
            // empties the process set, then cancels and closes every task manager still held in
            // the container.
            _signals.Clear();
            _signalOutputItemsService.Clear();

            ProcessSet.Reset();
            foreach (var taskManager in TaskManagerContainer.Instance.Values)
            {
                taskManager.CancelAllTasks();
                taskManager.Close();
                Logger.ForceWriteLine("Task manager Thread {0} is finished", taskManager.Name);
                RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"Task manager Thread {taskManager.Name} is finished.");
            }
        }

        /// <summary>
        /// Assigned once in the constructor, so the same process set is reused across runs and only
        /// its contents are reset.
        /// </summary>
        public IProcessSet ProcessSet
        {
            get;
        }

        private ProcessSetService()
        {
            ProcessSet = new ProcessSet();
            // Services are fetched once here, so they must be registered before Instance is first
            // read.
            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            _signalOutputItemsService = ServiceManager.Instance.GetService<ISignalOutputItemsService>();
        }

        /// <summary>
        /// Enabled signals that produced at least one process in the last Prebuild; Start and
        /// StartToBeContinue choose from this list by signal type.
        /// </summary>
        private List<IAtomSignal> _signals = new List<IAtomSignal>();
        /// <summary>
        /// Bumped on every Start; Stop captures it so its deferred Reset does nothing if a newer
        /// Start happened before that task ran.
        /// </summary>
        private int _startCount;

        /// <summary>
        /// Prebuild
        /// </summary>
        private void Prebuild()
        {
            RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.3-Prebuild start.");
            DateTime startTime = DateTime.Now;
            // Reset runs first so processes and signals from an earlier run do not pile up with
            // the new ones.
            Reset();

            //generate specific process
            foreach (var atom in _flowPageService.FlowPageSet.MainPage.Atoms)
            {
                atom.ResetStatus();
            }
            RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.4-Prebuild ResetStatus.");

            var page = _flowPageService.FlowPageSet.MainPage;
            int iNum = 0;
            // Each enabled signal yields one process per connector leaving it; a signal named "A"
            // with two outgoing connectors gives processes "A_0" and "A_1".
            foreach (var signal in page.Signals)
            {
                if (signal.IsEnabled)
                {
                    var connectors = page.Connectors.Where(x => signal.Id == x.SourceAtom.Id);
                    int newProcessCount = 0;
                    foreach (var connector in connectors)
                    {
                        var startAtom = connector.TargetAtom;
           
                        ProcessUnit newProcess = new ProcessUnit()
                        {
                            Name = string.Format("{0}_{1}", signal.DisplayName, newProcessCount),
                            Signal = signal,
                            StartAtom = startAtom,
                            ConnectorSignal = (IConnectorSignal)connector
                        };
                        // Connectors must be set before PreBuild, which receives the page as well.
                        newProcess.Connectors = page.GetRelevantConnectors(startAtom);
                        newProcess.PreBuild(page);
                        ProcessSet.ProcessUnits.Add(newProcess);
                        newProcessCount++;
                    }

                    // A signal with no outgoing connector is left out of _signals, so Start never
                    // starts it.
                    if (newProcessCount > 0)
                    {
                        _signals.Add(signal);
                        if (signal is IAtomFlow atomFlow)
                        {
                            atomFlow.Refresh();
                        }
                    }
                    // Counts every enabled signal, including those without processes, and is used
                    // only for log numbering.
                    iNum++;

                    RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.4.{iNum}-Prebuild process(signal is {signal.DisplayName}) prebuild done.");
                }
            }
            DateTime endTime = DateTime.Now;
            RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.5-Prebuild done timeused={(endTime - startTime).TotalMilliseconds}ms.");
        }

        /// <summary>
        /// Start
        /// </summary>
        /// <returns></returns>
        public bool Start(Action startAction, Action finishAction, out bool isValid)
        {
            lock (_runLockObj)
            {
                DateTime startTime = DateTime.Now;
                RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.2-Starting zalnovio.");
                _startCount++;
                TaskManagerContainer.Instance.Clear();
                // Prebuild runs under the run lock, so the process set cannot be rebuilt while
                // Stop is tearing it down.
                Prebuild();
                bool isSuccess = true;

                // If validation fails, nothing is started, neither startAction nor finishAction is
                // called, and the method returns true; callers must check isValid.
                isValid = Validate();
                if (isValid)
                {
                    // A lazy query that is evaluated again at each use: in Count, in the loops,
                    // inside the background task and in the finally block.
                    var initialProcesses = ProcessSet.ProcessUnits.Where(x => x.Signal is IAtomInitialize);
                    try
                    {
                        startAction.Invoke();
                        var initialSignals = _signals.Where(x => x is IAtomInitialize);
                        // A failed start only clears isSuccess; the remaining signals are still
                        // started.
                        foreach (var initialSignal in initialSignals)
                        {
                            if (!initialSignal.Start())
                            {
                                isSuccess = false;
                            }
                        }
                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.8-Start AtomInitialize signal done.");
                        var flowSignals = _signals.Where(x => x is IAtomFlowQueue || x is IAtomFlowSummary);
                        foreach (var flowSignal in flowSignals)
                        {
                            if (!flowSignal.Start())
                            {
                                isSuccess = false;
                            }
                        }
                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.9-Start Flow signal done.");

                        // Every main-page atom is read as IRunAtom, has its status reset again,
                        // and is started if it is a delay atom.
                        foreach (var item in _flowPageService.FlowPageSet.MainPage.Atoms)
                        {
                            var atom = item as IRunAtom;
                            atom.ResetStatus();
                            if (atom is IAtomDelay delayAtom)
                            {
                                delayAtom.Start();
                            }
                        }
                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.10-Start main page atoms done.");
                        // Flow processes start after the atoms are reset and before any initialize
                        // or ordinary process.
                        var flowProcesses = ProcessSet.ProcessUnits.Where(x => x.Signal is IAtomFlowQueue || x.Signal is IAtomFlowSummary);
                        foreach (var flowProcess in flowProcesses)
                        {
                            if (!flowProcess.Start())
                            {
                                isSuccess = false;
                            }
                        }
                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.11-Start Flow signal process done.");

                        // Initialize processes are started, then their signals are triggered on
                        // the initialize task manager, and Start blocks until the processes finish
                        // a cycle.
                        if (initialProcesses.Count() > 0)
                        {
                            ServiceManager.Instance.GetService<IWizardManager>().UpdateMessage(TranslateHelper.Translate("ProcessSetService.StartInitialSignal") ?? "");
                            foreach (var initialProcess in initialProcesses)
                            {
                                if (!initialProcess.Start())
                                {
                                    isSuccess = false;
                                }
                            }

                            var taskManager = ServiceManager.Instance.GetService<ITaskManagerFactory>().GetTaskManager(TaskNameInitialize);
                            // Tasks still queued from an earlier run are cancelled before the
                            // initialize task is added.
                            taskManager.CancelAllTasks();

                            var tempEvent = new ManualResetEvent(false);
                            // IsCycleFinished is cleared before the signals are triggered, so a
                            // flag left over from an earlier cycle is not taken as completion; the
                            // loop then polls every 10 ms.
                            taskManager.StartNewTaskProxy(TaskNameInitialize, () =>
                            {
                                foreach (var initialProcess in initialProcesses)
                                {
                                    initialProcess.IsCycleFinished = false;
                                }
                                tempEvent.Set();
                                foreach (var initialSignal in initialSignals)
                                {
                                    initialSignal.Trigger();
                                }

                                while (initialProcesses.Any(i => !i.IsCycleFinished))
                                {
                                    // 循环等待, 光预热用
                                    Thread.Sleep(10);
                                }
                            }).Wait();
                            // Waits up to 1000 ms for the task to have set the event; if it did,
                            // StartToBeContinue is queued on the same task manager, and otherwise
                            // it runs here.
                            if (tempEvent.WaitOne(1000))
                            {
                                taskManager.StartNewTaskProxy(TaskNameInitialize, StartToBeContinue);
                            }
                            else
                            {
                                StartToBeContinue(); // 未响应不管了，避免后续状态未生效
                            }                            
                        }
                        else
                        {
                            StartToBeContinue();
                        }

                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.12-Start signal AtomInitialize done.");

                        // Except uses default equality and also drops duplicates, leaving only the
                        // processes that are neither flow nor initialize processes.
                        var processesExceptInitialAndFlow = ProcessSet.ProcessUnits.Except(flowProcesses).Except(initialProcesses);
                        var processIdx = 0;
                        foreach (var process in processesExceptInitialAndFlow)
                        {
                            if (!process.Start())
                            {
                                isSuccess = false;
                            }
                            processIdx++;
                            // The logged isStart is the running overall result, not the result for
                            // this process alone.
                            RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.12.{processIdx}-Start proces {process.Name}, isStart={isSuccess}.");
                        }
                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.13-Start proces except AtomInitialize or flow done.");

                        // Ordinary signals start last, after every process is running.
                        var signalExceptinitialAndFlow = _signals.Except(initialSignals).Except(flowSignals);
                        foreach (var signal in signalExceptinitialAndFlow)
                        {
                            if (!signal.Start())
                            {
                                isSuccess = false;
                            }
                        }
                        RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.14-Start signal except AtomInitialize or flow done.");
                    }
                    finally
                    {
                        // Runs even if a start step throws; with initialize processes present,
                        // finishAction is queued on the initialize task manager instead of being
                        // invoked directly.
                        if (initialProcesses.Count() > 0)
                        {
                            var taskManager = ServiceManager.Instance.GetService<ITaskManagerFactory>().GetTaskManager(TaskNameInitialize);
                            taskManager.StartNewTaskProxy("OK", finishAction);
                        }
                        else
                        {
                            finishAction.Invoke();
                        }
                    }
                }
                DateTime endTime = DateTime.Now;
                RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.15-Start zalnovio done timeused={(endTime - startTime).TotalMilliseconds}ms.");

                return isSuccess;
            }
        }

        private const string TaskNameInitialize = "ProcessInitialize";
        private const string TaskNameUnInitialize = "ProcessUnInitialize";

        /// <summary>
        /// Resumes timer signals and then stops the initialize processes, so initialization runs
        /// only once per Start.
        /// </summary>
        private void StartToBeContinue()
        {
            foreach (var signal in _signals)
            {
                if (signal is IAtomTimer timetSignal)
                {
                    timetSignal.Resume();
                }
            }

            var initialProcesses = ProcessSet.ProcessUnits.Where(x => x.Signal is IAtomInitialize).ToList();
            foreach (var initialProcess in initialProcesses)
            {
                initialProcess.Stop();
            }
        }

        /// <summary>
        /// Stop
        /// </summary>
        /// <returns></returns>
        public bool Stop(Action finishAction)
        {
            lock (_runLockObj)
            {
                DateTime startTime = DateTime.Now;
                RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"Stoping zalnovio.");

                // Holds the processes whose signal is IAtomUnInitialize; they are kept out of the
                // general stop so they can still run their teardown cycle.
                var initialProcesses = ProcessSet.ProcessUnits.Where(x => (x.Signal is IAtomUnInitialize)).ToList();
                bool isSuccess = true;
                try
                {
                    // Stops every signal on the main page, not only those collected in _signals.
                    foreach (var signal in _flowPageService.FlowPageSet.MainPage.Signals)
                    {
                        if (!signal.Stop())
                        {
                            isSuccess = false;
                        }
                    }

                    foreach (var atom in _flowPageService.FlowPageSet.MainPage.Atoms)
                    {
                        if (atom is IAtomGroup atomGroup)
                        {
                            atomGroup.Stop();
                        }
                    }

                    foreach (var process in ProcessSet.ProcessUnits.Where(x => !(x.Signal is IAtomUnInitialize)).ToList())
                    {
                        if (!process.Stop())
                        {
                            isSuccess = false;
                        }
                    }

                    // For each uninitialize process, a task clears its cycle flag, signals the
                    // event, triggers every uninitialize signal, waits in 10 ms steps for the
                    // cycle to finish, and then stops the process.
                    if (initialProcesses.Count > 0)
                    {
                        var taskManager = ServiceManager.Instance.GetService<ITaskManagerFactory>().GetTaskManager(TaskNameUnInitialize);
                        taskManager.CancelAllTasks();

                        // One event is shared by all the tasks and never reset, so once the first
                        // task sets it, later waits return at once.
                        var tempEvent = new System.Threading.ManualResetEvent(false);
                        foreach (var initialProcess in initialProcesses)
                        {
                            taskManager.StartNewTaskProxy(TaskNameUnInitialize, () =>
                            {
                                initialProcess.IsCycleFinished = false;
                                tempEvent.Set();
                                var unintialSignals = _signals.Where(x => (x is IAtomUnInitialize)).ToList();
                                foreach (var atomSignal in unintialSignals)
                                {
                                    atomSignal.Trigger();
                                }

                                while (!initialProcess.IsCycleFinished)
                                {
                                    // 循环等待, 光预热用
                                    Thread.Sleep(10);
                                }
                                initialProcess.Stop();
                            });
                            // Waits up to 1000 ms only for the task to begin, not for it to
                            // finish; on timeout the process is stopped here.
                            if (!tempEvent.WaitOne(1000))
                            {
                                initialProcess.Stop(); // 未及时收到响应, 强制Stop
                            }                            
                        }
                    }
                }
                finally
                {
                    // With uninitialize processes present, Reset and finishAction run on a queued
                    // task instead; Reset happens only if the captured start count still matches,
                    // so a Start issued meanwhile is not undone, but finishAction is called in
                    // either case.
                    if (initialProcesses.Count > 0)
                    {
                        var taskManager = ServiceManager.Instance.GetService<ITaskManagerFactory>().GetTaskManager(TaskNameUnInitialize);
                        var startCount = _startCount;
                        taskManager.StartNewTaskProxy("Reset", () =>
                        {
                            lock (_runLockObj)
                            {
                                if (startCount == _startCount)
                                {
                                    Reset();
                                }
                            }

                            finishAction.Invoke();
                        });
                    }
                    else
                    {
                        Reset();
                        finishAction.Invoke();
                    }
                }

                DateTime endTime = DateTime.Now;
                RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"Stop zalnovio done timeused={(endTime - startTime).TotalMilliseconds}ms.");

                return isSuccess;
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            DateTime startTime = DateTime.Now;
            bool isSucc = true;
            var buildResultService = ServiceManager.Instance.GetService<IBuildResultService>();
            // The build result service is reset synchronously on the main dispatcher, so this call
            // blocks until the UI thread has run it.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                buildResultService.Reset();
            });
            int iNum = 0;
            foreach (var process in ProcessSet.ProcessUnits)
            {
                if (!process.Validate())
                {
                    isSucc = false;
                }
                iNum++;
                RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.6.{iNum}-Validate Process {process.Name} done.");
            }
            DateTime endTime = DateTime.Now;
            RunningLog.WriteInfo(Core.Enums.VPModule.None, nameof(ProcessSetService), $"ZalnovioStart.7-ZALNOVIO Validate timeused={(endTime - startTime).TotalMilliseconds}ms.");

            return isSucc;
        }
    }
    
}
