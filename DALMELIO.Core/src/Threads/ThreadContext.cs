/*
 * Pairs a thread with its handler and argument, and lets other threads block until the work is
 * reported done. Wait blocks until Finish sets the manual-reset event, which stays set so that
 * later Wait calls return at once.
 */
namespace DALMELIO.Core.Threads
{
    class ThreadContext
    {
        public System.Func<object,uint> Handle { get; private set; }
        public string Name { get; private set; }
        public int Id { get; set; }
        public object Param { get; private set; }
        public System.Threading.Thread Thread { get; private set; }
        readonly System.Threading.ManualResetEvent _manualResetEvent = null;

        internal ThreadContext(System.Threading.Thread t, System.Func<object,uint> h,object p)
        {
            Thread = t;
            Name = t.Name;
            Handle = h;
            Param = p;
            _manualResetEvent = new System.Threading.ManualResetEvent(false);
        }

        public void Wait()
        {
            _manualResetEvent.WaitOne();
        }

        public void Finish()
        {
            _manualResetEvent.Set();
        }
    }
}
