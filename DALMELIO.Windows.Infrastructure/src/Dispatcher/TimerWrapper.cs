using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    /// <summary>
    /// Exposes a DispatcherTimer through IDispatcherTimer while still giving access to the timer as
    /// Control.
    /// </summary>
    class TimerWrapper : IContainer<DispatcherTimer>, System.Windows.Threading.IDispatcherTimer
    {
        /// <summary>
        /// The instance of TimerWrapper.
        /// </summary>
        public TimerWrapper(System.Windows.Threading.Dispatcher impl, VDispatcherPriority priority)
        {
            // The timer is bound to the given dispatcher, so Tick runs on its thread.
            Control = new DispatcherTimer((DispatcherPriority)priority, impl);    
        }

        /// <summary>
        /// The dispatcher timer it is contained.
        /// </summary>
        public DispatcherTimer Control { get; private set; }

 
        public void Start()
        {
            Control.Start();
        }

        /// <summary>
        /// The tick event of dispatch timer.
        /// </summary>
        public event EventHandler Tick
        {
            // Handlers attach straight to the inner timer, so removal needs the same delegate.
            add { Control.Tick += value; }
            remove { Control.Tick -= value;}
        }

        /// <summary>
        /// The interval between ticks.
        /// </summary>
        public TimeSpan Interval
        {
            get { return Control.Interval; }
            set { Control.Interval = value; }
        }

        /// <summary>
        /// If timer enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return Control.IsEnabled; }
            // Setting IsEnabled starts or stops the timer, like Start and Stop.
            set { Control.IsEnabled = value; }
        }

        /// <summary>
        /// The tag.
        /// </summary>
        public object Tag
        {
            get { return Control.Tag; }
            set { Control.Tag = value; }
        }

        /// <summary>
        /// To stop timer.
        /// </summary>
        public void Stop()
        {
            Control.Stop();
        }
    }
}
