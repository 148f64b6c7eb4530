/*
 * Hands out dispatchers wrapped as IDispatcher, keeping one wrapper for the main dispatcher passed
 * in. Calls from the main thread get that shared wrapper, and calls from other threads get a new
 * wrapper around their own current dispatcher.
 */
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using System;
using System.Threading;
using System.Windows.Threading;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    public class DispatcherProviderImpl : IDispatcherProvider
    {
        DispatcherWrapper _mainDispatcherWrapper;
        Thread _mainThread;

        public System.Windows.Threading.IDispatcher Main => _mainDispatcherWrapper;

        public DispatcherProviderImpl(System.Windows.Threading.Dispatcher main)
        {
            _mainDispatcherWrapper = new DispatcherWrapper(main);

            if (main.Thread == null)
            {
                throw new InvalidOperationException();
            }


            _mainThread = main.Thread;

        }



        public System.Windows.Threading.IDispatcher DispatcherFromCurrentThread()
        {
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Dispatcher.CurrentDispatcher creates a dispatcher for a thread that has none, so
            // calls from other threads get a fresh wrapper each time.
            if (_mainThread == dispatcher.Thread)
            {
                return _mainDispatcherWrapper;
            }

            return new DispatcherWrapper(dispatcher);
        }

    }
}
