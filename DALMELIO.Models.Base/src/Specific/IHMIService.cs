/*
 * Declares the HMI window host: the window set, a settable current window, a string-keyed cache of
 * window view models, runtime and clip flags, and events for runtime status, direct runtime entry,
 * runtime close and dragging.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Models.Base.Specific
{
    public interface IHMIService : IResetService
    {
        event EventHandler<bool> RuntimeStatusChanged;

        event EventHandler EnterRuntimeDirectlyEventHandler;

        event EventHandler CloseRuntimeEventHandler;

        event EventHandler<bool> DragingEventHandler;

        IHMIWindowSet HMIWindowSet { get; }

        IHMIWindow CurrentWindow { get; set; }

        /// <summary>
        /// The cache is exposed as a mutable IDictionary next to the Add and Remove methods, so
        /// entries can change through either path.
        /// </summary>
        IDictionary<string, object> HMIWindowVMCache { get; }

        bool IsRuntime { get; set; }

        bool ClipToBounds { get; set; }

        void EnterRuntimeDirectly();

        void SetDragState(bool draging);

        void AddHMIWindowVMCache(string id, object windowVMCache);

        void RemoveHMIWindowVMCache(string id);

        void CloseRuntime();

        void Close();
    }
}
