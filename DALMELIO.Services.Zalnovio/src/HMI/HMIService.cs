/*
 * Holds the HMI state that other HMI code reads: the window set, the current window, a runtime
 * flag, the clipping switch for moves and a cache of window view models by id. Entering runtime,
 * closing runtime and drag state are only announced through events, and subscribers do the actual
 * work.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class HMIService : IHMIService, IResetService
    {
        private bool _isRuntime;

        public event EventHandler<bool> RuntimeStatusChanged;
        public event EventHandler EnterRuntimeDirectlyEventHandler;
        public event EventHandler CloseRuntimeEventHandler;
        public event EventHandler<bool> DragingEventHandler;

        public IHMIWindowSet HMIWindowSet { get; }

        public IHMIWindow CurrentWindow { get; set; }

        /// <summary>
        /// The event fires only on a real change, so setting the same value twice notifies once.
        /// </summary>
        public bool IsRuntime
        {
            get => _isRuntime;
            set
            {
                if (_isRuntime != value)
                {
                    _isRuntime = value;
                    RuntimeStatusChanged?.Invoke(this, value);
                }
            }
        }

        public System.Collections.Generic.IDictionary<string, object> HMIWindowVMCache { get; set; }

        /// <summary>
        /// The HMI move controller reads this switch; true keeps dragged groups inside the range it
        /// is given.
        /// </summary>
        public bool ClipToBounds { get; set; } = true;

        public HMIService()
        {
            HMIWindowSet = new HMIWindowSet();
        }

        /// <summary>
        /// The flag is cleared through the field, so RuntimeStatusChanged is not raised.
        /// CurrentWindow is taken from MainWindow before the window set's own Reset runs. The cast
        /// relies on the set being the HMIWindowSet that the constructor creates.
        /// </summary>
        public void Reset()
        {
            _isRuntime = false;
            CurrentWindow = this.HMIWindowSet.MainWindow;
            (this.HMIWindowSet as HMIWindowSet).Reset();
        }

        public void EnterRuntimeDirectly()
        {
            // This event is raised with a null sender and null arguments, while the runtime and
            // drag events pass this service as the sender.
            EnterRuntimeDirectlyEventHandler?.Invoke(null, null);
        }

        public void SetDragState(bool draging)
        {
            DragingEventHandler?.Invoke(this, draging);
        }

        public void CloseRuntime()
        {
            CloseRuntimeEventHandler?.Invoke(null, null);
        }

        /// <summary>
        /// The windows are disposed and the cache is emptied, but the window set object and
        /// CurrentWindow are left as they are.
        /// </summary>
        public void Close()
        {
            this.HMIWindowSet.MainWindow?.Dispose();
            if (this.HMIWindowSet.ChildWindows != null)
            {
                foreach (var item in this.HMIWindowSet.ChildWindows)
                {
                    item.Dispose();
                }
            }
            HMIWindowVMCache?.Clear();
        }

        /// <summary>
        /// The cache is created on the first add. A later add with an existing id is ignored, so
        /// the first view model stored for that id stays.
        /// </summary>
        public void AddHMIWindowVMCache(string id, object windowVMCache)
        {
            if (this.HMIWindowVMCache == null)
            {
                this.HMIWindowVMCache = new System.Collections.Generic.Dictionary<string, object>();
            }
            if (!this.HMIWindowVMCache.ContainsKey(id))
            {
                this.HMIWindowVMCache.Add(id, windowVMCache);
            }
        }

        public void RemoveHMIWindowVMCache(string id)
        {
            // Removing an id that is not cached, or removing before anything was added, does
            // nothing.
            if (this.HMIWindowVMCache!=null&&this.HMIWindowVMCache.ContainsKey(id))
            {
                this.HMIWindowVMCache.Remove(id);
            }
        }
    }
}
