/*
 * Collects the time each named step used and passes it to listeners on a background thread. Add
 * queues a timing only while Valid is set and the name is one of the selected items. The first
 * queued item starts a display thread that takes one entry about every 30 ms, writes the time into
 * the matching selected item and raises Changed. GetProcessItems separately builds the tree of
 * items a caller can choose from, and Reset stops the thread and clears the queue and selection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Process;

namespace DALMELIO.Services.Zalnovio
{
    public class CTAnalysisService : ICTAnalysisService, IResetService
    {
        #region constant
        #endregion

        #region fields
        /// <summary>
        /// Filled by the calling thread and drained by the display thread, hence the concurrent
        /// queue.
        /// </summary>
        private ConcurrentQueue<KeyValuePair<string, double>> _cTInfoQueue = new ConcurrentQueue<KeyValuePair<string, double>>();
        private Thread mDisplayThread;
        private IDictionary<string, ICTAnalysisInfo> _selectedItems = new Dictionary<string,ICTAnalysisInfo>();
        /// <summary>
        /// Cleared by Reset so the display loop exits; Enqueue sets it again before starting a new
        /// thread.
        /// </summary>
        private bool _isRunning = true;
        private bool _valid;
        #endregion

        #region properties
        public bool Valid
        {
            get
            {return _valid;}
            set
            {_valid = value;}
        }

        /// <summary>
        /// Write-only and stores the caller's dictionary by reference, so Reset's Clear empties
        /// that same dictionary object.
        /// </summary>
        public IDictionary<string,ICTAnalysisInfo> SelectedItems 
        {
            set { _selectedItems = value; }
        }

        #endregion

        #region events

        public event EventHandler<ICTAnalysisInfo> Changed;

        #endregion

        #region constructor and destructor
        #endregion

        #region delegate and event handlers
        #endregion

        #region methods

        public void Add(string name, double timeUsed)
        {
            if (_valid && _selectedItems.ContainsKey(name))
            { 
                this.Enqueue(new KeyValuePair<string, double>(name, timeUsed));
            }
        }

        /// <summary>
        /// Builds a fresh tree on each read: one node per process unit, a child per time-consuming
        /// atom, and for an atom that is also an IAtomGroup, a grandchild per active time-consuming
        /// atom inside it; non-timed atoms and their contents are left out.
        /// </summary>
        public IList<ICTAnalysisInfo> GetProcessItems
        {
            get
            {
                var processsItems = new List<ICTAnalysisInfo>();
                //add tree item
                var newSet = ProcessSetService.Instance.ProcessSet;
                foreach (ProcessUnit item in newSet.ProcessUnits)
                {                    
                    ICTAnalysisInfo cTAnalysisInfo =  this.CreateCTAnalysisInfo(item.Name,item.Name);
                    foreach(IAtom atom in item.Atoms)
                    {
                        if (atom is ITimeConsuming)
                        {
                            ICTAnalysisInfo cTwe = this.CreateCTAnalysisInfo(atom.Name, atom.DisplayName);
                            cTAnalysisInfo.Children.Add(cTwe);
                            if (atom is IAtomGroup agp)
                            {
                                foreach (IAtom atomInGroup in agp.GetActiveAtoms())
                                {
                                    if (atomInGroup is ITimeConsuming)
                                    {
                                        ICTAnalysisInfo cTi = this.CreateCTAnalysisInfo(atomInGroup.Name, atomInGroup.DisplayName);
                                        cTwe.Children.Add(cTi);
                                    }
                                }
                            }
                        }
                    }
                    processsItems.Add(cTAnalysisInfo);
                }
                return processsItems;
            }
        }

        public void Reset()
        {            
            // Valid is turned off first so that Enqueue stops adding to the queue while it is
            // being emptied.
            Valid = false;
            this._isRunning = false;
            this.ClearQueue();
            this._selectedItems.Clear();
            // Setting the thread to null both ends the loop in GetCTInfo, which checks that it is
            // still the current display thread, and lets the next Enqueue start a new one.
            mDisplayThread = null;
        }

        private void ClearQueue()
        {
            while (!this._cTInfoQueue.IsEmpty)
            {
                this._cTInfoQueue.TryDequeue(out var _);
            }
        }

        /// <summary>
        /// Valid is checked again here, so an item that passed Add's check but arrives after Reset
        /// is dropped.
        /// </summary>
        private void Enqueue(KeyValuePair<string,double> cTInfo)
        {
            if (!Valid) return;
            this._cTInfoQueue.Enqueue(cTInfo);

            if (this.mDisplayThread == null)
            {
                _isRunning = true;
                Logger.ForceWriteLine($"Create Thread [{nameof(CTAnalysisService)}] {nameof(GetCTInfo)}, {nameof(Enqueue)}  >>>> started");
                this.mDisplayThread = new Thread(GetCTInfo);
                this.mDisplayThread.IsBackground = true;
                this.mDisplayThread.Start();
                Logger.ForceWriteLine($"Create Thread [{nameof(CTAnalysisService)}] {nameof(GetCTInfo)}, {nameof(Enqueue)}  >>>> done");
            }
        }

        /// <summary>
        /// Handles at most one queued timing per pass with a 30 ms sleep, so a burst of 100 timings
        /// takes about 3 seconds to pass on. Changed is raised on this background thread with a
        /// null sender.
        /// </summary>
        private void GetCTInfo()
        {
            // The identity check ends an older thread once Reset or a later Enqueue has replaced
            // mDisplayThread.
            while (_isRunning && this.mDisplayThread == Thread.CurrentThread)
            {
                try
                {
                    // A timing whose name was removed from the selection after it was queued is
                    // dequeued and dropped.
                    if(this._cTInfoQueue.TryDequeue(out var currentInfo) && _selectedItems.ContainsKey(currentInfo.Key))
                    {
                        var cTAnalysisInfo = this._selectedItems[currentInfo.Key];
                        cTAnalysisInfo.TimeUsed = currentInfo.Value;
                        Changed?.Invoke(null, cTAnalysisInfo);                       
                    }
                }
                catch(Exception ex)
                {
                    // Errors, including those thrown by Changed handlers, are logged and the loop
                    // keeps running.
                    Logger.WriteLineError($"{nameof(CTAnalysisService)} {nameof(GetCTInfo)} Error:  {ex?.ToString()}");
                }
                Thread.Sleep(30);
            }
        }

        private ICTAnalysisInfo CreateCTAnalysisInfo(string name, string displayName)
        {
            return new DALMELIO.Services.Zalnovio.CTAnalysis.CTAnalysisInfo()
            {
                Name = name,
                DisplayName = displayName
            };
        }
        #endregion
    }
}
